using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>The host's scenes: what the engine would load from the build's scene files.</summary>
public static class Scenes
{
    public const int GroundLayer = 8;

    public static void Register()
    {
        SceneManager.sceneBuilders["Title"] = Title;
        SceneManager.sceneBuilders["Level"] = Level;
    }

    public static void Title()
    {
        new GameObject("Title").AddComponent<start>().SceneName = "Level";
        Music("Title music");
    }

    public static void Level()
    {
        var ground = Box("Ground", new Vector3(100, -5, 0), new Vector2(700, 10), false);
        ground.tag = "Ground";
        ground.layer = GroundLayer;

        var human = Human(new Vector3(0, 1, 0));
        var prefabs = new[] { Human(default).AsPrefab(), Form<BoxCollider2D>("Snail Player").AsPrefab(),
            Form<CircleCollider2D>("Shell Player").AsPrefab(), Form<CircleCollider2D>("Fish Player").AsPrefab(),
            Form<BoxCollider2D>("Squirrel Player").AsPrefab() };
        var snail = prefabs[1].AddComponent<SnailMovement2D>();
        snail.ballPrefab = prefabs[2];
        prefabs[2].AddComponent<BallMovement2D>().capsulePrefab = prefabs[1];
        var fish = prefabs[3].AddComponent<PlayerLook>();
        fish.waterCheckCollider = prefabs[3].GetComponent<CircleCollider2D>();
        fish.waterLayer = 1 << LayerMask.NameToLayer("Water");
        var squirrel = prefabs[4].AddComponent<squirrelMovement2D>();
        squirrel.groundLayer = 1 << GroundLayer;
        squirrel.audioSource = prefabs[4].AddComponent<AudioSource>();
        squirrel.jump = new AudioClip { name = "Jump" };
        squirrel.glide = new AudioClip { name = "Glide" };
        foreach (var form in prefabs.Append(human))
        {
            var changer = form.AddComponent<maskchanger>();
            changer.humanPrefab = prefabs[0];
            changer.snailPrefab = prefabs[1];
            changer.fishPrefab = prefabs[3];
            changer.squirrelPrefab = prefabs[4];
        }

        for (int i = 1; i <= 3; i++)
        {
            var mask = Box("Mask " + i, new Vector3(5 * i, 1, 0), new Vector2(1, 1), true);
            var pickup = mask.AddComponent<DestroyOnTouch>();
            pickup.audioSource = mask.AddComponent<AudioSource>();
            pickup.audioSource.clip = new AudioClip { name = "Mask" };
            new GameObject("Mask " + i + " sprite").transform.SetParent(mask.transform);

            var gated = new GameObject("Gated " + i);
            gated.AddComponent<Renderer>();
            gated.AddComponent<MaskRenderController>().value = i;
        }
        Box("Pond", new Vector3(35, 3, 0), new Vector2(10, 6), true).layer = LayerMask.NameToLayer("Water");
        Box("No transform zone", new Vector3(52.5f, 5, 0), new Vector2(5, 10), true).tag = "no_transform";

        var timer = new GameObject("Timer");
        timer.AddComponent<TextMesh>();
        timer.AddComponent<Timer>();
        new GameObject("Main Camera").AddComponent<CameraFollowPosition>().transform.position = new Vector3(0, 1, -10);
        Box("Secret exit", new Vector3(400, 5, 0), new Vector2(2, 2), false).AddComponent<Rigidbody2D>().gravityScale = 0;
        Music("Level music");
    }

    /// <summary>One line: the player, the mask count, the timer, the camera, the shown objects and the secret exit.</summary>
    public static string Status()
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) return $"t {Time.time:0.00} | no player in this scene";
        var body = player.GetComponent<Rigidbody2D>();
        var animator = player.transform.GetComponentInChildren<Animator>();
        var shown = Enumerable.Range(1, 3).Select(i => GameObject.Find("Gated " + i))
            .Where(g => g.GetComponent<Renderer>().enabled).Select(g => g.name);
        return $"t {Time.time:0.00} | {player.name} at {player.transform.position} velocity {body.linearVelocity}"
            + $" rotation {player.transform.eulerAngles.z:0} scale {player.transform.localScale} gravity {body.gravityScale}"
            + $" {string.Join(" ", animator.bools.Select(p => p.Key + "=" + p.Value))} | masks {maskchanger.number_of_masks}"
            + $" | timer {GameObject.Find("Timer").GetComponent<TextMesh>().text}"
            + $" | camera {GameObject.Find("Main Camera").transform.position} | shown [{string.Join(", ", shown)}]"
            + $" | secret exit {GameObject.Find("Secret exit").transform.position}";
    }

    static GameObject Human(Vector3 position)
    {
        var human = Form<BoxCollider2D>("Human Player");
        human.transform.position = position;
        human.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var movement = human.AddComponent<humanMovement2D>();
        movement.groundLayer = 1 << GroundLayer;
        movement.audioSource = human.AddComponent<AudioSource>();
        movement.jump = new AudioClip { name = "Jump" };
        return human;
    }

    /// <summary>A player form's body, collider and the child that holds its Animator.</summary>
    static GameObject Form<TCollider>(string name) where TCollider : Collider2D, new()
    {
        var form = new GameObject(name) { tag = "Player" };
        form.AddComponent<Rigidbody2D>();
        form.AddComponent<TCollider>();
        new GameObject(name + " sprite").AddComponent<Animator>().transform.SetParent(form.transform);
        return form;
    }

    static GameObject Box(string name, Vector3 position, Vector2 size, bool trigger)
    {
        var box = new GameObject(name);
        box.transform.position = position;
        var collider = box.AddComponent<BoxCollider2D>();
        collider.size = size;
        collider.isTrigger = trigger;
        return box;
    }

    static void Music(string clip)
    {
        var music = new GameObject(clip);
        var source = music.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = clip };
        music.AddComponent<PlayAudio>().audioSource = source;
    }
}

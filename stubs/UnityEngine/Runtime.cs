// Stand-in for the Unity engine: the frame loop, time, the gamepad, sound, animation, rendering flags
// and scene loading, each in its plainest form.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The host's frame: Start, one fixed step, Update, LateUpdate (each on enabled behaviours only), then the pending Destroys and scene load.</summary>
    public static class Engine
    {
        public static void RunFrame()
        {
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started)) behaviour.Send("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
            foreach (var behaviour in Behaviours().Where(b => b.started)) behaviour.Send("Update");
            foreach (var behaviour in Behaviours().Where(b => b.started)) behaviour.Send("LateUpdate");
            foreach (var obj in Object.pendingDestroy.ToList())
            {
                if (obj is GameObject gameObject) Remove(gameObject);
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
            Object.pendingDestroy.Clear();
            if (SceneManagement.SceneManager.pending != null)
            {
                foreach (var gameObject in GameObject.scene.ToList()) Remove(gameObject);
                var build = SceneManagement.SceneManager.pending;
                SceneManagement.SceneManager.pending = null;
                build();
            }
            Input.EndFrame();
            Time.time += Time.deltaTime;
        }

        static List<MonoBehaviour> Behaviours() =>
            GameObject.scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            GameObject.scene.Remove(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (var child in gameObject.transform.children.ToList()) Remove(child.gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
    }

    /// <summary>The gamepad: the host sets axis values and held buttons by name before a frame.</summary>
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        static HashSet<string> lastFrame = new HashSet<string>();

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
        public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => buttons.Contains(buttonName) && !lastFrame.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !buttons.Contains(buttonName) && lastFrame.Contains(buttonName);
        internal static void EndFrame() => lastFrame = new HashSet<string>(buttons);
    }

    public class AudioClip : Object { }

    /// <summary>The speaker: prints one line naming what plays.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip sound) => Console.WriteLine($"[sound] {sound?.name}");
    }

    public class Animator : Behaviour
    {
        [NonSerialized] public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string parameter, bool value) => bools[parameter] = value;
        public bool GetBool(string parameter) => bools.TryGetValue(parameter, out var value) && value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>There is no scene view: drawing does nothing.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build's scene list: the host registers a builder under each scene name.</summary>
        public static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static Action pending;

        /// <summary>At the end of the frame, destroys every live object and builds the named scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (sceneBuilders.TryGetValue(sceneName ?? "", out var build)) pending = build;
            else Console.WriteLine($"error: scene '{sceneName}' is not in the build's scene list");
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings { }
}

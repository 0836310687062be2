/*
 * Drives the game's scenes step by step through Program.Play and checks positions, velocities,
 * animator flags, object names and console output against expected numbers. Load resets the static
 * mask count and transform flag before loading a scene, so values left by an earlier test don't
 * carry over. The property helpers look the player up again on every access, so a test can keep
 * reading Player after a form change replaces the object. Heard captures what a step prints, and
 * SnailThen builds the grounded snail that several tests start from.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test a job of shared/JOBS.md through the example's scenes, then the rules they rest on.
/// The scripts keep static state, so every test runs in this one class, one at a time.</summary>
public class JobTests
{
    /// <summary>
    /// Found by tag on every access, so after a form change it returns the new form's object; it is
    /// null when nothing carries the tag, as on the title scene.
    /// </summary>
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static Rigidbody2D Body => Player.GetComponent<Rigidbody2D>();
    /// <summary>
    /// Looks on the player object and then its children, so the animator may sit on a child.
    /// </summary>
    static Animator PlayerAnimator => Player.transform.GetComponentInChildren<Animator>();
    /// <summary>
    /// Found by name, so the scene's camera must be named exactly Main Camera.
    /// </summary>
    static Transform Camera => GameObject.Find("Main Camera").transform;

    /// <summary>
    /// masks is the number of masks the test starts holding. canTransform is set to true because a
    /// test that ends in a no-transform zone leaves it false. Unity finishes a LoadScene on the
    /// next frame, so one step plays before any of the new scene's objects are looked up.
    /// </summary>
    static void Load(string scene, int masks = 0)
    {
        Scenes.Register();
        maskchanger.number_of_masks = masks;
        BallMovement2D.canTransform = true;
        SceneManager.LoadScene(scene);
        Program.Play("1");
    }

    /// <summary>
    /// z is forced to 0 so the player stays on the 2D plane.
    /// </summary>
    static void Place(float x, float y) => Player.transform.position = new Vector3(x, y, 0);

    /// <summary>
    /// Console.Out is swapped for a StringWriter while the line plays, and the trimmed text is
    /// returned. The finally restores the real writer even if Play throws, so later output doesn't
    /// land in the discarded writer.
    /// </summary>
    static string Heard(string line)
    {
        var console = Console.Out;
        var heard = new StringWriter();
        Console.SetOut(heard);
        try { Program.Play(line); }
        finally { Console.SetOut(console); }
        return heard.ToString().Trim();
    }

    /// <summary>A snail made from the human, resting on the ground, then the line played (by default, Ball).</summary>
    static void SnailThen(string line = "1 Ball")
    {
        // One mask is the least the snail form accepts.
        Load("Level", 1);
        // Two steps with the left dpad make the snail, and thirty idle steps let it settle on the
        // ground before the line plays.
        Program.Play("2 HorizontalDpad=-1");
        Program.Play("30");
        Program.Play(line);
    }

    [Fact]
    public void TitleJumpLoadsTheLevel()
    {
        Load("Title");
        Program.Play("5");
        Assert.Null(Player);
        // Idle steps leave the title showing; a single step with Jump held is enough for the
        // level's human to exist.
        Program.Play("1 Jump");
        Assert.Equal("Human Player", Player.name);
    }

    [Fact]
    public void MusicPlaysOnceWhenItsObjectStarts()
    {
        Load("Title");
        // Twenty steps print exactly one sound line, so the music is announced when its object
        // starts and not again on each frame.
        Assert.Equal("[sound] Title music", Heard("20"));
    }

    [Fact]
    public void HumanWalksFacesAndJumpsFromTheGround()
    {
        Load("Level");
        Program.Play("10 Horizontal=-1");
        // Walking speed is 8 and its sign follows the input; facing left sets localScale.x to -1.
        Assert.Equal(-8, Body.linearVelocity.x);
        Assert.Equal(-1, Player.transform.localScale.x);
        Assert.True(PlayerAnimator.GetBool("moving") && PlayerAnimator.GetBool("isGrounded"));
        // After ten grounded steps the jump fires on the same step: the sound prints and vertical
        // velocity becomes exactly 12.
        Assert.Equal("[sound] Jump", Heard("1 Jump"));
        Assert.Equal(12, Body.linearVelocity.y);
        // Two steps later the human is airborne, so isGrounded is false, yet turning right still
        // sets scale x back to 1.
        Program.Play("2 Horizontal=1");
        Assert.Equal(1, Player.transform.localScale.x);
        Assert.False(PlayerAnimator.GetBool("isGrounded"));
    }

    [Fact]
    public void FormChangeKeepsPlaceAndVelocityAndDestroysTheOldForm()
    {
        Load("Level", 1);
        // Five steps walking right give a velocity of 8 to carry across the change.
        Program.Play("5 Horizontal=1");
        var human = Player;
        Program.Play("1 Horizontal=1 HorizontalDpad=-1");
        // Unity's overloaded == reports a destroyed object as null even while the C# reference is
        // still held.
        Assert.True(human == null);
        Assert.Equal("Snail Player", Player.name);
        // The snail body is turned 270 degrees about z.
        Assert.Equal(270, Player.transform.eulerAngles.z);
        Assert.Equal(human.transform.position.x, Player.transform.position.x);
        Assert.Equal(8, Body.linearVelocity.x);
    }

    [Fact]
    public void TimerShowsTheRaceTimeAndStopsAtTheFinish()
    {
        Load("Level");
        Program.Play("1");
        var text = GameObject.Find("Timer").GetComponent<TextMesh>();
        // Setting time to 75.4121 and stepping once adds 0.02, giving 75.4321, shown as
        // minutes:seconds:milliseconds, 01:15:432.
        GameObject.Find("Timer").GetComponent<Timer>().time = 75.4121f;
        Program.Play("1");
        Assert.Equal("01:15:432", text.text);
        // At x 356 the player reaches the finish; after one step the text freezes, and twenty more
        // steps leave it unchanged.
        Place(356, 1);
        Program.Play("1");
        var stopped = text.text;
        Program.Play("20");
        Assert.Equal(stopped, text.text);
        // Only one step's 0.02 seconds shows after the reload, because the first step completes
        // the load before the new timer runs.
        SceneManager.LoadScene("Level");
        Program.Play("2");
        Assert.Equal("00:00:020", GameObject.Find("Timer").GetComponent<TextMesh>().text);
    }

    [Fact]
    public void SecretExitFallsOncePastX390()
    {
        Load("Level");
        // At x 389 the exit stays at height 5; from x 391 its gravity scale becomes 1 and thirty
        // steps drop it below 4.
        Place(389, 1);
        Program.Play("10");
        var exit = GameObject.Find("Secret exit");
        Assert.Equal(5, exit.transform.position.y);
        Place(391, 1);
        Program.Play("30");
        Assert.Equal(1, exit.GetComponent<Rigidbody2D>().gravityScale);
        Assert.True(exit.transform.position.y < 4);
    }

    [Fact]
    public void SnailCrawlsAndTurnsIntoTheBall()
    {
        // With the body turned 270 degrees, facing left flips localScale.y instead of x.
        SnailThen("10 Horizontal=-1");
        Assert.Equal(-8, Body.linearVelocity.x);
        Assert.Equal(-1, Player.transform.localScale.y);
        Assert.True(PlayerAnimator.GetBool("isMoving"));
        var snail = Player;
        // Holding Ball swaps in a clone of the shell at the snail's x, with the same 270 rotation
        // and velocity.
        Program.Play("1 Ball Horizontal=-1");
        Assert.Equal("Shell Player(Clone)", Player.name);
        Assert.Equal(snail.transform.position.x, Player.transform.position.x);
        Assert.Equal(270, Player.transform.eulerAngles.z);
        Assert.Equal(-8, Body.linearVelocity.x);

        SnailThen("1");
        // With no ballPrefab, holding Ball leaves the snail as it is.
        Player.GetComponent<SnailMovement2D>().ballPrefab = null;
        Program.Play("1 Ball");
        Assert.Equal("Snail Player", Player.name);
    }

    [Fact]
    public void BallDashesJumpsStaysInNoTransformZonesAndTurnsBackIntoTheSnail()
    {
        SnailThen();
        Program.Play("1 Ball Horizontal=1");
        // One step gives the ball speed 5, and its spin matches rolling without slipping on radius
        // 0.5: -5 / 0.5 * 57.2958 is about -573 degrees per second.
        Assert.Equal(5, Body.linearVelocity.x, 3);
        Assert.Equal(-5 / 0.5f * Mathf.Rad2Deg, Body.angularVelocity, 2);
        Program.Play("10 Ball");
        Program.Play("1 Ball Jump");
        // Jump sets vertical velocity to 12, and gravity then acts for one 0.02 step: 12 - 9.81 *
        // 0.02 = 11.8038.
        Assert.Equal(12 - 9.81f * 0.02f, Body.linearVelocity.y, 3);
        Program.Play("200 Ball");
        // x 52.5 is inside a no-transform zone, so canTransform turns false and releasing Ball for
        // five steps keeps the shell.
        Place(52.5f, 1);
        Program.Play("1 Ball");
        Assert.False(BallMovement2D.canTransform);
        Program.Play("5");
        Assert.Equal("Shell Player(Clone)", Player.name);
        // Back at x 45 the flag returns to true, and the shell becomes a snail clone that keeps
        // the 270 rotation and the velocity of 3 set just before.
        Place(45, 1);
        Body.linearVelocity = new Vector2(3, 0);
        Program.Play("1");
        Assert.True(BallMovement2D.canTransform);
        Assert.Equal("Snail Player(Clone)", Player.name);
        Assert.Equal(270, Player.transform.eulerAngles.z);
        Assert.Equal(3, Body.linearVelocity.x, 3);

        SnailThen("10 Ball");
        // After rolling from (450, 0.5) the ball is off the ground there, so Jump gives no lift
        // and it keeps falling.
        Place(450, 0.5f);
        Program.Play("20 Ball Horizontal=1");
        Program.Play("1 Ball Jump");
        Assert.True(Body.linearVelocity.y < 0);

        SnailThen("10 Ball");
        Program.Play("1 Ball Jump");
        Program.Play("1");
        // Destroying the player mid-play and stepping again leaves no player behind.
        GameObject.Destroy(Player);
        Program.Play("1");
        Assert.Null(Player);
    }

    [Fact]
    public void FishSwimsAlongItsFacingAndStopsWithoutInput()
    {
        Load("Level", 2);
        // x 35 is over water: one dpad step makes the fish, and the next leaves its gravity scale
        // at 0.
        Place(35, 1);
        Program.Play("1 HorizontalDpad=1");
        Program.Play("1");
        Assert.Equal(0, Body.gravityScale);
        Program.Play("1 Horizontal=1");
        // Horizontal 1 turns the fish clockwise at 720 degrees per second, 14.4 in one step,
        // giving 345.6; velocity is then 5 along its transform.up.
        Assert.Equal(360 - 720 * 0.02f, Player.transform.eulerAngles.z, 3);
        Vector2 facing = Player.transform.up * 5;
        Assert.Equal(facing.x, Body.linearVelocity.x, 3);
        Assert.Equal(facing.y, Body.linearVelocity.y, 3);
        Assert.True(PlayerAnimator.GetBool("isMoving") && PlayerAnimator.GetBool("jump"));
        // With no input, velocity drops straight to zero in one step.
        Program.Play("1");
        Assert.Equal(0, Body.linearVelocity.sqrMagnitude);
    }

    [Fact]
    public void SquirrelWalksJumpsAndGlides()
    {
        Load("Level", 3);
        // Three masks give the squirrel. Its rotation is reset to identity, so the 270 seen
        // afterwards comes from the walking code.
        Program.Play("2 VerticalDpad=1");
        Player.transform.rotation = Quaternion.identity;
        Program.Play("30 Horizontal=-1");
        Assert.Equal(-8, Body.linearVelocity.x);
        Assert.Equal(-1, Player.transform.localScale.y);
        Assert.Equal(270, Player.transform.eulerAngles.z);
        Assert.True(PlayerAnimator.GetBool("isMoving") && PlayerAnimator.GetBool("isGrounded"));
        Assert.Equal("[sound] Jump", Heard("1 Jump"));
        Assert.Equal(12, Body.linearVelocity.y);
        Program.Play("5");
        // Holding Ball in the air starts a glide and prints the glide sound.
        Assert.Equal("[sound] Glide", Heard("1 Ball Horizontal=-1"));
        Program.Play("10 Ball Horizontal=1");
        // hover_speed starts from the walking -8 and moves toward the new input at 8 per second:
        // ten steps of 0.02 add 1.6, giving -6.4.
        Assert.Equal(-8 + 10 * 0.02f * 8, Player.GetComponent<squirrelMovement2D>().hover_speed, 3);
        Assert.True(PlayerAnimator.GetBool("isGliding"));
    }

    [Fact]
    public void MaskBobsAndIsCollectedByTheWalkingPlayer()
    {
        Load("Level");
        var mask = GameObject.Find("Mask 1").transform;
        var bobbing = GameObject.Find("Mask 2").transform;
        Program.Play("1");
        var before = bobbing.position.y;
        // Forty steps right reach Mask 1: its sound prints, the count rises to 1, the mask loses
        // its children and drops to around y -9.
        Assert.Equal("[sound] Mask", Heard("40 Horizontal=1"));
        Assert.Equal(1, maskchanger.number_of_masks);
        Assert.Equal(0, mask.childCount);
        Assert.InRange(mask.position.y, -9.5f, -8.5f);
        Assert.InRange(bobbing.position.y, 0.5f, 1.5f);
        // Mask 2 bobs between 0.5 and 1.5 and has moved since the first step.
        Assert.NotEqual(before, bobbing.position.y);
        // With the ground removed and the player placed on the fallen mask, the count stays 1, so
        // a mask is counted once.
        GameObject.Destroy(GameObject.Find("Ground"));
        Program.Play("1");
        Place(5, -9);
        Program.Play("1");
        Assert.Equal(1, maskchanger.number_of_masks);
    }

    [Fact]
    public void MaskGatedObjectsShowExactlyWhileEnoughMasksAreHeld()
    {
        Load("Level");
        foreach (int masks in new[] { 0, 1, 2, 3, 2 })
        {
            // Each count is set directly and one step applied. Gated n renders only while at least
            // n masks are held, and this is checked going down from 3 to 2 as well.
            maskchanger.number_of_masks = masks;
            Program.Play("1");
            for (int value = 1; value <= 3; value++)
                Assert.Equal(masks >= value, GameObject.Find("Gated " + value).GetComponent<Renderer>().enabled);
        }
    }

    [Fact]
    public void CameraFollowsThePlayerAndFindsTheNewForm()
    {
        Load("Level", 1);
        Program.Play("20 Horizontal=1");
        // Camera x equals the player's exactly, with z held at -10 to view the 2D plane.
        Assert.Equal(Player.transform.position.x, Camera.position.x);
        Assert.Equal(-10, Camera.position.z);
        // After the snail replaces the human, the camera tracks the new object in both x and y.
        Program.Play("1 HorizontalDpad=-1");
        Program.Play("20 Horizontal=1");
        Assert.Equal("Snail Player", Player.name);
        Assert.Equal(Player.transform.position.x, Camera.position.x);
        Assert.Equal(Player.transform.position.y, Camera.position.y);
    }

    [Fact]
    public void FormChangesNeedTheirMasksAndAreBlockedInNoTransformZones()
    {
        foreach (var (dpad, form, masks) in new[] { ("HorizontalDpad=-1", "Snail Player", 1), ("HorizontalDpad=1", "Fish Player", 2), ("VerticalDpad=1", "Squirrel Player", 3) })
        {
            // One mask short, the dpad keeps the human. With the required count the same dpad
            // gives the form, and the down dpad returns to the human even with zero masks.
            Load("Level", masks - 1);
            Program.Play("2 " + dpad);
            Assert.Equal("Human Player", Player.name);
            maskchanger.number_of_masks = masks;
            Program.Play("2 " + dpad);
            Assert.Equal(form, Player.name);
            maskchanger.number_of_masks = 0;
            Program.Play("2 VerticalDpad=-1");
            Assert.Equal("Human Player", Player.name);
        }
        maskchanger.number_of_masks = 3;
        // With canTransform false, the snail change is refused even with three masks held.
        BallMovement2D.canTransform = false;
        Program.Play("2 HorizontalDpad=-1");
        Assert.Equal("Human Player", Player.name);
    }

    [Fact]
    public void InputStrictlyInsideTheDeadzoneCountsAsNone()
    {
        Load("Level");
        // Inputs of magnitude 0.09 give no motion, while exactly 0.1 passes and scales walking
        // speed: 0.1 * 8 = 0.8.
        Program.Play("1 Horizontal=0.09");
        Assert.Equal(0, Body.linearVelocity.x);
        Program.Play("1 Horizontal=-0.09");
        Assert.Equal(0, Body.linearVelocity.x);
        Program.Play("1 Horizontal=0.1");
        Assert.Equal(0.8f, Body.linearVelocity.x, 5);
    }

    [Fact]
    public void HumanJumpsOnlyWhenTheGroundRayHitsTheGroundLayer()
    {
        Load("Level");
        // At y 1.05 the ground ray reaches the ground and the jump gives 12; at 1.3 the ray
        // misses, and Jump leaves the body falling.
        Place(0, 1.05f);
        Program.Play("1 Jump");
        Assert.Equal(12, Body.linearVelocity.y);
        Place(0, 1.3f);
        Body.linearVelocity = Vector2.zero;
        Program.Play("1");
        Program.Play("1 Jump");
        Assert.True(Body.linearVelocity.y < 0);
        Program.Play("100");
        // Once landed, a ground layer mask holding only the Water layer stops the ray from
        // counting the ground, so the jump is refused.
        Player.GetComponent<humanMovement2D>().groundLayer = 1 << LayerMask.NameToLayer("Water");
        Program.Play("1 Jump");
        Assert.True(Body.linearVelocity.y <= 0);
    }

    [Fact]
    public void BallReversesHarderCapsItsSpeedAndTurnsInTheAirOnce()
    {
        SnailThen();
        Program.Play("10 Ball");
        Body.linearVelocity = new Vector2(4, 0);
        Program.Play("1 Ball Horizontal=-1");
        // Input against the motion brakes: one step removes 10 * 3 / 1.4 * 0.02, about 0.4286,
        // from 4, leaving about 3.571.
        Assert.Equal(4 - 10 * 3 / 1.4f * 0.02f, Body.linearVelocity.x, 3);
        Body.linearVelocity = new Vector2(60, 0);
        Program.Play("1 Ball Horizontal=1");
        // Speed above 50 is clamped to 50.
        Assert.Equal(50, Body.linearVelocity.x, 3);
        Body.linearVelocity = new Vector2(4, 0);
        // After a jump, the first reversal in the air swings velocity past -3, and the next step
        // keeps it there.
        Program.Play("1 Ball Jump");
        Program.Play("1 Ball Horizontal=-1");
        Assert.True(Body.linearVelocity.x < -3);
        Program.Play("1 Ball Horizontal=-1");
        Assert.True(Body.linearVelocity.x < -3);
    }

    [Fact]
    public void BallSpawnedWithJumpHeldSlowfallsUntilJumpIsReleased()
    {
        Load("Level", 1);
        Program.Play("2 HorizontalDpad=-1");
        Place(0, 20);
        Program.Play("5 Horizontal=1");
        // With Jump still held as the ball appears, its gravity scale is 0.1 and horizontal speed
        // stays under 2; releasing Jump restores gravity scale 1.
        Program.Play("1 Ball Jump Horizontal=1");
        Program.Play("1 Ball Jump Horizontal=1");
        Assert.Equal(0.1f, Body.gravityScale, 5);
        Assert.True(Body.linearVelocity.x < 2);
        Program.Play("1 Ball");
        Assert.Equal(1, Body.gravityScale);
    }

    [Fact]
    public void FishLosesGravityEnteringWaterAndLeapsLeavingIt()
    {
        Load("Level", 2);
        Program.Play("2 HorizontalDpad=1");
        // Out of water the fish has gravity scale 5.
        Assert.Equal(5, Body.gravityScale);
        Place(35, 3);
        Body.linearVelocity = new Vector2(3, 3);
        // Entering the water at (35, 3) zeroes both gravity and velocity.
        Program.Play("1");
        Assert.Equal(0, Body.gravityScale);
        Assert.Equal(0, Body.linearVelocity.sqrMagnitude);
        // Leaving at y 8 restores gravity 5 and a leap of 5 upward, less one step of that gravity:
        // 5 - 5 * 9.81 * 0.02 = 4.019.
        Place(35, 8);
        Program.Play("1");
        Assert.Equal(5, Body.gravityScale);
        Assert.Equal(5 - 5 * 9.81f * 0.02f, Body.linearVelocity.y, 3);
    }

    [Fact]
    public void GlideCapsTheFallSpeedWhileBallIsHeld()
    {
        Load("Level", 3);
        Program.Play("2 VerticalDpad=1");
        Place(0, 30);
        Program.Play("30");
        // Thirty steps of free fall pass 2 downward; two steps holding Ball set the fall to -1,
        // and one step of gravity then makes it -1.1962.
        Assert.True(Body.linearVelocity.y < -2);
        Program.Play("2 Ball");
        Assert.Equal(-1 - 9.81f * 0.02f, Body.linearVelocity.y, 3);
    }

    [Fact]
    public void OnlyThePlayersSolidColliderCollectsAMask()
    {
        Load("Level");
        // Neither a trigger collider nor an untagged player collects the mask while walking
        // through it.
        Player.GetComponent<BoxCollider2D>().isTrigger = true;
        Program.Play("40 Horizontal=1");
        Assert.Equal(0, maskchanger.number_of_masks);
        Player.GetComponent<BoxCollider2D>().isTrigger = false;
        Player.tag = "Untagged";
        Program.Play("40 Horizontal=1");
        Assert.Equal(0, maskchanger.number_of_masks);
    }

    [Fact]
    public void CameraKeepsItsXOutsideItsBounds()
    {
        Load("Level");
        Program.Play("1");
        // At x -230 and at x 390 the camera stays at x 0 but still follows the player's y.
        foreach (float x in new[] { -230f, 390f })
        {
            Place(x, 5);
            Program.Play("1");
            Assert.Equal(0, Camera.position.x);
            Assert.Equal(Player.transform.position.y, Camera.position.y);
        }
    }
}

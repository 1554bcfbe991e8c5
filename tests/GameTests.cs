/*
 * Drives the game's scripts through the example's scenes and Engine's frames, and checks what they
 * do. Each test begins with Engine.Start, which ends whatever the last test left behind. It then
 * loads a scene through the menu or LoadScene, steps frames with Frames, which sets the input axes
 * first, and moves objects or sends messages to set up each case. The asserts read script state,
 * positions, Animator states and the sounds each AudioSource has recorded. Timings rest on
 * Program.FrameTime: one frame is 0.02 s, so 50 frames make a second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's behaviour, on the example's scenes and the stand-in's frames.
/// </summary>
public class GameTests
{
    private static string Scene => SceneManager.GetActiveScene().name;
    private static GameObject Player => GameObject.Find("Player");

    /// <summary>
    /// The axes stay set after the frames, so a later call with the defaults is what lets go of the
    /// input.
    /// </summary>
    private static void Frames(int count, float horizontal = 0f, float vertical = 0f, float time = Program.FrameTime)
    {
        Input.axes["Horizontal"] = horizontal;
        Input.axes["Vertical"] = vertical;
        for (int i = 0; i < count; i++) { Engine.Frame(time); }
    }

    /// <summary>
    /// Returns the 1-based count of frames taken until done holds, or -1 if it still fails after
    /// 500.
    /// </summary>
    private static int FramesUntil(Func<bool> done)
    {
        for (int i = 1; i <= 500; i++)
        {
            Frames(1);
            if (done()) { return i; }
        }
        return -1;
    }

    private static void StartMenu()
    {
        Engine.Start(Scenes.BuildList, Scenes.Build);
        Frames(1);
    }

    // The menu's fade into MainMockupScene, then the scene's first frames.
    private static void StartMain()
    {
        StartMenu();
        GameObject.Find("Menu").SendMessage("LoadNextLevel", 1);
        GameObject.Find("Menu").SendMessage("OnFadeComplete");
        // The scene changes at the end of the first of these frames; the second wakes and starts
        // the new scene's objects and runs their first Update.
        Frames(2);
    }

    private static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    private static int Played(AudioSource source, string clip) => source.played.Count(p => p.clip.name == clip);

    /// <summary>
    /// Single throws unless exactly one playing source on the AudioManager object is at full
    /// volume, so each call also checks that only one track is loud.
    /// </summary>
    private static string LoudMusic() => Object.FindObjectsOfType<AudioSource>()
        .Single(s => s.gameObject == AudioManager.Instance.gameObject && s.isPlaying && s.volume == 1f).clip.name;

    private static AudioObject Sound(float volumeMin, float volumeMax, float pitchMin, float pitchMax, params string[] clips) =>
        new AudioObject { clips = clips.Select(c => new AudioClip { name = c }).ToList(), volumeMin = volumeMin, volumeMax = volumeMax,
            useRandomPitch = true, pitchMin = pitchMin, pitchMax = pitchMax };

    [Fact]
    public void CatPatrolsChasesAndAttacksWithTheMusicFollowing()
    {
        StartMenu();
        Assert.Equal("Music Title", LoudMusic());
        StartMain();
        Transform cat = catScript.Instance.transform;
        var seen = new HashSet<(catScript.CatState, string)>();
        float lowest = 0f, highest = 0f;
        for (int i = 0; i < 200; i++)
        {
            Frames(1);
            seen.Add((catScript.Instance.currentCatState, LoudMusic()));
            lowest = Math.Min(lowest, cat.position.z);
            highest = Math.Max(highest, cat.position.z);
        }
        // For 200 frames (4 s) the player is far off and the toys idle, so the cat only patrols,
        // under the patrol music.
        Assert.Equal(new[] { (catScript.CatState.Patrol, "Music Patrol") }, seen);
        // At speed 3 the cat moves 0.06 a frame and turns within 0.5 of each patrol point at z =
        // -2 and 2, so it reaches about z = ±1.5, past the ±1.4 checked.
        Assert.True(lowest < -1.4f && highest > 1.4f);

        // One unit from Toy 1 at (6, 0, 0), the player makes it follow; the toy is then put 2
        // units from the cat, inside its sight of 4, while the player stays about 6 away.
        Player.transform.position = new Vector3(6f, 0f, -1f);
        Frames(1);
        GameObject.Find("Toy 1").transform.position = cat.position + new Vector3(-2f, 0f, 0f);
        Frames(2);
        Assert.Equal(catScript.CatState.ChasingToy, catScript.Instance.currentCatState);
        Assert.Equal("Music Alert", LoudMusic());
        Assert.True(cat.position.x < 12f);

        // At 3 units the player is in sight as well, and the player wins over the toy.
        Player.transform.position = cat.position + new Vector3(3f, 0f, 0f);
        Frames(2);
        Assert.Equal(catScript.CatState.ChasingPlayer, catScript.Instance.currentCatState);
        Assert.Equal("Music Chase", LoudMusic());

        Rigidbody body = Player.GetComponent<Rigidbody>();
        var attacks = new List<int>();
        // Each frame the player is put 0.5 from the cat, within its attack radius of 1. An attack
        // shows as upward velocity, because Attacked runs in Update after the frame's physics
        // step. The default 2 s cooldown is 100 frames, so 150 frames hold two attacks about 100
        // frames apart.
        for (int i = 0; i < 150; i++)
        {
            body.velocity = new Vector3();
            Player.transform.position = cat.position + new Vector3(0.5f, 0f, 0f);
            Frames(1);
            if (body.velocity.y > 0f) { attacks.Add(i); }
        }
        Assert.Equal(2, attacks.Count);
        Assert.InRange(attacks[1] - attacks[0], 99, 102);
    }

    [Fact]
    public void OneMusicPlayerStaysThroughSceneLoads()
    {
        StartMenu();
        AudioManager first = AudioManager.Instance;
        foreach (int scene in new[] { 1, 2, 0 })
        {
            SceneManager.LoadScene(scene);
            Frames(2);
        }
        Assert.Equal("Menu", Scene);
        Assert.True(first);
        // The menu builder makes a new AudioManager on each load, so this checks that only the
        // first one is left after coming back to the menu.
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
    }

    [Fact]
    public void LoopsGoOnTheLoopSourceAndOneShotsOnTheUISource()
    {
        StartMenu();
        AudioManager manager = AudioManager.Instance;
        AudioObject loop = Sound(0.2f, 0.7f, 1f, 1f, "Loop"), oneShot = Sound(0.2f, 0.3f, 1.2f, 1.3f, "Shot");
        loop.loopAudio = true;
        manager.Set("_testAudio", loop).Set("_testAudio2", oneShot);
        AudioSource loopSource = Field<AudioSource>(manager, "_audioSourceLoop"), ui = Field<AudioSource>(manager, "_audioSourceUI");

        manager.gameObject.SendMessage("TestAudio");
        Frames(1);
        Assert.True(loopSource.isPlaying && loopSource.loop);
        // The test expects the loop to take the top of its 0.2 to 0.7 volume range.
        Assert.Equal(("Loop", 0.7f), (loopSource.clip.name, loopSource.volume));

        manager.gameObject.SendMessage("TestAudio2");
        var (clip, volume, pitch) = Assert.Single(ui.played);
        Assert.Equal("Shot", clip.name);
        Assert.InRange(volume, 0.2f, 0.3f);
        Assert.InRange(pitch, 1.2f, 1.3f);

        manager.PlayConfirmSound();
        // The confirm sound also plays on the UI source and puts its pitch back to 1 after the
        // one-shot's raised pitch.
        Assert.Equal(("Confirm", 1f), (ui.played[1].clip.name, ui.pitch));
    }

    [Fact]
    public void AnAudioObjectPlaysOneOfItsClipsWithinItsRanges()
    {
        StartMenu();
        AudioObject sound = Sound(0.2f, 0.4f, 0.6f, 0.8f, "A", "B");
        AudioSource source = new GameObject("Speaker").AddComponent<AudioSource>();
        for (int i = 0; i < 30; i++)
        {
            sound.Play(source);
            Assert.InRange(source.played[i].volume, 0.2f, 0.4f);
            Assert.InRange(source.played[i].pitch, 0.6f, 0.8f);
        }
        Assert.Equal(new[] { "A", "B" }, source.played.Select(p => p.clip.name).Distinct().OrderBy(n => n));

        sound.useRandomPitch = false;
        sound.Play(source);
        Assert.Equal(1f, source.pitch);
    }

    [Fact]
    public void CollisionSoundOnlyForMaskedLayersAfterTheSpawnCooldown()
    {
        // An empty scene built by hand: the toy and player colliders both start at the origin, and
        // with radius 0.5 each they touch within 1.
        Engine.Start(new[] { "Test" }, _ => { });
        GameObject toy = new GameObject("Toy");
        toy.AddComponent<Collider>();
        AudioSource source = toy.AddComponent<AudioSource>();
        toy.AddComponent<Collision_Audio>().Set("_audioObject", Sound(1f, 1f, 1f, 1f, "Bump"))
            .Set("_layerMask", (LayerMask)(1 << Scenes.PlayerLayer)).Set("_useCooldown", true);
        GameObject player = new GameObject("Player") { layer = Scenes.PlayerLayer }, wall = new GameObject("Wall") { layer = 3 };
        player.AddComponent<Collider>();
        wall.AddComponent<Collider>().transform.position = new Vector3(9f, 0f, 0f);

        // The first frame's contact with the player falls inside the cooldown and makes no sound;
        // the player then leaves and 15 frames (0.3 s) pass.
        Frames(1);
        player.transform.position = new Vector3(-9f, 0f, 0f);
        Frames(15);
        // The wall now touches the toy, but its layer 3 is outside the mask.
        wall.transform.position = new Vector3();
        Frames(1);
        Assert.Empty(source.played);

        player.transform.position = new Vector3();
        Frames(1);
        Assert.Single(source.played);
    }

    [Fact]
    public void AllToysSafeWinsAndGameOverReloads()
    {
        StartMain();
        GameObject firstPlayer = Player;
        // Game over reloads the same scene, so the old player is destroyed and a new one is built.
        GameObject.Find("GameManager").SendMessage("GameOver");
        Frames(2);
        Assert.Equal("MainMockupScene", Scene);
        Assert.False(firstPlayer);

        Toy[] toys = Object.FindObjectsOfType<Toy>();
        // The point (6, 0, 2) is 2 units from each toy at z = 0 and z = 4, so both follow.
        Player.transform.position = new Vector3(6f, 0f, 2f);
        Frames(2);
        Assert.All(toys, t => Assert.Equal(Toy.ToyState.FollowingPlayer, t.currentToyState));
        // x = -24 is 2 units from the safe zone at -26; with only one toy of two safe, the scene
        // stays.
        toys[0].transform.position = new Vector3(-24f, 0f, 0f);
        Frames(3);
        Assert.Equal("MainMockupScene", Scene);

        toys[1].transform.position = new Vector3(-24f, 0f, 0f);
        Frames(2);
        Assert.Equal("Credits_GGJ2021", Scene);
    }

    [Fact]
    public void MenuFadesIntoTheGameAndCreditsReturnToTheMenu()
    {
        StartMenu();
        LevelWarp menu = Object.FindObjectsOfType<LevelWarp>()[0];
        Assert.False(menu.htpImage.activeSelf);
        menu.OpenHowToPlay();
        Assert.True(menu.htpImage.activeSelf);
        menu.CloseHowToPlay();
        Assert.False(menu.htpImage.activeSelf);

        menu.startCreditsScene();
        Frames(2);
        GameObject.Find("Credits").SendMessage("OnEndCredits");
        Frames(2);
        Assert.Equal("Menu", Scene);

        GameObject.Find("Menu").SendMessage("LoadNextLevel", 1);
        Frames(1);
        Assert.Equal("Menu", Scene);
        // Asking for the next level only fades out; the load waits for OnFadeComplete.
        Assert.Equal(new[] { "FadeOut" }, GameObject.Find("Menu").GetComponent<Animator>().triggers);
        GameObject.Find("Menu").SendMessage("OnFadeComplete");
        Frames(1);
        Assert.Equal("MainMockupScene", Scene);
    }

    [Fact]
    public void PlayerMovesAtItsSpeedAndIsKnockedAwayFromTheAttacker()
    {
        StartMain();
        Frames(10, 1f, 1f);
        Vector3 position = Player.transform.position;
        // Ten frames of full diagonal input move the player 3 units in all, split evenly between x
        // and z.
        Assert.Equal(3f, position.magnitude, 3);
        Assert.Equal(position.x, position.z, 3);

        // The attacker is 5 units behind in z, so the knock-back goes along +z, with 4 upward and
        // nothing in x.
        PlayerMovementScript.player.Attacked(position + new Vector3(0f, 0f, -5f));
        Vector3 velocity = Player.GetComponent<Rigidbody>().velocity;
        Assert.Equal((0f, 4f), (velocity.x, velocity.y));
        Assert.InRange(velocity.z, 8f, 32f);
    }

    [Fact]
    public void PlayerWalksIdlesAndFacesTheLastHorizontalInput()
    {
        StartMain();
        Animator animator = Player.GetComponent<Animator>();
        SpriteRenderer sprite = GameObject.Find("Player Sprite").GetComponent<SpriteRenderer>();
        Frames(1, 1f);
        Assert.Equal(("Player_Walk", false), (animator.state, sprite.flipX));
        Frames(1);
        Assert.Equal(("Player_Idle", false), (animator.state, sprite.flipX));
        Frames(1, -1f);
        Frames(1);
        Assert.True(sprite.flipX);

        Player.GetComponent<PlayerAnimation>().SetSpriteState(false);
        Assert.False(sprite.gameObject.activeSelf);
    }

    [Fact]
    public void ToysFollowStaySafeAndLeaveTheListWhenDestroyed()
    {
        StartMain();
        Toy toy = GameObject.Find("Toy 1").GetComponent<Toy>();
        Assert.Equal(2, Toys.toysInWorld.Count);
        Assert.Equal(Toy.ToyState.Idling, toy.currentToyState);

        // The player is 3 units from Toy 1, within its check radius of 3, so it follows and moves
        // toward the player.
        Player.transform.position = new Vector3(6f, 0f, -3f);
        Frames(10);
        Assert.Equal(Toy.ToyState.FollowingPlayer, toy.currentToyState);
        Assert.True(toy.transform.position.z < -1f);

        // Beside the safe zone, with the player 44 units off at x = 20, the toy is held as safe.
        toy.transform.position = new Vector3(-24f, 0f, 0f);
        Frames(1);
        Player.transform.position = new Vector3(20f, 0f, 0f);
        Frames(5);
        Assert.Equal(Toy.ToyState.InSafeZone, toy.currentToyState);

        // Loading the credits destroys the toys, which takes them out of the world list.
        SceneManager.LoadScene(2);
        Frames(1);
        Assert.Empty(Toys.toysInWorld);
    }

    [Fact]
    public void AFollowingToyHopsWithASoundEachHopAndRestsAfter()
    {
        StartMain();
        GameObject toy = GameObject.Find("Toy 1");
        Transform sprite = GameObject.Find("Toy 1 Sprite").transform;
        AudioSource source = toy.GetComponent<AudioSource>();
        Player.transform.position = new Vector3(6f, 0f, -3f);
        // Twenty-six frames make 0.52 s, about the middle of a 1 s hop, where the curve peaks at 1
        // and the height is 0.5.
        Frames(26);
        Assert.InRange(sprite.localPosition.y, 0.45f, 0.5f);
        Frames(60);
        // After 86 frames (1.72 s) in all, two hops have landed, each with one Hop sound.
        Assert.Equal(2, Played(source, "Hop"));

        toy.transform.position = new Vector3(-24f, 0f, 0f);
        // In the safe zone the toy stops hopping: its sprite is back at 0 and no more Hop sounds
        // play.
        Frames(60);
        Assert.Equal(0f, sprite.localPosition.y);
        Assert.Equal(2, Played(source, "Hop"));
    }

    [Fact]
    public void TheCatMeowsAfterTheCooldownThenWithJitter()
    {
        StartMain();
        AudioSource source = GameObject.Find("Cat").GetComponent<AudioSource>();
        // The 3 s meow cooldown is 150 frames; the test allows the next meow 2 to 4 s later, the
        // cooldown with jitter.
        Assert.InRange(FramesUntil(() => Played(source, "Meow") == 1), 149, 151);
        Assert.InRange(FramesUntil(() => Played(source, "Meow") == 2), 100, 200);
    }

    [Fact]
    public void AWarpPadSlidesThePlayerToItsNextSpot()
    {
        StartMain();
        CharacterController controller = Player.GetComponent<CharacterController>();
        GameObject sprite = GameObject.Find("Player Sprite");
        // On the pad at x = -6, the player's controller and sprite are turned off for the slide.
        Player.transform.position = new Vector3(-6f, 0f, 0f);
        Frames(1);
        Assert.False(controller.enabled || sprite.activeSelf);
        Frames(12);
        // The 0.5 s slide takes 25 frames; after 13, about halfway along the straight curve, the
        // player is near -13, halfway from -6 to -20.
        Assert.InRange(Player.transform.position.x, -15f, -11f);
        Frames(15);
        Assert.Equal(-20f, Player.transform.position.x);
        Assert.True(controller.enabled && GameObject.Find("Player Sprite"));
    }

    [Fact]
    public void TheFollowKeyPicksTheToyUpAndPutsItDown()
    {
        StartMain();
        Transform toy = GameObject.Find("FollowToy").transform;
        // One unit from the follow toy at z = -3, the player touches its trigger of radius 1
        // before Space is pressed.
        Player.transform.position = new Vector3(0f, 0f, -2f);
        Frames(1);
        Input.keysDown.Add(KeyCode.Space);
        Frames(1);
        Frames(10, 0f, 1f);
        // Its speed is per second, so a longer frame moves it further.
        float lagging = toy.position.z;
        Frames(1, time: 0.05f);
        Assert.Equal(lagging + 0.75f, toy.position.z, 3);
        Frames(10);
        // The player went 3 units from z = -2 to 1 and stands there, since the last calls gave no
        // input, and the toy catches up to it.
        Assert.Equal(1f, toy.position.z, 3);

        Input.keysDown.Add(KeyCode.Space);
        Frames(1);
        Frames(10, 0f, -1f);
        // A second Space puts the toy down, so it stays at z = 1 while the player walks away.
        Assert.Equal(1f, toy.position.z, 3);
    }

    [Fact]
    public void SafeZonesRegisterAndDeregister()
    {
        StartMain();
        Assert.Same(Object.FindObjectsOfType<SafeZone>()[0], Assert.Single(SafeZones._safeZonesInWorld));
        SceneManager.LoadScene(2);
        Frames(1);
        Assert.Empty(SafeZones._safeZonesInWorld);
    }
}

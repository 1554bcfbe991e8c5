// The build's scenes, made in code as the engine would load them; clips and art are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public static class Scenes
{
    /// <summary>
    /// The order gives the build index: Engine.Start loads index 0 first and LoadScene(int) picks
    /// by this index, so LoadScene(2) loads the credits.
    /// </summary>
    public static readonly string[] BuildList = { "Menu", "MainMockupScene", "Credits_GGJ2021" };
    public const int PlayerLayer = 8, TriggerLayer = 9;
    /// <summary>
    /// Masks with one bit per layer, 1 &lt;&lt; 8 = 256 for players and 1 &lt;&lt; 9 = 512 for
    /// triggers, for the scripts' OverlapSphere tests against each collider's layer.
    /// </summary>
    private static readonly LayerMask _players = 1 << PlayerLayer, _triggers = 1 << TriggerLayer;

    /// <summary>
    /// Engine.Load calls this after killing all but the kept objects; every name but the first two,
    /// the credits among them, gets a warp object named Credits.
    /// </summary>
    public static void Build(string scene)
    {
        if (scene == "Menu") { Menu(); }
        else if (scene == "MainMockupScene") { MainMockup(); }
        else { Warp("Credits"); }
    }

    private static void Menu()
    {
        GameObject audio = new GameObject("AudioManager");
        AudioManager manager = audio.AddComponent<AudioManager>();
        // Each source is stored in the AudioManager field named _audioSource plus its name; the
        // four music sources get a clip and start looping, while Loop and UI are left without a
        // clip.
        foreach (string source in new[] { "Loop", "Title", "Patrol", "Alert", "Chase", "UI" })
        {
            AudioSource audioSource = audio.AddComponent<AudioSource>();
            manager.Set("_audioSource" + source, audioSource);
            if (source is "Loop" or "UI") { continue; }
            audioSource.clip = new AudioClip { name = "Music " + source };
            audioSource.loop = true;
            audioSource.Play();
        }
        manager.Set("_testAudio", Sound("Test Loop", true)).Set("_testAudio2", Sound("Test")).Set("_UIConfirm", Sound("Confirm"));
        Warp("Menu");
    }

    private static void Warp(string name)
    {
        GameObject menu = new GameObject(name);
        LevelWarp warp = menu.AddComponent<LevelWarp>();
        warp.anim = menu.AddComponent<Animator>();
        // The how-to-play image is a separate bare object, which Program's status line finds by
        // the name HowToPlay.
        warp.htpImage = new GameObject("HowToPlay");
    }

    private static void MainMockup()
    {
        // The Player tag and layer 8 are both needed, because the cat's sight query filters by the
        // player mask and then checks the tag.
        GameObject player = Place("Player", 0f, 0f);
        player.tag = "Player";
        player.layer = PlayerLayer;
        player.AddComponent<CharacterController>();
        player.AddComponent<Rigidbody>();
        PlayerMovementScript movement = player.AddComponent<PlayerMovementScript>();
        player.AddComponent<PlayerAnimation>().Set("_movement", movement).Set("_anim", player.AddComponent<Animator>())
            .Set("_sprite", new GameObject("Player Sprite").AddComponent<SpriteRenderer>());
        new GameObject("GameManager").AddComponent<GameManager>().playerScript = movement;

        Toy("Toy 1", 6f, 0f);
        Toy("Toy 2", 6f, 4f);

        GameObject zone = Trigger("SafeZone", -26f, 0f);
        zone.layer = TriggerLayer;
        zone.AddComponent<SafeZone>();

        // The cat walks at speed 3 between patrol points at z = -2 and 2, with a sight radius of 4
        // and an attack radius of 1 set below.
        GameObject cat = Place("Cat", 12f, 0f);
        cat.AddComponent<NavMeshAgent>().speed = 3f;
        cat.AddComponent<AudioSource>();
        Transform[] patrol = { Place("Patrol A", 12f, -2f).transform, Place("Patrol B", 12f, 2f).transform };
        cat.AddComponent<catScript>().Set("_patrolPoints", patrol).Set("_sightRadius", 4f).Set("_attackRadius", 1f).Set("_playerLayer", _players);
        cat.AddComponent<catAudio>().Set("_idleMeow", Sound("Meow")).Set("_idleMeowCooldown", 3f);
        cat.AddComponent<catAnimation>();

        // A pad at x = -6 sends the player to the exit at x = -20 over 0.5 s along a straight-line
        // curve.
        Trigger("WarpPad", -6f, 0f).AddComponent<locateWarp>().Set("_teleportDuration", 0.5f)
            .Set("_teleportCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f))).nextSpot = Place("WarpExit", -20f, 0f).transform;

        GameObject follower = Trigger("FollowToy", 0f, -3f);
        follower.AddComponent<Rigidbody>();
        follower.AddComponent<toyFollowScript>();
    }

    /// <summary>
    /// Each toy notices the player within 3 units and walks at speed 10; its hop rises to 0.5 at
    /// the curve's midpoint of a 1 s hop.
    /// </summary>
    private static void Toy(string name, float x, float z)
    {
        GameObject toy = Place(name, x, z);
        toy.AddComponent<Toy>().Set("checkRadius", 3f).Set("_playerLayer", _players).Set("_triggerLayer", _triggers);
        toy.AddComponent<NavMeshAgent>().speed = 10f;
        toy.AddComponent<Rigidbody>();
        toy.AddComponent<Collider>();
        toy.AddComponent<AudioSource>();
        toy.AddComponent<ToyAnimAndSound>().Set("_sprite", new GameObject(name + " Sprite").AddComponent<SpriteRenderer>())
            .Set("_jumpCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f)))
            .Set("_jumpHeight", 0.5f).Set("_jumpDuration", 1f).Set("_jumpLandAudio", Sound("Hop"));
        toy.AddComponent<Collision_Audio>().Set("_audioObject", Sound("Bump")).Set("_layerMask", _players).Set("_useCooldown", true);
    }

    private static GameObject Place(string name, float x, float z)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.position = new Vector3(x, 0f, z);
        return gameObject;
    }

    /// <summary>
    /// Trigger colliders get radius 1 instead of the default 0.5, so against a 0.5 collider they
    /// touch within 1.5 units.
    /// </summary>
    private static GameObject Trigger(string name, float x, float z)
    {
        GameObject gameObject = Place(name, x, z);
        Collider trigger = gameObject.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.radius = 1f;
        return gameObject;
    }

    private static AudioObject Sound(string clip, bool loop = false) =>
        new AudioObject { clips = new List<AudioClip> { new AudioClip { name = clip } }, loopAudio = loop };
}

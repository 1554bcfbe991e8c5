// The engine's host part for the scripts in src/, on the engine's stand-in in stubs/: it loads the scenes,
// runs the frames and feeds typed input, printing one status line after each input line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program
{
    public const float FrameTime = 0.02f;

    public static void Main()
    {
        // A scene's first frame runs as soon as it loads, so its Awake and Start come before any input.
        Engine.Start(Scenes.BuildList, Scenes.Build);
        Engine.Frame(FrameTime);
        Sounds();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { continue; }
            string scene = SceneManager.GetActiveScene().name;
            KeyCode key = default;
            if (words.Length is 3 or 4 && float.TryParse(words[0], out float h) && float.TryParse(words[1], out float v) && int.TryParse(words[2], out int frames)
                && (words.Length == 3 || Enum.TryParse(words[3], out key) && Enum.IsDefined(key)))
            {
                // H V N [KEY]: the axes held for N frames, the key pressed in the first.
                Input.axes["Horizontal"] = h;
                Input.axes["Vertical"] = v;
                if (words.Length == 4) { Input.keysDown.Add(key); }
                for (int i = 0; i < frames; i++) { Engine.Frame(FrameTime); }
                Input.axes.Clear();
            }
            else if (words.Length is 2 or 3 && (words.Length == 2 || int.TryParse(words[2], out _)))
            {
                // OBJECT METHOD [N]: a button's click or an animation event, then a frame.
                GameObject target = GameObject.Find(words[0]);
                if (target == null) { Console.WriteLine($"no object named {words[0]} in this scene"); }
                else { target.SendMessage(words[1], words.Length == 3 ? int.Parse(words[2]) : null); }
                Engine.Frame(FrameTime);
            }
            else
            {
                Console.WriteLine($"can't read: {line}");
            }
            if (SceneManager.GetActiveScene().name != scene) { Engine.Frame(FrameTime); }
            Console.WriteLine(Status());
        }
    }

    private static string Status()
    {
        string scene = SceneManager.GetActiveScene().name, status = "scene " + scene;
        if (scene == Scenes.BuildList[0])
        {
            status += " | how-to-play " + (GameObject.Find("HowToPlay") ? "shown" : "hidden");
        }
        else if (scene == "MainMockupScene")
        {
            PlayerMovementScript player = PlayerMovementScript.player;
            AudioSource music = Object.FindObjectsOfType<AudioSource>()
                .FirstOrDefault(s => s.gameObject == AudioManager.Instance.gameObject && s.isPlaying && s.volume == 1f);
            status += $" | player {player.transform.position} health {player.health}"
                + " | toys " + string.Join(", ", Object.FindObjectsOfType<Toy>().Select(t => t.currentToyState))
                + " | follow toy " + GameObject.Find("FollowToy").transform.position
                + " | cat " + catScript.Instance.currentCatState
                + " | music " + music?.clip.name;
        }
        return status + " | sounds: " + Sounds();
    }

    // The sounds played since the last call, with how often each played.
    private static string Sounds()
    {
        AudioSource[] sources = Object.FindObjectsOfType<AudioSource>();
        string played = string.Join(", ", sources.SelectMany(s => s.played).GroupBy(p => p.clip.name)
            .Select(g => g.Count() > 1 ? $"{g.Key} x{g.Count()}" : g.Key));
        foreach (AudioSource source in sources) { source.played.Clear(); }
        return played == "" ? "none" : played;
    }
}

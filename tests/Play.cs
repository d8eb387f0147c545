/*
 * Serves as the base for all the tests. Its constructor captures console output and resets
 * PlayerPrefs, time scale, ad state, the camera-rotation flag and screen size, then registers the
 * game. The helpers load seeded scenes, step 1/60 s frames and send text commands through
 * Game.Command. Parallel test runs are turned off because this state is static.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from emptied PlayerPrefs and the example's scenes, and plays through its commands.
public abstract class Play
{
    /// <summary>
    /// Console output collects here for Said to read.
    /// </summary>
    readonly StringWriter console = new();

    protected Play()
    {
        Console.SetOut(console);
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        CFX_Demo_RotateCamera.rotating = true;
        Screen.currentResolution = new Resolution { width = 1080, height = 1920 };
        Game.Register();
    }

    // What the console got since the last call.
    protected string Said()
    {
        var said = console.ToString();
        console.GetStringBuilder().Clear();
        return said;
    }

    protected static void Load(string scene, int seed = 1)
    {
        // Seeding before the load makes the scene's random draws repeat from run to run.
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene(scene);
        // One frame runs after loading so the scene has started before the test looks at it.
        Frame();
    }

    protected static void Frame() => Engine.Frame(1 / 60f);
    protected static void Run(string command) => Game.Command(command);
    protected static GameManager Manager => Object.FindObjectOfType<GameManager>();
    protected static Toast Prefab => ((GameObject)Resources.Load("Toast", typeof(GameObject))).GetComponent<Toast>();
    protected static Toast[] Slices => Object.FindObjectsOfType<Toast>();

    // Runs frames until done, for 20 seconds at most.
    protected static void Until(Func<bool> done)
    {
        // At 1/60 s a frame, 1200 frames make 20 s, and the check throws on the try after 1201
        // frames.
        for (int i = 0; !done(); i++, Frame())
            if (i > 1200) throw new TimeoutException();
    }

    // Waits for a slice with that tag to rise out of a toaster.
    protected static GameObject Rising(string tag)
    {
        Toast slice = null;
        // The lambda stores its match in slice, and a positive vertical velocity picks one that is
        // still rising.
        Until(() => (slice = Slices.FirstOrDefault(t => t.gameObject.tag == tag && t.GetComponent<Rigidbody>().velocity.y > 0)) != null);
        return slice.gameObject;
    }

    protected static void Tap(GameObject target)
    {
        var pixel = Camera.main.WorldToScreenPoint(target.transform.position);
        // Invariant formatting keeps a dot as the decimal mark in the command.
        Run(FormattableString.Invariant($"tap {pixel.x} {pixel.y}"));
    }

    protected static GameObject Eat()
    {
        Prefab.burntToastPossibility = 9;
        var slice = Rising("Toast");
        Tap(slice);
        return slice;
    }

    protected static void Burn()
    {
        Prefab.burntToastPossibility = -1;
        Tap(Rising("BurntToast"));
    }
}

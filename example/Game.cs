// The example host: it does the part of Unity's scenes and player. It builds the scenes in code,
// runs the frames and takes a player's taps and button presses as typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        // The first argument that starts with a digit is read as the screen size, so "720x1280"
        // gives width 720 and height 1280; with no such argument the size is 1080 by 1920.
        var size = args.FirstOrDefault(a => char.IsDigit(a[0]))?.Split('x') ?? new[] { "1080", "1920" };
        // The resolution must be set before the first scene loads, because Canvas places the UI
        // root at half the width and height, and the camera maths used by Show read it too.
        Screen.currentResolution = new Resolution { width = int.Parse(size[0]), height = int.Parse(size[1]) };
        Register();
        // The first argument that doesn't start with a digit names the scene, for example
        // "Effects"; it must be a key that Register put in the builders, or the dictionary lookup
        // in LoadScene throws.
        SceneManager.LoadScene(args.FirstOrDefault(a => !char.IsDigit(a[0])) ?? "Intro");
        // One frame runs before the first listing, so every active behaviour has had OnEnable and
        // Start by then.
        Engine.Frame(1 / 60f);
        Show();
        // End of input counts as quit, so OnApplicationQuit is still sent when the input stream
        // closes.
        while (Command(Console.ReadLine() ?? "quit")) { }
    }

    // Runs one command and prints the screen; false once the player quits.
    public static bool Command(string line)
    {
        // Empty entries are dropped, so extra spaces between words do no harm and a blank line
        // gives no words at all.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are read with the invariant culture, so "0.5" means a half on any machine; a bad
        // number throws FormatException and a missing word throws IndexOutOfRangeException, and
        // the catch below takes both.
        float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
        try
        {
            // A blank line gives null here, which falls to default and is reported as unknown.
            switch (word.FirstOrDefault())
            {
                case "wait":
                    // The seconds become whole 60 Hz frames, rounded: "wait 0.5" runs 30 frames,
                    // while "wait 0.004" and any negative value run none.
                    for (int frames = (int)Math.Round(Number(1) * 60); frames > 0; frames--) Engine.Frame(1 / 60f);
                    break;
                case "tap":
                    // The tap is in screen pixels, the same space that Show prints. The frame
                    // after it lets the scripts react, and Engine.Frame clears Input.down as that
                    // frame ends.
                    Input.Touch(new Vector3(Number(1), Number(2), 0));
                    Engine.Frame(1 / 60f);
                    break;
                case "press":
                    // Buttons are matched by object name, ignoring case, so "press yes" finds Yes.
                    // Only objects active in the hierarchy are searched, so Yes and No can't be
                    // pressed while AdPopup is inactive.
                    var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name.Equals(word[1], StringComparison.OrdinalIgnoreCase));
                    // A disabled Button counts as missing, and its listeners run only when this
                    // check passes.
                    if (button == null || !button.enabled) Console.WriteLine($"{word[1]} can't be pressed");
                    else
                    {
                        button.onClick.Invoke();
                        Engine.Frame(1 / 60f);
                    }
                    break;
                // word[1] is read inside the try, so "ad" with nothing after it is reported as
                // unknown. "ad none" makes the next ad unavailable.
                case "ad" when word[1] == "none":
                    Advertisement.ready = false;
                    break;
                // Any ShowResult name in any case, such as "ad skipped", makes ads ready and sets
                // how the next one ends.
                case "ad" when Enum.TryParse(word[1], true, out ShowResult result):
                    Advertisement.ready = true;
                    Advertisement.result = result;
                    break;
                case "quit":
                    // Sends OnApplicationQuit to active behaviours; returning false ends the loop
                    // in Main with no final listing.
                    Engine.Quit();
                    return false;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
        {
            Console.WriteLine($"unknown command: {line}");
        }
        // The screen is printed after every command except quit, including commands that failed.
        Show();
        return true;
    }

    static void Show()
    {
        Console.WriteLine($"== {SceneManager.GetActiveScene().name}");
        foreach (var t in Object.FindObjectsOfType<Transform>())
        {
            // The first of Text, Image, MeshRenderer and ParticleSystem found decides how an
            // object is described; objects with none of these, such as the Canvas or a camera, are
            // not listed.
            var look = t.GetComponent<Text>() is Text text ? $"\"{text.text}\""
                : t.GetComponent<Image>() is Image image ? $"{image.sprite?.name} alpha {image.color.a:F1}"
                : t.GetComponent<MeshRenderer>() is MeshRenderer mesh ? string.Join(", ", mesh.materials.Select(m => m.name))
                : t.GetComponent<ParticleSystem>() is ParticleSystem particles ? (particles.IsAlive(true) ? "playing" : "stopped") : null;
            // UI objects hang under a Canvas placed at the screen centre, so their world position
            // is already in pixels: at 1080 by 1920, Heart1 at -440 860 prints at 100 1820. Every
            // other object, listed or not, is projected through the main camera. In SampleScene
            // one pixel is 12/1920 = 0.00625 units, so Toaster1, at world -1.5 -3 with the camera
            // at 0 2, prints at 300 160.
            var at = t is RectTransform ? t.position : Camera.main.WorldToScreenPoint(t.position);
            if (look != null) Console.WriteLine($"  {t.gameObject.name} [{t.gameObject.tag}] at {at.x:F0} {at.y:F0}, turned {t.eulerAngles}: {look}");
        }
        // Output that active behaviours write from OnDrawGizmos follows the object list.
        Engine.DrawGizmos();
    }

    // Registers the scene builders and the prefabs, as the scene files and Resources folder would.
    public static void Register()
    {
        // LoadScene looks builders up by these names and calls them after it has removed the
        // previous scene's objects.
        SceneManager.builders["Intro"] = Intro;
        SceneManager.builders["SampleScene"] = SampleScene;
        SceneManager.builders["Effects"] = Effects;

        var toast = Make("Toast", null, 0, 0, typeof(Toast), typeof(Rigidbody), typeof(BoxCollider));
        toast.tag = "Toast";
        // Physics.Step skips layer pairs registered with IgnoreLayerCollision, so this layer
        // number decides which boxes a toast can hit.
        toast.layer = 9;
        // The box is thin in depth: two toasts overlap only when their centres are closer than 1
        // unit in x and y and 0.2 in z.
        toast.GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.2f);
        var slice = toast.GetComponent<Toast>();
        // Art makes a new named asset on each call, so these materials are distinct objects from
        // any others with the same name.
        slice.burnt = Art<Material>("burnt");
        slice.burntCrust = Art<Material>("burntCrust");
        slice.burntToastPossibility = 7;
        Paint(toast, "bread", "crust");
        Resources.Add(toast);

        var crumb = Make("Crumb", null, 0, 0, typeof(Crumb), typeof(ParticleSystem));
        // A non-looping system counts as alive only for its duration after it is enabled, so once
        // that has passed Show prints a crumb as stopped.
        crumb.GetComponent<ParticleSystem>().loop = false;
        Resources.Add(crumb);
    }

    static void Intro()
    {
        var logo = Picture("Logo", Canvas().transform, 0, 0, "logo");
        logo.AddComponent<Intro>().speed = 2;
    }

    static void SampleScene()
    {
        // The camera sits at z -10 and looks along +z; an orthographic size of 6 puts 12 world
        // units across the screen height.
        var camera = Make("Main Camera", null, 0, 2, typeof(Camera));
        // Camera.main finds the camera by this tag, and Show projects every non-UI object through
        // it.
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 2, -10);
        camera.GetComponent<Camera>().orthographicSize = 6;

        // CanvasRescale's fields are filled below from the same objects that the GameManager gets,
        // so both scripts act on one set of UI objects.
        var canvas = Canvas().AddComponent<CanvasRescale>();
        var ui = canvas.transform;
        // GameManager is made before the buttons, because they bind its methods as click
        // listeners.
        var gm = Make("GameManager", ui, 0, 0, typeof(RectTransform), typeof(GameManager)).GetComponent<GameManager>();
        // While an object is inactive, neither it nor its children appear in Show or can be found
        // by the press command.
        Picture("Menu", gm.transform, 0, 0, "menu").SetActive(false);
        gm.lives = 3;
        gm.shadow = Picture("Shadow", ui, 0, 0, "shadow");
        gm.logo = Picture("Logo", ui, 0, 600, "logo");
        gm.logo.SetActive(false);
        gm.scoreText = Make("Score", ui, 0, 800, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        gm.healthList = new List<GameObject> { Picture("Heart1", ui, -440, 860, "heart"), Picture("Heart2", ui, -340, 860, "heart"), Picture("Heart3", ui, -240, 860, "heart") };
        // UI positions are pixel offsets from the screen centre, so 440 860 is near the top right
        // of the default 1080 by 1920 screen.
        gm.pauseButton = Press("Pause", ui, 440, 860, "pause", gm.pause);
        gm.resumeButton = Press("Resume", ui, 0, 200, "resume", gm.resume);
        gm.restartButton = Press("Restart", ui, 0, -300, "restart", gm.restart);
        gm.continueButton = Press("Continue", ui, 0, -500, "continue", gm.watchAdBeforeContinue);
        gm.vibrationButton = Press("Vibration", ui, -150, 0, "vibrationOn", gm.vibration);
        gm.soundButton = Press("Sound", ui, 150, 0, "soundOn", gm.sound);
        gm.currentScore = Picture("CurrentScore", ui, 0, 400, "currentScore");
        gm.highScore = Picture("HighScore", ui, 0, 250, "highScore");
        // The Value texts are children of the score pictures and are kept in no field here.
        Make("Value", gm.currentScore.transform, 0, 0, typeof(RectTransform), typeof(Text));
        Make("Value", gm.highScore.transform, 0, 0, typeof(RectTransform), typeof(Text));
        // The popup reuses the shadow sprite as a backdrop, and Yes and No are its children, so
        // they can only be pressed while it is active.
        gm.adPopup = Picture("AdPopup", ui, 0, 0, "shadow");
        Picture("AdWindow", gm.adPopup.transform, 0, 0, "adWindow");
        Press("Yes", gm.adPopup.transform, -150, -100, "yes", gm.yesButton);
        Press("No", gm.adPopup.transform, 150, -100, "no", gm.noButton);
        // The fireworks are root objects placed in world units, not under the canvas; their
        // particle systems loop, so Show reports them as playing while they are active.
        gm.spikeFirework = Make("SpikeFirework", null, -2, 5, typeof(ParticleSystem));
        gm.tornadoFirework = Make("TornadoFirework", null, 2, 5, typeof(ParticleSystem));
        gm.soundOn = Art<Sprite>("soundOn");
        gm.soundOff = Art<Sprite>("soundOff");
        gm.vibrationOn = Art<Sprite>("vibrationOn");
        gm.vibrationOff = Art<Sprite>("vibrationOff");

        canvas.score = gm.scoreText.gameObject;
        canvas.continueButton = gm.continueButton.gameObject;
        canvas.pauseButton = gm.pauseButton.gameObject;
        canvas.resumeButton = gm.resumeButton.gameObject;
        canvas.restartButton = gm.restartButton.gameObject;
        canvas.vibrationButton = gm.vibrationButton.gameObject;
        canvas.soundButton = gm.soundButton.gameObject;
        canvas.currentScore = gm.currentScore;
        canvas.highScore = gm.highScore;
        canvas.health = gm.healthList[0];
        canvas.health1 = gm.healthList[1];
        canvas.health2 = gm.healthList[2];
        canvas.adShadow = gm.adPopup;

        var audio = Make("AudioManager", null, 0, 0, typeof(AudioManager), typeof(AudioSource)).GetComponent<AudioManager>();
        audio.audioSource = audio.GetComponent<AudioSource>();
        audio.audioSourceMusic = Make("Music", audio.transform, 0, 0, typeof(AudioSource)).GetComponent<AudioSource>();
        // Range(1, 8) yields 1 to 8, giving the clips bite1 to bite8.
        audio.biteList = Enumerable.Range(1, 8).Select(i => Art<AudioClip>("bite" + i)).ToList();
        audio.burnt = Art<AudioClip>("burnt");
        audio.pause = Art<AudioClip>("pause");
        audio.resume = Art<AudioClip>("resume");
        audio.toasterNormal = Art<AudioClip>("toasterNormal");
        audio.toasterSpam = Art<AudioClip>("toasterSpam");

        Make("AdManager", null, 0, 0, typeof(AdManager));
        var maker = Make("ToastMaker", null, 0, -3, typeof(ToastMaker)).GetComponent<ToastMaker>();
        maker.minSpawn = 1;
        maker.maxSpawn = 2.5f;
        maker.nextLevelPoint = 5;
        // The toasters are children of ToastMaker, so their local offsets put them at world -1.5
        // -3 and 1.5 -3.
        Paint(Make("Toaster1", maker.transform, -1.5f, 0, typeof(Gizmo)), "toaster");
        Paint(Make("Toaster2", maker.transform, 1.5f, 0, typeof(Gizmo)), "toaster");
        Paint(Make("Kol", null, 0, 1), "lever");
        var ground = Paint(Make("Ground", null, 0, -4.5f, typeof(BoxCollider)), "ground");
        ground.tag = "Ground";
        // The ground box is 100 wide and 1 high around y -4.5; with the toast's height of 1, a
        // toast overlaps it once the toast's centre drops below y -3.5.
        ground.GetComponent<BoxCollider>().size = new Vector3(100, 1, 10);
        // The spam toaster keeps the default box of 1 unit, so Physics.Raycast can hit it.
        Paint(Make("SpamToaster", null, 2.5f, 1, typeof(BoxCollider)), "toaster").tag = "SpamToast";
        Make("PlayerActions", null, 0, 0, typeof(PlayerActions));
    }

    static void Effects()
    {
        var camera = Make("Camera", null, 0, 0, typeof(Camera), typeof(CFX_Demo_RotateCamera));
        // Show needs this tag to find the camera, because it projects every object in this scene.
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // The rotation centre is an empty root at the origin; it has no visible component, so Show
        // doesn't list it.
        camera.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = Make("Centre", null, 0, 0).transform;

        var shot = Make("Shot", null, 0, 0, typeof(ParticleSystem), typeof(CFX_AutoStopLoopedEffect), typeof(CFX_AutoDestructShuriken), typeof(CFX_Demo_Translate));
        shot.GetComponent<CFX_Demo_Translate>().speed = 2;
        shot.GetComponent<CFX_Demo_Translate>().axis = Vector3.up;
        Paint(Make("Spinner", null, -3, 0, typeof(CFX_AutoRotate)), "spinner").GetComponent<CFX_AutoRotate>().rotation = new Vector3(0, 0, 90);
        var spark = Make("Spark", null, 3, 3, typeof(ParticleSystem), typeof(CFX_Demo_RandomDir), typeof(CFX_Demo_RandomDirectionTranslate));
        spark.GetComponent<CFX_Demo_RandomDirectionTranslate>().gravity = true;
        spark.GetComponent<CFX_Demo_RandomDirectionTranslate>().speed = 2;
    }

    /// <summary>
    /// The parent is set before the position, and SetParent keeps local values, so x and y are
    /// offsets from the parent, and z is always 0.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
    {
        var made = new GameObject(name, components);
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    /// <summary>
    /// The canvas sits at the screen centre, which makes each UI child's world position a screen
    /// pixel position.
    /// </summary>
    static GameObject Canvas() => Make("Canvas", null, Screen.currentResolution.width / 2f, Screen.currentResolution.height / 2f, typeof(RectTransform));

    static GameObject Picture(string name, Transform parent, float x, float y, string sprite)
    {
        var picture = Make(name, parent, x, y, typeof(RectTransform), typeof(Image));
        picture.GetComponent<Image>().sprite = Art<Sprite>(sprite);
        return picture;
    }

    static Button Press(string name, Transform parent, float x, float y, string sprite, Action onClick)
    {
        var button = Picture(name, parent, x, y, sprite).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject Paint(GameObject target, params string[] materials)
    {
        (target.GetComponent<MeshRenderer>() ?? target.AddComponent<MeshRenderer>()).materials = materials.Select(Art<Material>).ToArray();
        return target;
    }

    /// <summary>
    /// Two calls with the same name give two distinct objects, and Object's equality operator
    /// compares live objects by reference.
    /// </summary>
    static T Art<T>(string name) where T : Object, new() => new T { name = name };
}

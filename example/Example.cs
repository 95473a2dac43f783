// The host's part, done by hand: builds the scenes in code as the engine's scene files would hold them, loads one,
// runs frames of 0.02 s, feeds timed input and prints what the screen shows.
//   dotnet run --project example -- SCENE [--android] ITEM...
// ITEM is T:ACTION, done at T seconds (Left, Right, TurnLeft, TurnRight, Ad, NormalAd), or a bare T, which prints the scene.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds three scenes in code, registers them with Engine and plays one against a timed list of
/// inputs, printing what is active. Main registers the builders, switches the platform to Android
/// when asked, hands the scene and the other arguments to Play, and at the end prints the saved
/// preferences file. Play turns each item's time into a count of 0.02 s frames and steps Engine
/// until that count is reached. It then prints, or calls Act, which either sets one frame of input
/// or calls a script method at once. The scene builders create objects through Make and its helpers
/// and fill in the scripts' public fields; the tests use the same Register, Play, Act and Frame.
/// </summary>
public static class Example
{
    /// <summary>
    /// Every item time is rounded to a whole number of these steps, so 1.5 s is frame 75.
    /// </summary>
    public const float Frame = 0.02f;

    public static void Main(string[] args)
    {
        // Builders must be registered before Play, since Load looks the name up in Engine.scenes
        // and an unknown name throws KeyNotFoundException.
        Register();
        // args[0] is always taken as the scene, so the flag has to come after the scene name; it
        // is dropped from the items wherever it stands.
        if (args.Contains("--android")) Application.platform = RuntimePlatform.Android;
        Play(args[0], args.Skip(1).Where(arg => arg != "--android").ToArray());
        Console.WriteLine("PlayerPrefs:");
        // The file is read after the run, so it shows every key that this run or an earlier one
        // saved; it is missing until some script saves a key.
        if (File.Exists("PlayerPrefs.txt")) Console.WriteLine(File.ReadAllText("PlayerPrefs.txt").TrimEnd());
    }

    /// <summary>Loads the scene and does each item at its time; the run ends after the last item, with the scene printed.</summary>
    public static void Play(string scene, params string[] items)
    {
        // Load rebuilds the scene from scratch, but Time.time is not reset, so game time keeps
        // growing across Play calls while item times here count from this call.
        Engine.Load(scene);
        int frame = 0;
        foreach (var item in items.Select(item => item.Split(':')))
        {
            // Items must be in time order, because a time at or before the current frame steps
            // nothing and the item happens now. For "2:Right", at is 100, so 100 frames run before
            // the key is set.
            for (int at = (int)Math.Round(double.Parse(item[0], CultureInfo.InvariantCulture) / Frame); frame < at; frame++)
                Engine.Step(Frame);
            // A bare time prints without another step; an action is only set up here and is seen
            // by the scripts on the next Step, which the following item or the block below runs.
            if (item.Length == 1) Print(frame);
            else Act(item[1]);
        }
        // A last action takes effect in one more frame.
        if (items.Length == 0 || items[^1].Contains(':'))
        {
            // With no items this is the only step, so Start runs and the print shows 0.02 s.
            Engine.Step(Frame);
            Print(++frame);
        }
    }

    /// <summary>Does ACTION as a player would, for the next frame.</summary>
    public static void Act(string action)
    {
        // Left and Right go through Input, which Engine.Step clears after the frame's Update, so
        // they last exactly one frame; the Turn and Ad actions call the script at once, without a
        // step.
        if (action == "Left" || action == "Right")
        {
            // Integer division puts the tap at x 270 for Left or 810 for Right on the 1080-wide
            // screen, the middle of that half; y is fixed at 500.
            if (Application.platform == RuntimePlatform.Android)
                Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(action == "Left" ? Screen.width / 4 : Screen.width * 3 / 4, 500) } };
            else
                Input.keysDown = new[] { action == "Left" ? KeyCode.LeftArrow : KeyCode.RightArrow };
        }
        else if (action == "TurnLeft") Find<PlayerMotion>()?.TurnLeft();
        else if (action == "TurnRight") Find<PlayerMotion>()?.TurnRight();
        // A hidden button can't be clicked.
        else if (action == "Ad") Find<ADControll>()?.ShowAD();
        else if (action == "NormalAd") Find<ADControll>()?.ShowNormalAD();
        else throw new ArgumentException("unknown action " + action);
    }

    /// <summary>
    /// Searches active objects in creation order and returns null when none has a T, so the ?.
    /// calls in Act then do nothing.
    /// </summary>
    static T Find<T>() where T : Component => Engine.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    static void Print(int frame)
    {
        // The time is frame times Frame, so frame 75 prints 1.50 s. Objects follow in creation
        // order, each with its position, its z angle and either its text or, when it has no text,
        // its image alpha.
        Console.WriteLine($"== {Engine.scene} at {frame * Frame:0.00} s");
        foreach (var o in Engine.objects.Where(o => o.activeSelf))
        {
            var text = o.GetComponent<Text>();
            var image = o.GetComponent<Image>();
            Console.WriteLine($"  {o.name} ({o.transform.position.x:0.00}, {o.transform.position.y:0.00}) {o.transform.eulerAngles.z:0}°"
                + (text != null ? $" \"{text.text}\"" : image != null ? $" alpha {image.color.a:0.00}" : ""));
        }
    }

    public static void Register()
    {
        // Only the builders are stored; each Load runs one again, so a reload starts from freshly
        // made objects and fields.
        Engine.scenes["Home"] = () => Scene("Home", Home);
        Engine.scenes["New"] = () => Scene("New", New);
        Engine.scenes["Level1"] = () => Scene("Level1", Level1);
    }

    static void Scene(string name, Action build)
    {
        // The line is printed on every load, including reloads that a script asks for, so the
        // output marks each scene change.
        Console.WriteLine($"-- scene {name} loaded");
        build();
    }

    static void Home()
    {
        var deaths = Make("DeathTimeText", 0, 3);
        deaths.AddComponent<Text>();
        deaths.AddComponent<DeathTimeText>();
        var sentence = Make("RandomText", 0, 0);
        sentence.AddComponent<Text>();
        sentence.AddComponent<RandomText>();
    }

    static void New()
    {
        // The Tutorial panel starts at zero scale and fully clear; the tests expect it at scale 1
        // and nearly opaque white after a second.
        var controller = Make("GameControllerFornew", 0, 0).AddComponent<GameControllerFornew>();
        var tutorial = Make("Tutorial", 0, 0, 0, 0);
        tutorial.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        tutorial.AddComponent<PanelSpread>();
        controller.Tutorial = tutorial.transform;
        controller.TutorialText = Make("TutorialText", 0, 0).AddComponent<Text>();
        PlayerAndCamera();
        // A long corridor, so that the hints have time to change before the coins above are reached.
        var burst = Prefab("CoinDestroy");
        Coin("Coin1", 0, 20, burst);
        Coin("Coin2", 2, 38, burst);
        // The corridor's inside runs from x -3 to 3 and from y -3 to 40, which holds Coin1 at (0,
        // 20) and Coin2 at (2, 38).
        Walls(-3, 3, -3, 40);
    }

    static void Level1()
    {
        var controller = Make("GameController", 0, 0).AddComponent<GameController>();
        // goalTime is in seconds; the tests pass the level at 3.3 s or 4.4 s, and expect it to
        // fail when every coin is taken after 5 s.
        controller.goalTime = 5;
        controller.coinText = Make("CoinText", 0, 0).AddComponent<Text>();
        controller.timeText = Make("TimeText", 0, 0).AddComponent<Text>();
        // Panels and their parts start hidden; only the parts given withText get a Text, and those
        // are the ones whose words are read back.
        controller.GameOverPanel = Panel("GameOverPanel");
        controller.gameOverPanelText = Hidden("GameOverPanelText");
        controller.gameOverPanelRestart = Hidden("GameOverPanelRestart");
        controller.gameOverPanelBack = Hidden("GameOverPanelBack");
        controller.gameOverReason = Hidden("GameOverReason", true);
        controller.gameOverTime = Hidden("GameOverTime", true);
        controller.GamePassPanel = Panel("GamePassPanel");
        controller.gamePassPanelText = Hidden("GamePassPanelText");
        controller.gamepassPanelTime = Hidden("GamePassPanelTime", true);
        controller.gamepassPanelBestTime = Hidden("GamePassPanelBestTime", true);
        controller.gamePassPanelRestart = Hidden("GamePassPanelRestart");
        controller.gamePassPanelBack = Hidden("GamePassPanelBack");
        controller.gamePassPanelNext = Hidden("GamePassPanelNext");
        var goal = Make("GoalText", 0, 0);
        goal.AddComponent<Text>();
        goal.AddComponent<GoalText>().gameController = controller.gameObject;
        // The ad button starts at zero scale; the tests expect scale 1 once the ad is ready and
        // the level has at least seven deaths.
        Make("ADButton", 0, 0, 0, 0).AddComponent<ADControll>();
        PlayerAndCamera();
        var burst = Prefab("CoinDestroy");
        Coin("Coin1", 0, 3, burst);
        Coin("Coin2", 0, 6, burst);
        Coin("Coin3", 4.5f, 6, burst);
        // The inside runs from x -7 to 7 and from y -5 to 10; with no input the player heads up at
        // 3 per second and reaches the top wall after about 3.2 s.
        Walls(-7, 7, -5, 10);
        // The moving and spinning bars are 0.3 thick and tagged Wall like the border. They have no
        // Rigidbody2D, so, like walls and coins, they only collide with the player.
        var mover = Make("MoveWhite", -5.5f, 8, 1, 0.3f, "Wall");
        mover.AddComponent<BoxCollider2D>();
        var move = mover.AddComponent<MoveWhite>();
        move.speed = 2;
        move.backTime = 1.5f;
        var spinner = Make("RotateWhite", -4, 3, 2, 0.3f, "Wall");
        spinner.AddComponent<BoxCollider2D>();
        var rotate = spinner.AddComponent<RotateWhite>();
        rotate.speed = 90;
        rotate.ifReverse = true;
        rotate.reverseTime = 2;
    }

    /// <summary>
    /// Each new GameObject adds itself to Engine.objects, so whatever Make creates belongs to the
    /// loaded scene; width and height go into the scale, which is also the object's collision box.
    /// </summary>
    static GameObject Make(string name, float x, float y, float width = 1, float height = 1, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.position = new Vector2(x, y);
        made.transform.localScale = new Vector3(width, height, 1);
        return made;
    }

    /// <summary>
    /// Step skips inactive objects, so a hidden object's scripts get neither Start nor Update until
    /// it is shown.
    /// </summary>
    static GameObject Hidden(string name, bool withText = false)
    {
        var hidden = Make(name, 0, 0);
        if (withText) hidden.AddComponent<Text>();
        hidden.SetActive(false);
        return hidden;
    }

    static GameObject Panel(string name)
    {
        var panel = Hidden(name);
        // Alpha 0 keeps the panel clear until a script changes its colour.
        panel.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        return panel;
    }

    // A prefab stays out of sight; Instantiate makes active copies of it.
    static ParticleSystem Prefab(string name) => Hidden(name).AddComponent<ParticleSystem>();

    static void PlayerAndCamera()
    {
        // The player is the only object with a Rigidbody2D, and Step only tests pairs where at
        // least one side has a body, so every collision in these scenes involves the player.
        var player = Make("Player", 0, 0, 0.5f, 0.5f, "Player");
        var motion = player.AddComponent<PlayerMotion>();
        motion.ballStartSpeed = PlayerMotion.BallStartSpeed.Forward;
        motion.playerDestroy = Prefab("PlayerDestroy");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<TrailRenderer>();
        player.AddComponent<AudioSource>();
        var camera = Make("Main Camera", 0, 0);
        // At z -10 the camera sits behind the plane; the tests expect this offset to the player to
        // hold while the player exists.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<CameraMove>().player = player.transform;
    }

    static void Coin(string name, float x, float y, ParticleSystem burst)
    {
        var coin = Make(name, x, y, 0.5f, 0.5f, "Coin");
        // All coins share the one burst prefab that the scene builder passes in.
        coin.AddComponent<CoinMotion>().destroyCoin = burst;
        coin.AddComponent<BoxCollider2D>();
        coin.AddComponent<SpriteRenderer>();
        coin.AddComponent<AudioSource>();
    }

    // Four walls of thickness 1 around the inside from left to right and bottom to top.
    static void Walls(float left, float right, float bottom, float top)
    {
        // The horizontal walls are 2 wider than the inside, so they cover the corners. For
        // Walls(-7, 7, -5, 10) the top wall is at (0, 10.5) and 16×1, the bottom wall at (0, -5.5)
        // and 16×1, the left wall at (-7.5, 2.5) and 1×15, and the right wall at (7.5, 2.5) and
        // 1×15.
        foreach (var (x, y, width, height) in new[] { ((left + right) / 2, top + 0.5f, right - left + 2, 1f), ((left + right) / 2, bottom - 0.5f, right - left + 2, 1f),
            (left - 0.5f, (bottom + top) / 2, 1f, top - bottom), (right + 0.5f, (bottom + top) / 2, 1f, top - bottom) })
            Make("Wall", x, y, width, height, "Wall").AddComponent<BoxCollider2D>();
    }
}

// The example does Unity's part: it builds the game's scene in code, runs frames at 60 a second
// and turns typed commands into the player's touches. Art and sounds are blank named placeholders.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The fixed step of every simulated frame, about 0.0167 seconds; Host.Step scales it by
    /// Time.timeScale into Time.deltaTime.
    /// </summary>
    public const float frame = 1f / 60f;

    const string usage = "commands: state NAME | wait SECONDS | tap X Y | swipe X0 Y0 X1 Y1 SECONDS | shop ID";

    public static void Main()
    {
        BuildScene();
        // One frame runs before the first status line, so every script has had its Start and first
        // Update.
        Host.Step(frame);
        Console.WriteLine(Status());
        string line;
        // Reads commands until input ends; RemoveEmptyEntries drops the empty words that repeated
        // spaces would give, and a failed command prints the usage line instead of the status.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)) ? Status() : usage);
        }
    }

    /// <summary>
    /// What Unity loads: the config objects, as a built game starts from its config scene, then the
    /// game scene. Left alone, cubes stack above failHeight on the spots and end the game.
    /// </summary>
    public static void BuildScene()
    {
        Host.Clear();
        Host.SetScreen(720, 1280);

        // AddComponent wakes a component at once on an active object, so these singletons run
        // Awake and set their instance before any object below exists.
        GameObject config = new GameObject("Config");
        config.AddComponent<ConfigCommonScript>();
        config.AddComponent<GameControllerScript>();
        config.AddComponent<AudioSource>();
        config.AddComponent<SFXControllerScript>();

        GameObject ballSpot = new GameObject("BallSpot");
        ballSpot.transform.position = new Vector3(0f, 0.4f, 0f);
        ballSpot.AddComponent<BallSpotScript>();
        for (int i = 0; i < 5; ++i)
        {
            GameObject pinSpot = new GameObject("PinSpot" + (i + 1));
            // Five spots in a row at z 9, one unit apart: i 0 gives PinSpot1 at x -2 with
            // pinSpotNumber 0, and i 4 gives PinSpot5 at x 2.
            pinSpot.transform.position = new Vector3(i - 2f, 0f, 9f);
            pinSpot.AddComponent<PinSpotScript>().pinSpotNumber = i;
        }

        GameObject cameraGo = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraGo.transform.position = new Vector3(0f, 8f, -6f);
        cameraGo.transform.rotation = Quaternion.AngleAxis(35f, Vector3.right);
        cameraGo.AddComponent<Camera>().orthographicSize = 7f;
        CameraScript cameraScript = cameraGo.AddComponent<CameraScript>();
        cameraScript.objectToTrack = ballSpot;
        cameraScript.minOrthSizePortrait = 7f;

        GameObject alley = new GameObject("Alley");
        alley.transform.position = new Vector3(0f, -0.5f, 5f);
        // A unit box scaled and placed so that its top is at y 0, it is 6 wide, and it reaches
        // from z -2 to z 12, past the pin spots.
        alley.transform.localScale = new Vector3(6f, 1f, 14f);
        alley.AddComponent<BoxCollider>();
        alley.AddComponent<Renderer>().sharedMaterial = new Material("alley1");

        GameObject pinCube = Prefab("PinCube", 0.4f, new Material("pin1"));
        pinCube.AddComponent<BoxCollider>();
        pinCube.AddComponent<PinCubeScript>();
        // Debris edges are a third of a pin cube's.
        GameObject debris = Prefab("Debris", 0.4f / 3f, null);
        debris.AddComponent<BoxCollider>();

        GameObject game = new GameObject("Game");
        GameSceneScript scene = game.AddComponent<GameSceneScript>();
        game.AddComponent<SwipeDetectionScript>();
        scene.failHeight = 1.2f;
        scene.gameOverSound = new AudioClip("gameOver");
        scene.throwSound = new AudioClip("throw");
        scene.ballHitPinsSound = new[] { new AudioClip("hitPins1"), new AudioClip("hitPins2") };
        scene.alley = alley;
        scene.alleyMaterials = Enumerable.Range(1, 8).Select(i => new Material("alley" + i)).ToArray();
        scene.pinMaterials = Enumerable.Range(1, 8).Select(i => new Material("pin" + i)).ToArray();
        scene.pinCubePool = Pool("PinCubePool", pinCube, 20);
        // Eight ball pools of three, each with its own prefab and material; a copy keeps its
        // prefab's name, which Status prints.
        scene.ballPools = Enumerable.Range(1, 8).Select(i =>
        {
            GameObject ball = Prefab("Ball" + i, 0.8f, new Material("ball" + i));
            ball.AddComponent<SphereCollider>();
            ball.AddComponent<BallScript>();
            return Pool("BallPool" + i, ball, 3);
        }).ToArray();
        scene.debrisPool = Pool("DebrisPool", debris, 54);
        scene.tutorialSprite = new Sprite("tutorial");
        scene.gameCamera = cameraScript;
    }

    // An inactive object, as a prefab is: Awake runs only on its copies.
    static GameObject Prefab(string name, float scale, Material material)
    {
        GameObject go = new GameObject(name);
        // Deactivated before its components are added, because AddComponent on an active object
        // would run their Awake on the prefab itself.
        go.SetActive(false);
        go.transform.localScale = Vector3.one * scale;
        go.AddComponent<Rigidbody>();
        go.AddComponent<Renderer>().sharedMaterial = material;
        // Every prefab, the balls and pin cubes included, gets a DebrisScript.
        go.AddComponent<DebrisScript>();
        return go;
    }

    static ObjectPoolScript Pool(string name, GameObject prefab, int size)
    {
        GameObject go = new GameObject(name);
        // Inactive while it is set up: ObjectPoolScript fills itself in Awake, which only the
        // SetActive(true) below triggers, after objectPrefab and poolSize are in place.
        go.SetActive(false);
        ObjectPoolScript pool = go.AddComponent<ObjectPoolScript>();
        pool.objectPrefab = prefab;
        pool.poolSize = size;
        go.SetActive(true);
        return pool;
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Frames(seconds); ++i)
        {
            Host.Step(frame);
        }
    }

    /// <summary>
    /// At least one frame, rounded to the nearest: 1 second gives 60, 0.01 gives round(0.6) = 1,
    /// and 0 gives 1.
    /// </summary>
    static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / frame)); }

    /// <summary>
    /// Presses at from, moves to to over that many seconds and releases there; a tap is a swipe of
    /// no length.
    /// </summary>
    public static void Swipe(Vector3 from, Vector3 to, float seconds)
    {
        Host.Press(from);
        // The press gets a frame of its own, so Update sees the button go down at from before any
        // movement.
        Host.Step(frame);
        int frames = Frames(seconds);
        for (int i = 1; i <= frames; ++i)
        {
            // Position is i/frames of the way: a 0.5 second swipe takes 30 frames, is halfway at i
            // 15 and reaches to on the last.
            Host.Move(Vector3.Lerp(from, to, i / (float)frames));
            if (i == frames)
            {
                // Released on the last step, so that frame reports both the end position and the
                // button going up; a tap of 0 seconds is one press frame and one release frame.
                Host.Release();
            }
            Host.Step(frame);
        }
    }

    static bool Run(string[] words)
    {
        // Invariant culture reads 0.5 the same on any system; a missing word throws
        // IndexOutOfRangeException and a bad number FormatException, and both are caught below.
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        try
        {
            // An empty line has no words[0] and throws; an unknown command falls out of the
            // switch; either way the result is false.
            switch (words[0])
            {
                case "state":
                    // Enum.Parse is case-sensitive here and throws ArgumentException on a name
                    // that is not a state.
                    GameSceneScript.instance.SetState(Enum.Parse<GameSceneScript.EState>(words[1]));
                    return true;
                case "wait":
                    Wait(number(1));
                    return true;
                case "tap":
                    Swipe(new Vector3(number(1), number(2), 0f), new Vector3(number(1), number(2), 0f), 0f);
                    return true;
                case "swipe":
                    Swipe(new Vector3(number(1), number(2), 0f), new Vector3(number(3), number(4), 0f), number(5));
                    return true;
                case "shop":
                    GameSceneScript.instance.ShopItemActive(words.Length > 1 ? words[1] : "");
                    return true;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
        }
        return false;
    }

    public static string Status()
    {
        GameSceneScript game = GameSceneScript.instance;
        // Active balls of all pools, each placed on the screen by the main camera and rounded to
        // whole pixels.
        var balls = game.ballPools.SelectMany(pool => pool.GetAllActiveObjectsList()).Select(ball =>
        {
            Vector3 screen = Camera.main.WorldToScreenPoint(ball.transform.position);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0},{3:0}", ball.name, ball.GetComponent<BallScript>().state, screen.x, screen.y);
        });
        return string.Format(CultureInfo.InvariantCulture,
            "state {0} | score {1} | time {2:0.00} | difficulty {3:0.00} | tokens {4} | tutorial {5} | timeScale {6} | balls: {7} | cubes {8} | debris {9}",
            game.GetState(), game.Score(), game.GetGameTime(), game.Difficulty(), GameControllerScript.instance.tokens,
            GameControllerScript.instance.IsTutorialDisplayed() ? "shown" : "hidden", Time.timeScale, string.Join(", ", balls),
            game.pinCubePool.GetAllActiveObjectsList().Count, game.debrisPool.GetAllActiveObjectsList().Count);
    }
}

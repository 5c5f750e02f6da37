// Does the engine's part for the Unity stand-in of stubs/: builds each scene in code from the scripts
// of src/ (art is a blank placeholder), loads the one named by the first argument, runs one frame,
// then plays it by the commands read from standard input: wait S, click NAME, key A, show.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Register fills Engine.scenes with the builders below; it must run before Engine.Open, which
// looks the name up in that dictionary and throws KeyNotFoundException for any name not
// registered, such as a mistyped first argument.
Scenes.Register();
Engine.Open(args.Length > 0 ? args[0] : "Main Menu");
// This first frame gives the new scene's behaviours their Awake, Start and first Update before any
// command is read, so an immediate show or click sees the scene already set up.
Engine.Frame();
string line;
// Reading stops at the end of input or as soon as Engine.quit is set, which Application.Quit does.
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    // Splitting into at most two parts keeps everything after the first space as one argument, so
    // "click Game Over" names that whole object; a blank line gives the word "", which matches no
    // case, and unknown commands are ignored the same way.
    string[] words = line.Trim().Split(' ', 2);
    string argument = words.Length > 1 ? words[1] : "";
    switch (words[0])
    {
        case "wait":
            // Time.deltaTime is fixed at 1/60 s, so wait S runs S * 60 frames rounded: "wait 0.5"
            // runs 30 frames and "wait 0.01" rounds 0.6 up to 1. The invariant culture makes "0.5"
            // parse on any locale, and text that is not a number throws FormatException.
            for (int i = 0; i < Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60) && !Engine.quit; i++)
            {
                Engine.Frame();
            }
            break;
        case "click":
            // Click calls the button's onClick straight away, outside any frame, so changes that
            // need an Update or a scene load appear only after a later wait.
            Console.WriteLine(Engine.Click(argument) ? "clicked " + argument : "no enabled button " + argument);
            break;
        case "key":
            // The key is only recorded here; it counts as down during the next frame only.
            // Enum.Parse is case-sensitive, and a name outside KeyCode throws.
            Engine.Press(Enum.Parse<KeyCode>(argument));
            break;
        case "show":
            // timeSinceLevelLoad is frames / 60, and Engine.Open resets frames, so the time
            // restarts at 0 with each scene.
            Console.WriteLine(FormattableString.Invariant($"scene {Engine.scene}, {Time.timeSinceLevelLoad:0.00} s"));
            // Active lists an object only when it and each of its ancestors are active, with each
            // parent listed before its children.
            foreach (GameObject shown in Engine.Active())
            {
                // Vector3.ToString rounds to two decimals, so any scale that rounds to (1, 1, 1)
                // is left out of the line.
                string scale = shown.transform.localScale.ToString();
                // Text wins over Animator; with neither, held is null and prints as nothing, and
                // TrimEnd then drops the trailing space.
                string held = shown.GetComponent<Text>()?.text ?? shown.GetComponent<Animator>()?.state;
                Console.WriteLine($"  {shown.name} {shown.transform.position}{(scale == "(1, 1, 1)" ? "" : " scale " + scale)} {held}".TrimEnd());
            }
            break;
    }
}

/// <summary>
/// The scenes, built as the editor would: objects, the scripts' fields and the buttons' wiring.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Engine.Open runs one of these builders after emptying the scene, so each builder must create
    /// everything its scene needs.
    /// </summary>
    public static void Register()
    {
        Engine.scenes["Main Menu"] = MainMenu;
        Engine.scenes["Caca"] = Caca;
        Engine.scenes["Basics"] = () =>
        {
            Basics basics = Add<Basics>("Basics", 0, 0);
            basics.cubeA = Make("Cube A", -2, 0).transform;
            basics.cubeB = Make("Cube B", 2, 0).transform;
        };
        // Add returns the Sequences component, and its target field is set to the transform of a
        // new Target object at the origin.
        Engine.scenes["Sequences"] = () => Add<Sequences>("Sequences", 0, 0).target = Make("Target", 0, 0).transform;
    }

    /// <summary>
    /// An object at (x, y) from its parent, or in the world when it has none.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        // The GameObject constructor puts the new object in Engine.roots.
        GameObject made = new GameObject(name);
        if (parent != null)
        {
            // Setting parent moves the object from the roots to the parent's children, so
            // Engine.Active lists it under the parent and it is hidden whenever the parent is
            // inactive.
            made.transform.parent = parent.transform;
        }
        // x and y are offsets from the parent: Red Left at (-3, 7.5) under the camera at (0, 2.5)
        // sits at (-3, 10) in the world.
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static T Add<T>(string name, float x, float y, GameObject parent = null) where T : Component, new() => Make(name, x, y, parent).AddComponent<T>();

    static GameObject Box(GameObject made, float width, float height)
    {
        // Overlaps compares half sizes, so two 1 by 1 boxes touch only while their centres are
        // less than 1 apart on both x and y.
        made.AddComponent<Collider2D>().size = new Vector3(width, height, 0);
        return made;
    }

    static Button Button(string name, Action click, GameObject parent = null)
    {
        Button button = Add<Button>(name, 0, 0, parent);
        // The delegate is bound to the script instance passed in, such as menu.Play, so
        // Engine.Click calls that object's method.
        button.onClick = click;
        return button;
    }

    static Text Text(string name, float y, GameObject parent = null)
    {
        Text text = Add<Text>(name, 0, y, parent);
        // Every text starts as "0".
        text.text = "0";
        return text;
    }

    static void Sounds()
    {
        SoundManagerScript sounds = Add<SoundManagerScript>("Sound Manager", 0, 0);
        // GetFields returns public fields, both instance and static, and only AudioClip ones are
        // filled. A field named xAudioClip gets a clip named x, which is the name AudioSource.Play
        // prints.
        foreach (var field in typeof(SoundManagerScript).GetFields().Where(field => field.FieldType == typeof(AudioClip)))
        {
            field.SetValue(sounds, new AudioClip { name = field.Name.Replace("AudioClip", "") });
        }
    }

    static void MainMenu()
    {
        Sounds();
        MainMenuScript menu = Add<MainMenuScript>("Menu", 0, 0);
        menu.PointA = Make("PointA", 0, -20);
        menu.PointB = Make("PointB", 0, 0);
        menu.HelpScreen = Make("Help Screen", 0, -20);
        menu.howToPlayTag = Make("How To Play Tag", 0, 4, menu.HelpScreen);
        for (int i = 1; i <= 6; i++)
        {
            // GetField returns null for a missing field, so this needs public fields comment1 to
            // comment6. Their offsets 3 - i run from 2 to -3 under the Help Screen at y -20, so
            // Comment 1 sits at y -18.
            typeof(MainMenuScript).GetField("comment" + i).SetValue(menu, Make("Comment " + i, 0, 3 - i, menu.HelpScreen));
        }
        menu.m_gameTitle = Make("Title", 0, 4);
        menu.m_HowToPlay = Make("How To Play", 0, -3);
        menu.bestScoreText = Text("Best Score", 0, Make("Best Score Panel", 0, 2));
        Button("Play", menu.Play);
        Button("Help", menu.Help);
        Button("Back", menu.Back, menu.HelpScreen);
        Button("Quit", menu.Quit);
    }

    static GameObject Prefab(string tag)
    {
        // The template sits at y -100 with a 1 by 1 box and a tag equal to its name. Engine.Prefab
        // takes it out of the roots, so it never takes part in frames or triggers; copies made by
        // Instantiate keep the tag and box and do join the scene.
        GameObject prefab = Box(Make(tag, 0, -100), 1, 1);
        prefab.tag = tag;
        return Engine.Prefab(prefab);
    }

    static ParticleSystem Explosion(string name)
    {
        ParticleSystem explosion = Add<ParticleSystem>(name, 0, 0);
        // Explosions start inactive, and isPlaying stays false until Play is called.
        explosion.gameObject.SetActive(false);
        return explosion;
    }

    /// <summary>
    /// The run: lanes at x -3 and -1 for red, 1 and 3 for blue; the camera follows the red car, and
    /// the lane points, the sensor and the bottom ground move with it.
    /// </summary>
    static void Caca()
    {
        Sounds();
        NewObjectPoolingScript pool = Add<NewObjectPoolingScript>("Pool", 0, 0);
        pool.redCirclePooledObject = Prefab("redcircle");
        pool.blueCirclePooledObject = Prefab("bluecircle");
        pool.redCubePooledObject = Prefab("redcube");
        pool.blueCubePooledObject = Prefab("bluecube");
        pool.redCirclePooledAmount = pool.blueCirclePooledAmount = pool.redCubePooledAmount = pool.blueCubePooledAmount = 3;
        pool.willRedCircleGrow = pool.willBlueCircleGrow = pool.willRedCubeGrow = pool.willBlueCubeGrow = true;

        GameScript game = Add<GameScript>("Game", 0, 0);
        // The cars start in the inner lanes, red at x -1 and blue at x 1, each with a 1 by 1.5
        // box.
        RedCarScript red = Add<RedCarScript>("Red Car", -1, 0);
        red.redExplosion = Explosion("Red Explosion");
        game.redCar = Box(red.gameObject, 1, 1.5f);
        game.redCarAnimator = game.redCar.AddComponent<Animator>();
        BlueCarScript blue = Add<BlueCarScript>("Blue Car", 1, 0);
        blue.blueExplosion = Explosion("Blue Explosion");
        game.blueCar = Box(blue.gameObject, 1, 1.5f);
        game.blueCarAnimator = game.blueCar.AddComponent<Animator>();

        // The camera's children follow it because a child's world position is the parent's
        // position plus its offset. At the start the lane points are at y 10, the sensor at -1.5
        // and the ground at -5.5.
        GameObject camera = Make("Main Camera", 0, 2.5f);
        game.redPosList.Add(Make("Red Left", -3, 7.5f, camera));
        game.redPosList.Add(Make("Red Right", -1, 7.5f, camera));
        game.bluePosList.Add(Make("Blue Left", 1, 7.5f, camera));
        game.bluePosList.Add(Make("Blue Right", 3, 7.5f, camera));
        // At 20 wide the sensor and the ground span all four lanes, from x -3 to 3.
        Box(Make("Missed Circle Sensor", 0, -4, camera), 20, 0.5f).AddComponent<SensorMissedCircle>();
        Box(Make("Bottom Ground", 0, -8, camera), 20, 1).AddComponent<BottomGroundScript>();

        game.redCarButton = Button("Red", game.Red);
        game.blueCarButton = Button("Blue", game.Blue);
        game.scoreText = Text("Score", 4);
        game.bestScoreText = Text("Best", 3);
        game.PointA = Make("PointA", 0, 0);
        game.GameOverScreen = Make("Game Over Screen", 0, 30);
        game.gameOverTag = Make("Game Over Tag", 0, 3, game.GameOverScreen);
        game.bestTag_GameOver = Make("Best Tag", 0, 1, game.GameOverScreen);
        game.scoreText_GameOver = Text("Game Over Score", 2, game.GameOverScreen);
        game.bestScoreText_GameOver = Text("Game Over Best", 0, game.GameOverScreen);
        Button("Replay", game.Replay, game.GameOverScreen);
        Button("Home", game.Home, game.GameOverScreen);
    }
}

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test per job of the game, on the scenes that example/ builds; the engine's state is static.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Every console write made during a test lands here, not only the sound lines.
    /// </summary>
    readonly StringWriter sounds = new StringWriter();

    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every one of them.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
        // PlayerPrefs lives in a static dictionary for the whole process, so without this a best
        // score saved in one test would reach the next.
        PlayerPrefs.DeleteAll();
        GameScript.isGameOver = false;
        Console.SetOut(sounds);
    }

    static void Open(string scene)
    {
        Engine.Open(scene);
        Engine.Frame();
    }

    static void Wait(float seconds)
    {
        // Each test second is 60 frames, rounded: 0.73 s gives 43.8, so 44 frames, and 0.02 s
        // gives 1.2, so 1 frame.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    static Transform Find(string name) => GameObject.Find(name).transform;

    static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// The trailing newline makes the name whole, so Heard("cube") does not match a "sound:
    /// cubeHit" line.
    /// </summary>
    bool Heard(string clip) => sounds.ToString().Contains("sound: " + clip + "\n");

    /// <summary>
    /// The absolute differences on all three axes must add up to less than 0.02; (3, 2.01, 0)
    /// against (3, 2, 0) passes.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) + Math.Abs(expected.z - actual.z) < 0.02f, $"{expected} != {actual}");

    /// <summary>
    /// Activates a pooled obstacle and puts it at lane x, ahead units above the named object, with
    /// z set to 0.
    /// </summary>
    static GameObject Place(GameObject obstacle, string before, float x, float ahead)
    {
        obstacle.SetActive(true);
        obstacle.transform.position = new Vector3(x, Find(before).position.y + ahead, 0);
        return obstacle;
    }

    /// <summary>
    /// The end of a run is detected as both car buttons being disabled.
    /// </summary>
    static bool Ended() => !Get<Button>("Red").interactable && !Get<Button>("Blue").interactable;

    [Fact]
    public void MenuShowsZeroBestAndStartsItsPulses()
    {
        Open("Main Menu");
        Assert.Equal("0", Get<Text>("Best Score").text);
        Wait(0.15f);
        foreach (string name in new[] { "Best Score Panel", "Comment 1", "Comment 2", "Comment 3", "Comment 4", "Comment 5", "Comment 6", "Title", "How To Play" })
        {
            Assert.NotEqual(1f, Find(name).localScale.x);
        }
    }

    [Fact]
    public void HelpSlidesToPointBAndBackToPointA()
    {
        Open("Main Menu");
        Engine.Click("Help");
        Assert.True(Heard("button"));
        // InCirc follows 1 - sqrt(1 - t * t), which is only about 0.13 halfway through, so after
        // 15 frames the screen is expected to have moved less than 5 of its 20 units.
        Wait(0.25f);
        Assert.True(Find("Help Screen").position.y < -15, "Ease.InCirc starts slowly");
        Wait(0.3f);
        Near(Find("PointB").position, Find("Help Screen").position);
        Engine.Click("Back");
        Wait(0.55f);
        Near(Find("PointA").position, Find("Help Screen").position);
    }

    [Fact]
    public void PlayLoadsTheRunAndQuitEnds()
    {
        Open("Main Menu");
        Engine.Click("Play");
        // LoadScene only sets Engine.pending, and the load happens at the end of the next frame,
        // so a frame must run before the scene name changes.
        Engine.Frame();
        Assert.Equal("Caca", Engine.scene);
        Assert.True(Heard("button"));
        Open("Main Menu");
        Engine.Click("Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void RunStartsWithTheSavedBestAndTheCarsDriveUpUnderTheCamera()
    {
        // The best score is stored before the scene is built, and the stale score of 9 checks that
        // the score text still reads 0.
        PlayerPrefs.SetInt("bestscore", 3);
        GameScript.score = 9;
        Open("Caca");
        Assert.Equal("3", Get<Text>("Best").text);
        Assert.Equal("0", Get<Text>("Score").text);
        Wait(1);
        // After 60 frames the red car is expected between y 5 and 5.1, with the camera still 2.5
        // above it, as it was at the start.
        Assert.InRange(Find("Red Car").position.y, 5, 5.1f);
        Assert.Equal(Find("Red Car").position.y, Find("Blue Car").position.y);
        Assert.Equal(Find("Red Car").position.y + 2.5f, Find("Main Camera").position.y);
    }

    [Fact]
    public void TapsAndKeysToggleEachCarBetweenItsLanes()
    {
        Open("Caca");
        Engine.Click("Red");
        Engine.Click("Blue");
        Assert.Equal("red_left_anim", Get<Animator>("Red Car").state);
        Assert.Equal("blue_right_anim", Get<Animator>("Blue Car").state);
        Assert.True(Heard("tap"));
        // Pressed keys become down only when the next Frame starts, and down is replaced every
        // frame, so each key press counts for exactly one frame.
        Engine.Press(KeyCode.A);
        Engine.Press(KeyCode.K);
        Engine.Frame();
        Assert.Equal("red_right_anim", Get<Animator>("Red Car").state);
        Assert.Equal("blue_left_anim", Get<Animator>("Blue Car").state);
    }

    [Fact]
    public void ObstaclesSpawnAtTheirLanePointsOnTime()
    {
        Open("Caca");
        // Only active objects are searched, and pool templates sit outside the roots, so this
        // counts only obstacles that are in play.
        Func<string, GameObject[]> spawned = colour => Engine.Active().Where(active => active.tag.StartsWith(colour)).ToArray();
        Wait(0.73f);
        Assert.Empty(spawned("red"));
        // The first red obstacle is expected on frame 45, which is 0.75 s, and not on frame 44.
        Wait(0.02f);
        Vector3 red = Assert.Single(spawned("red")).transform.position;
        Assert.Contains(red.x, new[] { -3f, -1f });
        Assert.Equal(-90, red.z);
        Assert.Empty(spawned("blue"));
        Wait(0.25f);
        Assert.Contains(Assert.Single(spawned("blue")).transform.position.x, new[] { 1f, 3f });
        Wait(0.5f);
        Assert.Equal(2, spawned("red").Length);
    }

    [Fact]
    public void PoolsGiveAFreeOneThenGrowThenGiveNull()
    {
        Open("Caca");
        NewObjectPoolingScript pool = NewObjectPoolingScript.current;
        Assert.Same(Get<NewObjectPoolingScript>("Pool"), pool);
        // Engine.roots includes inactive objects, unlike Engine.Active, so this counts the pool's
        // three red cube copies; the template is not among them.
        GameObject[] made = Engine.roots.Where(root => root.tag == "redcube").ToArray();
        Assert.Equal(3, made.Length);
        foreach (GameObject cube in made)
        {
            // Activating each cube after taking it marks it as in use, so each call should hand
            // out the next free copy in roots order.
            Assert.Same(cube, pool.GetRedCubePooledObject());
            cube.SetActive(true);
        }
        // With all three in use and growth on, a fourth copy is expected, already active.
        GameObject grown = pool.GetRedCubePooledObject();
        Assert.DoesNotContain(grown, made);
        Assert.True(grown.activeSelf);
        pool.willRedCubeGrow = false;
        Assert.Null(pool.GetRedCubePooledObject());
    }

    [Fact]
    public void CarsCollectCirclesOfTheirColour()
    {
        Open("Caca");
        // Each circle sits 2 units above its own car in that car's lane, and the 18 frames of 0.3
        // s are expected to bring the car onto it.
        GameObject red = Place(NewObjectPoolingScript.current.GetRedCirclePooledObject(), "Red Car", -1, 2);
        GameObject blue = Place(NewObjectPoolingScript.current.GetBlueCirclePooledObject(), "Blue Car", 1, 2);
        Wait(0.3f);
        Assert.False(red.activeSelf || blue.activeSelf);
        Assert.Equal("2", Get<Text>("Score").text);
        Assert.True(Heard("circle") && Heard("cube"));
        Assert.False(Ended());
    }

    [Fact]
    public void CarsCrashIntoCubesOfTheirColour()
    {
        Open("Caca");
        GameObject red = Place(NewObjectPoolingScript.current.GetRedCubePooledObject(), "Red Car", -1, 2);
        GameObject blue = Place(NewObjectPoolingScript.current.GetBlueCubePooledObject(), "Blue Car", 1, 2);
        Wait(0.3f);
        foreach ((GameObject cube, string explosion) in new[] { (red, "Red Explosion"), (blue, "Blue Explosion") })
        {
            Assert.False(cube.activeSelf);
            Near(cube.transform.position, Find(explosion).position);
            Assert.True(Get<ParticleSystem>(explosion).isPlaying);
        }
        Assert.True(Heard("cubeHit"));
        Assert.True(Ended());
    }

    [Fact]
    public void AMissedCircleEndsTheRunAndPunches()
    {
        Open("Caca");
        // The outer lanes at x -3 and 3 are 2 units from the cars' centres, and the boxes reach
        // only 1, so the cars cannot touch these circles.
        GameObject[] circles = { Place(NewObjectPoolingScript.current.GetRedCirclePooledObject(), "Red Car", -3, 1), Place(NewObjectPoolingScript.current.GetBlueCirclePooledObject(), "Blue Car", 3, 1) };
        Wait(0.5f);
        Assert.True(Heard("missed"));
        Assert.True(Ended());
        Assert.All(circles, circle => Assert.NotEqual(1f, circle.transform.localScale.x));
        Wait(2);
        // The punch curve's (1 - t) factor reaches 0 at the end, so each scale is expected to
        // settle back at 1 within 0.001.
        Assert.All(circles, circle => Assert.Equal(1f, circle.transform.localScale.x, 0.001f));
    }

    [Fact]
    public void TheGroundFreesEveryObstacle()
    {
        Open("Caca");
        NewObjectPoolingScript pool = NewObjectPoolingScript.current;
        GameObject[] obstacles = { pool.GetRedCirclePooledObject(), pool.GetBlueCirclePooledObject(), pool.GetRedCubePooledObject(), pool.GetBlueCubePooledObject() };
        for (int i = 0; i < 4; i++)
        {
            // i * 2 - 3 gives x -3, -1, 1 and 3, one obstacle per lane at the ground's height, so
            // each overlaps the ground in the next trigger pass.
            Place(obstacles[i], "Bottom Ground", i * 2 - 3, 0);
        }
        Engine.Frame();
        Assert.All(obstacles, obstacle => Assert.False(obstacle.activeSelf));
    }

    [Fact]
    public void RunEndsOnceWithTheBestSavedAndTheEndScreen()
    {
        Open("Caca");
        GameScript.score = 2;
        // The run is ended by setting the static flag directly, with no crash needed.
        GameScript.isGameOver = true;
        Engine.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("bestscore"));
        Assert.Equal("2", Get<Text>("Game Over Score").text);
        Assert.Equal("2", Get<Text>("Game Over Best").text);
        Assert.True(Ended());
        float stopped = Find("Red Car").position.y;
        Wait(0.7f);
        Assert.False(Heard("gameOver"));
        // The gameOver sound is expected after 42 frames but within 48 frames.
        Wait(0.1f);
        Assert.True(Heard("gameOver"));
        Wait(0.8f);
        Assert.Equal(stopped, Find("Red Car").position.y);
        Near(Find("PointA").position, Find("Game Over Screen").position);
        Assert.NotEqual(1f, Find("Best Tag").localScale.x);
        Assert.NotEqual(3f, Find("Game Over Tag").position.y);

        // A second end of the same run must not save the higher score 5. Splitting on "gameOver"
        // and skipping the first piece counts the sound's occurrences, which must be exactly one.
        GameScript.score = 5;
        GameScript.isGameOver = true;
        Wait(1);
        Assert.Equal(2, PlayerPrefs.GetInt("bestscore"));
        Assert.Single(sounds.ToString().Split("gameOver").Skip(1));
    }

    [Fact]
    public void TheBestIsWrittenOnATieAndKeptOverALowerScore()
    {
        Open("Caca");
        // Even a run that ends without changing the score must create the bestscore key.
        GameScript.isGameOver = true;
        Engine.Frame();
        Assert.True(PlayerPrefs.HasKey("bestscore"));
        PlayerPrefs.SetInt("bestscore", 5);
        Open("Caca");
        GameScript.score = 1;
        GameScript.isGameOver = true;
        Engine.Frame();
        Assert.Equal(5, PlayerPrefs.GetInt("bestscore"));
        Assert.Equal("5", Get<Text>("Game Over Best").text);
    }

    [Fact]
    public void ReplayStartsAgainAndHomeShowsTheNewBest()
    {
        Open("Caca");
        GameScript.score = 3;
        GameScript.isGameOver = true;
        // These 6 frames let the run-end handling happen before the click; the later wait lets the
        // pending scene load run.
        Wait(0.1f);
        Engine.Click("Replay");
        Assert.True(Heard("button"));
        Wait(0.1f);
        Assert.Equal("Caca", Engine.scene);
        Assert.Equal("0", Get<Text>("Score").text);
        Assert.False(Ended());
        Engine.Click("Home");
        Wait(0.1f);
        Assert.Equal("3", Get<Text>("Best Score").text);
    }

    [Fact]
    public void TheSoundManagerMakesOneQuietSourcePerClip()
    {
        Open("Caca");
        // Every public static field is read as an AudioSource, and eight distinct sources are
        // expected.
        AudioSource[] sources = typeof(SoundManagerScript).GetFields().Where(field => field.IsStatic).Select(field => (AudioSource)field.GetValue(null)).ToArray();
        Assert.Equal(8, sources.Distinct().Count());
        Assert.All(sources, source => Assert.True(source.gameObject.name == "Sound Manager" && !source.playOnAwake && !source.loop && source.volume == 1));
        Assert.Equal("cubeHit", SoundManagerScript.cubeHitAudioSource.clip.name);
    }

    [Fact]
    public void BasicsMovesBothCubesByTheSameOffsetAndBack()
    {
        Open("Basics");
        Wait(1);
        // Both cubes are expected to move by (-2, 2) in the first second, Cube A from (-2, 0) and
        // Cube B from (2, 0), and to return in the next second.
        Near(new Vector3(-4, 2, 0), Find("Cube A").position);
        Near(new Vector3(0, 2, 0), Find("Cube B").position);
        Wait(1);
        Near(new Vector3(-2, 0, 0), Find("Cube A").position);
        Near(new Vector3(2, 0, 0), Find("Cube B").position);
    }

    [Fact]
    public void TheSequencePlaysItsPartsByTimeAndEndsWhereItBegan()
    {
        Open("Sequences");
        Transform target = Find("Target");
        // The target is checked at set times: after 1 s at (3, 2) with a rotation of 135 about y,
        // after 2 s at (4, 2) with its y scale at 0.2, and after 8 s back at the origin with no
        // rotation and a scale of 1.
        Wait(1);
        Near(new Vector3(3, 2, 0), target.position);
        Near(new Vector3(0, 135, 0), target.eulerAngles);
        Wait(1);
        Near(new Vector3(4, 2, 0), target.position);
        Near(new Vector3(1, 0.2f, 1), target.localScale);
        Wait(6);
        Near(new Vector3(0, 0, 0), target.position);
        Near(new Vector3(1, 1, 1), target.localScale);
        Near(new Vector3(0, 0, 0), target.eulerAngles);
    }
}

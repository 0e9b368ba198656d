/*
 * Drives the host through Program.Start and Program.Run exactly as lines of standard input would,
 * then checks three things: the live objects in Engine.live, fields of their components, and the
 * console lines captured in a StringWriter. Each frame lasts 0.02 s while the time scale is 1, so
 * a line such as "50 mouse0" covers one second, and the worked numbers below follow from that. The
 * constructor resets the static state each test depends on before loading the main menu. Play and
 * Shoot set up a game scene and hits without waiting for spawns or aiming.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts host/ afresh on the main menu and drives it as standard input would.
public class GameTests
{
    /// <summary>
    /// Collects every console line, so the [scene], [sound] and page lines can be searched and
    /// counted.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// The order matters: PlayerPrefs must point at the temporary file, and Console at output,
    /// before Program.Start runs, or the saved scores and the first page lines go elsewhere.
    /// hasQuit and Input.held are static, so they keep their values from the previous test, which
    /// may have pressed q.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "GameTests.PlayerPrefs.txt");
        Console.SetOut(output);
        Application.hasQuit = false;
        Input.held.Clear();
        Program.Start();
    }

    static GameObject Get(string name) => Engine.live.First(o => o.name == name);
    static T Of<T>(string name) => Get(name).GetComponent<T>();
    /// <summary>
    /// Counts only whole lines equal to line, so "hit" matches a line that is exactly hit and
    /// nothing longer.
    /// </summary>
    int Count(string line) => output.ToString().Split('\n').Count(l => l == line);

    // Loads GameScene; without enemies, its Spawner goes before it spawns a tower.
    static void Play(bool enemies)
    {
        Program.Run("space");
        if (!enemies) GameObject.Destroy(Get("Spawner"));
    }

    /// <summary>
    /// Puts bullet clones straight onto the target with no velocity, so they touch it in the next
    /// frame's contact step without any aiming or flight.
    /// </summary>
    static void Shoot(GameObject target, int bullets)
    {
        for (int i = 0; i < bullets; i++)
            GameObject.Instantiate(Of<PlayerController>("Player").bullet, target.transform.position, target.transform.rotation);
    }

    [Fact]
    public void MenuOpensOnTheMainPageAndHShowsHelpUntilB()
    {
        GameObject main = Get("Main"), help = Get("Help");
        Assert.True(main.activeSelf);
        Assert.False(help.activeSelf);
        Program.Run("h");
        Assert.False(main.activeSelf);
        Assert.True(help.activeSelf);
        Assert.Contains("[Help] w a s d", output.ToString());
        Program.Run("b");
        Assert.True(main.activeSelf);
        Assert.False(help.activeSelf);
    }

    [Fact]
    public void CClearsTheSavedHighScore()
    {
        PlayerPrefs.SetInt("hiScoreVal", 9);
        Program.Run("c");
        Assert.Equal(0, PlayerPrefs.GetInt("hiScoreVal"));
        Assert.Contains("[Cleared] Score cleared", output.ToString());
    }

    [Fact]
    public void SpaceLoadsTheGameScene()
    {
        Program.Run("space");
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void QEndsTheProgram()
    {
        Console.SetIn(new StringReader("q\nspace\n"));
        Program.Main();
        Assert.True(Application.hasQuit);
        Assert.Null(GameObject.Find("Player"));
    }

    [Fact]
    public void WasdMovesThePlayerWhoFacesTheMouse()
    {
        Play(false);
        // Ten frames are 0.2 s, so speed 5 on both axes ends at (1, 1). Pixel (1280, 360) maps to
        // world (7 * 1280 / 720, 0), about (12.44, 0).
        Program.Run("10 d w 1280,360");
        GameObject player = Get("Player");
        Assert.Equal(5, player.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(5, player.GetComponent<Rigidbody2D>().velocity.y, 3);
        Assert.Equal(1, player.transform.position.x, 3);
        Assert.Equal(1, player.transform.position.y, 3);
        // The mouse is at the right edge, level with the centre: a little below the player.
        Assert.InRange(player.transform.up.x, 0.99f, 1f);
        Assert.True(player.transform.up.y < 0);
    }

    [Fact]
    public void Mouse0FiresBulletsTowardTheMouseThatGoOnceOutOfView()
    {
        Play(false);
        // Fifty frames are one second, and a fireSpeed of 0.2 s gives five shots. Pixel (640, 700)
        // maps to world (0, about 6.61), almost straight above the player at the origin.
        Program.Run("50 mouse0 640,700");
        Assert.Equal(5, Count("[sound] Player"));
        GameObject[] bullets = Engine.live.Where(o => o.name == "Bullet(Clone)").ToArray();
        Assert.Equal(5, bullets.Length);
        Vector2 velocity = bullets[0].GetComponent<Rigidbody2D>().velocity;
        Assert.InRange(velocity.y, 4.9f, 5f);
        Assert.InRange(velocity.x, -0.6f, 0.6f);
        // A line with only a count holds no keys. Two more seconds carry every bullet past the
        // view's top edge, 7 units up.
        Program.Run("100");
        Assert.DoesNotContain(Engine.live, o => o.name == "Bullet(Clone)");
    }

    [Fact]
    public void TimerCountsSecondsUntilDeath()
    {
        Play(false);
        // 160 frames are 3.2 s, and the timer keeps whole seconds: 3.
        Program.Run("160");
        UITimer timer = Of<UITimer>("Timer");
        Assert.Equal(3, timer.timer);
        Assert.Contains("[Timer] 3", output.ToString());
        Program.Run("100 d");
        // After the run ends, timeScale is 0, so deltaTime is 0 and these frames leave the timer
        // where it stopped.
        Program.Run("100");
        Assert.Equal(4, timer.timer);
    }

    [Fact]
    public void HighScoreRisesWithTheTimerIsSavedAndShownOnRestart()
    {
        PlayerPrefs.SetInt("hiScoreVal", 1);
        Play(false);
        // An empty line runs one frame with no keys held.
        Program.Run("");
        Assert.Equal("High-Score:1", Of<Text>("HiScore").text);
        Program.Run("110");
        // 110 frames are 2.2 s, past the saved 1. The two expected strings differ by a space, so
        // both formats are pinned.
        Assert.Equal("High-Score: 2", Of<Text>("HiScore").text);
        // The file is read directly, so the score has to be saved during the run, not only when
        // Main ends.
        Assert.Contains("hiScoreVal=2", File.ReadAllText(PlayerPrefs.path));
        Program.Run("100 d");
        int best = Of<UITimer>("Timer").timer;
        Program.Run("r");
        // Gives the reloaded scene one frame, in which its Start methods run, before the text is
        // read.
        Program.Run("");
        Assert.Equal("High-Score:" + best, Of<Text>("HiScore").text);
    }

    [Fact]
    public void LeavingTheArenaEndsTheRunAndMGoesToTheMenu()
    {
        Play(false);
        Program.Run("100 d");
        // Holding d for 2 s at speed 5 leaves the arena. The run then freezes time, and the
        // game-over text reports 1 second.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Get("GameOver").activeSelf);
        Assert.Contains("Time: 1 seconds", Of<Text>("GameOver").text);
        Program.Run("m");
        Assert.NotNull(GameObject.Find("Main"));
    }

    [Fact]
    public void RAndMDoNothingWhileThePlayerLives()
    {
        Play(false);
        GameObject player = Get("Player");
        Program.Run("r");
        Program.Run("m");
        // Assert.Same shows that no reload happened, since a reload builds a new Player object.
        Assert.Same(player, GameObject.Find("Player"));
    }

    [Fact]
    public void TouchingATowerOrAHandEndsTheRun()
    {
        Play(false);
        GameObject tower = Of<SpawnerController>("Spawner").tower;
        // The tower clone sits on the player at the origin, so the next frame's contact check
        // reports the touch.
        GameObject.Instantiate(tower, new Vector3(0, 0, 0), tower.transform.rotation);
        Program.Run("");
        Assert.Equal(0, Time.timeScale);
        Program.Run("r");
        // r built a new scene with a new Spawner, which has to go again. The tower prefab is not
        // live, so it and its hand are untouched by the reload.
        GameObject.Destroy(Get("Spawner"));
        GameObject.Instantiate(tower.GetComponent<towerController>().hand, new Vector3(0, 0, 0), tower.transform.rotation);
        Program.Run("");
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void SpawnerCirclesTheArenaAndSpawnsATowerEveryWait()
    {
        Play(true);
        SpawnerController spawner = Of<SpawnerController>("Spawner");
        // A wait of 1 s keeps the test short. 122 frames in all are 2.44 s, for which three towers
        // and three spawn sounds are expected.
        spawner.wait = 1;
        Program.Run("2");
        Vector2 first = spawner.transform.position;
        Program.Run("120");
        Assert.Equal(9, Vector2.Distance(spawner.transform.position, new Vector2(0, 0)), 3);
        Assert.True(Vector2.Distance(first, spawner.transform.position) > 1);
        Assert.Equal(3, Engine.live.Count(o => o.name == "Tower(Clone)"));
        Assert.Equal(3, Count("[sound] Spawner"));
    }

    [Fact]
    public void TowersSpinCloseInAndSpawnAHand()
    {
        Play(true);
        Program.Run("3");
        GameObject tower = Get("Tower(Clone)");
        float turn = tower.transform.rotation.z, far = Vector2.Distance(tower.transform.position, new Vector2(0, 0));
        Program.Run("60");
        Assert.NotEqual(turn, tower.transform.rotation.z);
        // The expected 0.6 is movespeed 0.01 times 60 frames.
        Assert.Equal(far - 0.6f, Vector2.Distance(tower.transform.position, new Vector2(0, 0)), 3);
        Assert.Single(Engine.live, o => o.name == "Hand(Clone)");
        Assert.Equal(1, Count("hand spawn"));
        Assert.Equal(1, Count("[sound] Tower(Clone)"));
    }

    [Fact]
    public void ATowerSwallowsBulletsOnItsBodyAndGoesWithItsLastEye()
    {
        Play(true);
        Program.Run("3");
        GameObject tower = Get("Tower(Clone)");
        // The eyes are found by parent because Program builds them as the tower's children.
        eyeController[] eyes = Engine.live.Where(o => o.transform.parent == tower.transform).Select(o => o.GetComponent<eyeController>()).ToArray();
        Shoot(tower, 1);
        Program.Run("");
        Assert.DoesNotContain(Engine.live, o => o.name == "Bullet(Clone)");
        Assert.All(eyes, eye => Assert.Equal(5, eye.health));
        eyes[0].health = 0;
        Program.Run("2");
        Assert.Contains(tower, Engine.live);
        eyes[1].health = 0;
        // Remove detaches each removed eye from the tower, so the tower's childCount reaches 0 and
        // it goes too.
        Program.Run("2");
        Assert.DoesNotContain(tower, Engine.live);
    }

    [Fact]
    public void HandsTurnToThePlayerArePushedToItAndFallToFiveBullets()
    {
        Play(true);
        Program.Run("60");
        GameObject hand = Get("Hand(Clone)");
        Program.Run("");
        Vector2 toPlayer = Get("Player").transform.position - hand.transform.position;
        Vector2 velocity = hand.GetComponent<Rigidbody2D>().velocity;
        Vector3 up = hand.transform.up;
        // This is the dot product of up with the unit vector to the player. A result of 1 means
        // the hand faces the player exactly.
        Assert.Equal(1, (up.x * toPlayer.x + up.y * toPlayer.y) / Vector2.Distance(toPlayer, new Vector2(0, 0)), 3);
        Assert.True(velocity.x * toPlayer.x + velocity.y * toPlayer.y > 0);
        Shoot(hand, 4);
        // Four hits leave the hand alive. The fifth, in the next lines, removes it.
        Program.Run("");
        Assert.Contains(hand, Engine.live);
        Shoot(hand, 1);
        Program.Run("2");
        Assert.DoesNotContain(hand, Engine.live);
        // Six bullets in one frame take health below zero.
        hand = GameObject.Instantiate(Get("Tower(Clone)").GetComponent<towerController>().hand, new Vector3(5, 5, 0), hand.transform.rotation);
        Shoot(hand, 6);
        Program.Run("2");
        Assert.DoesNotContain(hand, Engine.live);
    }

    [Fact]
    public void EyesSpinFallToFiveBulletsAndToAnotherTower()
    {
        Play(true);
        Program.Run("3");
        GameObject tower = Get("Tower(Clone)");
        GameObject[] eyes = Engine.live.Where(o => o.transform.parent == tower.transform).ToArray();
        float spin = eyes[0].transform.localRotation.z;
        Program.Run("");
        Assert.NotEqual(spin, eyes[0].transform.localRotation.z);
        Shoot(eyes[0], 5);
        Program.Run("2");
        Assert.Equal(5, Count("hit"));
        Assert.DoesNotContain(eyes[0], Engine.live);
        // A second tower placed on the remaining eye removes that eye on contact, because the two
        // have different roots.
        GameObject.Instantiate(Of<SpawnerController>("Spawner").tower, eyes[1].transform.position, tower.transform.rotation);
        Program.Run("");
        Assert.DoesNotContain(eyes[1], Engine.live);
        // Six bullets in one frame take health below zero.
        GameObject far = GameObject.Instantiate(Of<SpawnerController>("Spawner").tower, new Vector3(-5, 5, 0), tower.transform.rotation);
        GameObject eye = Engine.live.First(o => o.transform.parent == far.transform);
        Shoot(eye, 6);
        Program.Run("2");
        Assert.DoesNotContain(eye, Engine.live);
    }

    [Fact]
    public void HandNoisePlaysEveryWaitSeconds()
    {
        Play(false);
        // 360 frames are 7.2 s, for which two noises are expected.
        Program.Run("360");
        Assert.Equal(2, Count("[sound] HandNoise"));
    }
}

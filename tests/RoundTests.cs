/*
 * Plays the example's round through Engine.Step at 60 frames per second and checks what the game
 * does, reading only tags, the counter text and public fields. Each test gets a fresh instance,
 * and the constructor reloads and rebuilds the scene before every one. RunUntil steps frames until
 * a condition holds, adds up simulated time and fails past 30 seconds. Run and PlayUntilEnemies
 * are built on RunUntil. The engine and PlayerPrefs are static, so each test relies on the
 * constructor resetting them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The round's jobs, played in the example's scene, freshly loaded for each test; one class, so the
/// tests that share the engine run one at a time.
/// </summary>
public class RoundTests
{
    readonly Text cellText;
    /// <summary>
    /// Simulated seconds since the constructor, grown by 1/60 per step, so the time windows in the
    /// asserts allow for small float drift.
    /// </summary>
    float time;

    public RoundTests()
    {
        // Loading unloads every object left by the previous test, and PlayerPrefs persists across
        // tests, so both prefs are reset before Build.
        SceneManager.LoadScene("Round");
        PlayerPrefs.SetInt("Endless", 0);
        PlayerPrefs.SetInt("BCGBoost", 0);
        cellText = Round.Build();
    }

    /// <summary>
    /// Checks before stepping, so a condition that already holds returns the current time without
    /// running a frame.
    /// </summary>
    float RunUntil(Func<bool> condition)
    {
        while (!condition())
        {
            Engine.Step(1f / 60);
            time += 1f / 60;
            Assert.True(time < 30, "timed out");
        }
        return time;
    }

    void Run(float seconds)
    {
        // The end is relative to now: at time 5, Run(1.5f) steps about 90 frames, until time
        // reaches 6.5.
        float end = time + seconds;
        RunUntil(() => time >= end);
    }

    GameManager PlayUntilEnemies(int endless, int boost)
    {
        // Set before the first step, which is when the engine runs Start.
        PlayerPrefs.SetInt("Endless", endless);
        PlayerPrefs.SetInt("BCGBoost", boost);
        RunUntil(() => Count("Enemy") > 0);
        return GameManager.instance;
    }

    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    /// <summary>
    /// Lists the screens now active, in this fixed order, so one expected screen compares as a
    /// one-element array.
    /// </summary>
    static string[] Screens() => new[] { "Lose1", "Lose2", "Lose3", "Win1", "Win2", "Win3", "Retry" }.Where(screen => Count(screen) > 0).ToArray();

    /// <summary>
    /// Exact float comparison works because cell positions are whole numbers; Single throws unless
    /// exactly one cell matches.
    /// </summary>
    static Cell CellAt(float x, float y) => GameManager.instance.cells.Single(cell => cell.transform.position.x == x && cell.transform.position.y == y);

    /// <summary>
    /// The floors match spawnRateMin and spawnRateMinVaxed as Build sets them.
    /// </summary>
    [Theory]
    [InlineData(0, 1.5f)]
    [InlineData(2, 2f)]
    public void StartCountsTaggedCellsPicksTheFloorAndKeepsOneManager(int boost, float floor)
    {
        PlayerPrefs.SetInt("BCGBoost", boost);
        GameManager manager = GameManager.instance;
        GameObject second = new GameObject("Second GameManager");
        second.AddComponent<GameManager>();
        Run(0.1f);

        Assert.Equal("9/9", cellText.text);
        Assert.Equal(floor, manager.spawnRateMin);
        // Uses Object's == operator, under which a destroyed object equals null; Assert.Null would
        // see the live reference.
        Assert.True(second == null);
        Assert.Same(manager, GameManager.instance);
    }

    [Fact]
    public void SpawnersComeFromTheEdgesEverSoonerDownToTheFloor()
    {
        float first = RunUntil(() => Count("Spawner") == 1);
        // Allows for the frame-sized steps around the 5 s mark.
        Assert.InRange(first, 4.99f, 5.02f);
        Vector3 at = GameObject.FindGameObjectsWithTag("Spawner")[0].transform.position;
        float x = Math.Abs(at.x);
        float y = Math.Abs(at.y);
        Assert.True((x >= 350 && x <= 400 && y <= 230) || (y >= 200 && y <= 230 && x <= 400));

        // spawnRate fell from 3 to 2.5 at 4 s.
        Assert.InRange(RunUntil(() => Count("Spawner") == 2) - first, 2.48f, 2.52f);
        Run(0.6f);
        // At about 8.1 s the rate is expected to be 2, and by about 16 s to be held at the 1.5
        // floor.
        Assert.Equal(2f, GameManager.instance.spawnRate);
        Run(8);
        Assert.Equal(1.5f, GameManager.instance.spawnRate);
    }

    [Fact]
    public void SpawnerDriftsOutGrowsReddensThenBurstsIntoEnemies()
    {
        RunUntil(() => Count("Spawner") == 1);
        GameObject spawner = GameObject.FindGameObjectsWithTag("Spawner")[0];
        Vector3 start = spawner.transform.position;
        Run(1.5f);

        Vector3 now = spawner.transform.position;
        // The distance from the origin, summed over x and y, must grow by more than 15.
        Assert.True(Math.Abs(now.x) + Math.Abs(now.y) > Math.Abs(start.x) + Math.Abs(start.y) + 15);
        Assert.InRange(spawner.transform.localScale.x, 1.2f, 1.3f);
        Assert.InRange(spawner.GetComponent<SpriteRenderer>().color.g, 0.45f, 0.55f);
        RunUntil(() => spawner == null);
        // Three matches amountToSpawn in Build.
        Assert.Equal(3, Count("Enemy"));
    }

    [Fact]
    public void InfectRandomInfectsOneHealthyCellAndShowsTheDamage()
    {
        Run(0.1f);
        GameManager manager = GameManager.instance;
        manager.InfectRandom();
        Assert.Single(manager.cells, cell => cell.infected);
        Assert.Equal(1, Count("DamageIndicator"));
        Assert.Equal("8/9", cellText.text);

        // Kills every healthy cell, so the second call finds nothing to infect but is still
        // expected to show a second indicator.
        manager.cells.ForEach(cell => cell.dead = !cell.infected);
        manager.InfectRandom();
        Assert.Single(manager.cells, cell => cell.infected);
        Assert.Equal(2, Count("DamageIndicator"));
        Assert.Equal("0/9", cellText.text);
    }

    [Fact]
    public void InfectedCellSpreadsToAnOrthogonalNeighbourWarningAtMostEveryFourSeconds()
    {
        Run(0.1f);
        // Leaves (16, 0) as the centre cell's only healthy orthogonal neighbour.
        CellAt(0, 16).dead = CellAt(0, -16).dead = CellAt(-16, 0).dead = true;
        CellAt(0, 0).Infect();
        Run(3.05f);
        // Left one healthy orthogonal neighbour, (16, 0), and four diagonal ones.
        Assert.Equal(new[] { CellAt(0, 0), CellAt(16, 0) }, GameManager.instance.cells.Where(cell => cell.infected));
        // Two infected and three dead cells leave 4 of 9.
        Assert.Equal("4/9", cellText.text);
        Assert.Equal(1, Count("SpreadWarning"));

        // Both cells spread again at 6 s, within the 4 s after the first warning.
        Run(3.5f);
        // At about 6.65 s the second spreads have happened, but the count stays 1.
        Assert.Equal(1, Count("SpreadWarning"));
        Run(2.5f);
        // The spreads at 9 s come 6 s after the first warning, so a second warning appears.
        Assert.Equal(2, Count("SpreadWarning"));
    }

    [Theory]
    [InlineData(0, 0, "Lose1")]
    [InlineData(0, 1, "Lose2")]
    [InlineData(0, 2, "Lose3")]
    [InlineData(1, 0, "Retry")]
    public void LosingClearsTheBoardFadesTheMusicAndShowsTheLossScreen(int endless, int boost, string screen)
    {
        GameManager manager = PlayUntilEnemies(endless, boost);
        manager.cells.ForEach(cell => cell.infected = true);
        // With every cell infected, the counter update is expected to set gameOver.
        manager.UpdateCellCounter();
        Assert.True(manager.gameOver);
        manager.Lose();
        // At 2.8 s no screen shows yet; by 3.2 s exactly one does.
        Run(2.8f);

        Assert.Equal(0, Count("Spawner"));
        Assert.Equal(0, Count("Enemy"));
        Assert.Equal(1, Count("Flash"));
        // Camera.main finds the Main Camera, the first camera on an active object.
        Assert.Equal(Constants.red, Camera.main.backgroundColor);
        Assert.True(Constants.red.r > 0.5f && Constants.red.g + Constants.red.b < 0.4f);
        Assert.True(manager.music.volume < 0.1f);
        Assert.Empty(Screens());
        Run(0.4f);
        Assert.Equal(new[] { screen }, Screens());
    }

    [Theory]
    [InlineData(0, 0, "Win1")]
    [InlineData(0, 1, "Win2")]
    [InlineData(0, 2, "Win3")]
    [InlineData(1, 2, "Retry")]
    public void WinningClearsTheBoardKeepsTheMusicAndShowsTheWinScreen(int endless, int boost, string screen)
    {
        PlayUntilEnemies(endless, boost).Win();
        Run(3);

        Assert.Equal(0, Count("Spawner"));
        Assert.Equal(0, Count("Enemy"));
        Assert.Equal(new[] { screen }, Screens());
        Assert.Equal(1, GameManager.instance.music.volume);
    }

    [Fact]
    public void VictoryPlaysTheWinSoundAndFadesToTheClosingScene()
    {
        Run(0.1f);
        GameManager.instance.GoToVictory();
        // This is the AudioSource on the manager's own object, not the music.
        Assert.True(GameManager.instance.GetComponent<AudioSource>().isPlaying);
        Run(0.5f);
        // Halfway through the one-second fade, alpha should be near 0.5.
        Assert.InRange(Transitioner.instance.GetComponent<SpriteRenderer>().color.a, 0.3f, 0.7f);
        Assert.Equal("Round", SceneManager.loadedScene);
        // By about 1.1 s the fade is done and LoadScene has unloaded every object.
        Run(0.6f);
        Assert.Equal("Closing", SceneManager.loadedScene);
    }
}

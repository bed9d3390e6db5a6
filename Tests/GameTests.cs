/*
 * Drives the scenes that Scenes.Register builds through Engine.Step in fixed 0.05-second frames,
 * and checks both game state and the lines written to the console, which the constructor redirects
 * into a StringWriter. Each test starts from a fresh Boot of GameScene with UnityEngine.Random
 * seeded to 7. Parallel runs are off for the assembly because Engine, Time, Console and
 * GameManager.Instance are static and shared. Wait and Press feed keys one frame at a time, Line
 * reads the spawner's private note list by reflection, and Shown counts whole console lines, so
 * most checks read what a player would see or hear.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that Play/ builds, frame by frame, reading the console that stands in for the
/// screen and the speaker.
/// </summary>
public class GameTests
{
    readonly StringWriter screen = new StringWriter();

    public GameTests()
    {
        System.Console.SetOut(screen);
        Random.InitState(7);
        Scenes.Register();
        Engine.Boot("GameScene");
    }

    static GameManager Game => GameManager.Instance;

    static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    static void Wait(float seconds, KeyCode? key = null)
    {
        Engine.Step(0.05f, key);
        // The frame count is round(seconds / 0.05), with a minimum of one: Wait(1f) runs 20
        // frames, Press's 0.1 runs 2, and Wait(0.05f) runs only the keyed first frame.
        for (int frame = 1; frame < Mathf.FloorToInt(seconds / 0.05f + 0.5f); frame++)
        {
            Engine.Step(0.05f);
        }
    }

    /// <summary>
    /// A key press, then two frames so the delayed judgement runs.
    /// </summary>
    static void Press(KeyCode key) => Wait(0.1f, key);

    /// <summary>
    /// 2.5 seconds is past the point where the countdown test first sees "countImage: go".
    /// </summary>
    static void UntilGo() => Wait(2.5f);

    static void EndGame()
    {
        UntilGo();
        // With one second left, six seconds is enough for the time to run out and the results
        // scene to open.
        Game.LeftTime = 1;
        Wait(6f);
    }

    static List<Note> Line()
    {
        // The private field is read by its name, so renaming NoteSpawner.notes breaks every test
        // that uses Line.
        FieldInfo notes = typeof(NoteSpawner).GetField("notes", BindingFlags.Instance | BindingFlags.NonPublic);
        return (List<Note>)notes.GetValue(Find<NoteSpawner>());
    }

    static bool Reversed(Note note) => note is UpReverseNote || note is DownReverseNote;

    /// <summary>
    /// The checks run in order: a BigNote takes Space, then an UpNote or any subclass of it takes
    /// F, and anything else takes J.
    /// </summary>
    static KeyCode RightKey(Note note) => note is BigNote ? KeyCode.Space : note is UpNote ? KeyCode.F : KeyCode.J;

    static KeyCode WrongKey(Note note) => note is UpNote ? KeyCode.J : KeyCode.F;

    static int Points(Note note) => note is BigNote ? 200 : Reversed(note) ? 150 : 100;

    static int ClearLine()
    {
        int score = 0;
        // The presses change the spawner's list, so the loop walks a copy taken before the first
        // press.
        foreach (Note note in Line().ToList())
        {
            score += Points(note);
            Press(RightKey(note));
        }
        return score;
    }

    /// <summary>
    /// Counts occurrences that end a line; the text is escaped because lines such as "Total |
    /// 000100" or "+150" contain regex characters.
    /// </summary>
    int Shown(string line) => Regex.Matches(screen.ToString(), Regex.Escape(line) + "\r?\n").Count;

    [Fact]
    public void CountdownIgnoresKeysUntilGoThenTicks()
    {
        Wait(1f, KeyCode.F);
        Assert.Equal(1, Shown("countImage: ready"));
        Assert.Equal(0, Shown("countImage: go"));
        // Keys pressed before go change nothing: the line still holds ten notes, with five lives
        // and twenty seconds.
        Assert.Equal((10, 5, 20), (Line().Count, Game.Life, Game.LeftTime));

        Wait(1.5f);
        Assert.Equal(1, Shown("countImage: go"));
        Wait(1.1f);
        Assert.Equal(19, Game.LeftTime);
        Assert.Equal(1, Shown("LeftText: 19"));
        Wait(1f);
        Assert.Equal(1, Shown("LeftText: 18"));
    }

    [Fact]
    public void KeysJudgeTheFrontNote()
    {
        Game.CountSpeed = 100;
        UntilGo();
        Find<NoteSpawner>().FirstSpawnNotes(new[] { 0, 1, 2, 3, 3, 3, 0, 3 });

        int score = 0;
        foreach (Note note in Line().Take(6).ToList())
        {
            score += Points(note);
            Press(RightKey(note));
            Assert.Equal(score, Game.TotalScore);
            Assert.Equal(1, Shown("scoreText: Total | " + score.ToString("000000")));
        }
        Assert.Equal(1, Shown("scoreText: Total | 000100"));
        Assert.Equal(1, Shown("ScorePopup(Clone): +200"));
        Assert.Equal(3, Shown("ScorePopup(Clone): +150"));
        Assert.Equal((3, 3, 0), (Game.crashedSnowman, Game.savedSnowman, Game.mistakeSnowman));
        Assert.Equal((5, 20), (Game.Life, Game.LeftTime));
        Wait(0.3f);
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        // Once the line has moved up, the front note stands ten units right of the player.
        Assert.Equal(player.position.x + 10f, Line()[0].transform.position.x, 3);

        Press(WrongKey(Line()[0]));
        // A wrong key costs one life and three seconds and no points: lives go from 5 to 4 and
        // time from 20 to 17.
        Assert.Equal((4, 17, score, 3), (Game.Life, Game.LeftTime, Game.TotalScore, Game.crashedSnowman));
        Press(WrongKey(Line()[0]));
        Assert.Equal((3, 14, score, 1), (Game.Life, Game.LeftTime, Game.TotalScore, Game.mistakeSnowman));
        Assert.Equal(1, Shown("lifeText: 3"));
    }

    [Fact]
    public void ClearingALineGivesTheBonusTimeAndTheNextLine()
    {
        Game.CountSpeed = 100;
        UntilGo();
        int score = ClearLine();
        Wait(0.4f);
        // A cleared line adds a 300-point bonus and leaves 30 seconds, and CountSpeed falls from
        // 100 to 90.
        Assert.Equal((score + 300, 1, 30), (Game.TotalScore, Game.LineClear, Game.LeftTime));
        Assert.Equal(90f, Game.CountSpeed, 3);
        Assert.Equal(1, Shown("ScorePopup(Clone): +300"));
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Equal(10, Line().Count);
        Assert.Equal(player.position.x + 10f, Line()[0].transform.position.x, 3);

        int before = Game.TotalScore;
        Press(WrongKey(Line()[0]));
        int gained = ClearLine();
        Wait(0.4f);
        // After a wrong press, clearing the line adds only the notes' own points, with no 300
        // bonus.
        Assert.Equal((before + gained, 2, 37), (Game.TotalScore, Game.LineClear, Game.LeftTime));

        ClearLine();
        Wait(0.05f);
        // F is pressed one frame after the third clear, while the next line comes in; the front
        // note must still end up ten units right of the player.
        Press(KeyCode.F);
        Wait(0.4f);
        Assert.Equal(player.position.x + 10f, Line()[0].transform.position.x, 3);
    }

    /// <summary>
    /// The game has ended: the results open once, with one "Failed" sound.
    /// </summary>
    void AssertResultsOnce()
    {
        UILoader results = Find<UILoader>();
        Assert.NotNull(results);
        Wait(5f);
        Assert.Same(results, Find<UILoader>());
        Assert.Equal(1, Shown("♪ failed"));
    }

    [Fact]
    public void RunningOutOfTimeOrLivesEndsOnTheResultsOnce()
    {
        EndGame();
        AssertResultsOnce();

        // Clearing the captured output makes the second check count only the second game's "♪
        // failed".
        screen.GetStringBuilder().Clear();
        Engine.Boot("GameScene");
        UntilGo();
        for (int life = 5; life > 0; life--)
        {
            Press(WrongKey(Line()[0]));
        }
        Assert.True(Game.GameOver);
        Wait(3f);
        AssertResultsOnce();
    }

    [Fact]
    public void ResultsShowTheCountsScoreAndRank()
    {
        (Game.savedSnowman, Game.mistakeSnowman, Game.crashedSnowman, Game.TotalScore) = (3, 1, 7, 65000);
        EndGame();
        foreach (string line in new[] { "Saved snowmen: 3", "Mistaken snowmen: 1", "Crashed snowmen: 7", "Score: 65000", "Rank: S" })
        {
            Assert.Equal(1, Shown(line));
        }
        Assert.Equal("S", Find<UILoader>().SR.sprite.name);
        Assert.True(GameManager.Instance == null);
    }

    [Fact]
    public void RanksFollowTheThresholds()
    {
        EndGame();
        UILoader results = Find<UILoader>();
        MethodInfo getRank = typeof(UILoader).GetMethod("GetRank", BindingFlags.Instance | BindingFlags.NonPublic);
        MethodInfo applyRankSprite = typeof(UILoader).GetMethod("ApplyRankSprite", BindingFlags.Instance | BindingFlags.NonPublic);
        // Each pair is a score and the rank it must give, with scores on both sides of each
        // boundary.
        var expected = new[] { (93000, "SSS!"), (92999, "SS"), (80000, "SS"), (65000, "S"), (64999, "A"), (50000, "A"), (49999, "B"), (35000, "B"), (20000, "C"), (10000, "D"), (9999, "F"), (-50, "F") };
        foreach ((int score, string rank) in expected)
        {
            Assert.Equal(rank, getRank.Invoke(results, new object[] { score }));
            applyRankSprite.Invoke(results, new object[] { rank });
            Assert.Equal(rank, results.SR.sprite.name);
        }
    }

    [Fact]
    public void ResultButtonsQuitAndRetryAfterTheDelay()
    {
        EndGame();
        Wait(0.05f, KeyCode.Q);
        Assert.True(Engine.Quitting);

        // After R, the results stay for at least 0.4 seconds and are gone by 0.6, leaving a fresh
        // game with 0 points and 5 lives.
        Wait(0.4f, KeyCode.R);
        Assert.NotNull(Find<UILoader>());
        Wait(0.2f);
        Assert.Null(Find<UILoader>());
        Assert.NotNull(Find<NoteSpawner>());
        Assert.Equal((0, 5, false), (Game.TotalScore, Game.Life, Game.GameOver));
    }

    [Fact]
    public void WorldResetKeepsPlacesAndZonesFollowTheDistance()
    {
        WorldPositionManager world = Find<WorldPositionManager>();
        Engine.Step(60f);
        Engine.Step(60f);
        Assert.Equal(1200f, world.GetTotalDistance());
        Assert.Equal(1, world.GetCurrentZone());

        Transform camera = Camera.main.transform;
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        Transform background = Find<ParallaxBackground>().transform;
        player.position = new Vector3(5000, 0, 0);
        Engine.Step(60f);
        float offset = camera.position.x - 100f;
        float playerBefore = player.position.x;
        float gap = background.position.x - camera.position.x;
        // ResetWorld puts the camera back at x = 100 and shifts the player and the background by
        // the same amount, so their gaps to the camera are kept.
        world.ResetWorld();
        Assert.Equal(100f, camera.position.x);
        Assert.Equal(playerBefore - offset, player.position.x, 3);
        Assert.Equal(gap, background.position.x - camera.position.x, 3);
    }

    [Fact]
    public void MusicFadesInAndEffectsGoAfterTheirClip()
    {
        AudioSource music = Find<SoundManager>().GetComponent<AudioSource>();
        Wait(0.6f);
        // The ready sound is a separate untagged object that lives while its 0.5-second clip plays
        // and is gone by 1.1 seconds.
        Assert.Contains(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "readySound");
        Assert.InRange(music.volume, 0.1f, 0.9f);
        Wait(0.5f);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "readySound");
        Wait(1.1f);
        Assert.Equal(1f, music.volume);
    }

    [Fact]
    public void VideoRestartsOnEnableAndStopsOnDisable()
    {
        EndGame();
        UnityEngine.Video.VideoPlayer player = Find<Video>().videoPlayer;
        Assert.True(player.isPlaying);
        // Disabling and re-enabling the object must rewind the video from frame 42 to 0 and play
        // it again.
        player.frame = 42;
        player.gameObject.SetActive(false);
        Assert.False(player.isPlaying);
        player.gameObject.SetActive(true);
        Assert.Equal((0L, true), (player.frame, player.isPlaying));
    }
}

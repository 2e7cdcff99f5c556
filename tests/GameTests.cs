/*
 * Drives the game through text commands and reads back what was drawn, which sounds play and what
 * PlayerPrefs holds, to check each feature end to end. Every test starts from the constructor's
 * cleared preferences and a 480 by 800 screen with dpi 0, then calls Load and issues commands
 * through Do. Shows and Buttons inspect GUI.drawn, and Sounds lists the clips that are playing.
 * Parallel runs are turned off at assembly level, and the tests change shared static state such as
 * PlayerPrefs, Screen, Physics.gravity and the instance singletons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of the game, played on the example's scene through the game's own buttons.
/// </summary>
public class GameTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test and restores
    /// the screen size and dpi that the layout test changes.
    /// </summary>
    public GameTests() {
        PlayerPrefs.DeleteAll();
        Screen.width = 480;
        Screen.height = 800;
        Screen.dpi = 0;
    }

    /// <summary>
    /// Each call rebuilds the scene and advances one frame, so a test can reload partway through to
    /// make the game read PlayerPrefs again, as the unlock and settings tests do.
    /// </summary>
    private static void Load() {
        Scene.Load();
        Engine.Frame();
    }

    /// <summary>
    /// Commands run one at a time in the given order, and a button tap only works on the screen the
    /// earlier commands left.
    /// </summary>
    private static void Do(params string[] commands) {
        foreach (string command in commands) {
            Program.Command(command);
        }
    }

    /// <summary>
    /// The match is exact, so a label must equal the whole string, spaces and line breaks included,
    /// as the scores and tutorial checks need.
    /// </summary>
    private static bool Shows(string text) {
        return GUI.drawn.Any(control => control.text == text);
    }

    private static string[] Buttons() {
        return GUI.drawn.Where(control => control.kind == "button").Select(control => control.text).ToArray();
    }

    /// <summary>
    /// Stopped sources are left out and names are sorted, so the expected arrays are alphabetical
    /// rather than in start order.
    /// </summary>
    private static string[] Sounds() {
        return Engine.Live<AudioSource>().Where(source => source.isPlaying).Select(source => source.clip.name).OrderBy(name => name).ToArray();
    }

    /// <summary>
    /// Read afresh on each access, so it follows whatever Hero.instance is at that moment.
    /// </summary>
    private static Rigidbody HeroBody { get { return Hero.instance.rigidbody; } }

    [Fact]
    public void StartShowsTheMenuAndUnlocksFromSavedTimes() {
        Load();
        Assert.Equal(new[] { "Play", "Scores", "Achievements", "Customize", "Settings" }, Buttons());
        Assert.Equal(new[] { "intro" }, Sounds());

        // Two saved times give maxLevel 3, one past the number of cleared levels.
        PlayerPrefs.SetFloat("timeOfLevel001", 10);
        PlayerPrefs.SetFloat("timeOfLevel002", 10);
        Load();
        Assert.Equal(3, Game.instance.maxLevel);

        // Level 3's time does not count without level 2's, so 001 and 003 give 2: unlocking stops
        // at the first missing level.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("timeOfLevel001", 10);
        PlayerPrefs.SetFloat("timeOfLevel003", 10);
        Load();
        Assert.Equal(2, Game.instance.maxLevel);
    }

    [Fact]
    public void LevelListKeepsLockedLevelsShut() {
        Load();
        Do("tap Play");
        Assert.Equal(new[] { "Tutorial", "Level 1", "Level 2", "Level 3", "Level 4", "Return" }, Buttons());
        // With no saved times only level 1 is open, so this tap leaves the state at
        // LEVEL_SELECTION and builds nothing under Levels.
        Do("tap Level 2");
        Assert.Equal(Game.STATES.LEVEL_SELECTION, Game.instance.state);
        Assert.Empty(Levels.instance.transform.Cast<Transform>());
        Do("tap Return");
        Assert.Equal(Game.STATES.MENU, Game.instance.state);
    }

    [Fact]
    public void LevelBuildsFromItsImage() {
        Load();
        Do("tap Play", "tap Level 1");
        // Children without a Bloc component are filtered out before counting.
        Bloc[] blocs = Levels.instance.transform.Cast<Transform>().Select(child => child.GetComponent<Bloc>()).Where(bloc => bloc != null).ToArray();
        Assert.Equal(18, blocs.Length);
        Assert.Equal(Bloc.BLOC_TYPE.NORMAL, blocs.Single(bloc => bloc.transform.position.x == 0 && bloc.transform.position.y == 0).type);
        // Pixel (6, 0) is a little off black.
        Assert.Equal(Bloc.BLOC_TYPE.NORMAL, blocs.Single(bloc => bloc.transform.position.x == 6 && bloc.transform.position.y == 0).type);
        Assert.Equal(Bloc.BLOC_TYPE.START, blocs.Single(bloc => bloc.transform.position.x == 1 && bloc.transform.position.y == 1).type);
        Assert.Equal(Bloc.BLOC_TYPE.END, blocs.Single(bloc => bloc.transform.position.x == 14 && bloc.transform.position.y == 1).type);
        // The hero is placed on the START bloc at (1, 1).
        Assert.Equal(new Vector3(1, 1, 0), Hero.instance.transform.position);
        Assert.Equal(new[] { "beat" }, Sounds());
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
    }

    [Fact]
    public void HeroRollsJumpsFromTheGroundOnlyAndKeepsItsSpeedLimit() {
        Load();
        Do("tap Play", "tap Level 1", "wait 0.5", "tap 240 400");
        float rising = HeroBody.velocity.y;
        Assert.True(rising > 5);
        // After 0.2 s the hero is in the air, so the second tap must not add upward speed; the
        // check only asks that velocity keeps dropping from the recorded value.
        Do("wait 0.2");
        rising = HeroBody.velocity.y;
        Do("tap 240 400");
        Assert.True(HeroBody.velocity.y < rising);

        Do("wait 1");
        // With gravityInversed set, a tap from the ground gives no upward velocity; the flag is
        // cleared afterwards so the roll check runs with normal gravity.
        Game.instance.gravityInversed = true;
        Do("tap 240 400");
        Assert.True(HeroBody.velocity.y <= 0);
        Game.instance.gravityInversed = false;

        Do("tilt 1 0", "wait 0.4");
        Assert.True(Hero.instance.transform.position.x > 2);
        // After 0.4 s of tilt the speed must be at the cap: between 19 and just over 20, the small
        // margin absorbing float error.
        Assert.InRange(HeroBody.velocity.magnitude, 19F, 20.001F);
    }

    [Fact]
    public void GravityButtonCountsDownThenTurnsGravitySideways() {
        Load();
        // The tap at 417 62 puts the game into DECOMPTE, freezes the hero and starts the jump and
        // robot sounds over the beat.
        Do("tap Play", "tap Level 1", "wait 0.5", "tap 417 62");
        Assert.Equal(Game.STATES.DECOMPTE, Game.instance.state);
        Assert.Equal(RigidbodyConstraints.FreezeAll, HeroBody.constraints);
        Assert.Equal(new[] { "beat", "jump", "robot" }, Sounds());
        // One second in, the label reads 2 and gravity is still (0, -23, 0); a second later it is
        // (23, 0, 0) while the hero stays frozen until the count ends after 3 s.
        Do("wait 1");
        Assert.True(Shows("2"));
        Assert.Equal(new Vector3(0, -23, 0), Physics.gravity);
        Do("wait 1");
        Assert.Equal(new Vector3(23, 0, 0), Physics.gravity);
        Assert.Equal(RigidbodyConstraints.FreezeAll, HeroBody.constraints);
        Do("wait 1.1");
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        Assert.Equal(RigidbodyConstraints.None, HeroBody.constraints);

        // A second tap and 2.1 s of waiting bring gravity back to (0, -23, 0).
        Do("tap 417 62", "wait 2.1");
        Assert.Equal(new Vector3(0, -23, 0), Physics.gravity);
    }

    [Fact]
    public void PauseStopsTheGameUntilResumeRetryOrMenu() {
        Load();
        Do("tap Play", "tap Level 1", "tilt 0.2 0", "wait 0.5", "tap Pause");
        Vector3 place = Hero.instance.transform.position;
        float time = Time.time;
        Do("wait 1");
        Assert.Equal(Game.STATES.PAUSE, Game.instance.state);
        Assert.Equal(place, Hero.instance.transform.position);
        // Time.time staying equal through the wait shows that pause stops game time, not only the
        // hero.
        Assert.Equal(time, Time.time);

        Do("tap Resume");
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        Assert.True(Time.time > time);
        Do("tilt 0 0", "tap Pause", "tap Retry");
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        Assert.Equal(new Vector3(1, 1, 0), Hero.instance.transform.position);
        Do("tap Pause", "tap Menu");
        Assert.Equal(Game.STATES.MENU, Game.instance.state);
        Assert.Empty(Levels.instance.transform.Cast<Transform>());
        // Menu must leave Time.timeScale at 1, or the next level would start with time stopped.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void EndWinsSavesTheBestTimeAndUnlocksTheNextLevel() {
        Load();
        Do("tap Play", "tap Level 1", "tilt 0.5 0", "wait 2");
        Assert.Equal(Game.STATES.WIN, Game.instance.state);
        // The win screen shows times as mm:ss; a best of 0.5 to 1.5 s shows as 00:00 or 00:01.
        Assert.True(Shows("Your current score :") && Shows("00:00"));
        float best = PlayerPrefs.GetFloat("timeOfLevel001");
        Assert.InRange(best, 0.5F, 1.5F);
        Assert.Equal(2, Game.instance.maxLevel);

        Do("tilt 0 0", "tap Retry");
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new Vector3(1, 1, 0), Hero.instance.transform.position);
        Do("wait 1", "tilt 0.5 0", "wait 2");
        Assert.Equal(Game.STATES.WIN, Game.instance.state);
        // The second run waits an extra second first, so it is slower: it shows 00:01 beside the
        // best of 00:00.
        Assert.True(Shows("00:01") && Shows("00:00"));
        // A slower time does not overwrite the saved best, and maxLevel stays at 2.
        Assert.Equal(best, PlayerPrefs.GetFloat("timeOfLevel001"));
        Assert.Equal(2, Game.instance.maxLevel);

        Do("tap Next");
        Assert.Equal(2, Levels.instance.currentLevel);
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
    }

    [Fact]
    public void KillBlocAndFallLoseTheLevel() {
        // Level 1's saved time opens level 2 for this test.
        PlayerPrefs.SetFloat("timeOfLevel001", 30);
        Load();
        Do("tap Play", "tap Level 2", "tilt 0.5 0", "wait 2");
        Assert.Equal(Game.STATES.LOOSE, Game.instance.state);
        Do("tilt 0 0", "tap Retry");
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        Assert.Equal(1, Time.timeScale);
        // Level 2's START is at (5, 1).
        Assert.Equal(new Vector3(5, 1, 0), Hero.instance.transform.position);

        // Rolling left for 6 s drops the hero below y -50, which also ends the level as LOOSE.
        Do("tilt -0.5 0", "wait 6");
        Assert.Equal(Game.STATES.LOOSE, Game.instance.state);
        Assert.True(Hero.instance.transform.position.y < -50);
        Do("tap Menu");
        Assert.Equal(Game.STATES.MENU, Game.instance.state);
        Assert.Empty(Levels.instance.transform.Cast<Transform>());
    }

    [Fact]
    public void ScoresShowSavedTimesFloored() {
        PlayerPrefs.SetFloat("timeOfLevel001", 119.6F);
        Load();
        Do("tap Scores");
        // 119.6 s is floored to 119 s, shown as 01:59; level 2 has no time and its label is the
        // name alone.
        Assert.True(Shows("Level 1                01:59"));
        Assert.True(Shows("Level 2"));
    }

    [Fact]
    public void SettingsAreSavedAndSilenceTheGame() {
        Load();
        Do("tap Settings", "tap Sound ON", "tap Music ON");
        // Both toggles are saved as the string "False", and no sound is left playing.
        Assert.Equal("False", PlayerPrefs.GetString("soundActivated"));
        Assert.Equal("False", PlayerPrefs.GetString("musicActivated"));
        Assert.Empty(Sounds());

        // After a reload the labels read OFF and the countdown plays no sound, so the settings
        // persist and are applied.
        Load();
        Do("tap Settings");
        Assert.True(Shows("Sound OFF") && Shows("Music OFF"));
        Do("tap Return", "tap Play", "tap Level 1", "wait 0.5", "tap 417 62");
        Assert.Equal(Game.STATES.DECOMPTE, Game.instance.state);
        Assert.Empty(Sounds());

        PlayerPrefs.SetFloat("timeOfLevel001", 30);
        Load();
        // Erasing removes saved times and settings alike and sets Engine.quit.
        Do("tap Settings", "tap Erase progression");
        Assert.False(PlayerPrefs.HasKey("timeOfLevel001") || PlayerPrefs.HasKey("soundActivated"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TutorialShowsItsPanelsAndLeadsToLevelOne() {
        Load();
        // This first run ends a countdown with gravity sideways, so the tutorial's downward
        // gravity below shows that a new level resets it.
        Do("tap Play", "tap Level 1", "wait 0.5", "tap 417 62", "wait 3.1", "tap Pause", "tap Menu");
        Do("tap Play", "tap Tutorial", "tilt 0.1 0");
        Assert.Equal(0, Levels.instance.currentLevel);
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);
        // It starts as a level does: the timer at zero and gravity downward.
        Assert.True(Shows("00:00"));
        Assert.Equal(new Vector3(0, -23, 0), Physics.gravity);
        // The panel appears only after some frames, so frames are stepped one at a time, at most
        // 150, until it shows.
        for (int frame = 0; frame < 150 && !Shows("Tilt the screen to \n move"); frame++) {
            Engine.Frame();
        }
        Assert.True(Shows("Tilt the screen to \n move"));
        Do("tap 240 400");
        Assert.False(Shows("Tilt the screen to \n move"));

        Do("wait 3");
        Assert.Equal(Game.STATES.WIN, Game.instance.state);
        Assert.False(Shows("Tilt the screen to \n move"));
        // The tutorial's win screen offers Next but not Retry, and Next leads to level 1.
        Assert.Contains("Next", Buttons());
        Assert.DoesNotContain("Retry", Buttons());
        Do("tap Next");
        Assert.Equal(1, Levels.instance.currentLevel);
        Assert.Equal(Game.STATES.PLAY, Game.instance.state);

        // Menu from the tutorial's win screen takes the tutorial away, so the next one starts afresh.
        Do("tap Pause", "tap Menu", "tap Play", "tap Tutorial", "wait 6");
        Assert.Equal(Game.STATES.WIN, Game.instance.state);
        Do("tap Menu");
        Assert.Empty(Levels.instance.transform.Cast<Transform>());
    }

    [Fact]
    public void LayoutScalesToTheScreenAndItsDpi() {
        Screen.width = 1080;
        // Width 1080 scales x 240 from the 480-wide layout by 1080 / 480 = 2.25 to 540.
        Assert.Equal(540, Game.CustomRect(240, 0, 0, 0).x);
        Screen.dpi = 320;
        GUIStyle style = new GUIStyle();
        // At dpi 320, 42 becomes 69, and setFontSize and calculateLengthFromDPI agree on it.
        Game.setFontSize(ref style, 42);
        Assert.Equal(69, style.fontSize);
        Assert.Equal(69, Game.calculateLengthFromDPI(42));
        // A dpi of 0 leaves the length unchanged at 42.
        Screen.dpi = 0;
        Assert.Equal(42, Game.calculateLengthFromDPI(42));
    }
}

/*
 * Checks the level's puzzles: drawers, the locked door and key, the note and lens pop-ups, the
 * generator that powers the lock, the countdown timer, the four-dial code lock with its lever and
 * slots, the card box and the exit. Most scripts start a Game from a preferences string holding a
 * known code and prefix Game.ToPlay. Enter builds the dial commands for a code, so one game can
 * enter any code.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PuzzleTests
{
    /// <summary>
    /// Default preferences for Play, so the right combination is known in advance. Enter("2010")
    /// turns Lock1 twice and Lock3 once and leaves Lock2 and Lock4 at 0.
    /// </summary>
    const string Code = "{\"Code\":\"2010\"}";

    /// <summary>
    /// Each call builds and disposes its own Game, so no state carries from one Play call to the
    /// next.
    /// </summary>
    static string Play(string commands, string prefs = Code)
    {
        using var game = new Game(prefs);
        return game.Run(Game.ToPlay + commands);
    }

    /// <summary>Turns each lock dial to its digit of the code.</summary>
    static string Enter(string code) => string.Concat(code.Select((digit, i) => string.Concat(Enumerable.Repeat($"use Lock{i + 1}\nwait 0.25\n", digit - '0'))));

    [Fact]
    public void DrawersOpenAndCloseAlongYAndAlongXAndCantBeUsedWhileMoving()
    {
        // A second use while a drawer is still moving is refused. Drawer1 moves along y and
        // Drawer2 along x, each settling within the 0.6-second waits.
        Expect.InOrder(Play("use Drawer1\nuse Drawer1\nwait 0.6\nshow Drawer1\nuse Drawer1\nwait 0.6\nshow Drawer1\nuse Drawer2\nwait 0.6\nshow Drawer2\nuse Drawer2\nwait 0.6\nshow Drawer2\n"),
            "Drawer1 can't be used", "Drawer1: active, position (0, 0.003, 0)", "Drawer1: active, position (0, 0.0085, 0)",
            "Drawer2: active, position (-0.0006, 0, 0)", "Drawer2: active, position (0.006, 0, 0)");
    }

    [Fact]
    public void DoorTriedWhileLockedOpensAfterTheKeyThenCloses()
    {
        // Before the key is taken the door only plays the locked sound. Once the key is taken and
        // hidden, the next use unlocks the door and swings it to y rotation 90, and a later use
        // swings it back to 0.
        Expect.InOrder(Play("use Door\nwait 0.6\nuse Key\nshow Key\nuse Door\nuse Door\nwait 0.6\nshow Door\nuse Door\nwait 0.6\nshow Door\n"),
            "FMOD event:/SFX/DoorLocked on Door", "Key: inactive", "FMOD event:/SFX/DoorUnlock on Door", "FMOD event:/SFX/DoorMove on Door",
            "Door: active, position (0, 0, 0), rotation (0, 90, 0)", "FMOD event:/SFX/DoorMove on Door", "Door: active, position (0, 0, 0), rotation (0, 0, 0)");
    }

    [Fact]
    public void NoteShowsUntilInteractOrWalkingOutOfItsZone()
    {
        // The Interact key closes the note. After walking out of the note's zone and back in, the
        // note is hidden again without any key press.
        Expect.InOrder(Play("use Note\nshow NoteImage\npress keyboard/e\nwait 0.1\nrelease keyboard/e\nshow NoteImage\nstick keyboard/wasd 0 1\nwait 1\n"
                + "use Note\nwait 0.1\nshow NoteImage\nstick keyboard/wasd 0 -1\nwait 1\nstick keyboard/wasd 0 1\nwait 1\nshow NoteImage\n"),
            "FMOD event:/SFX/Paper on Note", "NoteImage: active", "NoteImage: inactive", "NoteImage: active", "NoteImage: inactive");
    }

    [Fact]
    public void LensFadesInItsImageAndFreezesThePlayerUntilInteract()
    {
        // While the lens image is up, the held forward stick moves nothing and a second use is
        // refused. After Interact the image and the fade go to alpha 0, and the still-held stick
        // moves the player to z 2.4 within the same second.
        Expect.InOrder(Play("use Lens\nstick keyboard/wasd 0 1\nwait 1\nshow LensImage\nshow Player\nuse Lens\npress keyboard/e\nwait 1\nshow LensImage\nshow LensFade\nshow Player\n"),
            "FMOD event:/SFX/LensZoom on Lens", "LensImage: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00", "Player: active, position (0, 1, 0)",
            "Lens can't be used", "FMOD event:/SFX/LensZoom on Lens", "alpha 0.00", "LensFade: active, position (0, 0, 0), rotation (0, 0, 0), alpha 0.00",
            "Player: active, position (0, 1, 2.4)");
    }

    [Fact]
    public void GeneratorSwitchesPowerOnAndOffWithItsDisplayButtonSmokeLockDisplayAndTimer()
    {
        // Enter("1") sets a wrong code, so the lever starts the timer. Switching the power off
        // changes the display text and turns the button red at x 5.37. It also stops the smoke,
        // hides the lock display and timer panel, and holds the timer at 01:28 for the following
        // second. Turning the power back on brings the timer panel back.
        Expect.InOrder(Play("show GeneratorDisplay\nuse Generator\nwait 0.3\nshow GeneratorDisplay\nshow GeneratorButton\nshow GeneratorSmoke\nshow LockDisplay\nshow TimerPanel\n"
                + Enter("1") + "use Lever\nwait 1.6\nshow TimerPanel\nuse Generator\nwait 0.3\nshow GeneratorDisplay\nshow GeneratorButton\nshow GeneratorSmoke\n"
                + "show LockDisplay\nshow TimerPanel\nshow TimerText\nwait 1\nshow TimerText\nuse Generator\nwait 1\nshow TimerPanel\n"),
            "text \"POWER\\nOFF\"", "FMOD event:/SFX/GeneratorButton on Generator", "text \"POWER\\nON\"",
            "GeneratorButton: active, position (5.16, -2.27, -1.71), rotation (0, 0, 0), material RGBA(0.000, 1.000, 0.000, 1.000)",
            "particles playing", "LockDisplay: active", "TimerPanel: inactive", "TimerPanel: active", "text \"POWER OFF\"",
            "GeneratorButton: active, position (5.37, -2.27, -1.71), rotation (0, 0, 0), material RGBA(1.000, 0.000, 0.000, 1.000)",
            "particles stopped", "LockDisplay: inactive", "TimerPanel: inactive", "text \"01:28:", "text \"01:28:", "TimerPanel: active");
    }

    [Fact]
    public void TimerCountsDownTurnsOrangeThenRedAndExplodesIntoTheMenu()
    {
        // The countdown text is white at 01:29, orange at 00:28 and red at 00:08. After the
        // explosion sound, the white fade covers the screen and scene 0 loads.
        Expect.InOrder(Play("use Generator\nuse Lever\nwait 1.5\nshow TimerText\nwait 61\nshow TimerText\nshow TimerDisplay\nwait 20\nshow TimerText\n"
                + "wait 9\nshow WhiteFade\nwait 6\nshow\n"),
            "TimerText: active, position (0, 0, 0), rotation (0, 0, 0), text \"01:29:0", "RGBA(1.000, 1.000, 1.000, 1.000)",
            "text \"00:28:", "RGBA(1.000, 0.500, 0.000, 1.000)", "text \"00:28:", "RGBA(1.000, 0.350, 0.000, 1.000)",
            "text \"00:08:", "RGBA(1.000, 0.000, 0.000, 1.000)", "FMOD event:/SFX/Explosion on Timer",
            "WhiteFade: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00", "Scene 0 loaded", "scene 0");
    }

    [Fact]
    public void LockDigitsTurnFromZeroToNineAndRoundOnlyWhileTheirDigitShows()
    {
        // Without power, using Lock1 leaves Digit1 hidden at 0. With power, nine turns reach 9, a
        // tenth wraps back to 0, and the dial stays usable.
        Expect.InOrder(Play("use Lock1\nwait 0.3\nshow Digit1\nuse Generator\n" + Enter("9") + "show Digit1\nuse Lock1\nwait 0.25\nshow Digit1\nshow Lock1\n"),
            "Digit1: inactive, position (0.2, 1, 8), rotation (0, 0, 0), text \"0\"", "FMOD event:/SFX/LockDigit on Lock1", "text \"9\"", "text \"0\"", "Lock1: active", "usable on");
    }

    [Fact]
    public void LeverCodeIsMadeOnceAndKeptAndTheRightCodeOpensTheSecretDoorIntoTheFinalScene()
    {
        using var game = new Game();
        // A game built without preferences has no code, so the intro generates one and prints it
        // under "Generating Code". The regex takes those four digits, and the second run on the
        // same Game must report "Code Exists" with the same digits.
        string first = game.Run("click Play\nwait 21\nshow CodeBehindDoor\n");
        string code = Regex.Match(first, "Generating Code\n(\\d{4})\n").Groups[1].Value;
        Assert.Contains($"CodeBehindDoor: inactive, position (0, 0, 0), rotation (0, 0, 0), text \"{code}\"", first);
        // The right code makes the lock unusable and marks the slots with green o's. It also hides
        // the timer panel and lowers the secret door to y -6 before scene 3 loads.
        Expect.InOrder(game.Run(Game.ToPlay + "use Generator\n" + Enter(code) + "use Lever\nshow Lock1\nwait 1.6\nshow Slot1\nshow Slot3\nshow TimerPanel\nwait 3\nshow SecretDoor\nwait 1\nshow\n"),
            "Code Exists\n" + code, "FMOD event:/SFX/Lever on Lever", "usable off", "FMOD event:/SFX/LockSuccess on Lever", "SOLVED",
            "text \"o\" RGBA(0.000, 1.000, 0.000, 1.000)", "text \"o\" RGBA(0.000, 1.000, 0.000, 1.000)", "TimerPanel: inactive",
            "SecretDoor: active, position (0, -6, 0)", "Scene 3 loaded", "scene 3");
    }

    [Fact]
    public void WrongCodesMarkXStartTheTimerAndTheThirdLeavesHalfASecondAndWithoutPowerTheLeverOnlyMoves()
    {
        // With no power, the lever only plays its sound, and the slots and timer stay untouched.
        // With power, each wrong code marks the next slot with a red X, and the first one starts
        // the timer. After the third, the timer reads 00:00 within 0.6 seconds and the explosion
        // returns the game to scene 0.
        Expect.InOrder(Play("use Lever\nwait 1.6\nshow Slot1\nshow TimerPanel\nuse Generator\nuse Lever\nwait 1.6\nshow Slot1\nshow Slot2\nshow TimerPanel\n"
                + "use Lever\nwait 1.6\nshow Slot2\nuse Lever\nwait 0.6\nshow TimerText\nwait 1.1\nshow Slot3\nwait 6\nshow\n"),
            "FMOD event:/SFX/Lever on Lever", "Slot1: inactive, position (0, 0, 0), rotation (0, 0, 0), text \"\u2014\"", "TimerPanel: inactive",
            "FMOD event:/SFX/LockFail on Lever", "Slot1: active, position (0, 0, 0), rotation (0, 0, 0), text \"X\" RGBA(1.000, 0.000, 0.000, 1.000)",
            "text \"\u2014\"", "TimerPanel: active", "FMOD event:/SFX/LockFail", "Slot2: active, position (0, 0, 0), rotation (0, 0, 0), text \"X\"",
            "TimerText: active, position (0, 0, 0), rotation (0, 0, 0), text \"00:00:", "Slot3: active, position (0, 0, 0), rotation (0, 0, 0), text \"X\"",
            "FMOD event:/SFX/Explosion", "scene 0");
    }

    [Fact]
    public void CardBoxWantsTheCardAndPowerThenShowsTheCodeAndDropsTheSecretDoorOnce()
    {
        // The card box reacts only once both the card is taken and the power is on. It then shows
        // the saved code 2010, hides the plane door and lowers the secret door with its rumble and
        // smoke; scene 1 stays loaded.
        Expect.InOrder(Play("use CardBox\nuse Card\nuse CardBox\nshow PlaneDoor\nuse Generator\nuse CardBox\nshow CodeBehindDoor\nshow PlaneDoor\nwait 3\nshow DoorSmoke\nshow SecretDoor\nuse CardBox\nwait 3\nshow\n"),
            "PlaneDoor: active", "FMOD event:/SFX/Card on CardBox", "CodeBehindDoor: active, position (0, 0, 0), rotation (0, 0, 0), text \"2010\"", "PlaneDoor: inactive",
            "FMOD event:/SFX/DoorRumble on SecretDoor", "particles playing", "SecretDoor: active, position (0, -6, 0)", "scene 1");
        // The trailing space keeps the pattern to the card event alone. Exactly one match means
        // the second use of the box replays nothing.
        Assert.Single(Regex.Matches(Play("use Card\nuse Generator\nuse CardBox\nwait 3\nuse CardBox\nwait 3\n"), "SFX/Card "));
    }

    [Fact]
    public void ExitFadesSavesFinishedAndLoadsTheFirstEnding()
    {
        using var game = new Game(Code);
        Expect.InOrder(game.Run(Game.ToPlay + "use Exit\nwait 1\nshow FadePanel\nwait 2.1\nshow\n"),
            "This is the first ending", "FadePanel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00", "Scene 2 loaded", "scene 2");
        // Game.Prefs names the file the game saves preferences to, and reaching the exit must
        // write Finished there. That is the flag the main menu reads for its distorted title and
        // second intro.
        Assert.Contains("\"Finished\":\"true\"", System.IO.File.ReadAllText(game.Prefs));
    }
}

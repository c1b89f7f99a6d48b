/*
 * Drives the game's endings by typing command scripts into a fresh Game process and checking, with
 * Expect.InOrder, that the expected lines are printed in sequence. Each test seeds its own prefs
 * file first, so which ending is reached depends on that file.
 */
using Xunit;

public class EndingTests
{
    /// <summary>
    /// Prefs holding both the code and a finished flag, the starting state for the final-scene
    /// tests.
    /// </summary>
    const string Finished = "{\"Code\":\"2010\",\"Finished\":\"true\"}";

    /// <summary>From the menu, through the level with the code 2010, into the final scene.</summary>
    const string ToFinal = Game.ToLevel + "use Generator\nuse Lock1\nwait 0.25\nuse Lock1\nwait 0.25\nuse Lock3\nwait 0.25\nuse Lever\nwait 5.2\n";

    [Fact]
    public void FirstEndingShowsThreeCaptionsThenTheMenuWithTheDistortedTitleAndCode()
    {
        // Only the code is stored, without the finished flag.
        using var game = new Game("{\"Code\":\"2010\"}");
        Expect.InOrder(game.Run(Game.ToPlay + "use Exit\nwait 4.3\nshow Caption\nwait 3\nshow Caption\nwait 5\nshow Caption\nwait 6\nshow NameDistorted\nshow Digit3\n"),
            "Scene 2 loaded", "text \"A code?\"", "text \"A code, locked away behind the very door it's supposed to unlock...\"",
            "text \"This can't be the true ending... There's more to it. You can feel it.\"", "Scene 0 loaded", "NameDistorted: active", "text \"1\"");
    }

    [Fact]
    public void FinalSceneOpensInTheDarkWithFootstepsAndFreesThePlayerAfterSevenAndTwoSeconds()
    {
        using var game = new Game(Finished);
        // The stick input is held through the waits, so the Player's z moves from 0 to 1.9 once
        // control returns, and the later alpha 0.00 shows BlackPanel has faded out.
        Expect.InOrder(game.Run(ToFinal + "show BlackPanel\nstick keyboard/wasd 0 1\nwait 2.2\nshow StartPanel\nshow Player\nwait 7\nshow BlackPanel\nshow\nshow Player\n"),
            "Scene 3 loaded", "FMOD event:/Player/EnterSteps on Player", "BlackPanel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00",
            "StartPanel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 0.", "Player: active, position (0, 1, 0)", "alpha 0.00", "cursor Locked, hidden",
            "Player: active, position (0, 1, 1.9)");
    }

    [Fact]
    public void ChairClearsThePrefsEndsOnTheCreditsAndQuitsSoTheNextRunIsAFirstVisit()
    {
        using var game = new Game(Finished);
        Expect.InOrder(game.Run(ToFinal + "wait 9\nuse Chair\nwait 2\nshow Crosshair\nshow PlayerCamera\nwait 6\nshow Monitor\nshow FadePanel\nshow Caption\n"
                + "wait 5\nshow Caption\nwait 5\nshow\n"),
            "Crosshair: inactive", "PlayerCamera: active, position (0, 1.2, 3), rotation (20, 180, 0)", "material RGBA(1.000, 1.000, 1.000, 0.000)",
            "FadePanel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00", "alpha 1.00, text \"Thank you for experiencing.\"",
            "text \"Created by\\nSAM RIVERS\"", "Application quit\n");
        // A second Run on the same Game reads the same prefs file, so seeing FirstVisit proves the
        // chair cleared it.
        Expect.InOrder(game.Run("show NameFirst\nclick Play\nwait 21\n"), "NameFirst: active", "FirstVisit", "Generating Code");
    }
}

/*
 * Runs a Game through scripted command strings and checks the main menu: the title chosen from
 * saved preferences, the two Play intros that lead into scene 1, Quit, and how bad input is
 * reported. Each Game takes an optional JSON preferences string and is disposed after its runs;
 * giving Finished and Code stands for a player who has already seen an ending.
 */
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void TitleShowsTheFirstNameUntilFinishedThenTheDistortedOneWithTheCode()
    {
        // With no preferences the plain title shows. With Finished set, the distorted title shows
        // and each Digit object holds one character of Code, so "4721" puts 4 in Digit1 and 1 in
        // Digit4.
        using (var game = new Game())
            Expect.InOrder(game.Run("show NameFirst\nshow NameDistorted\n"), "NameFirst: active", "NameDistorted: inactive");
        using (var game = new Game("{\"Finished\":\"true\",\"Code\":\"4721\"}"))
            Expect.InOrder(game.Run("show NameFirst\nshow NameDistorted\nshow Digit1\nshow Digit4\n"),
                "NameFirst: inactive", "NameDistorted: active", "text \"4\"", "text \"1\"");
    }

    [Fact]
    public void PlayOnAFirstVisitRunsTheFirstIntroIntoTheLevel()
    {
        using var game = new Game();
        // The first intro plays the FirstVisit music and puts the camera at x 20. Its caption
        // changes after waits of 3, 4, 5 and 4 seconds, and the last 6-second wait ends in scene
        // 1, 22 seconds after Play.
        Expect.InOrder(game.Run("click Play\nwait 3\nshow Panel\nshow Camera\nshow FadePanel\nshow Caption\nwait 4\nshow Caption\n"
                + "wait 5\nshow Caption\nwait 4\nshow Caption\nwait 6\nshow\n"),
            "FMOD event:/Music/FirstVisit on MainMenu", "Panel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 0.00",
            "Camera: active, position (20, 1.705, 0.68)", "alpha 1.00", "alpha 1.00, text \"You have decided to go explore a nearby cave.\"",
            "\"Everything is going as usual. A cave so peaceful, so quiet.\"", "\"Perhaps too quiet...\"",
            "\"You see the light, you know it is your only exit. The cave...\"", "Scene 1 loaded", "scene 1");
    }

    [Fact]
    public void PlayOnARepeatVisitDropsTheSecretDoorAndRunsTheSecondIntro()
    {
        using var game = new Game("{\"Finished\":\"true\",\"Code\":\"4721\"}");
        // A repeat visit starts the SecondVisit music, places the camera at x 28.2 and already has
        // the secret door lowered to y -6. Captions change after 3.5, 4.5, 5 and 4 seconds, so
        // scene 1 again loads 22 seconds after Play.
        Expect.InOrder(game.Run("click Play\nwait 3.5\nshow SecretDoor\nshow Camera\nshow Caption\nwait 4.5\nshow Caption\n"
                + "wait 5\nshow Caption\nwait 4\nshow Caption\nwait 5\nshow\n"),
            "FMOD event:/Music/SecondVisit on MainMenu", "SecretDoor: active, position (0, -6, 0)", "Camera: active, position (28.2, 1.705, 0.68)",
            "\"You have decided to go explore a nearby cave... again?\"", "\"This isn't your first time, is it?\"", "\"You already know now.\"",
            "\"Go forth, use your knowledge to seek the truth.\"", "Scene 1 loaded", "scene 1");
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        using var game = new Game();
        string output = game.Run("click Quit\nshow\n");
        // The trailing show prints nothing after the quit, so the output must end on the quit
        // line.
        Assert.EndsWith("Application quit\n", output);
    }

    [Fact]
    public void AnUnknownCommandOrObjectGetsOneLineAndTheRunGoesOn()
    {
        using var game = new Game();
        // This is an exact match: a fresh game prints only the scene 0 load line, and each bad
        // command adds one line. Any extra startup output breaks it.
        Assert.Equal("Scene 0 loaded\nUnknown command: fly away\nNo object named Nothing\nPlay can't be used\nscene 0, time scale 1, cursor None, visible\n",
            game.Run("fly away\nshow Nothing\nuse Play\nshow\n"));
    }
}

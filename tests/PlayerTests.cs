/*
 * Checks the player in scene 1: the held opening, walking and looking with keyboard, mouse and
 * gamepad, sprint, crouch, jump, ladders, the pause and quit panels, and footstep sounds. Scripts
 * either prefix Game.ToLevel, so the opening is still running, or go through Play, which prefixes
 * Game.ToPlay on a fresh game where the player can move at once.
 */
using System.Linq;
using Xunit;

public class PlayerTests
{
    static string Play(string commands)
    {
        using var game = new Game();
        return game.Run(Game.ToPlay + commands);
    }

    [Fact]
    public void OpeningHoldsThePlayerInTheDarkWithTheRumbleThenGivesControlBack()
    {
        using var game = new Game();
        // For the first 7.2 seconds the held forward stick leaves the player at z 0 while the
        // black panel and the rumble show. After that the panel is clear, the cursor is locked and
        // hidden, and the still-held stick moves the player forward.
        Expect.InOrder(game.Run(Game.ToLevel + "show BlackPanel\nshow Rumble\nstick keyboard/wasd 0 1\nwait 1\nshow Player\nwait 6.2\n"
                + "show BlackPanel\nshow Rumble\nshow\nshow Player\n"),
            "BlackPanel: active, position (0, 0, 0), rotation (0, 0, 0), alpha 1.00", "Rumble: active",
            "Player: active, position (0, 1, 0)", "alpha 0.00", "Rumble: inactive", "cursor Locked, hidden", "position (0, 1, 1.");
    }

    [Fact]
    public void WalkAndLookWithKeyboardMouseAndGamepad()
    {
        // Walking forward for 1 second reaches z 5, and a mouse delta of 20 for 0.02 seconds turns
        // 10 degrees. The gamepad stick adds 5 more, to 15. Strafing for 0.2 seconds covers 1 unit
        // along the turned right axis: x gains cos 15 = 0.9659 and z loses sin 15 = 0.2588, giving
        // 4.7412. The two pitch sweeps end clamped at 280, and a -20 delta then raises the pitch
        // 10 degrees to 290.
        Expect.InOrder(Play("stick keyboard/wasd 0 1\nwait 1\nstick keyboard/wasd 0 0\nstick mouse/delta 20 0\nwait 0.02\nstick mouse/delta 0 0\nshow Player\n"
                + "stick gamepad/rightStick 1 0\nwait 0.02\nstick gamepad/rightStick 0 0\nstick gamepad/leftStick 1 0\nwait 0.2\nshow Player\n"
                + "stick mouse/delta 0 -400\nwait 0.02\nstick mouse/delta 0 800\nwait 0.02\nshow PlayerCamera\nstick mouse/delta 0 -20\nwait 0.02\nshow PlayerCamera\n"),
            "Player: active, position (0, 1, 5), rotation (0, 10, 0)", "controls Mouse & Keyboard",
            "Player: active, position (0.9659, 1, 4.7412), rotation (0, 15, 0)", "controls Gamepad",
            "rotation (280, 15, 0)", "rotation (290, 15, 0)");
    }

    [Fact]
    public void SprintIsFasterAndWidensTheViewCrouchStaysDownUnderTheBeamAndJumpComesBackDown()
    {
        // Sprinting for 1 second reaches z 6.1299 instead of 5 and widens the view from 65 to
        // 69.92. Crouching drops the height to 1.20 and centre y to 0.6; 0.3 seconds of crouched
        // walking moves 0.9, from -2.5 to -3.4. Releasing crouch under the beam keeps the height
        // at 1.20, and full height 2.00 returns only after walking out.
        Expect.InOrder(Play("press keyboard/leftShift\nstick keyboard/wasd 0 1\nwait 1\nshow Player\nshow PlayerCamera\nrelease keyboard/leftShift\n"
                + "stick keyboard/wasd 0 -1\nwait 2\nshow Player\nshow PlayerCamera\nstick keyboard/wasd 0 0\npress keyboard/leftCtrl\nwait 2\nshow Player\n"
                + "stick keyboard/wasd 0 -1\nwait 0.3\nstick keyboard/wasd 0 0\nrelease keyboard/leftCtrl\nwait 1\nshow Player\n"
                + "stick keyboard/wasd 0 -1\nwait 1\nstick keyboard/wasd 0 0\nwait 2\nshow Player\npress keyboard/space\nwait 0.3\nshow Player\nwait 1\nshow Player\n"
                + "stick keyboard/wasd -1 0\nwait 1.4\nshow Player\n"),
            "Player: active, position (0, 1, 6.1299)", "field of view 69.92", "position (0, 1, -2.5)", "field of view 65.00",
            "position (0, 0.6, -2.5), rotation (0, 0, 0), height 1.20", "position (0, 0.6, -3.4), rotation (0, 0, 0), height 1.20",
            "height 2.00", "position (0, 1.9", "position (0, 1, ", "position (-7, 0.94");
    }

    [Fact]
    public void LadderClimbsUpAndDownInsideItsTriggerAndWalkingComesBackAfterLeavingIt()
    {
        // Forward inside the ladder trigger climbs to y 3.36, and backing off for 0.5 seconds
        // descends to 2.44. At the top the player stands at y 4, and 0.2 seconds of walking then
        // moves a full unit, from z 12.9 to 13.9.
        Expect.InOrder(Play("stick keyboard/wasd 0 1\nwait 3.5\nshow Player\nstick keyboard/wasd 0 -1\nwait 0.5\nshow Player\nstick keyboard/wasd 0 1\nwait 1.5\nshow Player\n"
                + "wait 0.2\nshow Player\n"),
            "position (0, 3.36, 11.5)", "position (0, 2.44, 11.5)", "position (0, 4, 12.9)", "position (0, 4, 13.9)");
    }

    [Fact]
    public void CancelPausesWithTheSettingsPanelAndResumesButNotWhileFrozen()
    {
        using var game = new Game();
        // Escape during the first 7.2 seconds leaves the time scale at 1 and the settings closed.
        // Afterwards it pauses with time scale 0 and a visible cursor, and a second escape resumes
        // with the cursor locked again.
        Expect.InOrder(game.Run(Game.ToLevel + "press keyboard/escape\nrelease keyboard/escape\nshow\nshow SettingsPanel\nwait 7.2\n"
                + "press keyboard/escape\nrelease keyboard/escape\nshow\nshow SettingsPanel\nwait 1\nshow Rumble\npress keyboard/escape\nshow\nshow SettingsPanel\n"),
            "time scale 1, cursor Locked", "SettingsPanel: inactive", "time scale 0, cursor None, visible", "SettingsPanel: active",
            "time scale 1, cursor Locked, hidden", "SettingsPanel: inactive");
    }

    [Fact]
    public void SensitivitySliderTurnsFurtherAndVolumeSliderSetsTheNextSoundsVolume()
    {
        // With sensitivity at 1, the same 20-unit mouse delta turns 20 degrees instead of 10. The
        // volume slider value of 0.25 shows up on the next footstep event.
        Expect.InOrder(Play("press keyboard/escape\nrelease keyboard/escape\nslide Sensitivity 1\nslide Volume 0.25\npress keyboard/escape\nstick mouse/delta 20 0\nwait 0.02\n"
                + "stick mouse/delta 0 0\nshow Player\nstick keyboard/wasd 0 1\nwait 0.5\n"),
            "rotation (0, 20, 0)", "Footsteps on Player, Surface 0, volume 0.25");
    }

    [Fact]
    public void QuitAsksNoClosesTheQuestionYesQuits()
    {
        // Yes does nothing until Quit has opened the quit panel; No closes the panel again. The
        // final Yes prints both quit lines, and the trailing show then prints nothing.
        Assert.EndsWith("Yes is not shown\nQuitPanel: active, position (0, 0, 0), rotation (0, 0, 0)\n"
                + "QuitPanel: inactive, position (0, 0, 0), rotation (0, 0, 0)\nApplication quit\nGame Quit\n",
            Play("show QuitPanel\npress keyboard/escape\nclick Yes\nclick Quit\nshow QuitPanel\nclick No\nshow QuitPanel\nclick Quit\nclick Yes\nshow\n"));
    }

    [Fact]
    public void FootstepsCarryTheFloorsSurfaceWithAClosingStepAndNoneInTheAir()
    {
        string output = Play("stick keyboard/wasd 1 0\nwait 3\nstick keyboard/wasd 0 0\nwait 1\nshow\nstick keyboard/wasd -1 0\nwait 0.14\n"
            + "stick keyboard/wasd 0 0\nwait 0.1\nshow\nstick keyboard/wasd -1 0\nwait 0.08\nstick keyboard/wasd 0 0\nwait 0.1\nshow\n"
            + "stick keyboard/wasd -1 0\npress keyboard/space\nwait 0.02\nshow\nwait 0.8\nshow\n");
        Expect.InOrder(output, "Surface 0", "Surface 1", "Surface 2", "scene 1");
        // Each bare show prints this status line, so splitting on it gives one piece per stretch
        // of the script between shows. If the status format changes, the split yields a single
        // piece and the count below fails.
        var parts = output.Split("scene 1, time scale 1, cursor Locked, hidden\n");
        // The counts cover the stretches ending at the second, third and fourth shows. A
        // 0.14-second step left gives one Footsteps line, a 0.08-second step gives none, and
        // stepping while jumping gives none in its first 0.02 seconds.
        Assert.Equal(new[] { 1, 0, 0 }, parts.Skip(1).Take(3).Select(p => p.Split("Footsteps").Length - 1));
    }
}

/*
 * Pins down the smaller rules the jobs rest on: which keys the number boxes accept, how the speed
 * box falls back, and when live notes send a program, close the output or stop media. It also
 * covers how channel and program survive drum mode, where a black key's hit area ends, how the
 * octave outlasts zoom changes, when the loop stands still and that a row without a drum takes no
 * steps. Each test opens its own window through Ui.Open, and Dispose closes it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Toub.Sound.Midi;
using VelroZo;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class Rules : IDisposable
{
    private readonly MainForm form = Ui.Open();

    public void Dispose() { form.Close(); }

    /// <summary>
    /// Clears earlier output, clicks at the point and returns only what that click played.
    /// </summary>
    private string[] Key(int mx, int my)
    {
        Ui.Played();
        Ui.Click(form, mx, my);
        return Ui.Played();
    }

    [Fact]
    public void NaturalEntering_TakesDigitKeypadAndEditingKeysOnly()
    {
        // Takes key names as Keys.ToString gives them, for example D0 or NumPad5.
        foreach (Keys key in new[] { Keys.D0, Keys.D9, Keys.NumPad5, Keys.Enter, Keys.Back, Keys.Delete, Keys.Left, Keys.End })
            Assert.True(UiHelpers.isNaturalEntering(key.ToString()), key.ToString());
        foreach (Keys key in new[] { Keys.A, Keys.D, Keys.Space, Keys.Tab, Keys.OemMinus, Keys.ControlKey })
            Assert.False(UiHelpers.isNaturalEntering(key.ToString()), key.ToString());
    }

    [Fact]
    public void SpeedBox_FallsBackToTheOldSpeedOnAnEmptyTooLargeOrTooSmallEntry()
    {
        TextBox box = Ui.Control<TextBox>(form, "tbspeed");
        box.Focus();
        Ui.Pump();
        // Each entry falls back to 120: empty, 301, 0, and 1x, which the X key-up empties.
        foreach (string entry in new[] { "", "301", "0", "1x" })
        {
            box.Text = entry;
            // A letter empties the box.
            if (entry == "1x") Ui.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.X));
            Ui.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.Enter));
            Assert.Equal("120", box.Text);
            Assert.Equal(120, MainForm.bpm);
            box.Focus();
            Ui.Pump();
        }
    }

    [Fact]
    public void LiveNotes_OpenTheOutputResendTheProgramOnlyWhenNeededAndStopMedia()
    {
        MainForm.Channel = 0;
        MainForm.ProgramNumber = 5;
        // The first note sends program 5. The second ends the first note and, with the program
        // unchanged, sends none.
        midionline.play1tone(60);
        midionline.play1tone(62);
        MainForm.ProgramNumber = 7;
        // The program changed to 7, so it is sent before note 64.
        midionline.play1tone(64);
        // Note 0 ends the sounding note and closes the output, as the next line proves.
        midionline.play1tone(0);
        Assert.Throws<InvalidOperationException>(() => MidiPlayer.Play(new NoteOn(0, 0, 1, 1)));
        // Opening the output again resends program 7 although it has not changed.
        midionline.play1tone(65);
        Assert.Equal(new[] {
            "ProgramChange channel 0 program 5", "NoteOn channel 0 note 60 velocity 127",
            "NoteOff channel 0 note 60 velocity 127", "NoteOn channel 0 note 62 velocity 127",
            "NoteOff channel 0 note 62 velocity 127", "ProgramChange channel 0 program 7", "NoteOn channel 0 note 64 velocity 127",
            "NoteOff channel 0 note 64 velocity 127",
            "ProgramChange channel 0 program 7", "NoteOn channel 0 note 65 velocity 127" }, Ui.Played());

        // A media file silences the live note and closes the output.
        string song = System.IO.Path.GetTempFileName();
        // Running a media file ends the live note 65 before anything else and leaves the MIDI
        // output closed.
        midireplay.playmid(song, Midmod.run);
        Assert.Equal("NoteOff channel 0 note 65 velocity 127", Ui.Played().First());
        Assert.Throws<InvalidOperationException>(() => MidiPlayer.Play(new NoteOn(0, 0, 1, 1)));
        System.IO.File.Delete(song);
    }

    [Fact]
    public void PianoAndDrums_KeepTheProgramAcrossDrumMode()
    {
        Ui.Press(form, "btpi");
        ComboBox group = Ui.Control<ComboBox>(form, "cbgroup"), instrument = Ui.Control<ComboBox>(form, "cbinstrum");
        group.SelectedIndex = 2;
        Assert.Equal("8", MainForm.ProgramTextBox.Text);
        instrument.SelectedIndex = 5;
        // Group 2 starts at program 8, and instrument 5 adds 5.
        Assert.Equal(13, MainForm.ProgramNumber);

        Ui.Press(form, "btdrums");
        Assert.Equal(9, MainForm.Channel);
        Ui.Press(form, "btpi");
        // Piano mode plays on channel 0, and coming back from drums restores the program and both
        // combo choices.
        Assert.Equal(0, MainForm.Channel);
        Assert.Equal(13, MainForm.ProgramNumber);
        Assert.Equal(2, group.SelectedIndex);
        Assert.Equal(5, instrument.SelectedIndex);

        // Piano pressed in piano mode starts again from program 0.
        Ui.Press(form, "btpi");
        Assert.Equal(0, MainForm.ProgramNumber);
    }

    [Fact]
    public void Keyboard_TheBottomOfABlackKeyPlaysTheWhiteKeyBesideIt()
    {
        Ui.Press(form, "btpi");
        // At default zoom, x 30 falls on key 1. At y 70 it plays black note 37; lower, at y 120,
        // the same x plays white 36, and x 40 plays white 38.
        Assert.Contains("NoteOn channel 0 note 37 velocity 127", Key(12 + 16 + 2, 70));
        Assert.Contains("NoteOn channel 0 note 36 velocity 127", Key(12 + 16 + 2, 60 + 60));
        Assert.Contains("NoteOn channel 0 note 38 velocity 127", Key(12 + 16 + 12, 60 + 60));
    }

    [Fact]
    public void Octave_OutlastsAZoomChange()
    {
        Ui.Press(form, "btpi");
        Ui.Slide(form, "troctave", 0);
        Ui.Slide(form, "trkbzoom", 4);
        // With octave 0 at zoom 4, key 0 plays 12. It still plays 12 after a pass through zoom 0
        // and on to zoom 3.
        Assert.Contains("NoteOn channel 0 note 12 velocity 127", Key(12 + 1, 70));
        Ui.Slide(form, "trkbzoom", 0);
        Ui.Slide(form, "trkbzoom", 3);
        Assert.Contains("NoteOn channel 0 note 12 velocity 127", Key(12 + 1, 70));
    }

    [Fact]
    public void Loop_StandsStillInPianoModeAndRestartsWhenTheBarsChange()
    {
        Ui.Tick(form, 20);
        // Moving the bar slider restarts the loop at step 0.
        Ui.Slide(form, "trbars", 0);
        Assert.Equal(0, MainForm.TickCounter);

        Ui.Press(form, "btpi");
        Ui.Played();
        // In piano mode ticks neither advance the loop nor play anything.
        Ui.Tick(form, 20);
        Assert.Equal(0, MainForm.TickCounter);
        Assert.Empty(Ui.Played());
    }

    [Fact]
    public void Grid_ARowWithoutADrumTakesNoSteps()
    {
        MainForm.rychoi[4] = 0;
        // Row 4 now has drum 0, so clicking its step 3 plays nothing and sets nothing.
        Assert.Empty(Key(125 + 3 * 14, 358 + 4 * 22 + 5));
        Assert.Equal(0, MainForm.RhythmPattern[4, 3]);
    }
}

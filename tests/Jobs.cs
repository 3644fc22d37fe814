/*
 * Drives a real MainForm the way a user would, through its buttons, sliders, combo boxes and
 * clicks at client-area points, then checks MainForm's statics and what Ui.Played returns. Played
 * returns the MIDI and media lines written to standard output since its last call, so most tests
 * call it once before acting and throw that output away. Each test gets a new instance, so each
 * gets its own window from Ui.Open with the lasting statics reset and its own temporary folder.
 * Dispose closes both. Drum-loop steps come from Ui.Tick, not from the clock.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Toub.Sound.Midi;
using VelroZo;
using Xunit;

/// <summary>One short test for each job of the program, through the window as a user drives it.</summary>
public class Jobs : IDisposable
{
    /// <summary>
    /// Set in the field initializer, so each test starts from reset statics with the form's step
    /// timer stopped.
    /// </summary>
    private readonly MainForm form = Ui.Open();
    /// <summary>
    /// GetRandomFileName only makes a name; the constructor creates the folder.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public Jobs() { Directory.CreateDirectory(folder); }

    public void Dispose()
    {
        form.Close();
        // Recursive, so files that a test wrote do not block the delete.
        Directory.Delete(folder, true);
    }

    [Fact]
    public void Start_RunsMainInDrumModeAndThePaintedLoopPlays()
    {
        // This test needs the window that Main builds for itself, so the one from Ui.Open is
        // closed first.
        form.Close();
        string title = null;
        int group = -1;
        string[] played = null;
        Bitmap shot = null;
        // Main runs its own message loop and returns only when its window closes. This timer lives
        // on the same thread, so it fires inside that loop after 1.5 s, reads the window and then
        // closes it.
        Timer look = new Timer { Interval = 1500 };
        look.Tick += (s, e) =>
        {
            look.Stop();
            MainForm shown = Application.OpenForms.OfType<MainForm>().Last();
            // The finally closes the window even when a read throws, so Main returns and the test
            // fails instead of hanging.
            try
            {
                // Stops the form's own step timer so no more steps play while the values are read.
                Ui.Get<Timer>(shown, "timer1").Stop();
                title = shown.Text;
                group = Ui.Control<ComboBox>(shown, "cbgroup").SelectedIndex;
                // Holds everything played since Ui.Open cleared the output, including whatever
                // Main and its timer sent.
                played = Ui.Played();
                shot = Ui.Paint(shown);
            }
            finally { shown.Close(); }
        };
        look.Start();
        // Started from another folder, the program still finds its art.
        string home = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        MainForm.Main(new string[0]);
        // Put back as soon as Main returns, so the rest of the run does not work in the temporary
        // folder.
        Environment.CurrentDirectory = home;
        // Pump rethrows anything the message loop caught, so a failure inside Main's window
        // surfaces here.
        Ui.Pump();

        Assert.Equal("Telmevan Compose 0.24", title);
        Assert.Equal(0, group);
        Assert.Equal(9, MainForm.Channel);
        Assert.Equal(UiHelpers.color_input.ToArgb(), shot.GetPixel(15, 125).ToArgb());
        Assert.Equal(UiHelpers.color_paper.ToArgb(), shot.GetPixel(55, 370).ToArgb());
        Assert.Equal(Color.White.ToArgb(), shot.GetPixel(300, 250).ToArgb());
        // The painted grid marks row 0 on each beat, and the form's own timer plays it.
        Assert.Contains("NoteOn channel 9 note 70 velocity 127", played);
    }

    [Fact]
    public void Piano_GroupAndInstrumentSetTheProgramAndAKeyPlaysIt()
    {
        Ui.Press(form, "btpi");
        // Group 3 with instrument 2 gives program 18. Rules shows group 2 giving 8 with instrument
        // 0 and 13 with instrument 5.
        Ui.Control<ComboBox>(form, "cbgroup").SelectedIndex = 3;
        Ui.Control<ComboBox>(form, "cbinstrum").SelectedIndex = 2;
        Assert.Equal("18", MainForm.ProgramTextBox.Text);
        // Clears the output, so the assert below sees only the two clicks.
        Ui.Played();

        // At this zoom the keys are 16 px wide from x 12, and the +1 lands inside the key. Key 5
        // plays 41 and key 7 plays 43, so key n plays 36 + n.
        Ui.Click(form, 12 + 5 * 16 + 1, 70);
        Ui.Click(form, 12 + 7 * 16 + 1, 70);
        // The program goes out once, before the first note. The second key first ends the note
        // still sounding, and sends no new program because the number has not changed.
        Assert.Equal(new[] {
            "ProgramChange channel 0 program 18", "NoteOn channel 0 note 41 velocity 127",
            "NoteOff channel 0 note 41 velocity 127", "NoteOn channel 0 note 43 velocity 127" }, Ui.Played());
        Assert.Equal("18", MainForm.ProgramTextBox.Text);
    }

    [Fact]
    public void ZoomAndOctave_ChangeTheNoteOfAKey()
    {
        Ui.Press(form, "btpi");
        // At zoom 5 with the octave slider at 0, keys are 28 px wide and key 2 plays 14, so key n
        // plays 12 + n.
        Ui.Slide(form, "trkbzoom", 5);
        Ui.Slide(form, "troctave", 0);
        Ui.Played();
        Ui.Click(form, 12 + 2 * 28 + 1, 70);
        Assert.Contains("NoteOn channel 0 note 14 velocity 127", Ui.Played());

        // Zoom 0: six pixels a key, from octave 0.
        Ui.Slide(form, "trkbzoom", 0);
        Ui.Click(form, 12 + 50 * 6 + 1, 70);
        Assert.Contains("NoteOn channel 0 note 50 velocity 127", Ui.Played());
    }

    [Fact]
    public void DrumEditing_AKeyGivesARowItsDrumAndAGridClickSetsAStep()
    {
        Ui.Press(form, "btpi");
        Ui.Press(form, "btdrums");
        Assert.Equal(9, MainForm.Channel);
        Ui.Played();

        // In drum mode keys are 13 px wide, so 12 + 29 * 13 + 1 is key 29. It plays drum 56 and
        // shows its name.
        Ui.Click(form, 12 + 29 * 13 + 1, 70);
        Assert.Equal("Cowbell", Ui.Control<TextBox>(form, "tbrytname").Text);
        Assert.Equal("NoteOn channel 9 note 56 velocity 127", Ui.Played().Last());

        // The drum-name column begins at x 34 and rows are 22 px tall from y 358. Clicking row 7
        // there gives it the drum chosen on the keyboard.
        Ui.Click(form, 34 + 10, 358 + 7 * 22 + 5);
        Assert.Equal(56, MainForm.rychoi[7]);
        string refusal = null;
        // The same drum on row 5 is refused: the click opens a message box, and row 5 keeps its
        // drum 46.
        Ui.Dialog(() => Ui.Click(form, 34 + 10, 358 + 5 * 22 + 5), d => refusal = d.Text);
        Assert.Equal("Telmevan", refusal);
        Assert.Equal(46, MainForm.rychoi[5]);

        // Clicking x 125 + 3 * 14 on row 7 toggles step 3. That cell is painted red at x 90 + 4 *
        // 14, and setting the step plays the row's drum.
        Ui.Click(form, 125 + 3 * 14, 358 + 7 * 22 + 5);
        Assert.Equal(1, MainForm.RhythmPattern[7, 3]);
        Assert.Equal(Color.Red.ToArgb(), Ui.Paint(form).GetPixel(90 + 4 * 14 + 4, 358 + 7 * 22 + 8).ToArgb());
        Assert.Equal("NoteOn channel 9 note 56 velocity 127", Ui.Played().Last());
        // A second click clears the step and plays note 29 rather than the row's drum.
        Ui.Click(form, 125 + 3 * 14, 358 + 7 * 22 + 5);
        Assert.Equal(0, MainForm.RhythmPattern[7, 3]);
        Assert.Equal("NoteOn channel 9 note 29 velocity 127", Ui.Played().Last());
    }

    [Fact]
    public void DrumLoop_PlaysSetStepsAndWrapsAfterSixteenStepsABar()
    {
        // For each length of 1 to 8 bars, the last step is bars * 16 - 1, for example 127 at 8
        // bars. Moving the slider restarts the loop at 0, so Tick(last) stops just before that
        // step. One more tick plays it and wraps TickCounter to 0.
        for (int bars = 1; bars <= 8; bars++)
        {
            Ui.Slide(form, "trbars", bars - 1);
            int last = bars * 16 - 1;
            MainForm.RhythmPattern[2, last] = 1;
            Ui.Tick(form, last);
            Ui.Played();
            Ui.Tick(form, 1);
            Assert.Equal("NoteOn channel 9 note 36 velocity 127", Ui.Played().Last());
            Assert.Equal(0, MainForm.TickCounter);
        }
        // After 81 steps the loop is at step 81, which lies in bar 6 (81 / 16 = 5, counting from
        // 0). The bar box shows 6, and the beat mark sits at the start of that bar, 16 * 5 steps
        // of 14 px past 90 + 14.
        Ui.Tick(form, 16 * 5 + 1);
        Assert.Equal("6", Ui.Control<TextBox>(form, "tb4").Text);
        Assert.Equal(90 + 14 + 16 * 5 * 14, Ui.Control<Label>(form, "lbbeatmark").Left);
    }

    [Fact]
    public void Tempo_TheStepLengthFollowsTheSpeedSliderAndBox()
    {
        Ui.Slide(form, "trspeed", 240);
        Assert.Equal("240", Ui.Control<TextBox>(form, "tbspeed").Text);
        // 20 ms is past a step at 240 bpm (15.6 ms), not at 120 bpm (31.2 ms).
        MainForm.StartTime = DateTime.Now.Ticks - 200000;
        // StartTime is in DateTime ticks of 100 ns, so 200000 is the 20 ms. One timer tick finds a
        // whole step has passed and moves TickCounter to 1.
        Ui.Raise(Ui.Get<Timer>(form, "timer1"), "OnTick", EventArgs.Empty);
        Assert.Equal(1, MainForm.TickCounter);

        TextBox box = Ui.Control<TextBox>(form, "tbspeed");
        box.Focus();
        Ui.Pump();
        box.Text = "90";
        // The digit's key-up comes first, as typing would send it; Enter then applies 90 to both
        // bpm and the slider.
        Ui.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.D0));
        Ui.Raise(box, "OnKeyUp", new KeyEventArgs(Keys.Enter));
        Assert.Equal(90, MainForm.bpm);
        Assert.Equal(90, Ui.Control<TrackBar>(form, "trspeed").Value);
    }

    [Fact]
    public void Transport_PausesResumesAndRewindsTheLoop()
    {
        // Stop works as a toggle: after the first press ticks do not advance, and after the second
        // they do.
        Ui.Tick(form, 5);
        Ui.Press(form, "btstop");
        Ui.Tick(form, 5);
        Assert.Equal(5, MainForm.TickCounter);
        Ui.Press(form, "btstop");
        Ui.Tick(form, 5);
        Assert.Equal(10, MainForm.TickCounter);
        Ui.Press(form, "btrewind");
        Assert.Equal(0, MainForm.TickCounter);
    }

    [Fact]
    public void NewPattern_ClearsTheGridAndRestoresTheDefaultDrums()
    {
        MainForm.RhythmPattern[3, 7] = 1;
        MainForm.rychoi[6] = 56;
        Ui.Press(form, "btnew");
        Assert.Equal(0, MainForm.RhythmPattern[3, 7]);
        Assert.Equal(new[] { 70, 85, 36, 40, 44, 46, 49, 51 }, MainForm.rychoi);
    }

    [Fact]
    public void SavePattern_WritesBarsSpeedAndARowPerDrum()
    {
        string file = Path.Combine(folder, "beat.ryt");
        MainForm.RhythmPattern[2, 5] = 1;
        MainForm.RhythmPattern[2, 100] = 1;
        Ui.Dialog(() => Ui.Press(form, "btsave"), d => Ui.ChooseFile(d, file));

        string[] lines = File.ReadAllLines(file);
        Assert.Equal(new[] { "4", "120", "70,  0,1,  16,1,  32,1,  48,1", "85,  0,1", "36,  5,1,  100,1", "40" }, lines.Take(6));
        // Two header lines plus eight drum rows.
        Assert.Equal(10, lines.Length);
    }

    [Fact]
    public void LoadPattern_ReadsBackWhatWasSaved()
    {
        string file = Path.Combine(folder, "beat.ryt"), again = Path.Combine(folder, "again.ryt");
        // Row 0 as the grid marks it at 8 bars, so saving the loaded pattern gives the same file.
        File.WriteAllLines(file, new[] { "8", "90", "70,  0,1,  16,1,  32,1,  48,1,  64,1,  80,1,  96,1,  112,1",
            "85,  0,1", "36,  5,1,  100,1", "42,  7,1", "0", "0", "0", "0" });
        Ui.Dialog(() => Ui.Press(form, "btload"), d => Ui.ChooseFile(d, file));

        // The slider counts from 0, so 8 bars reads back as 7.
        Assert.Equal(7, Ui.Control<TrackBar>(form, "trbars").Value);
        Assert.Equal(90, Ui.Control<TrackBar>(form, "trspeed").Value);
        Assert.Equal("90", Ui.Control<TextBox>(form, "tbspeed").Text);
        Assert.Equal(file, Ui.Control<Label>(form, "lbsong").Text);
        // Rows whose line is a bare 0 get drum 0.
        Assert.Equal(new[] { 70, 85, 36, 42, 0, 0, 0, 0 }, MainForm.rychoi);
        Assert.Equal(1, MainForm.RhythmPattern[2, 100]);

        Ui.Dialog(() => Ui.Press(form, "btsave"), d => Ui.ChooseFile(d, again));
        Assert.Equal(File.ReadAllLines(file), File.ReadAllLines(again));

        // A file that does not parse is refused, and left closed for the user to mend.
        File.WriteAllText(file, "four");
        // The first line is not a number, so the load fails with a FormatException.
        Assert.ThrowsAny<FormatException>(() => Ui.Dialog(() => Ui.Press(form, "btload"), d => Ui.ChooseFile(d, file)));
        File.WriteAllText(file, "4");
    }

    [Fact]
    public void ImportMedia_RunsTheFileAndTheTransportAndALiveNoteStopIt()
    {
        string song = Path.Combine(folder, "song.mid");
        // The media player checks only that the file exists, so any content will do.
        File.WriteAllText(song, "MThd");
        Ui.Dialog(() => Ui.Press(form, "btimp"), d => Ui.ChooseFile(d, song));
        Assert.Equal("media run " + song, Ui.Played().Last());

        Ui.Press(form, "btstop");
        Ui.Press(form, "btrun");
        Ui.Press(form, "btrewind");
        // Stop sends stop and Run sends run. Rewind stops, sets the position to 0 and runs again.
        Assert.Equal(new[] { "media stop " + song, "media run " + song, "media stop " + song, "media position 0 " + song, "media run " + song }, Ui.Played());

        Ui.Click(form, 12 + 9 * 13 + 1, 70);
        // In drum mode a keyboard key first stops the media, then sends program 0 on channel 9
        // before the note.
        Assert.Equal(new[] { "media stop " + song, "ProgramChange channel 9 program 0", "NoteOn channel 9 note 36 velocity 127" }, Ui.Played());

        // Cancelling the dialog, which Ui.Dialog closes unanswered, plays nothing and does not
        // rerun the last file.
        Ui.Dialog(() => Ui.Press(form, "btimp"), d => { });
        Assert.Empty(Ui.Played());

        // Another file plays alone.
        string other = Path.Combine(folder, "other.wav");
        File.WriteAllText(other, "RIFF");
        Ui.Dialog(() => Ui.Press(form, "btimp"), d => Ui.ChooseFile(d, other));
        // The run line names only the new file, so the earlier one is not still in the graph.
        Assert.Equal("media run " + other, Ui.Played().Last());
    }

    [Fact]
    public void SoundOff_StopsTheNoteAndClosesTheOutput()
    {
        Ui.Click(form, 12 + 9 * 13 + 1, 70);
        Ui.Played();
        // The point 750, 150 ends the note that the key started, and closes the MIDI output, which
        // the next assert proves.
        Ui.Click(form, 750, 150);
        Assert.Equal(new[] { "NoteOff channel 9 note 36 velocity 127" }, Ui.Played());
        Assert.Throws<InvalidOperationException>(() => MidiPlayer.Play(new NoteOn(0, 9, 36, 127)));
    }

    [Fact]
    public void Skins_CycleThroughPlainAndTheTwoBackgrounds()
    {
        int[] shades = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Reads the red channel at one point before each press. The fourth reading follows
            // three presses and shows that the cycle is back at its start.
            shades[i] = Ui.Paint(form).GetPixel(300, 250).R;
            Ui.Press(form, "btskin");
        }
        // airloop13.jpg is blank white, back01.jpg blank grey, and plain shows the dark back colour.
        Assert.InRange(shades[0], 250, 255);
        Assert.InRange(shades[1], 185, 200);
        Assert.Equal(0, shades[2]);
        Assert.InRange(shades[3], 250, 255);
    }

    [Fact]
    public void Info_ShowsTheAboutBox()
    {
        string caption = null;
        Ui.Dialog(() => Ui.Press(form, "btinfo"), d => caption = d.Text);
        Assert.Equal("TelmevanCompose 0.24 (c) Peter Brandt  2002", caption);
    }
}

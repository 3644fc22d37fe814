using Toub.Sound.Midi;

namespace VelroZo
{
    class midionline
    {
        /// <summary>
        /// Plays one note live and stops the previous one; tt = 0 silences it and closes the MIDI
        /// output. Opening and closing the output depends on lasttone being 0.
        /// </summary>
        internal static void play1tone(byte tt)
        {
            // stop playing the old tone
            if (lasttone != 0) { MidiPlayer.Play(new NoteOff(0, MainForm.Channel, lasttone, 127)); };

            // stop  playing an external mid-file
            if (midireplay.midireplaying) { midireplay.playmid(midireplay.lastmidnam, Midmod.stop); };

            // restart midi driver afres replaying a midi-file
            if (lasttone == 0) { MidiPlayer.OpenMidi(); };

            // if tt = 0, just shut down all tones
            if (tt == 0) { MidiPlayer.CloseMidi(); }
            else
            {
                // change program, if necessary
                if (MainForm.ProgramNumber != MainForm.OldProgramNumber || lasttone == 0) { MidiPlayer.Play(new ProgramChange(0, MainForm.Channel, MainForm.ProgramNumber)); };

                // play the tone
                MidiPlayer.Play(new NoteOn(0, MainForm.Channel, tt, 127));
            };
            // Setting lasttone to 0 makes the next note reopen the output and resend the program
            // change.
            lasttone = tt;
            MainForm.OldProgramNumber = MainForm.ProgramNumber;
            MainForm.SpareTextBox.Text = MainForm.Channel.ToString();
        }

        /// <summary>
        /// 0 means no live note sounds and the MIDI output is closed.
        /// </summary>
        internal static byte lasttone = 0;
    }
}

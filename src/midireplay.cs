using System;
using System.Resources;
using System.Windows.Forms;




namespace VelroZo
{
    class midireplay
    {
        // QuartzTypeLib-Objekt for MIDI- (and other) sounds
        internal static QuartzTypeLib.FilgraphManager grman = new QuartzTypeLib.FilgraphManagerClass();
        /// <summary>
        /// A DirectShow graph plays every file rendered into it, so each new file gets a fresh
        /// graph once the old one is stopped.
        /// </summary>
        internal static QuartzTypeLib.IMediaControl MediaControl=grman;
        internal static string lastmidnam = "";
        internal static bool midireplaying = false;

        /// <summary>
        /// Loads finam only when it differs from the last file, then runs, stops or rewinds it. Any
        /// live note is stopped first.
        /// </summary>
        internal static void playmid(string finam, Midmod mimo)
        {
            // stop all the tone in background midi-playing
            if (midionline.lasttone != 0) { midionline.play1tone(0); Toub.Sound.Midi.MidiPlayer.CloseMidi(); };

            // load the file, if it has changed
            if (!finam.Equals(lastmidnam))
            {
                // stop, if still playing
                if (MediaControl != null) { MediaControl.Stop(); };

                // render another midi file
                MediaControl = grman = new QuartzTypeLib.FilgraphManagerClass();
                MediaControl.RenderFile(finam);
                // Remembering the name keeps repeated calls for the same file from rendering it
                // again.
                lastmidnam = finam;
            };

            // play it
            if (mimo == Midmod.run)
            {
                // play1tone reads this flag and stops the file before it plays a live note.
                midireplaying = true;
                MediaControl.Run();
            }

            // stop it
            if (mimo == Midmod.stop) { midireplaying = false; MediaControl.Stop(); };

            // rewind it
            if (mimo == Midmod.rewind) { MediaControl.Stop(); ((QuartzTypeLib.IMediaPosition)grman).CurrentPosition = 0; midireplaying = true; MediaControl.Run(); };
        }
    }
}

// Stand-in for Toub.Sound.Midi and the MIDI output device behind it, neither of which is to be had
// here. MidiPlayer sends no sound: it writes one line to standard output for each message it plays.
using System;

namespace Toub.Sound.Midi
{
    /// <summary>A MIDI message that MidiPlayer.Play sends; its text names it with its channel and numbers.</summary>
    public abstract class MidiEvent
    {
        private readonly string text;

        protected MidiEvent(string text) { this.text = text; }

        public override string ToString() { return text; }
    }

    public class NoteOn : MidiEvent
    {
        public NoteOn(long deltaTime, byte channel, byte note, byte velocity)
            : base("NoteOn channel " + channel + " note " + note + " velocity " + velocity) { }
    }

    public class NoteOff : MidiEvent
    {
        public NoteOff(long deltaTime, byte channel, byte note, byte velocity)
            : base("NoteOff channel " + channel + " note " + note + " velocity " + velocity) { }
    }

    public class ProgramChange : MidiEvent
    {
        public ProgramChange(long deltaTime, byte channel, byte program)
            : base("ProgramChange channel " + channel + " program " + program) { }
    }

    public class MidiPlayer
    {
        private static bool open;

        public static void OpenMidi() { open = true; }

        /// <summary>Closing an output that is already closed does nothing.</summary>
        public static void CloseMidi() { open = false; }

        public static void Play(MidiEvent message)
        {
            if (!open) throw new InvalidOperationException("the MIDI output is closed");
            Console.WriteLine(message);
        }
    }
}

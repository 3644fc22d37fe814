using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelroZo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives a real MainForm under Xvfb through its own controls and handlers, and reads what the
/// MIDI and media stand-ins write to standard output.
/// </summary>
static class Ui
{
    private static Exception thrown;
    private static StringWriter output = new StringWriter();

    static Ui()
    {
        Application.ThreadException += (s, e) => thrown = e.Exception;
    }

    /// <summary>A fresh window as Main makes it, with the statics that outlive a window put back.</summary>
    public static MainForm Open()
    {
        MainForm.barsdisplay = 4;
        MainForm.bpm = MainForm.oldbpm = 120;
        MainForm.ProgramNumber = MainForm.OldProgramNumber = MainForm.lastpgmbeforedrums = 0;
        midireplay.lastmidnam = "";
        midireplay.midireplaying = false;
        midionline.lasttone = 0;
        output = new StringWriter();
        Console.SetOut(output);
        MainForm.mytimerreset();
        MainForm form = new MainForm();
        // Steps are driven by Tick below, not by the clock.
        Get<Timer>(form, "timer1").Stop();
        form.Show();
        Pump();
        Played();
        return form;
    }

    public static void Pump()
    {
        Application.DoEvents();
        if (thrown != null) { Exception e = thrown; thrown = null; throw new Exception("thrown in the message loop", e); }
    }

    /// <summary>The lines the stand-ins wrote since the last call.</summary>
    public static string[] Played()
    {
        string[] lines = output.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        output.GetStringBuilder().Clear();
        return lines.Select(l => l.Trim()).ToArray();
    }

    public static T Get<T>(object o, string name)
    {
        for (Type t = o.GetType(); ; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null) return (T)field.GetValue(o);
        }
    }

    public static T Control<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls[name];
    }

    /// <summary>Raises a protected On... event method, so the handler that the form registered runs.</summary>
    public static void Raise(object o, string method, EventArgs e)
    {
        o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(o, new object[] { e });
        Pump();
    }

    public static void Press(Form form, string button)
    {
        Control<Button>(form, button).PerformClick();
        Pump();
    }

    public static void Slide(Form form, string trackbar, int value)
    {
        TrackBar bar = Control<TrackBar>(form, trackbar);
        bar.Value = value;
        Raise(bar, "OnScroll", EventArgs.Empty);
    }

    /// <summary>A click on the form at the point (mx, my) of its client area.</summary>
    public static void Click(Form form, int mx, int my)
    {
        Cursor.Position = form.PointToScreen(new Point(mx, my));
        Raise(form, "OnClick", EventArgs.Empty);
    }

    public static void Tick(Form form, int steps)
    {
        // A start time far back lets every tick take one step.
        MainForm.StartTime = 0;
        for (int i = 0; i < steps; i++) Raise(Get<Timer>(form, "timer1"), "OnTick", EventArgs.Empty);
    }

    public static Bitmap Paint(Form form)
    {
        Bitmap shot = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
        form.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
        return shot;
    }

    /// <summary>
    /// Does what opens a modal dialog, and answers the dialog from within its loop; a dialog that
    /// the answer leaves open is closed.
    /// </summary>
    public static void Dialog(Action open, Action<Form> answer)
    {
        Timer timer = new Timer { Interval = 50 };
        bool answered = false;
        timer.Tick += (s, e) =>
        {
            Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible);
            if (dialog == null) return;
            timer.Stop();
            answered = true;
            try { answer(dialog); }
            finally { if (dialog.Visible) dialog.Close(); }
        };
        timer.Start();
        open();
        timer.Dispose();
        Assert.True(answered, "no dialog showed");
    }

    /// <summary>Types a file name into a file dialog and presses its Open or Save button.</summary>
    public static void ChooseFile(Form dialog, string path)
    {
        object owner = Get<object>(dialog, "owner");
        Get<ComboBox>(owner, "fileNameComboBox").Text = path;
        Get<Button>(owner, "openSaveButton").PerformClick();
    }
}

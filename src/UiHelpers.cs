using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelroZo
{
    // various handy functions

    public enum Midmod : byte { run = 0, stop = 1, rewind = 2 };

    /// <summary>
    /// Shared screen colours and small dialog helpers for the forms.
    /// </summary>
    class UiHelpers
    {
        // some general colors
        public static Color color_back = Color.FromArgb(0, 0, 96);
        public static Color color_paper = Color.FromArgb(112, 176, 208);
        public static Color color_control = Color.LightSteelBlue;
        public static Color color_input = Color.FromArgb(255, 250, 210);
        public static Color color_mid = Color.FromArgb(255, 255, 188);
        public static Color color_high = Color.FromArgb(255, 230, 140);

        // a general message box
        public static void mmbase(string s) 
        {
            // Yes and Cancel both return and let the program continue. Only No quits.
            DialogResult a = MessageBox.Show("go on?", s, MessageBoxButtons.YesNoCancel);
            if (a == DialogResult.No) { Application.Exit(); };
        }

        public static void ConfirmExit(string s) { UiHelpers.mmbase(s); }

        public static void ConfirmExit() { UiHelpers.mmbase(""); }

        public static void ConfirmExit(int i) { UiHelpers.mmbase(i.ToString()); }

        public static void mtoprog() { UiHelpers.mmbase("sorry, this part of the program is still not available"); }

        // open fileselect
        public static string fileselect(string filter)
        {
            using (OpenFileDialog bfil = new OpenFileDialog())
            {
                bfil.Filter = filter;
                bfil.ShowDialog();
                return bfil.FileName;
            }
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled, so callers must check for it.
        /// </summary>
        public static string fileselect()
        {
            using (OpenFileDialog ofil = new OpenFileDialog())
            {
                ofil.Filter = "All Files|*.*";
                ofil.ShowDialog();
                return ofil.FileName;
            }
        }

        // save fileselect
        public static string savefileselect(string filter)
        {
            using (SaveFileDialog bfil = new SaveFileDialog())
            {
                bfil.Filter = filter;
                bfil.ShowDialog();
                return bfil.FileName;
            }
        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled, so callers must check for it.
        /// </summary>
        public static string savefileselect()
        {
            using (SaveFileDialog ofil = new SaveFileDialog())
            {
                ofil.Filter = "All Files|*.*";
                ofil.ShowDialog();
                return ofil.FileName;
            }
        }

        // check if a key is just for entering a number
        public static bool isNaturalEntering(string s)
        {
            // The leading and trailing spaces let each name be found by IndexOf, so a match always
            // sits at an index above 0.
            // Keys.Enter and Keys.Return share a value, so the Enter key may be named either way.
            string nn = " D0 D1 D2 D3 D4 D5 D6 D7 D8 D9 NumPad0 NumPad1 NumPad2 NumPad3 NumPad4 NumPad5 NumPad6 NumPad7 NumPad8 NumPad9 Left Right Up Down Delete Back Home End Enter Return F1 Escape ";
            // Keys.ToString names are compared as substrings. "D5" matches, "D" is refused by the
            // length test, but a part like "Num" would still match.
            if ((s.Length > 1) && (nn.IndexOf(s) > 0)) { return true; };
            return false;
        }
    }
}

/*
 * Shows Persian texts and exceptions in Windows Forms message boxes that read right to left, with
 * an information icon for plain texts and an error icon for exceptions.
 */
using System.Windows.Forms;

namespace DorraTia
{
    /// <summary>Right-to-left message boxes for Persian texts.</summary>
    public static class AzMsgBox
    {
        public static void Show(string Text)
        {
            // Passes an empty caption, so the box has no title.
            Show(Text, string.Empty);
        }

        public static void Show(string Text, string Caption)
        {
            MessageBox.Show(Text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }
    }

    /// <summary>Shows an exception to the user with a Persian message above its own text.</summary>
    public static class azExceptionShow
    {
        public static void Show(ref System.Exception ex, string Caption, string Message)
        {
            // With Message "Save failed" and ex.Message "Timeout", the box shows "Save failed", a
            // blank line, then "Timeout"; a null or empty Message shows only the exception's text.
            string Text = string.IsNullOrEmpty(Message) ? ex.Message : Message + "\r\n\r\n" + ex.Message;
            MessageBox.Show(Text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
        }
    }
}

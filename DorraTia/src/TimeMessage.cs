/*
 * Shows a top-most message that closes itself after a delay, with marked parts drawn in red.
 * Show(Time, Text) writes the text into the read-only RichTextBox piece by piece, colouring each
 * piece through the selection colour at the end of the box. It then starts the timer, whose first
 * tick stops the timer and closes the form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorraTia
{
    /// <summary>
    /// A message that closes itself after the given time (milliseconds). The part written between
    /// &lt;RED&gt; and &lt;/RED&gt; is shown in red.
    /// </summary>
    public class TimeMessage : Form
    {
        readonly RichTextBox txtMessage = new RichTextBox();
        readonly Timer tmrClose = new Timer();

        public TimeMessage()
        {
            Text = string.Empty;
            RightToLeft = RightToLeft.Yes;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            TopMost = true;
            Size = new Size(360, 140);
            txtMessage.Dock = DockStyle.Fill;
            txtMessage.ReadOnly = true;
            txtMessage.BorderStyle = BorderStyle.None;
            txtMessage.Font = new Font(Font.FontFamily, 11f);
            Controls.Add(txtMessage);
            tmrClose.Tick += (s, e) => { tmrClose.Stop(); Close(); };
        }

        public void Show(int Time, string Text)
        {
            txtMessage.Clear();
            string rest = Text;
            // For "a<RED>b</RED>c": s = 1 and e = 7, so "a" is plain, "b" (from s + 5, length e -
            // s - 5 = 1) is red, and rest becomes "c". A <RED> with no closing tag after it, or a
            // lone </RED>, stays in the plain text.
            while (rest.Length > 0)
            {
                int s = rest.IndexOf("<RED>");
                int e = s < 0 ? -1 : rest.IndexOf("</RED>", s);
                if (e < 0)
                {
                    AppendText(rest, txtMessage.ForeColor);
                    break;
                }
                AppendText(rest.Substring(0, s), txtMessage.ForeColor);
                AppendText(rest.Substring(s + 5, e - s - 5), Color.Red);
                rest = rest.Substring(e + 6);
            }
            // A zero or negative Time becomes 1 ms, because a WinForms Timer rejects an Interval
            // below 1.
            tmrClose.Interval = Time > 0 ? Time : 1;
            tmrClose.Start();
            Show();
        }

        void AppendText(string Text, Color color)
        {
            // With the caret at the end and nothing selected, SelectionColor applies to the text
            // appended next.
            txtMessage.SelectionStart = txtMessage.TextLength;
            txtMessage.SelectionLength = 0;
            txtMessage.SelectionColor = color;
            txtMessage.AppendText(Text);
        }
    }
}

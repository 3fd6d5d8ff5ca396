using System.Windows.Forms;

namespace DorraTia
{
    /// <summary>A search box: the text box that the user types the searched text into.</summary>
    public class UcSearchBox : UserControl
    {
        public TextBox txtBox = new TextBox();

        public UcSearchBox()
        {
            txtBox.Dock = DockStyle.Fill;
            Controls.Add(txtBox);
            Height = txtBox.Height;
        }
    }
}

// Stand-in for Telerik UI for WinForms, which is commercial and not served here: the two toggle
// controls AccWin uses, as WinForms' own controls with Telerik's IsChecked.
using System.Windows.Forms;

namespace Telerik.WinControls
{
    internal static class Namespace
    {
    }
}

namespace Telerik.WinControls.UI
{
    public class RadRadioButton : RadioButton
    {
        public bool IsChecked
        {
            get => Checked;
            set => Checked = value;
        }
    }

    public class RadCheckBox : CheckBox
    {
        public bool IsChecked
        {
            get => Checked;
            set => Checked = value;
        }
    }
}

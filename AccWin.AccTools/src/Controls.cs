using System.Windows.Forms;
using AccWinData;

namespace AccWin.AccTools
{
    /// <summary>The base of the program's windows: right-to-left Persian forms.</summary>
    public class BaseFormRad : Form
    {
        public BaseFormRad()
        {
            RightToLeft = RightToLeft.Yes;
            RightToLeftLayout = true;
        }
    }

    /// <summary>
    /// The account selector: the user types an account's code or title into txtTitle; the account
    /// found in the loaded chart becomes SelectedAcc (SelectedRow is null while none is chosen).
    /// </summary>
    public class AccAccountFull : UserControl
    {
        public TextBox txtTitle = new TextBox();
        public object SelectedRow;
        public dsAccounts.AccListRow SelectedAcc;

        public AccAccountFull()
        {
            txtTitle.Dock = DockStyle.Fill;
            Controls.Add(txtTitle);
            Height = txtTitle.Height;
            txtTitle.Validated += (s, e) => SelectTyped();
        }

        void SelectTyped()
        {
            string Text = txtTitle.Text.Trim();
            if (SelectedAcc != null && Text == SelectedAcc.Title)
                return;
            if (Text.Length == 0)
                Select(null);
            else
                Select(FindByCode(Text) ?? SharedData.FindAccListRowTitle(Text) ?? FindCostCenterOrProject(Text));
        }

        static dsAccounts.AccListRow FindByCode(string Code)
        {
            // Codes are typed with plain hyphens; the chart joins the parts with bidi marks.
            Code = Code.Replace("\u202A", "").Replace("\u202B", "").Replace("-", "\u202A-\u202B").Replace("'", "''");
            var rows = SharedData.dsoAccounts.AccList.Select("Code='" + Code + "'");
            return rows.Length > 0 ? (dsAccounts.AccListRow)rows[0] : null;
        }

        /// <summary>Cost centers and projects are detail rows that need not stand in the chart.</summary>
        static dsAccounts.AccListRow FindCostCenterOrProject(string Code)
        {
            long ID = SharedData.FindCostCenter(Code);
            if (ID == 0L)
                ID = SharedData.FindProject(Code);
            return ID == 0L ? null : SharedData.FindAccListRow(0L, 0L, ID, 0L, true, false);
        }

        void Select(dsAccounts.AccListRow Row)
        {
            SelectedAcc = Row;
            SelectedRow = Row;
            txtTitle.Text = Row is null ? string.Empty : Row.Title;
        }

        public void SetSelected(string Code)
        {
            Select(FindByCode(Code));
        }

        public void SetSelected(long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            Select(SharedData.FindAccListRow(TotalID, ControlID, DetailID1, DetailID2, true, false));
        }
    }

    /// <summary>A document item editor: its account and its description.</summary>
    public class ucDocItems : UserControl
    {
        public AccAccountFull acAccTitle = new AccAccountFull();
        public TextBox txtDescription = new TextBox();

        public ucDocItems()
        {
            acAccTitle.Dock = DockStyle.Top;
            txtDescription.Dock = DockStyle.Top;
            Controls.Add(txtDescription);
            Controls.Add(acAccTitle);
        }
    }

    /// <summary>A text box that offers a short list of earlier entries.</summary>
    public class QuickListTextbox : TextBox
    {
    }
}

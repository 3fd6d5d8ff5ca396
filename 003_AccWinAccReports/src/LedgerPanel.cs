using System.Windows.Forms;
using AccWin.AccTools;
using Telerik.WinControls.UI;

namespace AccWin.AccReports
{
    /// <summary>The ledger's parameter window.</summary>
    public class LedgerPanel : BaseFormRad
    {
        public AccTypes.BookType Type;
        public AccAccountFull acAccount = new AccAccountFull(), acCostCenterFrom = new AccAccountFull(), acCostCenterTo = new AccAccountFull(), acProjectFrom = new AccAccountFull(), acProjectTo = new AccAccountFull();
        public RadRadioButton rbByAll = new RadRadioButton(), rbByDate = new RadRadioButton(), rbByDocNo = new RadRadioButton(), rbBriefByDate = new RadRadioButton(), rbCostCenterRange = new RadRadioButton(), rbCostCenterDar = new RadRadioButton(), rbCostCenterNaDar = new RadRadioButton(), rbProjectRange = new RadRadioButton(), rbProjectDar = new RadRadioButton(), rbProjectNaDar = new RadRadioButton();
        public RadCheckBox cbShowEndDate = new RadCheckBox();
        public CheckBox cbInitial = new CheckBox(), cbPermanent = new CheckBox(), cbNote = new CheckBox(), cbTerminator = new CheckBox(), cbSumOfPreviusePage = new CheckBox();
        public NumericUpDown txtDocFrom = new NumericUpDown(), txtDocTo = new NumericUpDown();
        public PersianDateBox txtDateFrom = new PersianDateBox(), txtDateTo = new PersianDateBox();

        public void Show(AccTypes.BookType type, object owner)
        {
            Type = type;
            Show();
        }

        public void ShowReport()
        {
            new LedgerShow().Show();
        }
    }
}

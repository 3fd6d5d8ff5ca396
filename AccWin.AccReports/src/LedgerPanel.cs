/*
 * Builds the ledger's parameter form in code. Each option group is a GroupBox holding a
 * right-to-left flow of cells, and the groups are stacked top-down in one outer flow panel.
 * Show(type, owner) sets the ledger level and the title. The show button then opens a LedgerShow
 * with this panel as _LedgerForm, so the report reads its choices from the panel's public fields.
 */
using System.Drawing;
using System.Windows.Forms;
using AccWin.AccTools;
using DorraTia;
using Telerik.WinControls.UI;

namespace AccWin.AccReports
{
    /// <summary>
    /// The ledger's parameter window: the account, the range, the document kinds, how the rows
    /// are shown, and the cost-center and project conditions. Its button opens LedgerShow.
    /// </summary>
    public class LedgerPanel : BaseFormRad
    {
        /// <summary>The level of the ledger the panel was opened for.</summary>
        public AccTypes.BookType Type = AccTypes.BookType.Total;
        public AccAccountFull acAccount, acCostCenterFrom, acCostCenterTo, acProjectFrom, acProjectTo;
        public RadRadioButton rbByAll, rbByDate, rbByDocNo, rbDetail, rbBriefByDate, rbCostCenterRange, rbCostCenterDar, rbCostCenterNaDar, rbProjectRange, rbProjectDar, rbProjectNaDar;
        public RadCheckBox cbShowEndDate;
        public CheckBox cbInitial, cbPermanent, cbNote, cbTerminator, cbSumOfPreviusePage;
        public NumericUpDown txtDocFrom, txtDocTo;
        public PersianDateBox txtDateFrom, txtDateTo;
        public Button btnShow;

        public LedgerPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Groups.Controls[4] and [5] are later hidden by index for cost center and project. The
        /// array order of the groups must therefore stay as it is.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "دفتر";
            Font = new Font("Tahoma", 8.25f);
            ClientSize = new Size(500, 545);
            acAccount = new AccAccountFull { Width = 400 };
            rbByAll = new RadRadioButton { Text = "همه اسناد", Checked = true };
            rbByDate = new RadRadioButton { Text = "تاریخ" };
            rbByDocNo = new RadRadioButton { Text = "شماره سند" };
            txtDateFrom = new PersianDateBox { Width = 90 };
            txtDateTo = new PersianDateBox { Width = 90 };
            // Mono draws a right-to-left number box empty; numbers read left to right anyway.
            txtDocFrom = new NumericUpDown { Width = 90, Maximum = 999999999m, RightToLeft = RightToLeft.No };
            txtDocTo = new NumericUpDown { Width = 90, Maximum = 999999999m, RightToLeft = RightToLeft.No };
            cbInitial = new CheckBox { Text = "افتتاحیه", Checked = true };
            cbPermanent = new CheckBox { Text = "دائم", Checked = true };
            cbNote = new CheckBox { Text = "یادداشت", Checked = true };
            cbTerminator = new CheckBox { Text = "اختتامیه", Checked = true };
            rbDetail = new RadRadioButton { Text = "ریز اقلام", Checked = true };
            rbBriefByDate = new RadRadioButton { Text = "خلاصه روزانه" };
            cbShowEndDate = new RadCheckBox { Text = "نمایش سررسید" };
            cbSumOfPreviusePage = new CheckBox { Text = "جمع از قبل" };
            acCostCenterFrom = new AccAccountFull { Width = 170 };
            acCostCenterTo = new AccAccountFull { Width = 170 };
            rbCostCenterRange = new RadRadioButton { Text = "محدوده (خالی: همه)", Checked = true };
            rbCostCenterDar = new RadRadioButton { Text = "دارد" };
            rbCostCenterNaDar = new RadRadioButton { Text = "ندارد" };
            acProjectFrom = new AccAccountFull { Width = 170 };
            acProjectTo = new AccAccountFull { Width = 170 };
            rbProjectRange = new RadRadioButton { Text = "محدوده (خالی: همه)", Checked = true };
            rbProjectDar = new RadRadioButton { Text = "دارد" };
            rbProjectNaDar = new RadRadioButton { Text = "ندارد" };
            btnShow = new Button { Text = "نمایش دفتر", AutoSize = true, Anchor = AnchorStyles.Right };
            btnShow.Click += (s, e) => ShowReport();
            AcceptButton = btnShow;

            // The groups stack from the top; a hidden one (cost center, project) leaves no gap.
            // A null in a group's cells starts a new line.
            var Groups = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, Padding = new Padding(6) };
            Groups.Controls.AddRange(new Control[]
            {
                Group("حساب", 52, Caption("حساب:"), acAccount),
                Group("محدوده", 108, rbByAll, null, rbByDate, Caption("از"), txtDateFrom, Caption("تا"), txtDateTo, null, rbByDocNo, Caption("از"), txtDocFrom, Caption("تا"), txtDocTo),
                Group("نوع سند", 52, cbInitial, cbPermanent, cbNote, cbTerminator),
                Group("نمایش", 76, rbDetail, rbBriefByDate, null, cbShowEndDate, cbSumOfPreviusePage),
                Group(SharedData.AppConfig.DefDocument.CostCenterText, 80, Caption("از"), acCostCenterFrom, Caption("تا"), acCostCenterTo, null, rbCostCenterRange, rbCostCenterDar, rbCostCenterNaDar),
                Group(SharedData.AppConfig.DefDocument.ProjectText, 80, Caption("از"), acProjectFrom, Caption("تا"), acProjectTo, null, rbProjectRange, rbProjectDar, rbProjectNaDar),
                btnShow
            });
            Groups.Controls[4].Visible = SharedData.AppConfig.DefDocument.ShowCostCenter;
            Groups.Controls[5].Visible = SharedData.AppConfig.DefDocument.ShowProject;
            Controls.Add(Groups);
            BalancePanel.SetDefaults(txtDocFrom, txtDocTo, txtDateFrom);
            ResumeLayout(false);
        }

        private static Label Caption(string Text)
        {
            return new Label { Text = Text, AutoSize = true, Margin = new Padding(3, 6, 3, 3) };
        }

        /// <summary>
        /// A null cell sets a flow break on the last control added, so the next cell starts a new
        /// line. A null must therefore follow at least one control, because a null at the start
        /// would index -1.
        /// </summary>
        private static GroupBox Group(string Text, int Height, params Control[] Cells)
        {
            var Flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            foreach (var Cell in Cells)
            {
                if (Cell is null)
                {
                    Flow.SetFlowBreak(Flow.Controls[Flow.Controls.Count - 1], true);
                    continue;
                }
                // Only WinForms ButtonBase cells, such as the CheckBox ones here, are made
                // AutoSize so that they fit their text. Other cells keep the width they were
                // given.
                if (Cell is ButtonBase)
                    Cell.AutoSize = true;
                Flow.Controls.Add(Cell);
            }
            var Box = new GroupBox { Text = Text, Size = new Size(480, Height) };
            Box.Controls.Add(Flow);
            return Box;
        }

        /// <summary>The name of a ledger level.</summary>
        public static string BookName(AccTypes.BookType Type)
        {
            // The array is indexed by the enum's int value. 0 gives an empty name, 1 to 4 give the
            // level names, and any value past 4 throws IndexOutOfRangeException.
            return new[] { string.Empty, "کل", "معین", "تفصیلی", "تفصیلی دوم" }[(int)Type];
        }

        /// <summary>Shows the panel as the window of the ledger of that level.</summary>
        public void Show(AccTypes.BookType type, object owner)
        {
            Type = type;
            Text = "دفتر " + BookName(type);
            Show(owner as IWin32Window);
        }

        /// <summary>Opens the ledger of the chosen account beside this panel; it reports as it loads.</summary>
        public void ShowReport()
        {
            // A ledger needs an account. Without one, a message is shown and no window opens.
            if (acAccount.SelectedAcc is null)
            {
                AzMsgBox.Show("حساب را انتخاب کنید");
                return;
            }
            var frm = new LedgerShow { _LedgerForm = this, MdiParent = MdiParent };
            frm.Show();
        }
    }
}

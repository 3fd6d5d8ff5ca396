using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AccWin.AccTools;
using Telerik.WinControls.UI;

namespace AccWin.AccReports
{
    /// <summary>The balance report's parameters; its button opens the report (BalanceShow).</summary>
    public class BalancePanel : BaseFormRad
    {
        public AccTypes.BookType type = AccTypes.BookType.Total;
        public AccAccountFull acAccount = new AccAccountFull { Width = 320 }, acCostCenterFrom = new AccAccountFull { Width = 180 }, acCostCenterTo = new AccAccountFull { Width = 180 }, acProjectFrom = new AccAccountFull { Width = 180 }, acProjectTo = new AccAccountFull { Width = 180 };
        public CheckBox cbInitial = Make<CheckBox>("افتتاحیه"), cbPermanent = Make<CheckBox>("دائم"), cbNote = Make<CheckBox>("یادداشت"), cbTerminator = Make<CheckBox>("اختتامیه"), cbShowAll = Make<CheckBox>("نمایش همه حساب‌ها"), cbShowSum = Make<CheckBox>("نمایش جمع"), cb6Col = Make<CheckBox>("شش ستونی");
        public RadRadioButton rbByAll = Make<RadRadioButton>("همه"), rbByDate = Make<RadRadioButton>("تاریخ از"), rbByDocNo = Make<RadRadioButton>("سند از"), rbCostCenterRange = Make<RadRadioButton>("از"), rbCostCenterDar = Make<RadRadioButton>("دارد"), rbCostCenterNaDar = Make<RadRadioButton>("ندارد"), rbProjectRange = Make<RadRadioButton>("از"), rbProjectDar = Make<RadRadioButton>("دارد"), rbProjectNaDar = Make<RadRadioButton>("ندارد");
        public PersianDateBox txtDateFrom = new PersianDateBox { Width = 100 }, txtDateTo = new PersianDateBox { Width = 100 };
        public NumericUpDown txtDocFrom = new NumericUpDown { Width = 100, RightToLeft = RightToLeft.No }, txtDocTo = new NumericUpDown { Width = 100, RightToLeft = RightToLeft.No };
        public Button btnShow;

        public event LedgerShow.ShowDocHandler ShowDocument;

        public BalancePanel()
        {
            Text = "تراز آزمایشی";
            ClientSize = new Size(500, 440);
            int Top = LayoutCommon(this, acAccount, rbByAll, rbByDate, rbByDocNo, txtDateFrom, txtDateTo, txtDocFrom, txtDocTo, cbInitial, cbPermanent, cbNote, cbTerminator);
            // An empty range (neither selector chosen) leaves the items unfiltered.
            var grp = Group(this, SharedData.AppConfig.DefDocument.CostCenterText, Top, 84);
            grp.Visible = SharedData.AppConfig.DefDocument.ShowCostCenter;
            PlaceRow(grp, 20, 8, rbCostCenterRange, acCostCenterFrom, Make<Label>("تا"), acCostCenterTo);
            PlaceRow(grp, 50, 8, rbCostCenterDar, rbCostCenterNaDar);
            grp = Group(this, SharedData.AppConfig.DefDocument.ProjectText, Top + 90, 84);
            grp.Visible = SharedData.AppConfig.DefDocument.ShowProject;
            PlaceRow(grp, 20, 8, rbProjectRange, acProjectFrom, Make<Label>("تا"), acProjectTo);
            PlaceRow(grp, 50, 8, rbProjectDar, rbProjectNaDar);
            btnShow = LayoutEnd(this, Top + 182, cbShowAll, cbShowSum, cb6Col);
            btnShow.Click += btnShow_Click;
            rbByAll.IsChecked = true;
            rbCostCenterRange.IsChecked = true;
            rbProjectRange.IsChecked = true;
            SetDefaults(txtDocFrom, txtDocTo, txtDateFrom, cbInitial, cbPermanent, cbNote, cbTerminator, cb6Col);
        }

        private void btnShow_Click(object sender, EventArgs e)
        {
            var frmBalanceShow = new BalanceShow();
            frmBalanceShow.MdiParent = MdiParent;
            frmBalanceShow.ShowDocument += frmBalanceShow_ShowDocument;
            frmBalanceShow.Show(this);
        }

        private void frmBalanceShow_ShowDocument(object sender, LedgerShow.ShowDocEvent e)
        {
            ShowDocument?.Invoke(sender, e);
        }

        /// <summary>A control with its text, Width wide or as wide as its text.</summary>
        internal static T Make<T>(string Text, int Width = 0) where T : Control, new()
        {
            var Res = new T { Text = Text };
            // The tick goes on the right of a right-to-left text. Mono draws the text from the
            // left whatever TextAlign says, so such boxes are as wide as their text.
            if (Res is CheckBox C)
                C.CheckAlign = ContentAlignment.MiddleRight;
            else if (Res is RadioButton R)
                R.CheckAlign = ContentAlignment.MiddleRight;
            else if (Res is Label L)
                L.TextAlign = ContentAlignment.MiddleRight;
            Res.Width = Width > 0 ? Width : Res is ButtonBase ? TextRenderer.MeasureText(Text, Res.Font).Width + 22 : Res.PreferredSize.Width;
            return Res;
        }

        /// <summary>
        /// Places a row of controls from the parent's right edge (less Right) leftwards. Mono lays
        /// controls out left to right whatever RightToLeft says, so the row is placed by hand.
        /// </summary>
        internal static void PlaceRow(Control Parent, int Top, int Right, params Control[] Items)
        {
            Right = Parent.ClientSize.Width - Right;
            foreach (var Item in Items)
            {
                Right -= Item.Width;
                Item.Location = new Point(Right, Top);
                Item.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                Right -= 10;
                Parent.Controls.Add(Item);
            }
        }

        internal static GroupBox Group(Control Parent, string Text, int Top, int Height)
        {
            var Res = new GroupBox { Text = Text, Bounds = new Rectangle(8, Top, Parent.ClientSize.Width - 16, Height) };
            Parent.Controls.Add(Res);
            return Res;
        }

        /// <summary>What both balance panels have: the account, the range and the document kinds. Returns the next free top.</summary>
        internal static int LayoutCommon(Control F, Control acAccount, Control rbByAll, Control rbByDate, Control rbByDocNo, Control txtDateFrom, Control txtDateTo, Control txtDocFrom, Control txtDocTo, params Control[] Kinds)
        {
            PlaceRow(F, 12, 8, Make<Label>("حساب:"), acAccount);
            var grp = Group(F, "محدوده", 44, 84);
            PlaceRow(grp, 20, 8, rbByAll, rbByDate, txtDateFrom, Make<Label>("تا"), txtDateTo);
            PlaceRow(grp, 50, 18 + rbByAll.Width, rbByDocNo);
            // The document numbers line up under the dates.
            PlaceRow(grp, 50, grp.ClientSize.Width - txtDateFrom.Right, txtDocFrom, Make<Label>("تا"), txtDocTo);
            PlaceRow(Group(F, "نوع سند", 134, 52), 20, 8, Kinds);
            return 192;
        }

        /// <summary>The options row and, below it, the button that runs the report (returned); the window ends there.</summary>
        internal static Button LayoutEnd(Form F, int Top, params Control[] Options)
        {
            PlaceRow(F, Top, 8, Options);
            var btnShow = Make<Button>("نمایش", 90);
            PlaceRow(F, Top + 32, 8, btnShow);
            F.ClientSize = new Size(F.ClientSize.Width, Top + 64);
            return btnShow;
        }

        /// <summary>Every document number, the dates from the start of this Persian year, and the given boxes ticked.</summary>
        internal static void SetDefaults(NumericUpDown DocFrom, NumericUpDown DocTo, PersianDateBox DateFrom, params CheckBox[] Ticked)
        {
            DocFrom.Maximum = DocTo.Maximum = 999999999;
            DocFrom.Value = 1;
            DocTo.Value = DocTo.Maximum;
            var pc = new PersianCalendar();
            DateFrom.DateValue = pc.ToDateTime(pc.GetYear(DateTime.Today), 1, 1, 0, 0, 0, 0);
            foreach (var Box in Ticked)
                Box.Checked = true;
        }
    }
}

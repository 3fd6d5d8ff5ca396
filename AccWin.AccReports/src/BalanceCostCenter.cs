/*
 * Builds a form that collects the parameters of an account's balance split by cost center or by
 * project, and a second form that runs the query and lists one row per center or project. The
 * panel's button creates a BalanceCostCenterShow and passes the panel itself, so Show reads the
 * panel's controls at the moment of the click. Layout, defaults and the figure query all come from
 * helpers of BalancePanel and BalanceShow. The costCenter flag set at construction picks the item
 * column that is grouped on, the caption, and which detail accounts cbShowAll adds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using AccWin.AccTools;
using AccWinData;
using static AccWin.AccReports.BalancePanel;

namespace AccWin.AccReports
{
    /// <summary>The parameters of an account's balance by cost center (costCenter) or by project.</summary>
    public class BalanceCostCenterPanel : BaseFormRad
    {
        public AccAccountFull acAccount = new AccAccountFull { Width = 320 };
        /// <summary>
        /// These are public so that BalanceCostCenterShow.Show can read each choice straight from
        /// the panel.
        /// </summary>
        public CheckBox cbInitial = Make<CheckBox>("افتتاحیه"), cbPermanent = Make<CheckBox>("دائم"), cbNote = Make<CheckBox>("یادداشت"), cbTerminator = Make<CheckBox>("اختتامیه"), cbShowAll = Make<CheckBox>("نمایش همه"), cbShowSum = Make<CheckBox>("نمایش جمع"), cb6Col = Make<CheckBox>("شش ستونی");
        public RadioButton rbByAll = Make<RadioButton>("همه"), rbByDate = Make<RadioButton>("تاریخ از"), rbByDocNo = Make<RadioButton>("سند از");
        public PersianDateBox txtDateFrom = new PersianDateBox { Width = 100 }, txtDateTo = new PersianDateBox { Width = 100 };
        public NumericUpDown txtDocFrom = new NumericUpDown { Width = 100, RightToLeft = RightToLeft.No }, txtDocTo = new NumericUpDown { Width = 100, RightToLeft = RightToLeft.No };
        public Button btnShow;
        /// <summary>
        /// This is fixed at construction and passed to every report form the button opens.
        /// </summary>
        readonly bool CostCenter;

        public BalanceCostCenterPanel(bool costCenter)
        {
            CostCenter = costCenter;
            Text = "تراز " + (costCenter ? SharedData.AppConfig.DefDocument.CostCenterText : SharedData.AppConfig.DefDocument.ProjectText);
            ClientSize = new Size(500, 300);
            // LayoutCommon returns an int that LayoutEnd takes as its starting Top, so the end
            // controls continue below the common ones. The button LayoutEnd returns is the only
            // control wired to an event here.
            int Top = LayoutCommon(this, acAccount, rbByAll, rbByDate, rbByDocNo, txtDateFrom, txtDateTo, txtDocFrom, txtDocTo, cbInitial, cbPermanent, cbNote, cbTerminator);
            btnShow = LayoutEnd(this, Top, cbShowAll, cbShowSum, cb6Col);
            btnShow.Click += btnShow_Click;
            rbByAll.Checked = true;
            SetDefaults(txtDocFrom, txtDocTo, txtDateFrom, cbInitial, cbPermanent, cbNote, cbTerminator, cb6Col);
        }

        private void btnShow_Click(object sender, EventArgs e)
        {
            // Each click makes a new form, so several reports with different parameters can stay
            // open side by side.
            var frm = new BalanceCostCenterShow();
            frm.MdiParent = MdiParent;
            // Show gets the panel itself, not copies of its values, so it reads the controls as
            // they are at this moment.
            frm.Show(CostCenter, this);
        }
    }

    /// <summary>An account's balance by cost center or by project: the balance's figures, one row per cost center (or project).</summary>
    public class BalanceCostCenterShow : BaseFormRad
    {
        public event LedgerShow.ShowDocHandler ShowDocument;
        public dsReports dsMain = new dsReports();
        public AccGrid grdMain = new AccGrid();
        public Label lblTitle = new Label { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 10f, FontStyle.Bold) };
        /// <summary>
        /// These are the columns BalanceColumns made for grdMain. Show toggles indexes 2 and 3 for
        /// the six-column view, so their order must hold.
        /// </summary>
        readonly DataGridViewTextBoxColumn[] Columns;

        public BalanceCostCenterShow()
        {
            ClientSize = new Size(900, 500);
            Columns = BalanceShow.BalanceColumns(grdMain, dsMain.AccBalanceReport);
            Controls.Add(grdMain);
            Controls.Add(lblTitle);
        }

        /// <summary>Shows the figures of the panel's account (all accounts when none is chosen) per cost center (costCenterView) or per project.</summary>
        public void Show(bool costCenterView, BalanceCostCenterPanel panel)
        {
            var P = panel;
            // Acc is null when no account row is selected. The account filter is then dropped and
            // every account's items are totalled.
            var Acc = P.acAccount.SelectedRow == null ? null : P.acAccount.SelectedAcc;
            // Column is the item column the figures are grouped by. Name is the configured caption
            // used in the titles and in the label of the "none" row.
            string Column = costCenterView ? "CostCenterID" : "ProjectID", Name = costCenterView ? SharedData.AppConfig.DefDocument.CostCenterText : SharedData.AppConfig.DefDocument.ProjectText;
            var Cmd = new SqlCommand { Connection = SharedData.MainConnection };
            // The account and every account under it.
            string Where = Acc == null ? "" : " AND " + LedgerShow.AccountFilter(Cmd, "i.", "@", Acc);
            var Table = dsMain.AccBalanceReport;
            // The table is cleared first so that rows never carry over from an earlier call on the
            // same form.
            Table.Clear();
            // This holds the IDs that already have a row. cbShowAll uses it to add only the
            // centers or projects that had no figures.
            var Listed = new HashSet<long>();
            // COALESCE turns items with no center or project into ID 0, so they form one group.
            // The first field of each returned row is that ID.
            foreach (DataRow F in BalanceShow.ReadFigures(Cmd, "COALESCE(i." + Column + ", 0)", Where, P.rbByDate.Checked, P.rbByDocNo.Checked, P.txtDateFrom.DateValue, P.txtDateTo.DateValue, P.txtDocFrom.Value, P.txtDocTo.Value, P.cbInitial.Checked, P.cbPermanent.Checked, P.cbNote.Checked, P.cbTerminator.Checked).Rows)
            {
                long ID = Convert.ToInt64(F[0]);
                Listed.Add(ID);
                var Detail = SharedData.dsoAccounts.AccDetail.FindByID(ID);
                // When no AccDetail row has the ID, as for the 0 group, the code is empty and the
                // title is "بدون" followed by Name. Rows with figures pass F and 1, while the rows
                // added by cbShowAll pass null and 0.
                BalanceShow.AddFigures(Table, Detail == null ? "" : Detail.Code, Detail == null ? "بدون " + Name : Detail.Title, F, 1);
            }
            // With cbShowAll, every detail account of type 21 (cost-center view) or 22 (project
            // view) is added with empty figures. HashSet.Add returns false for an ID already
            // listed, so no ID gets a second row.
            if (P.cbShowAll.Checked)
                foreach (dsAccounts.AccDetailRow Detail in SharedData.dsoAccounts.AccDetail.Select("Type = " + (costCenterView ? 21 : 22)))
                    if (Listed.Add(Detail.ID))
                        BalanceShow.AddFigures(Table, Detail.Code, Detail.Title, null, 0);
            // Only the view is sorted; the table keeps its insertion order. An empty code sorts
            // first, so the "بدون" row heads the list.
            Table.DefaultView.Sort = "AccCode";
            // Columns 2 and 3 are shown only for the six-column layout. With cb6Col off, only the
            // remaining columns show.
            Columns[2].Visible = P.cb6Col.Checked;
            Columns[3].Visible = P.cb6Col.Checked;
            Text = "تراز " + Name + " - " + (Acc == null ? "همه حساب‌ها" : Acc.Title);
            lblTitle.Text = Text;
            // This calls the form's own parameterless Show, not this overload, once the grid is
            // filled and titled.
            Show();
        }
    }
}

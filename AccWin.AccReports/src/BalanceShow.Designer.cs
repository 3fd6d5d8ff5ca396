using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AccWin.AccTools;
using AccWinData;
using static AccWin.AccReports.BalancePanel;

namespace AccWin.AccReports
{
    public partial class BalanceShow : BaseFormRad
    {
        public BalancePanel _BalanceForm;
        // Ready for the first ledger drill-down; btnShowDoc_Click makes a new one once it is disposed.
        public LedgerPanel frmLedgerPanel = new LedgerPanel();
        public dsReports dsMain = new dsReports();
        public Panel pnlUp = new Panel { Size = new Size(940, 76), Dock = DockStyle.Top }, pnlDown = new Panel { Size = new Size(940, 94), Dock = DockStyle.Bottom };
        public AccGrid grdMainNoAutoSize = new AccGrid();
        public DataGridViewTextBoxColumn dgcCode, dgcTitle, dgcFirstDebit, dgcFirstCredit, dgcDebit, dgcCredit, dgcRemDebit, dgcRemCredit;
        public Label lblCoName = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Tahoma", 11f, FontStyle.Bold) }, lblTitle = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleCenter, Text = "تراز آزمایشی" };
        public Label lblAccCodeLabel = Make<Label>("حساب:", 50), lblAccCode = Make<Label>("", 90), lblAccTitle = Make<Label>("", 220), lblAccType = Make<Label>("", 110), lblFrom = Make<Label>("از:", 30), lblFromValue = Make<Label>("", 90), lblTo = Make<Label>("تا:", 30), lblToValue = Make<Label>("", 90), lblItem = Make<Label>("", 80);
        public Label Label8 = Make<Label>("جمع گردش:", 80), Label9 = Make<Label>("جمع مانده:", 80), Label10 = Make<Label>("مانده:", 50), Label14 = Make<Label>("جمع انتخاب‌شده:", 110), lblShowSellfactorFlags = new Label { Text = "0", Visible = false };
        public NumberLabel lblDebitSum = Num(), lblCreditSum = Num(), lblDebitRem = Num(), lblCreditRem = Num(), lblDebitRemSum = Num(), lblCreditRemSum = Num(), lblSelDebitSum = Num(), lblSelCreditSum = Num(), lblSelDebitRem = Num(), lblSelCreditRem = Num();
        public Button btnShowDoc = Make<Button>("Enter: نمایش", 100), btnShowLedger = Make<Button>("Shift+Enter: دفتر", 120), btnCostCenter = Make<Button>("تراز مرکز هزینه", 180), btnProject = Make<Button>("تراز پروژه", 160), btnSelect = Make<Button>("Insert: انتخاب", 100), btnGoods = Make<Button>("کالاها", 70), btnShowSellfactor = Make<Button>("انواع سفارش", 90);
        public CheckBox cbShowSellfactor = Make<CheckBox>("نمایش سفارش‌ها");
        public ListView lvShowSellfactor = new ListView { CheckBoxes = true, View = View.List, Size = new Size(220, 300), Visible = false };
        public ContextMenuStrip cmMain = new ContextMenuStrip();
        public ToolStripMenuItem miShowLedger = new ToolStripMenuItem("نمایش دفتر"), miShowCostCenter = new ToolStripMenuItem("نمایش تراز مرکز هزینه"), miShowProject = new ToolStripMenuItem("نمایش تراز پروژه");
        public ToolTip ToolTip1 = new ToolTip();

        static readonly string[] LevelColumns = { "TotalID", "ControlID", "DetailID1", "DetailID2" };
        static readonly string[] LevelNames = { "کل", "معین", "تفصیلی", "تفصیلی دوم" };

        public BalanceShow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            ClientSize = new Size(940, 560);
            var C = BalanceColumns(grdMainNoAutoSize, dsMain.AccBalanceReport);
            dgcCode = C[0];
            dgcTitle = C[1];
            dgcFirstDebit = C[2];
            dgcFirstCredit = C[3];
            dgcDebit = C[4];
            dgcCredit = C[5];
            dgcRemDebit = C[6];
            dgcRemCredit = C[7];
            cmMain.Items.AddRange(new ToolStripItem[] { miShowLedger, miShowCostCenter, miShowProject });
            grdMainNoAutoSize.ContextMenuStrip = cmMain;
            pnlUp.Controls.Add(lblTitle);
            pnlUp.Controls.Add(lblCoName);
            PlaceRow(pnlUp, 48, 4, lblAccCodeLabel, lblAccCode, lblAccTitle, lblAccType, lblFrom, lblFromValue, lblTo, lblToValue, lblItem);
            PlaceRow(pnlDown, 4, 4, Label8, lblDebitSum, lblCreditSum, Label9, lblDebitRem, lblCreditRem, Label10, lblDebitRemSum, lblCreditRemSum);
            PlaceRow(pnlDown, 32, 4, Label14, lblSelDebitSum, lblSelCreditSum, lblSelDebitRem, lblSelCreditRem, cbShowSellfactor, btnShowSellfactor, lblShowSellfactorFlags);
            // btnGoods (the account's goods) opens no report in this program, so it stays off the window.
            PlaceRow(pnlDown, 62, 4, btnShowDoc, btnShowLedger, btnCostCenter, btnProject, btnSelect);
            LedgerShow.AddOrderKinds(lvShowSellfactor);
            lvShowSellfactor.Location = new Point(4, ClientSize.Height - pnlDown.Height - lvShowSellfactor.Height - 4);
            lvShowSellfactor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // Controls dock from the last added: the panels first, then the grid fills the rest.
            Controls.Add(grdMainNoAutoSize);
            Controls.Add(pnlDown);
            Controls.Add(pnlUp);
            Controls.Add(lvShowSellfactor);
            lvShowSellfactor.BringToFront();
            Load += Balance_Load;
            Activated += BalanceShow_Activated;
            grdMainNoAutoSize.EnterPressed += grdMainNoAutoSize_EnterPressed;
            grdMainNoAutoSize.SelectionChanged += BalanceShow_Activated;
            foreach (var Button in new[] { btnShowDoc, btnShowLedger, btnCostCenter, btnProject })
                Button.Click += btnShowDoc_Click;
            foreach (var Item in new[] { miShowLedger, miShowCostCenter, miShowProject })
                Item.Click += btnShowDoc_Click;
            btnSelect.Click += btnSelect_Click;
            // Ticking the box, or closing the list of order kinds, reports again, as in the ledger.
            cbShowSellfactor.CheckedChanged += (s, e) => LoadData();
            btnShowSellfactor.Click += (s, e) =>
            {
                lvShowSellfactor.Visible = !lvShowSellfactor.Visible;
                if (!lvShowSellfactor.Visible)
                    LoadData();
            };
            ResumeLayout();
        }

        static NumberLabel Num()
        {
            return new NumberLabel { Width = 100, Text = "0", BorderStyle = BorderStyle.FixedSingle, TextAlign = ContentAlignment.MiddleCenter };
        }

        /// <summary>
        /// The balance grid's eight columns (code, title, opening, turnover and remaining debit and
        /// credit) bound to Table. They are added from the grid's left end: Mono's grid ignores
        /// RightToLeft, so the code lands on the right.
        /// </summary>
        internal static DataGridViewTextBoxColumn[] BalanceColumns(AccGrid Grid, dsReports.AccBalanceReportDataTable Table)
        {
            string[] Names = { "AccCode", "AccTitle", "FirstDebit", "FirstCredit", "Debit", "Credit", "RemDebit", "RemCredit" };
            string[] Headers = { "کد", "شرح حساب", "بدهکار ابتدای دوره", "بستانکار ابتدای دوره", "گردش بدهکار", "گردش بستانکار", "مانده بدهکار", "مانده بستانکار" };
            var Res = new DataGridViewTextBoxColumn[8];
            for (int i = 7; i >= 0; i--)
            {
                Res[i] = new DataGridViewTextBoxColumn { DataPropertyName = Names[i], HeaderText = Headers[i] };
                if (i > 1)
                    Res[i].DefaultCellStyle.Format = Common.NumberFormat();
                Grid.Columns.Add(Res[i]);
            }
            Res[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Grid.AutoGenerateColumns = false;
            Grid.DataSource = Table;
            Grid.Dock = DockStyle.Fill;
            return Res;
        }

        /// <summary>Shows the balance of the panel's settings; the panel is kept for the drill-downs.</summary>
        public void Show(BalancePanel panel)
        {
            _BalanceForm = panel;
            Text = "تراز " + (panel.acAccount.SelectedRow == null ? "کل" : panel.acAccount.SelectedAcc.Title);
            Show();
        }

        /// <summary>
        /// One row per account one level under the panel's account (the totals when none is
        /// chosen), with the totals in the sum labels.
        /// </summary>
        private void LoadData()
        {
            var P = _BalanceForm;
            var Acc = P.acAccount.SelectedRow == null ? null : P.acAccount.SelectedAcc;
            long[] IDs = Acc == null ? new long[4] : new[] { Acc.TotalID, Acc.ControlID, Acc.DetailID1, Acc.DetailID2 };
            // The account's level is the count of its IDs; its children are keyed one level deeper
            // (an account of the fourth level lists itself).
            int Level = 0;
            while (Level < 4 && IDs[Level] > 0)
                Level++;
            int Keys = Math.Min(Level + 1, 4);
            var Cmd = new SqlCommand { Connection = SharedData.MainConnection };
            string Where = "", KeyList = "i." + string.Join(", i.", LevelColumns, 0, Keys);
            for (int i = 0; i < Level; i++)
            {
                Where += " AND i." + LevelColumns[i] + " = @ID" + i;
                Cmd.Parameters.AddWithValue("@ID" + i, IDs[i]);
            }
            Where += DetailFilter(Cmd, "CostCenterID", SharedData.AppConfig.DefDocument.ShowCostCenter, P.rbCostCenterRange.IsChecked, P.rbCostCenterDar.IsChecked, P.rbCostCenterNaDar.IsChecked, P.acCostCenterFrom, P.acCostCenterTo, SharedData.FindCostCenterIDs);
            Where += DetailFilter(Cmd, "ProjectID", SharedData.AppConfig.DefDocument.ShowProject, P.rbProjectRange.IsChecked, P.rbProjectDar.IsChecked, P.rbProjectNaDar.IsChecked, P.acProjectFrom, P.acProjectTo, SharedData.FindProjectIDs);
            var Table = dsMain.AccBalanceReport;
            Table.Clear();
            // The chart is read only when all accounts, or their orders, are asked for.
            var Children = P.cbShowAll.Checked || cbShowSellfactor.Checked ? ChartRows(IDs, Level, Keys) : new List<dsAccounts.AccListRow>();
            var Orders = OrderFigures(Children);
            var Listed = new HashSet<string>();
            foreach (DataRow F in ReadFigures(Cmd, KeyList, Where, P.rbByDate.IsChecked, P.rbByDocNo.IsChecked, P.txtDateFrom.DateValue, P.txtDateTo.DateValue, P.txtDocFrom.Value, P.txtDocTo.Value, P.cbInitial.Checked, P.cbPermanent.Checked, P.cbNote.Checked, P.cbTerminator.Checked).Rows)
            {
                var Key = new long[4];
                for (int i = 0; i < Keys; i++)
                    Key[i] = Convert.ToInt64(F[i]);
                var Row = SharedData.FindAccListRow(Key[0], Key[1], Key[2], Key[3], false, true);
                Listed.Add(Row.Code);
                AddFigures(Table, Row.Code, Row.Title, F, Keys, Orders);
            }
            // The chart's accounts with no figures are listed when all are asked for, or with their orders alone.
            foreach (var Row in Children)
                if ((P.cbShowAll.Checked || Orders.ContainsKey(Row.Code)) && Listed.Add(Row.Code))
                    AddFigures(Table, Row.Code, Row.Title, null, 0, Orders);
            Table.DefaultView.Sort = "AccCode";
            dgcFirstDebit.Visible = P.cb6Col.Checked;
            dgcFirstCredit.Visible = P.cb6Col.Checked;
            var S = Sums(Table);
            lblDebitSum.Value = S[0];
            lblCreditSum.Value = S[1];
            lblDebitRem.Value = S[2];
            lblCreditRem.Value = S[3];
            // The remainders' balance stands on one side only.
            lblDebitRemSum.Value = Math.Max(S[2] - S[3], 0);
            lblCreditRemSum.Value = Math.Max(S[3] - S[2], 0);
            lblAccCode.Text = Acc == null ? "" : Acc.Code;
            lblAccTitle.Text = Acc == null ? "همه حساب‌ها" : Acc.Title;
            lblAccType.Text = "تراز " + LevelNames[Keys - 1];
            lblFromValue.Text = P.rbByDate.IsChecked ? P.txtDateFrom.Text : P.rbByDocNo.IsChecked ? P.txtDocFrom.Value.ToString() : "ابتدا";
            lblToValue.Text = P.rbByDate.IsChecked ? P.txtDateTo.Text : P.rbByDocNo.IsChecked ? P.txtDocTo.Value.ToString() : "انتها";
            lblItem.Text = Table.Count + " ردیف";
        }

        /// <summary>The chart's accounts the balance of the account with these IDs (of Level levels) lists, Keys levels deep.</summary>
        static List<dsAccounts.AccListRow> ChartRows(long[] IDs, int Level, int Keys)
        {
            string Filter = "1 = 1";
            for (int i = 0; i < 4; i++)
                Filter += " AND " + LevelColumns[i] + (i < Level ? " = " + IDs[i] : i == Keys - 1 ? " > 0" : " = 0");
            return SharedData.dsoAccounts.AccList.Select(Filter).Cast<dsAccounts.AccListRow>().ToList();
        }

        /// <summary>
        /// When «نمایش سفارش‌ها» is ticked, the debit and credit of each account's undelivered
        /// orders, by its code, for the accounts that have any: the order rows that the account's
        /// ledger adds (LedgerShow.AddSellfactorItems, with its access rule and this window's
        /// order kinds), summed.
        /// </summary>
        private Dictionary<string, decimal[]> OrderFigures(List<dsAccounts.AccListRow> Accounts)
        {
            var Res = new Dictionary<string, decimal[]>();
            if (!cbShowSellfactor.Checked)
                return Res;
            using (var Panel = new LedgerPanel())
            using (var Ledger = new LedgerShow { _LedgerForm = Panel })
            {
                Ledger.cbShowSellfactor.IsChecked = true;
                for (int i = 0; i < lvShowSellfactor.Items.Count; i++)
                    Ledger.lvShowSellfactor.Items[i].Checked = lvShowSellfactor.Items[i].Checked;
                var Rows = Ledger.dsMain.AccDocumentGoods;
                foreach (var Acc in Accounts)
                {
                    Panel.acAccount.SetSelected(Acc.TotalID, Acc.ControlID, Acc.DetailID1, Acc.DetailID2);
                    Rows.Clear();
                    Ledger.AddSellfactorItems();
                    if (Rows.Count > 0)
                        Res[Acc.Code] = new[] { Rows.Sum(r => r.Debit), Rows.Sum(r => r.Credit) };
                }
            }
            return Res;
        }

        /// <summary>
        /// The cost center (or project) filter on the items (i) when the settings show them: the
        /// IDs of the selectors' code range, one end alone being a range of one and neither end no
        /// filter; or the items with one; or without. The balance, the ledger it opens and the
        /// balance by cost center all filter through it, so they agree on the same settings.
        /// </summary>
        internal static string DetailFilter(SqlCommand Cmd, string Column, bool Shown, bool Range, bool Dar, bool NaDar, AccAccountFull From, AccAccountFull To, Func<string, string, string> FindIDs)
        {
            if (!Shown)
                return "";
            if (Dar)
                return " AND i." + Column + " > 0";
            if (NaDar)
                return " AND COALESCE(i." + Column + ", 0) <= 0";
            if (!Range || From.SelectedRow == null && To.SelectedRow == null)
                return "";
            var First = From.SelectedRow == null ? To.SelectedAcc : From.SelectedAcc;
            var Last = To.SelectedRow == null ? First : To.SelectedAcc;
            // FindCostCenter(ID) gives the code of any AccDetail row, projects too.
            string List = "";
            foreach (string ID in FindIDs(SharedData.FindCostCenter(First.DetailID1), SharedData.FindCostCenter(Last.DetailID1)).Split(','))
            {
                string Name = "@" + Column + Cmd.Parameters.Count;
                List += ", " + Name;
                Cmd.Parameters.AddWithValue(Name, long.Parse(ID));
            }
            return " AND i." + Column + " IN (" + List.Substring(2) + ")";
        }

        /// <summary>
        /// Sums the items of the ticked document kinds (DocType 1 initial, 2 permanent, 3 note, 4
        /// terminator) per Keys: the opening debit and credit (before the range) and the turnover
        /// (in it), in the columns after the keys; items after the range are left out. Where adds
        /// conditions on the items (i) and headers (h) whose parameters are already on Cmd.
        /// </summary>
        internal static DataTable ReadFigures(SqlCommand Cmd, string Keys, string Where, bool ByDate, bool ByDocNo, DateTime DateFrom, DateTime DateTo, decimal DocFrom, decimal DocTo, params bool[] Kinds)
        {
            string Before = "1 = 0";
            if (ByDate || ByDocNo)
            {
                // The last day counts whole, whatever time of day a document carries.
                Before = ByDate ? "h.DocDate < @From" : "h.Number < @From";
                Where += ByDate ? " AND h.DocDate < @To" : " AND h.Number <= @To";
                Cmd.Parameters.AddWithValue("@From", ByDate ? DateFrom.Date : (object)(long)DocFrom);
                Cmd.Parameters.AddWithValue("@To", ByDate ? DateTo.Date.AddDays(1) : (object)(long)DocTo);
            }
            // -1 keeps the list valid when no kind is ticked.
            string Types = "-1";
            for (int i = 0; i < Kinds.Length; i++)
                if (Kinds[i])
                {
                    Types += ", @Kind" + i;
                    Cmd.Parameters.AddWithValue("@Kind" + i, i + 1);
                }
            string Sum(string Column, bool Opening) => ", COALESCE(SUM(CASE WHEN " + Before + (Opening ? " THEN i." + Column + " ELSE 0" : " THEN 0 ELSE i." + Column) + " END), 0)";
            Cmd.CommandText = "SELECT " + Keys + Sum("Debit", true) + Sum("Credit", true) + Sum("Debit", false) + Sum("Credit", false) + " FROM AccDocItem i INNER JOIN AccDocHeader h ON h.ID = i.DocID WHERE h.DocType IN (" + Types + ")" + Where + " GROUP BY " + Keys;
            var Res = new DataTable();
            new SqlDataAdapter(Cmd).Fill(Res);
            return Res;
        }

        /// <summary>
        /// Adds a row of the figures in F from column At (none: zeros), the account's orders in
        /// Orders added to its turnover, with the remainder on its side.
        /// </summary>
        internal static void AddFigures(dsReports.AccBalanceReportDataTable Table, string Code, string Title, DataRow F, int At, Dictionary<string, decimal[]> Orders = null)
        {
            var V = new decimal[4];
            for (int i = 0; F != null && i < 4; i++)
                V[i] = Convert.ToDecimal(F[At + i]);
            if (Orders != null && Orders.TryGetValue(Code, out var O))
            {
                V[2] += O[0];
                V[3] += O[1];
            }
            decimal Rem = V[0] + V[2] - V[1] - V[3];
            Table.AddAccBalanceReportRow(Code, Title, V[0], V[1], V[2], V[3], Math.Max(Rem, 0), Math.Max(-Rem, 0));
        }

        /// <summary>The debit, credit, remaining debit and remaining credit of the rows, summed.</summary>
        static decimal[] Sums(System.Collections.IEnumerable Rows)
        {
            var S = new decimal[4];
            foreach (dsReports.AccBalanceReportRow Row in Rows)
            {
                S[0] += Row.Debit;
                S[1] += Row.Credit;
                S[2] += Row.RemDebit;
                S[3] += Row.RemCredit;
            }
            return S;
        }

        /// <summary>Sums the rows marked with Insert (btnSelect) into the lblSel* labels and gives the grid the keys.</summary>
        private void BalanceShow_Activated(object sender, EventArgs e)
        {
            var Marked = new List<DataRow>();
            foreach (DataGridViewRow Row in grdMainNoAutoSize.Rows)
                if (grdMainNoAutoSize.IsMarked(Row))
                    Marked.Add(((DataRowView)Row.DataBoundItem).Row);
            var S = Sums(Marked);
            lblSelDebitSum.Value = S[0];
            lblSelCreditSum.Value = S[1];
            lblSelDebitRem.Value = S[2];
            lblSelCreditRem.Value = S[3];
            grdMainNoAutoSize.Focus();
        }
    }
}

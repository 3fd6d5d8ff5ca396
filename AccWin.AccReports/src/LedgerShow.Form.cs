using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using AccWin.AccTools;
using AccWinData;
using Telerik.WinControls.UI;

namespace AccWin.AccReports
{
    public partial class LedgerShow : BaseFormRad
    {
        public delegate void ShowDocHandler(object sender, ShowDocEvent e);

        /// <summary>A request to show a document: its ID and its number.</summary>
        public class ShowDocEvent : EventArgs
        {
            public long DocID;
            public long Number;

            public ShowDocEvent(long DocID, long Number)
            {
                this.DocID = DocID;
                this.Number = Number;
            }
        }

        /// <summary>Raised when the user asks for the current row's document (Enter or a double click).</summary>
        public event ShowDocHandler ShowDocument;

        /// <summary>The panel whose account, range and options the report follows.</summary>
        public LedgerPanel _LedgerForm;
        public dsReports dsMain = new dsReports();
        /// <summary>The height pnlDown takes once its rows are fitted to the list fonts.</summary>
        public int BotPanelSize;
        /// <summary>Set to swallow the next key press (me_KeyPress clears it).</summary>
        public bool BypassKey;

        public FlowLayoutPanel pnlUp, pnlButtons;
        public Panel pnlDown, pnlTitle, pnlSum, pnlSelectionSum;
        public AccGrid grdMainNoAutoSize;
        public NarrowColumn dgcEndDate;
        public DataGridViewTextBoxColumn dgcDate, dgcNumber, dgcDescription, dgcDebit, dgcCredit, dgcDebitPrev, dgcCreditPrev, dgcRemain, dgcDebitMil, dgcCreditMil;
        public Label Label3, Label7, Label8, Label15, Label18, Label19, Label21, Label22, Label23, lblAccount, lblCode, lblTitle, lblFrom, lblFromValue, lblTo, lblToValue, lblSumDebitPrev, lblSumCreditPrev;
        public Label lblDebitItem, lblCreditItem, lblTotalItem, lblSelDebitItem, lblSelCreditItem, lblSelTotalItem, lblShowSellfactorFlags;
        public NumberLabel lblDebitSum, lblCreditSum, lblDebitRem, lblCreditRem, lblSelDebitSum, lblSelCreditSum, lblSelDebitRem, lblSelCreditRem;
        public Button btnChangeAccount, btnSelectionColor, btnShowSellfactor;
        public RadCheckBox cbShowSellfactor;
        public ListView lvShowSellfactor;

        public LedgerShow()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "دفتر حساب";
            ClientSize = new Size(1000, 600);
            Font = new Font("Tahoma", 8.25f);
            KeyPreview = true;

            // The heading: the account, the range and the sums before it, laid from the right.
            pnlUp = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 48, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            Label3 = UpLabel("حساب:");
            lblCode = UpLabel("");
            lblTitle = UpLabel("");
            Label7 = UpLabel("دفتر:");
            lblAccount = UpLabel("");
            lblFrom = UpLabel("از:");
            lblFromValue = UpLabel("");
            lblTo = UpLabel("تا:");
            lblToValue = UpLabel("");
            Label19 = UpLabel("جمع قبل (بدهکار / بستانکار):");
            lblSumDebitPrev = UpLabel("");
            lblSumCreditPrev = UpLabel("");
            pnlUp.Controls.AddRange(new Control[] { Label3, lblCode, lblTitle, Label7, lblAccount, lblFrom, lblFromValue, lblTo, lblToValue, Label19, lblSumDebitPrev, lblSumCreditPrev });
            pnlUp.SetFlowBreak(lblAccount, true);

            grdMainNoAutoSize = new AccGrid { Dock = DockStyle.Fill, AutoGenerateColumns = false, BackgroundColor = SystemColors.Window };
            dgcDate = Column("تاریخ", "DocDatePer", 80);
            dgcEndDate = new NarrowColumn { HeaderText = "سررسید", DataPropertyName = "EndDatePer", Width = 80 };
            dgcNumber = Column("شماره سند", "Number", 70);
            dgcDescription = Column("شرح", "Description", 300);
            dgcDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dgcDebit = Column("بدهکار", "Debit", 110);
            dgcCredit = Column("بستانکار", "Credit", 110);
            dgcDebitPrev = Column("بدهکار قبل", "DebitPrev", 110);
            dgcCreditPrev = Column("بستانکار قبل", "CreditPrev", 110);
            dgcRemain = Column("مانده", "Remain", 110);
            // The *Mil columns have no figures of their own: hidden, they show the amounts.
            dgcDebitMil = Column("بدهکار", "Debit", 110);
            dgcCreditMil = Column("بستانکار", "Credit", 110);
            dgcDebitMil.Visible = false;
            dgcCreditMil.Visible = false;
            dgcDate.DefaultCellStyle.Format = "yyyy/MM/dd";
            // Mono's grid lays its columns from the left whatever RightToLeft says: added last to
            // first, the date comes at the right.
            grdMainNoAutoSize.Columns.AddRange(dgcCreditMil, dgcDebitMil, dgcRemain, dgcCreditPrev, dgcDebitPrev, dgcCredit, dgcDebit, dgcDescription, dgcNumber, dgcEndDate, dgcDate);
            grdMainNoAutoSize.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            grdMainNoAutoSize.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grdMainNoAutoSize.CellFormatting += grdMainNoAutoSize_CellFormatting;
            grdMainNoAutoSize.EnterPressed += (s, e) => ShowCurrentDocument();
            grdMainNoAutoSize.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) ShowCurrentDocument(); };
            grdMainNoAutoSize.SelectionChanged += (s, e) => SelectionSum();

            // The foot: captions, the totals, the marked rows' totals and the buttons.
            pnlDown = new Panel { Dock = DockStyle.Bottom, Height = 96 };
            pnlTitle = new Panel { Dock = DockStyle.Top, Height = 20 };
            pnlSum = new Panel { Dock = DockStyle.Top, Height = 20 };
            pnlSelectionSum = new Panel { Dock = DockStyle.Top, Height = 20 };
            Label8 = SumLabel("", 110);
            Label15 = SumLabel("جمع بدهکار", 120);
            Label18 = SumLabel("جمع بستانکار", 120);
            Label21 = SumLabel("مانده بدهکار", 120);
            Label22 = SumLabel("مانده بستانکار", 120);
            Label23 = SumLabel("تعداد بدهکار / بستانکار / کل", 270);
            AddRow(pnlTitle, Label8, Label15, Label18, Label21, Label22, Label23);
            lblDebitSum = SumNumber();
            lblCreditSum = SumNumber();
            lblDebitRem = SumNumber();
            lblCreditRem = SumNumber();
            lblDebitItem = SumLabel("", 90);
            lblCreditItem = SumLabel("", 90);
            lblTotalItem = SumLabel("", 90);
            AddRow(pnlSum, SumLabel("جمع کل", 110), lblDebitSum, lblCreditSum, lblDebitRem, lblCreditRem, lblDebitItem, lblCreditItem, lblTotalItem);
            // The marking colour's swatch.
            btnSelectionColor = new Button { Width = 20, FlatStyle = FlatStyle.Flat };
            lblSelDebitSum = SumNumber();
            lblSelCreditSum = SumNumber();
            lblSelDebitRem = SumNumber();
            lblSelCreditRem = SumNumber();
            lblSelDebitItem = SumLabel("", 90);
            lblSelCreditItem = SumLabel("", 90);
            lblSelTotalItem = SumLabel("", 90);
            AddRow(pnlSelectionSum, btnSelectionColor, SumLabel("علامت‌دار (Ins)", 90), lblSelDebitSum, lblSelCreditSum, lblSelDebitRem, lblSelCreditRem, lblSelDebitItem, lblSelCreditItem, lblSelTotalItem);

            pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(2) };
            btnChangeAccount = new Button { Text = "تغییر حساب", AutoSize = true };
            cbShowSellfactor = new RadCheckBox { Text = "نمایش سفارش‌های بار نرفته", AutoSize = true, Margin = new Padding(12, 6, 3, 3) };
            cbShowSellfactor.CheckedChanged += (s, e) => LoadReport();
            btnShowSellfactor = new Button { Text = "انواع سفارش...", AutoSize = true };
            btnShowSellfactor.Click += btnShowSellfactor_Click;
            // Holds the stored choice of order kinds as bits (see Ledger_Load); never shown.
            lblShowSellfactorFlags = new Label { Text = "0", Visible = false };
            pnlButtons.Controls.AddRange(new Control[] { btnChangeAccount, cbShowSellfactor, btnShowSellfactor, lblShowSellfactorFlags });
            pnlDown.Controls.AddRange(new Control[] { pnlButtons, pnlSelectionSum, pnlSum, pnlTitle });

            lvShowSellfactor = new ListView { CheckBoxes = true, View = View.Details, HeaderStyle = ColumnHeaderStyle.None, Visible = false, Size = new Size(220, 330), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            lvShowSellfactor.Columns.Add("", 190);
            AddOrderKinds(lvShowSellfactor);
            lvShowSellfactor.Location = new Point(ClientSize.Width - lvShowSellfactor.Width - 8, ClientSize.Height - pnlDown.Height - lvShowSellfactor.Height);

            Controls.AddRange(new Control[] { lvShowSellfactor, grdMainNoAutoSize, pnlDown, pnlUp });
            Load += Ledger_Load;
            KeyPress += me_KeyPress;
            ResumeLayout(false);
        }

        /// <summary>
        /// The order kinds the undelivered orders are picked by, in both reports' lists: item 0
        /// all, items 1-17 the payment kinds 0-16, item 18 the undelivered orders themselves.
        /// </summary>
        internal static void AddOrderKinds(ListView List)
        {
            for (int i = 0; i < 17; i++)
                List.Items.Add(SellFactor.GetSellFactorType(i - 1));
            List.Items.Add("سایر");
            List.Items.Add("بار نرفته");
        }

        private static Label UpLabel(string Text)
        {
            return new Label { Text = Text, AutoSize = true, Margin = new Padding(3, 4, 3, 4) };
        }

        private static DataGridViewTextBoxColumn Column(string Header, string Data, int Width)
        {
            return new DataGridViewTextBoxColumn { HeaderText = Header, DataPropertyName = Data, Width = Width };
        }

        private static Label SumLabel(string Text, int Width)
        {
            return new Label { Text = Text, Width = Width, TextAlign = ContentAlignment.MiddleCenter };
        }

        private static NumberLabel SumNumber()
        {
            return new NumberLabel { Width = 120, TextAlign = ContentAlignment.MiddleCenter };
        }

        /// <summary>Docks the cells of a foot row from the right, each filling the row's height as the fonts change it.</summary>
        private static void AddRow(Panel Row, params Control[] Cells)
        {
            for (int i = Cells.Length - 1; i >= 0; i--)
            {
                Cells[i].Dock = DockStyle.Right;
                Row.Controls.Add(Cells[i]);
            }
        }

        private static dsReports.AccDocumentGoodsRow DataOf(DataGridViewRow Row)
        {
            return (dsReports.AccDocumentGoodsRow)((DataRowView)Row.DataBoundItem).Row;
        }

        private void grdMainNoAutoSize_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // A marked row keeps the selection colour; the others show the colours their data asks for.
            var GridRow = grdMainNoAutoSize.Rows[e.RowIndex];
            if (grdMainNoAutoSize.IsMarked(GridRow))
                return;
            var Row = DataOf(GridRow);
            if (!Row.IsBackColorNull())
                e.CellStyle.BackColor = Color.FromArgb(Row.BackColor);
            if (!Row.IsForeColorNull())
                e.CellStyle.ForeColor = Color.FromArgb(Row.ForeColor);
        }

        private void ShowCurrentDocument()
        {
            if (grdMainNoAutoSize.CurrentRow is null)
                return;
            var Row = DataOf(grdMainNoAutoSize.CurrentRow);
            // Only document items have a document: the sum rows, the days of the brief view and
            // the undelivered orders (ItemID -1) have none.
            if (!Row.IsItemIDNull() && Row.ItemID > 0)
                ShowDocument?.Invoke(this, new ShowDocEvent(Row.ID, Row.Number));
        }

        private void btnShowSellfactor_Click(object sender, EventArgs e)
        {
            // The list opens over the report; closing it reports again with the kinds ticked.
            lvShowSellfactor.Visible = !lvShowSellfactor.Visible;
            if (lvShowSellfactor.Visible)
                lvShowSellfactor.BringToFront();
            else
                LoadReport();
        }

        /// <summary>
        /// Lists the panel account's document items in the range, or one row a day when brief by
        /// date, after a row of the sums before the range when asked; then the undelivered orders,
        /// and shows the figures.
        /// </summary>
        public void LoadReport()
        {
            var Panel = _LedgerForm;
            var Acc = Panel?.acAccount.SelectedAcc;
            if (Acc is null)
                return;
            dsMain.AccDocumentGoods.Clear();
            // Bound only once Ledger_Load has chosen the date column's field: Mono's grid maps its
            // columns when bound and would not follow a later change.
            if (grdMainNoAutoSize.DataSource is null)
            {
                grdMainNoAutoSize.DataSource = dsMain;
                grdMainNoAutoSize.DataMember = "AccDocumentGoods";
            }
            lblCode.Text = Acc.Code;
            lblTitle.Text = Acc.Title;
            lblAccount.Text = LedgerPanel.BookName((AccTypes.BookType)(Common.CountChar(Acc.Code, '-') + 1));
            Text = "دفتر " + lblAccount.Text + " - " + Acc.Title;
            using (var Cmd = new SqlCommand("", SharedData.MainConnection))
            {
                string Where = AccountFilter(Cmd, "i.", "@", Acc) + " AND h.DocType IN (@k1, @k2, @k3, @k4)" +
                    BalanceShow.DetailFilter(Cmd, "CostCenterID", SharedData.AppConfig.DefDocument.ShowCostCenter, Panel.rbCostCenterRange.IsChecked, Panel.rbCostCenterDar.IsChecked, Panel.rbCostCenterNaDar.IsChecked, Panel.acCostCenterFrom, Panel.acCostCenterTo, SharedData.FindCostCenterIDs) +
                    BalanceShow.DetailFilter(Cmd, "ProjectID", SharedData.AppConfig.DefDocument.ShowProject, Panel.rbProjectRange.IsChecked, Panel.rbProjectDar.IsChecked, Panel.rbProjectNaDar.IsChecked, Panel.acProjectFrom, Panel.acProjectTo, SharedData.FindProjectIDs);
                // An unticked kind asks for DocType 0, which no document has.
                Cmd.Parameters.AddWithValue("@k1", Panel.cbInitial.Checked ? 1 : 0);
                Cmd.Parameters.AddWithValue("@k2", Panel.cbPermanent.Checked ? 2 : 0);
                Cmd.Parameters.AddWithValue("@k3", Panel.cbNote.Checked ? 3 : 0);
                Cmd.Parameters.AddWithValue("@k4", Panel.cbTerminator.Checked ? 4 : 0);
                string Range = string.Empty, Before = null;
                lblFromValue.Text = string.Empty;
                lblToValue.Text = string.Empty;
                if (Panel.rbByDate.IsChecked)
                {
                    // The end date counts whole: everything before the next day.
                    Range = " AND h.DocDate >= @From AND h.DocDate < @To";
                    Before = " AND h.DocDate < @From";
                    Cmd.Parameters.AddWithValue("@From", Panel.txtDateFrom.DateValue.Date);
                    Cmd.Parameters.AddWithValue("@To", Panel.txtDateTo.DateValue.Date.AddDays(1));
                    lblFromValue.Text = Panel.txtDateFrom.Text;
                    lblToValue.Text = Panel.txtDateTo.Text;
                }
                else if (Panel.rbByDocNo.IsChecked)
                {
                    Range = " AND h.Number BETWEEN @From AND @To";
                    Before = " AND h.Number < @From";
                    Cmd.Parameters.AddWithValue("@From", (long)Panel.txtDocFrom.Value);
                    Cmd.Parameters.AddWithValue("@To", (long)Panel.txtDocTo.Value);
                    lblFromValue.Text = Panel.txtDocFrom.Value.ToString();
                    lblToValue.Text = Panel.txtDocTo.Value.ToString();
                }
                const string From = " FROM AccDocItem i WITH(NOLOCK) JOIN AccDocHeader h WITH(NOLOCK) ON h.ID = i.DocID WHERE ";
                decimal PrevDebit = 0m, PrevCredit = 0m;
                if (Before != null)
                {
                    Cmd.CommandText = "SELECT COALESCE(SUM(i.Debit), 0), COALESCE(SUM(i.Credit), 0)" + From + Where + Before;
                    using (var Reader = Cmd.ExecuteReader())
                    {
                        Reader.Read();
                        PrevDebit = Convert.ToDecimal(Reader[0]);
                        PrevCredit = Convert.ToDecimal(Reader[1]);
                    }
                }
                lblSumDebitPrev.Text = PrevDebit.ToString(lblDebitSum.Format);
                lblSumCreditPrev.Text = PrevCredit.ToString(lblDebitSum.Format);
                if (Panel.cbSumOfPreviusePage.Checked)
                    AddRow(null, null, null, "جمع از قبل", PrevDebit, PrevCredit);
                Cmd.CommandText = "SELECT h.ID, h.Number, h.DocDate, dbo.FARSI_DATE2(h.DocDate), i.ID, i.Debit, i.Credit, i.Description" + From + Where + Range + " ORDER BY h.DocDate, h.Number, i.ID";
                using (var Reader = Cmd.ExecuteReader())
                {
                    dsReports.AccDocumentGoodsRow Day = null;
                    while (Reader.Read())
                    {
                        var Date = Convert.ToDateTime(Reader[2]);
                        decimal Debit = Convert.ToDecimal(Reader[5]), Credit = Convert.ToDecimal(Reader[6]);
                        if (!Panel.rbBriefByDate.IsChecked)
                        {
                            var Row = AddRow(Date, (string)Reader[3], Convert.ToInt64(Reader[1]), Reader[7] as string ?? string.Empty, Debit, Credit);
                            Row.ID = Convert.ToInt64(Reader[0]);
                            Row.ItemID = Convert.ToInt64(Reader[4]);
                        }
                        else if (Day != null && Day.DocDate == Date)
                        {
                            Day.Debit += Debit;
                            Day.Credit += Credit;
                        }
                        else
                            Day = AddRow(Date, (string)Reader[3], null, "جمع اسناد روز", Debit, Credit);
                    }
                }
            }
            SetCounter();
            AddSellfactorItems();
        }

        /// <summary>
        /// Adds the undelivered order rows (CreateSellfactorItems); the balance sums an account's
        /// order rows through here too.
        /// </summary>
        internal void AddSellfactorItems()
        {
            try
            {
                CreateSellfactorItems();
            }
            finally
            {
                // SellFactorFilter's values leave the shared adapter with its own query.
                var Params = SharedData.daSellFactor.SelectCommand.Parameters;
                for (int i = Params.Count - 1; i >= 0; i--)
                    if (Params[i].ParameterName.StartsWith("@sf"))
                        Params.RemoveAt(i);
            }
        }

        private dsReports.AccDocumentGoodsRow AddRow(DateTime? Date, string DatePer, long? Number, string Description, decimal Debit, decimal Credit)
        {
            var Row = dsMain.AccDocumentGoods.NewAccDocumentGoodsRow();
            if (Date.HasValue)
                Row.DocDate = Date.Value;
            if (DatePer != null)
                Row.DocDatePer = DatePer;
            if (Number.HasValue)
                Row.Number = Number.Value;
            Row.Description = Description;
            Row.Debit = Debit;
            Row.Credit = Credit;
            dsMain.AccDocumentGoods.AddAccDocumentGoodsRow(Row);
            return Row;
        }

        /// <summary>The conditions on an account's four level columns; a zero level takes in every account under the levels above it.</summary>
        internal static string AccountFilter(SqlCommand Cmd, string Column, string Param, dsAccounts.AccListRow Acc)
        {
            string[] Levels = { "TotalID", "ControlID", "DetailID1", "DetailID2" };
            long[] IDs = { Acc.TotalID, Acc.ControlID, Acc.DetailID1, Acc.DetailID2 };
            string Res = "1=1";
            for (int i = 0; i < 4; i++)
            {
                if (IDs[i] != 0)
                {
                    Res += " AND " + Column + Levels[i] + " = " + Param + Levels[i];
                    // The sell and the buy filters share these parameters on one command.
                    if (Cmd.Parameters.Contains(Param + Levels[i]))
                        Cmd.Parameters[Param + Levels[i]].Value = IDs[i];
                    else
                        Cmd.Parameters.AddWithValue(Param + Levels[i], IDs[i]);
                }
            }
            return Res;
        }

        /// <summary>
        /// The WHERE part that picks the orders of the panel's account, as their buyer (Sell) or
        /// their seller, of the payment kinds ticked in lvShowSellfactor (item i is kind i - 1;
        /// "all", none ticked or AllKinds: every kind). Empty when no account is chosen or the
        /// undelivered orders (item 18) are not ticked. Its values go onto daSellFactor's select
        /// command, which CreateSellfactorItems runs with this text; LoadReport takes them off.
        /// </summary>
        public string SellFactorFilter(bool Sell, bool AllKinds)
        {
            var Acc = _LedgerForm.acAccount.SelectedAcc;
            if (Acc is null || !lvShowSellfactor.Items[18].Checked)
                return string.Empty;
            var Cmd = SharedData.daSellFactor.SelectCommand;
            string Res = AccountFilter(Cmd, Sell ? "Buyer" : "Seller", "@sf", Acc), Kinds = string.Empty;
            if (!AllKinds && !lvShowSellfactor.Items[0].Checked)
            {
                for (int i = 1; i <= 17; i++)
                {
                    if (lvShowSellfactor.Items[i].Checked)
                    {
                        Kinds += (Kinds.Length > 0 ? ", " : string.Empty) + "@sfKind" + i;
                        if (!Cmd.Parameters.Contains("@sfKind" + i))
                            Cmd.Parameters.AddWithValue("@sfKind" + i, i - 1);
                    }
                }
            }
            if (Kinds.Length > 0)
                Res += " AND " + (Sell ? "SellType" : "BuyType") + " IN (" + Kinds + ")";
            return Res;
        }

        /// <summary>
        /// Works out each row's sums before it (shown beside the days of the brief view) and its
        /// running remainder, and shows the totals, the remainder and the counters.
        /// </summary>
        public void SetCounter()
        {
            decimal Debit = 0m, Credit = 0m;
            int DebitItems = 0, CreditItems = 0;
            foreach (var Row in dsMain.AccDocumentGoods)
            {
                Row.DebitPrev = Debit;
                Row.CreditPrev = Credit;
                decimal D = Row.IsDebitNull() ? 0m : Row.Debit, C = Row.IsCreditNull() ? 0m : Row.Credit;
                Debit += D;
                Credit += C;
                Row.Remain = Debit - Credit;
                DebitItems += D != 0m ? 1 : 0;
                CreditItems += C != 0m ? 1 : 0;
            }
            ShowSums(Debit, Credit, DebitItems, CreditItems, dsMain.AccDocumentGoods.Count, lblDebitSum, lblCreditSum, lblDebitRem, lblCreditRem, lblDebitItem, lblCreditItem, lblTotalItem);
            SelectionSum();
        }

        /// <summary>The totals of the rows marked with Insert.</summary>
        private void SelectionSum()
        {
            decimal Debit = 0m, Credit = 0m;
            int DebitItems = 0, CreditItems = 0, Items = 0;
            foreach (DataGridViewRow GridRow in grdMainNoAutoSize.Rows)
            {
                if (grdMainNoAutoSize.IsMarked(GridRow))
                {
                    var Row = DataOf(GridRow);
                    decimal D = Row.IsDebitNull() ? 0m : Row.Debit, C = Row.IsCreditNull() ? 0m : Row.Credit;
                    Debit += D;
                    Credit += C;
                    DebitItems += D != 0m ? 1 : 0;
                    CreditItems += C != 0m ? 1 : 0;
                    Items++;
                }
            }
            ShowSums(Debit, Credit, DebitItems, CreditItems, Items, lblSelDebitSum, lblSelCreditSum, lblSelDebitRem, lblSelCreditRem, lblSelDebitItem, lblSelCreditItem, lblSelTotalItem);
        }

        private static void ShowSums(decimal Debit, decimal Credit, int DebitItems, int CreditItems, int Items, NumberLabel DebitSum, NumberLabel CreditSum, NumberLabel DebitRem, NumberLabel CreditRem, Label DebitItem, Label CreditItem, Label TotalItem)
        {
            DebitSum.Value = Debit;
            CreditSum.Value = Credit;
            // The remainder stands on the side that is larger.
            DebitRem.Value = Math.Max(Debit - Credit, 0m);
            CreditRem.Value = Math.Max(Credit - Debit, 0m);
            DebitItem.Text = DebitItems.ToString();
            CreditItem.Text = CreditItems.ToString();
            TotalItem.Text = Items.ToString();
        }
    }

    /// <summary>
    /// A grid column that takes a width under its minimum as the minimum, as the framework's grid
    /// does; Ledger_Load narrows the hidden end-date column to 0 and Mono's grid would refuse it.
    /// </summary>
    public class NarrowColumn : DataGridViewTextBoxColumn
    {
        public new int Width
        {
            get => base.Width;
            set => base.Width = Math.Max(value, MinimumWidth);
        }
    }
}

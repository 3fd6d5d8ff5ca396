using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AccWin.AccReports;
using AccWin.AccTools;
using Xunit;

namespace AccWin.Tests
{
    public class BalanceTests
    {
        // The chart: 1 (1-01 cash, 1-02 bank with 1-02-001), 2 (2-01), and the cost centers 10 and
        // 20 kept in the chart under 9-01. Documents 1-4 of kinds 1, 2, 3, 2 on 1403/01/01,
        // 1403/01/22, 1403/02/12 and 1403/03/12.
        static void Setup()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            var cash = SharedData.FindAccListRow("1", "01", "", "", "دارایی", "صندوق", "", "");
            var bank = SharedData.FindAccListRow("1", "02", "001", "", "دارایی", "بانک", "ملی", "");
            var pay = SharedData.FindAccListRow("2", "01", "", "", "بدهی", "پرداختنی", "", "");
            var cc = new long[2];
            for (int i = 0; i < 2; i++)
            {
                cc[i] = SharedData.FindCostCenter((i + 1) + "0", "مرکز " + i);
                SharedData.FindAccListRow("9", "01", (i + 1) + "0", "", "مراکز", "هزینه", "مرکز " + i, "");
            }
            Doc(1, new DateTime(2024, 3, 20), 1, cash, 1000, 0, 0L, pay, 0, 1000, 0L);
            Doc(2, new DateTime(2024, 4, 10), 2, bank, 500, 0, cc[0], cash, 0, 500, 0L);
            Doc(3, new DateTime(2024, 5, 1), 3, cash, 200, 0, cc[1], pay, 0, 200, 0L);
            Doc(4, new DateTime(2024, 6, 1), 2, bank, 300, 0, 0L, pay, 0, 300, 0L);
        }

        // Items: account, debit, credit, cost center.
        static void Doc(long number, DateTime date, int kind, params object[] items)
        {
            var id = Db.DocHeader(number, date, kind);
            for (int i = 0; i < items.Length; i += 4)
            {
                var a = (AccWinData.dsAccounts.AccListRow)items[i];
                Db.Exec("INSERT INTO AccDocItem(DocID, TotalID, ControlID, DetailID1, DetailID2, Debit, Credit, CostCenterID, ProjectID) VALUES(@p0, @p1, @p2, @p3, 0, @p4, @p5, @p6, 0)", id, a.TotalID, a.ControlID, a.DetailID1, items[i + 1], items[i + 2], items[i + 3]);
            }
        }

        static BalancePanel Panel(string account, bool byDate)
        {
            var p = new BalancePanel();
            p.Show();
            if (account != null)
                p.acAccount.SetSelected(account);
            p.rbByDate.IsChecked = byDate;
            p.txtDateFrom.DateValue = new DateTime(2024, 4, 1);
            p.txtDateTo.DateValue = new DateTime(2024, 5, 15);
            return p;
        }

        static BalanceShow Open(BalancePanel p)
        {
            p.btnShow.PerformClick();
            return Last<BalanceShow>();
        }

        static T Last<T>() => Application.OpenForms.OfType<T>().Last();

        // Code, opening, turnover and remaining debit and credit of each row, as the grid lists them.
        static string Rows(AccWinData.dsReports ds) => string.Join("; ", ds.AccBalanceReport.DefaultView.Cast<DataRowView>().Select(v => (AccWinData.dsReports.AccBalanceReportRow)v.Row)
            .Select(r => r.AccCode.Replace("\u202A", "").Replace("\u202B", "") + " " + string.Join(" ", new[] { r.FirstDebit, r.FirstCredit, r.Debit, r.Credit, r.RemDebit, r.RemCredit }.Select(d => d.ToString("G29")))));

        static string[] Texts(params Label[] labels) => labels.Select(l => l.Text).ToArray();

        static void Enter(BalanceShow f, int row)
        {
            f.grdMainNoAutoSize.CurrentCell = f.grdMainNoAutoSize.Rows[row].Cells[f.dgcCode.Index];
            f.grdMainNoAutoSize.ProcessKeyDown(f.grdMainNoAutoSize, new KeyEventArgs(Keys.Enter), false);
        }

        static void CloseAll()
        {
            foreach (var f in Application.OpenForms.Cast<Form>().ToArray())
                f.Close();
        }

        // The panel opens the totals' balance; the range splits opening from turnover,
        // document 4 (after it) is left out.
        [Fact]
        public void BalanceOfTotalsByDate()
        {
            Setup();
            var f = Open(Panel(null, true));
            Assert.Equal("1 1000 0 700 500 1200 0; 2 0 1000 0 200 0 1200", Rows(f.dsMain));
            Assert.Equal(new[] { "700", "700", "1,200", "1,200", "0", "0" }, Texts(f.lblDebitSum, f.lblCreditSum, f.lblDebitRem, f.lblCreditRem, f.lblDebitRemSum, f.lblCreditRemSum));
            Assert.Equal(new[] { "همه حساب‌ها", "تراز کل", "1403/01/13", "1403/02/26" }, Texts(f.lblAccTitle, f.lblAccType, f.lblFromValue, f.lblToValue));
            Assert.True(f.dgcFirstDebit.Visible);
            CloseAll();
        }

        // An account's children by document number (2 to 3) with notes left out, in four
        // columns; no kind ticked lists nothing.
        [Fact]
        public void DocumentNumbersAndKinds()
        {
            Setup();
            var p = Panel("1", false);
            p.rbByDocNo.IsChecked = true;
            p.txtDocFrom.Value = 2;
            p.txtDocTo.Value = 3;
            p.cbNote.Checked = false;
            p.cb6Col.Checked = false;
            var f = Open(p);
            Assert.Equal("1-01 1000 0 0 500 500 0; 1-02 0 0 500 0 500 0", Rows(f.dsMain));
            Assert.Equal(new[] { "500", "500", "1,000", "0", "1,000", "0" }, Texts(f.lblDebitSum, f.lblCreditSum, f.lblDebitRem, f.lblCreditRem, f.lblDebitRemSum, f.lblCreditRemSum));
            Assert.Equal(new[] { "دارایی", "تراز معین", "2", "3" }, Texts(f.lblAccTitle, f.lblAccType, f.lblFromValue, f.lblToValue));
            Assert.False(f.dgcFirstDebit.Visible);
            p.cbInitial.Checked = p.cbPermanent.Checked = p.cbTerminator.Checked = false;
            Assert.Equal("", Rows(Open(p).dsMain));
            CloseAll();
        }

        // The cost center filters: a range of one (one selector), kept by the sub-balance; all
        // accounts shown; with one; without; and none when the settings hide cost centers.
        [Fact]
        public void CostCenterFilters()
        {
            Setup();
            var p = Panel(null, false);
            p.acCostCenterTo.SetSelected("9-01-20");
            var f = Open(p);
            Assert.Equal("1 0 0 200 0 200 0", Rows(f.dsMain));
            Enter(f, 0);
            Assert.Equal("1-01 0 0 200 0 200 0", Rows(Last<BalanceShow>().dsMain));
            p.cbShowAll.Checked = true;
            Assert.Equal("1 0 0 200 0 200 0; 2 0 0 0 0 0 0; 9 0 0 0 0 0 0", Rows(Open(p).dsMain));
            p.cbShowAll.Checked = false;
            p.rbCostCenterDar.IsChecked = true;
            Assert.Equal("1 0 0 700 0 700 0", Rows(Open(p).dsMain));
            p.rbCostCenterNaDar.IsChecked = true;
            Assert.Equal("1 0 0 1300 500 800 0; 2 0 0 0 1500 0 1500", Rows(Open(p).dsMain));
            SharedData.AppConfig.DefDocument.ShowCostCenter = false;
            Assert.Equal("1 0 0 2000 500 1500 0; 2 0 0 0 1500 0 1500", Rows(Open(p).dsMain));
            CloseAll();
        }

        // The undelivered orders: ticked, the buyer's total takes in the order's credit
        // (6 x 1000 left) as its ledger does, and a seller with orders alone gets its row (5 x
        // 700); unticked, or with the orders unticked in the list of kinds, they go.
        [Fact]
        public void UndeliveredOrders()
        {
            Setup();
            Db.User(true, true, true);
            var bank = SharedData.FindAccListRow("1", "02", "001", "", "دارایی", "بانک", "ملی", "");
            var seller = SharedData.FindAccListRow("3", "01", "", "", "درآمد", "فروش", "", "");
            var sold = Db.Exec(LedgerTests.Order, 11, new DateTime(2024, 4, 5), bank.TotalID, bank.ControlID, bank.DetailID1, 0, 0, 0, 10, 1000, 900, 0, 0, true, false);
            Db.Exec("INSERT INTO AccSellFactorTrucks(FactorID, [Date], Weigh) VALUES(@p0, @p1, 4)", sold, new DateTime(2024, 4, 6));
            Db.Exec(LedgerTests.Order, 12, new DateTime(2024, 4, 7), 0, 0, 0, seller.TotalID, seller.ControlID, 0, 5, 800, 700, 0, 0, true, false);
            const string Without = "1 0 0 2000 500 1500 0; 2 0 0 0 1500 0 1500";
            var f = Open(Panel(null, false));
            Assert.Equal(Without, Rows(f.dsMain));
            f.cbShowSellfactor.Checked = true;
            Assert.Equal("1 0 0 2000 6500 0 4500; 2 0 0 0 1500 0 1500; 3 0 0 3500 0 3500 0", Rows(f.dsMain));
            var lp = new LedgerPanel();
            lp.Show(AccTypes.BookType.Total, null);
            lp.acAccount.SetSelected("1");
            lp.btnShow.PerformClick();
            var ledger = Last<LedgerShow>();
            ledger.cbShowSellfactor.IsChecked = true;
            var row = f.dsMain.AccBalanceReport.First(r => r.AccCode == "1");
            Assert.Equal(new[] { ledger.lblDebitSum.Value, ledger.lblCreditSum.Value }, new[] { row.Debit, row.Credit });
            f.cbShowSellfactor.Checked = false;
            Assert.Equal(Without, Rows(f.dsMain));
            f.cbShowSellfactor.Checked = true;
            f.btnShowSellfactor.PerformClick();
            f.lvShowSellfactor.Items[18].Checked = false;
            f.btnShowSellfactor.PerformClick();
            Assert.Equal(Without, Rows(f.dsMain));
            CloseAll();
            lp.Dispose();
        }

        // Enter on a row with children opens its sub-balance (the panel's type is the
        // code's level) with the settings copied, and the select button sums the marked rows; the
        // cost-center button opens the balance by cost center; Enter on a leaf opens the ledger
        // with the settings copied; a document request from a sub-balance reaches the panel's
        // subscriber.
        [Fact]
        public void DrillDown()
        {
            Setup();
            var p = Panel(null, true);
            p.cbShowSum.Checked = true;
            var asked = new List<long>();
            p.ShowDocument += (s, e) => asked.Add(e.Number);
            Enter(Open(p), 0);
            var sub = Last<BalanceShow>();
            Assert.Equal(AccTypes.BookType.Total, sub._BalanceForm.type);
            Assert.Equal("1-01 1000 0 200 500 700 0; 1-02 0 0 500 0 500 0", Rows(sub.dsMain));
            // Load ends on the last row; the select button marks the current row.
            Assert.Equal(1, sub.grdMainNoAutoSize.CurrentRowIndex);
            sub.btnSelect.PerformClick();
            Assert.Equal(new[] { "500", "0", "500", "0" }, Texts(sub.lblSelDebitSum, sub.lblSelCreditSum, sub.lblSelDebitRem, sub.lblSelCreditRem));
            sub.grdMainNoAutoSize.CurrentCell = sub.grdMainNoAutoSize.Rows[0].Cells[sub.dgcCode.Index];
            sub.btnSelect.PerformClick();
            Assert.Equal(new[] { "700", "500", "1,200" }, Texts(sub.lblSelDebitSum, sub.lblSelCreditSum, sub.lblSelDebitRem));
            sub.btnCostCenter.PerformClick();
            var byCenter = Last<BalanceCostCenterShow>();
            Assert.Equal("10 0 0 500 0 500 0", Rows(byCenter.dsMain));
            Assert.Equal("تراز مرکز هزینه - بانک", byCenter.Text);
            Enter(sub, 1);
            var sub2 = Last<BalanceShow>();
            Assert.Equal(AccTypes.BookType.Control, sub2._BalanceForm.type);
            Assert.Equal("1-02-001 0 0 500 0 500 0", Rows(sub2.dsMain));
            Enter(sub2, 0);
            var ledger = sub2.frmLedgerPanel;
            Assert.Equal(AccTypes.BookType.Control, ledger.Type);
            Assert.Equal("ملی", ledger.acAccount.SelectedAcc.Title);
            Assert.True(ledger.rbByDate.IsChecked && ledger.cbSumOfPreviusePage.Checked && !ledger.rbByAll.IsChecked);
            Assert.Equal(new DateTime(2024, 4, 1), ledger.txtDateFrom.DateValue);
            Assert.Same(ledger, Last<LedgerShow>()._LedgerForm);
            var raise = (LedgerShow.ShowDocHandler)typeof(BalanceShow).GetField("ShowDocument", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sub2);
            raise(sub2, new LedgerShow.ShowDocEvent(5, 2));
            Assert.Equal(new[] { 2L }, asked);
            CloseAll();
            ledger.Dispose();
        }
    }
}

/*
 * Drives the ledger report through its own forms, from a chosen account and range to the rows,
 * running remains and sum labels it shows. Setup writes four documents on one account, each
 * balanced by an opposite item on a second account. Panel fills a LedgerPanel with that account
 * and a date range, Open clicks its show button and takes the LedgerShow it opened, and Row reads
 * grid cells as displayed. Each test calls Setup first, so its expectations rest on those four
 * documents alone. Close closes the form before it disposes the panel that opened it.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AccWin.AccReports;
using AccWin.AccTools;
using Xunit;

namespace AccWin.Tests
{
    public class LedgerTests
    {
        // The ledger account 1-01-001 and another one, 1-02-001; documents 1-4 (kinds 2, 2, 3, 2)
        // from 1403/01/06 to 1403/02/21, each also touching the other account.
        static AccWinData.dsAccounts.AccListRow Setup()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            var acc = SharedData.FindAccListRow("1", "01", "001", "", "دارایی", "بانک", "ملت", "");
            var other = SharedData.FindAccListRow("1", "02", "001", "", "دارایی", "صندوق", "اصلی", "");
            Doc(1, new DateTime(2024, 3, 25), 2, acc, 1000, 0, other);
            Doc(2, new DateTime(2024, 4, 1), 2, acc, 0, 300, other);
            Doc(3, new DateTime(2024, 4, 1), 3, acc, 200, 0, other);
            Doc(4, new DateTime(2024, 5, 10), 2, acc, 0, 50, other);
            return acc;
        }

        /// <summary>
        /// Each document gets two items, with debit and credit swapped on the second account, so
        /// every document nets to zero. DocumentNumbersAndKinds relies on this when it selects
        /// total 1, which covers both accounts, and expects both remains to end at 0.
        /// </summary>
        static void Doc(long number, DateTime date, int type, AccWinData.dsAccounts.AccListRow acc, decimal debit, decimal credit, AccWinData.dsAccounts.AccListRow other)
        {
            var id = Db.DocHeader(number, date, type);
            // The parameters bind by position to the values passed to Exec, @p0 to the header ID
            // through @p6 to the description. DetailID2 is always written as 0.
            const string item = "INSERT INTO AccDocItem(DocID, TotalID, ControlID, DetailID1, DetailID2, Debit, Credit, Description) VALUES(@p0, @p1, @p2, @p3, 0, @p4, @p5, @p6)";
            Db.Exec(item, id, acc.TotalID, acc.ControlID, acc.DetailID1, debit, credit, "سند " + number);
            Db.Exec(item, id, other.TotalID, other.ControlID, other.DetailID1, credit, debit, "مقابل");
        }

        /// <summary>
        /// The range takes in documents 2 and 3 and leaves out documents 1 and 4. When byDate is
        /// false, the caller picks another mode before opening the report.
        /// </summary>
        static LedgerPanel Panel(bool byDate)
        {
            var p = new LedgerPanel();
            p.Show(AccTypes.BookType.Detail, null);
            p.acAccount.SetSelected("1-01-001");
            p.rbByDate.IsChecked = byDate;
            p.txtDateFrom.DateValue = new DateTime(2024, 3, 30);
            p.txtDateTo.DateValue = new DateTime(2024, 4, 30);
            return p;
        }

        /// <summary>
        /// Last takes the most recently opened LedgerShow, so a form still open from an earlier
        /// step is not picked by mistake.
        /// </summary>
        static LedgerShow Open(LedgerPanel p)
        {
            p.btnShow.PerformClick();
            return Application.OpenForms.OfType<LedgerShow>().Last();
        }

        /// <summary>
        /// FormattedValue gives the cell text as displayed, with group separators such as "1,000",
        /// which is why the expected values are strings.
        /// </summary>
        static object[] Row(LedgerShow f, int i, params DataGridViewColumn[] cols)
        {
            return cols.Select(c => f.grdMainNoAutoSize.Rows[i].Cells[c.Index].FormattedValue).ToArray();
        }

        static void Close(LedgerShow f, LedgerPanel p)
        {
            f.Close();
            p.Dispose();
        }

        // The panel's button opens the ledger of its account for the dates chosen.
        [Fact]
        public void LedgerListsTheAccountsItemsInTheRange()
        {
            // Without the previous-page option, the remain starts from zero: document 2's credit
            // of 300 gives -300, and document 3's debit of 200 brings it to -100.
            Setup();
            var p = Panel(true);
            var f = Open(p);
            Assert.Equal(2, f.grdMainNoAutoSize.Rows.Count);
            Assert.Equal(new object[] { "1403/01/13", "2", "سند 2", "0", "300" }, Row(f, 0, f.dgcDate, f.dgcNumber, f.dgcDescription, f.dgcDebit, f.dgcCredit));
            Assert.Equal(new object[] { "1403/01/13", "3", "200", "0" }, Row(f, 1, f.dgcDate, f.dgcNumber, f.dgcDebit, f.dgcCredit));
            Assert.Equal(new[] { -300m, -100m }, f.dsMain.AccDocumentGoods.Select(r => r.Remain));
            // Both sums cover only the range: 200 debit against 300 credit leaves a 100 credit
            // remain, from one debit item and one credit item. The earlier document's 1,000 still
            // shows in the previous-debit label, although its grid column stays hidden.
            Assert.Equal(new[] { "200", "300", "0", "100", "1", "1", "2", "1,000" }, new Label[] { f.lblDebitSum, f.lblCreditSum, f.lblDebitRem, f.lblCreditRem, f.lblDebitItem, f.lblCreditItem, f.lblTotalItem, f.lblSumDebitPrev }.Select(l => l.Text));
            Assert.False(f.dgcDebitPrev.Visible);
            Close(f, p);
        }

        // Brief by date: one row a day after the sums before the range, each with the sums before it.
        [Fact]
        public void BriefByDateSumsEachDay()
        {
            Setup();
            var p = Panel(true);
            // Widening the end of the range takes in document 4. The brief mode then gives an
            // opening row and one row for each day with items.
            p.txtDateTo.DateValue = new DateTime(2024, 5, 31);
            p.rbBriefByDate.IsChecked = true;
            p.cbSumOfPreviusePage.Checked = true;
            var f = Open(p);
            Assert.True(f.dgcDebitPrev.Visible);
            Assert.Equal(3, f.grdMainNoAutoSize.Rows.Count);
            // The opening row has no date and carries document 1's 1,000 as its debit. Documents 2
            // and 3 share a day, so their 200 and 300 merge into one row, with the 1,000 before it
            // as previous sums.
            Assert.Equal(new object[] { "", "1,000", "0", "0", "0" }, Row(f, 0, f.dgcDate, f.dgcDebit, f.dgcCredit, f.dgcDebitPrev, f.dgcCreditPrev));
            Assert.Equal(new object[] { "1403/01/13", "200", "300", "1,000", "0" }, Row(f, 1, f.dgcDate, f.dgcDebit, f.dgcCredit, f.dgcDebitPrev, f.dgcCreditPrev));
            // Document 4's day has 1,200 debit and 300 credit before it, and its 50 credit takes
            // the remain from 1000 to 900 and then to 850.
            Assert.Equal(new object[] { "1403/02/21", "0", "50", "1,200", "300" }, Row(f, 2, f.dgcDate, f.dgcDebit, f.dgcCredit, f.dgcDebitPrev, f.dgcCreditPrev));
            Assert.Equal(new[] { 1000m, 900m, 850m }, f.dsMain.AccDocumentGoods.Select(r => r.Remain));
            Assert.Equal("850", f.lblDebitRem.Text);
            Close(f, p);
        }

        // By document number, notes left out: the sums before count only the kinds ticked too.
        [Fact]
        public void DocumentNumbersAndKinds()
        {
            Setup();
            var p = Panel(false);
            p.rbByDocNo.IsChecked = true;
            p.txtDocFrom.Value = 2;
            p.txtDocTo.Value = 4;
            // Document 3 is the only kind-3 document. With notes unticked it drops out, leaving
            // the opening sum of 1000 and then 700 and 650 after documents 2 and 4.
            p.cbNote.Checked = false;
            p.cbSumOfPreviusePage.Checked = true;
            var f = Open(p);
            Assert.Equal(new[] { "جمع از قبل", "سند 2", "سند 4" }, f.dsMain.AccDocumentGoods.Select(r => r.Description));
            Assert.Equal(new[] { 1000m, 700m, 650m }, f.dsMain.AccDocumentGoods.Select(r => r.Remain));
            Assert.Equal(new[] { "2", "4" }, new[] { f.lblFromValue.Text, f.lblToValue.Text });
            f.Close();
            // The whole of total 1 (both controls) nets to nothing; Gregorian dates.
            p.acAccount.SetSelected("1");
            p.rbByAll.IsChecked = true;
            SharedData.AppConfig.Company.TarikhShamsi = false;
            f = Open(p);
            Assert.Equal(7, f.dsMain.AccDocumentGoods.Count);
            Assert.Equal("2024/03/25", Row(f, 1, f.dgcDate)[0]);
            Assert.Equal(new[] { "0", "0" }, new[] { f.lblDebitRem.Text, f.lblCreditRem.Text });
            Close(f, p);
        }

        /// <summary>An order: number, date, buyer's and seller's level IDs, request, sell and buy price and kind, ControlA, ControlB; its ID.</summary>
        internal const string Order = "INSERT INTO AccSellFactor(Number, OrderDate, OrderTotalID, OrderControlID, OrderDetailID1, OrderDetailID2, BuyerTotalID, BuyerControlID, BuyerDetailID1, BuyerDetailID2, SellerTotalID, SellerControlID, SellerDetailID1, SellerDetailID2, Type, Request, RequestUnit, SellPrice, BuyPrice, SellType, SellTime, BuyType, BuyTime, ControlA, ControlB, BuyerRef, Destination, City, Address, MelliCode, Source) VALUES(@p0, @p1, 0, 0, 0, 0, @p2, @p3, @p4, 0, @p5, @p6, @p7, 0, 1, @p8, 1, @p9, @p10, @p11, 0, @p12, 0, @p13, @p14, 0, '', '', '', '', ''); SELECT ID FROM AccSellFactor WHERE ID = SCOPE_IDENTITY()";

        // The undelivered orders: the account as buyer (sell rows) or seller (buy rows), by the
        // kinds ticked, only for a user with POS access.
        [Fact]
        public void UndeliveredOrders()
        {
            var acc = Setup();
            // Sold to the account, 10 asked, 4 loaded: 6 x 1000 left; bought from it, 5 x 700; sold to someone else.
            var sold = Db.Exec(Order, 11, new DateTime(2024, 4, 5), acc.TotalID, acc.ControlID, acc.DetailID1, 0, 0, 0, 10, 1000, 900, 3, 0, true, false);
            Db.Exec("INSERT INTO AccSellFactorTrucks(FactorID, [Date], Weigh) VALUES(@p0, @p1, 4)", sold, new DateTime(2024, 4, 6));
            // Order 12 names the account as seller, with buy price 700 and buy kind 0, so 5 x 700
            // = 3500 shows as debit. Order 13's buyer IDs 9, 9, 9 match no shown account, so it
            // never appears.
            Db.Exec(Order, 12, new DateTime(2024, 4, 7), 0, 0, 0, acc.TotalID, acc.ControlID, acc.DetailID1, 5, 800, 700, 0, 0, false, true);
            Db.Exec(Order, 13, new DateTime(2024, 4, 8), 9, 9, 9, 0, 0, 0, 1, 1, 1, 0, 0, true, false);
            Db.User(false, false, true);
            var p = Panel(true);
            var f = Open(p);
            f.cbShowSellfactor.IsChecked = true;
            // While the current user's POS flag is off, ticking the box adds nothing and only the
            // two ledger rows remain. After the flag is set, the box is unticked and ticked again
            // so the orders are loaded afresh.
            Assert.Equal(2, f.dsMain.AccDocumentGoods.Count);
            PublicValues.CurUser.POS = true;
            f.cbShowSellfactor.IsChecked = false;
            f.cbShowSellfactor.IsChecked = true;
            // The first two rows are the items of documents 2 and 3, so the order rows follow
            // them.
            var rows = f.dsMain.AccDocumentGoods.Skip(2).ToArray();
            Assert.Equal(new[] { 11L, 12L }, rows.Select(r => r.Number));
            Assert.Equal(new[] { "11 0", "12 0" }, rows.Select(r => r.RefNumber + " " + r.DocType));
            Assert.Equal(new[] { 0m, 3500m }, rows.Select(r => r.Debit));
            Assert.Equal(new[] { 6000m, 0m }, rows.Select(r => r.Credit));
            Assert.Equal(new[] { Color.FromArgb(166, 215, 233).ToArgb(), Color.BurlyWood.ToArgb() }, rows.Select(r => r.BackColor));
            Assert.StartsWith("بار نرفته - ", rows[0].Description);
            // The orders add one debit item and one credit item to the ledger's one of each, for 4
            // items in all. The credit sum becomes 300 + 6000 = 6,300.
            Assert.Equal(new[] { "4", "2", "2", "6,300" }, new Label[] { f.lblTotalItem, f.lblDebitItem, f.lblCreditItem, f.lblCreditSum }.Select(l => l.Text));
            // Only "cash" (kind 0) ticked: the sale paid by deposit (kind 3) goes.
            f.btnShowSellfactor.PerformClick();
            f.lvShowSellfactor.Items[1].Checked = true;
            f.btnShowSellfactor.PerformClick();
            Assert.Equal(new[] { 12L }, f.dsMain.AccDocumentGoods.Skip(2).Select(r => r.Number));
            // Undelivered orders unticked: none.
            f.lvShowSellfactor.Items[18].Checked = false;
            f.LoadReport();
            Assert.Equal(2, f.dsMain.AccDocumentGoods.Count);
            Assert.Empty(SharedData.daSellFactor.SelectCommand.Parameters);
            Close(f, p);
        }

        // Enter asks for the current item's document, not for a sum row's; a key set to be
        // swallowed is swallowed once.
        [Fact]
        public void DocumentRequestsAndSwallowedKey()
        {
            Setup();
            var p = Panel(true);
            p.cbSumOfPreviusePage.Checked = true;
            var f = Open(p);
            var asked = new System.Collections.Generic.List<long>();
            f.ShowDocument += (s, e) => asked.Add(e.Number);
            // With previous sums on, row 0 is the opening sums row and row 2 is document 3's item.
            // Enter on row 0 raises no ShowDocument, and Enter on row 2 raises it with 3.
            f.grdMainNoAutoSize.CurrentCell = f.grdMainNoAutoSize.Rows[0].Cells[f.dgcNumber.Index];
            f.grdMainNoAutoSize.ProcessKeyDown(f.grdMainNoAutoSize, new KeyEventArgs(Keys.Enter), false);
            f.grdMainNoAutoSize.CurrentCell = f.grdMainNoAutoSize.Rows[2].Cells[f.dgcNumber.Index];
            f.grdMainNoAutoSize.ProcessKeyDown(f.grdMainNoAutoSize, new KeyEventArgs(Keys.Enter), false);
            Assert.Equal(new[] { 3L }, asked);
            // OnKeyPress is protected, so reflection reaches it on the form itself. With BypassKey
            // set, the first press is marked handled and the second is not, which shows the flag
            // acts on one key only.
            var press = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
            f.BypassKey = true;
            var first = new KeyPressEventArgs('a');
            var second = new KeyPressEventArgs('a');
            press.Invoke(f, new object[] { first });
            press.Invoke(f, new object[] { second });
            Assert.True(first.Handled);
            Assert.False(second.Handled);
            Close(f, p);
        }

        // No account chosen: a message, and no ledger.
        [Fact]
        public void NoAccountNoLedger()
        {
            Setup();
            var p = new LedgerPanel();
            // The Total book is shown without any account being selected, so pressing the button
            // must only produce the message.
            p.Show(AccTypes.BookType.Total, null);
            using (var d = new Dialogs())
            {
                p.btnShow.PerformClick();
                // The texts gathered after pumping must be exactly the one message, and no
                // LedgerShow may be open afterwards.
                d.Pump();
                Assert.Equal(new[] { "حساب را انتخاب کنید" }, d.Texts);
            }
            Assert.Empty(Application.OpenForms.OfType<LedgerShow>());
            p.Dispose();
        }
    }
}

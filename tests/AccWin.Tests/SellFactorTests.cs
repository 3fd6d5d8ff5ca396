/*
 * Checks how order and truck texts are built from the company's description templates, and how an
 * order is saved together with its voucher, trucks and address. Order creates a database with one
 * total, one control, two details and two list entries, then an in-memory dsDoc holding order 120
 * and one truck. One sends that data through one of three GenerateDocDescription paths (the values
 * overload, the order row or the truck row), and All collects all three so a test can compare
 * them. Voucher adds a voucher, an address and any taken numbers, Save runs SellFactor.Save while
 * collecting dialog texts, and Q and N read the results back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using AccWin.AccReports;
using AccWin.AccTools;
using AccWinData;
using DorraTia;
using Xunit;

namespace AccWin.Tests
{
    // 2024-09-21 is 1403/06/31, 2024-09-26 is 1403/07/05; 1403 is a leap year, so it ends on 1403/12/30 (2025-03-20).
    public class SellFactorTests : IDisposable
    {
        /// <summary>
        /// Static fields filled by every call to Order. T, C, D and S receive the IDs returned for
        /// the levels, and Type and Unit the IDs of the two list rows. Tests format them into
        /// account paths, as AccountDestinations does.
        /// </summary>
        static long T, C, D, S, Type, Unit;

        /// <summary>
        /// xUnit disposes the test class instance after each test, so the type-visibility setting
        /// that TypeAndUnitTitles changes is restored before the next test.
        /// </summary>
        public void Dispose() => AccToolsSettings.AccSellFactorTypeVisable = true;

        /// <summary>A new database with the chart 1-01-001 "پخش-نوین", 1-01-002 "فولاد", the lists "سیمان", "تن", and order 120 with a truck.</summary>
        static dsDoc Order(string Template)
        {
            Db.NewDatabase();
            var f = SharedData.AppConfig.Company.SellFactor;
            f.OrderDecimals = 2;
            // One template is written to all twelve description fields, so every DescType prints
            // the same placeholders. A null template keeps the defaults, which
            // TruckLineFromDefaultTemplate relies on.
            if (Template != null)
                f.DescBuy = f.DescSell = f.DescSood = f.DescZian = f.DescHaml = f.DescChapper = f.DescBuyMain = f.DescSellMain
                    = f.DescSoodMain = f.DescZianMain = f.DescAvarezBuyer = f.DescAvarezSeller = Template;
            T = Db.Level("AccTotal", "1", "مشتریان");
            C = Db.Level("AccControl", "01", "تهران");
            D = Db.Level("AccDetail", "001", "پخش-نوین");
            S = Db.Level("AccDetail", "002", "فولاد");
            Db.Exec("INSERT INTO AccTotalControl VALUES(@p0, @p1); INSERT INTO AccControlDetail VALUES(@p1, @p2); INSERT INTO AccControlDetail VALUES(@p1, @p3)", T, C, D, S);
            // Inserts a title and returns the ID of the new row.
            Func<string, long> List = t => Convert.ToInt64(Db.Exec("INSERT INTO SmallLists(Title) VALUES(@p0); SELECT ID FROM SmallLists WHERE ID = SCOPE_IDENTITY()", t));
            Type = List("سیمان");
            Unit = List("تن");
            Db.Reload();
            var ds = new dsDoc();
            // The order's sell price of 1500 and buy price of 1200.25 give the 299.75 profit and
            // -299.75 loss that EveryPlaceholder expects. Its request of 30.6 is what the order
            // row prints as its weight.
            var o = ds.AccSellFactor.AddAccSellFactorRow(120, new DateTime(2024, 9, 21), T, C, D, 0, T, C, S, 0, 9, 9, 9, 9, Type, 30.6m, Unit,
                1500, 1200.25m, 0, 0, 2, 10, 0, 0, "انبار", true, "فوری", "تهران", "خیابان آزادی", "0012345678", "P7", "کارخانه");
            // The truck weighs 12.5, and its number 12-345 is what the truck row prints, while the
            // order row leaves that field empty.
            var tr = ds.AccSellFactorTrucks.AddAccSellFactorTrucksRow(o, new DateTime(2024, 9, 26), 12.5m, "12-345", 300, 200, 12.5, "B-77", "علی", "0912", "S9", "B5");
            ds.AccSellFactorTrucksView.AddAccSellFactorTrucksViewRow(tr, "تن");
            return ds;
        }

        /// <summary>Which 0: the values overload fed from the order and truck; 1: the order row; 2: the truck row.</summary>
        static string One(dsDoc ds, int DescType, int Which)
        {
            var o = ds.AccSellFactor[0];
            var tr = ds.AccSellFactorTrucks[0];
            return Which == 1 ? SellFactor.GenerateDocDescription(o, DescType) : Which == 2 ? SellFactor.GenerateDocDescription(tr, DescType)
                : SellFactor.GenerateDocDescription(DescType, o.Number, "پخش-نوین", tr.Weigh, o.SellPrice, o.BuyPrice, o.SellType, o.SellTime, o.BuyType, o.BuyTime,
                    o.Destination, o.City, o.Address, o.MelliCode, o.RequestUnit, (int)o.Type, o.BPeygiri, (double)o.Request, tr.TruckName, tr.TruckTel, 0,
                    o.OrderDate, o.RequestUnit, tr.BarnameSerial, tr._Date, tr.BSK, o.Source);
        }

        /// <summary>
        /// The index is the Which argument, so the results come in the order values overload, order
        /// row, truck row.
        /// </summary>
        static string[] All(dsDoc ds, int DescType) => Enumerable.Range(0, 3).Select(i => One(ds, DescType, i)).ToArray();

        // A truck's sell line from the default template.
        [Fact]
        public void TruckLineFromDefaultTemplate()
        {
            var ds = Order(null);
            // Description type 2 from the truck row gives the sell line: the truck's weight of
            // 12.5, the price of 1,500, the 10-day terms, a due date counted from the truck's date
            // and printed day first, and the order's number and date.
            Assert.Equal("فروش 12.5 تن نوین فی 1,500 10 روزه از حمل سررسید 15/07/1403 سفارش 120 1403/06/31", One(ds, 2, 2));
        }

        // Every type; 4, 6 and 7 bare without a time; -1 "all" for the one-argument overload only.
        [Fact]
        public void SellFactorTypes()
        {
            // Range(-1, 18) runs from -1 to 16. Both ends fall outside the known kinds and give
            // empty text, and the 1500 passed as the time is written into every kind that takes a
            // time.
            Assert.Equal("|نقدی|1,500 ماهه از حمل|1,500 روزه از حمل|واریزی|وزن پول 1,500 روزه|نامشخص|حواله 1,500 روزه|تحویلی 1,500 روزه|بار رسید|عرف|1,500 ماهه از سفارش|1,500 روزه از سفارش|اکوتام 1,500 ماهه|اکوتام 1,500 روزه|پالیز 1,500 ماهه|پالیز 1,500 روزه|",
                string.Join("|", Enumerable.Range(-1, 18).Select(t => SellFactor.GetSellFactorType(t, 1500))));
            Assert.Equal("وزن پول|حواله|تحویلی", string.Join("|", new[] { 4, 6, 7 }.Select(t => SellFactor.GetSellFactorType(t, 0))));
            // The one-argument overload gives text only for -1 and the known kinds, so -2 and 16
            // come back empty.
            Assert.Equal("|«همه»|نقدی|پالیز روزه|", string.Join("|", new[] { -2, -1, 0, 15, 16 }.Select(t => SellFactor.GetSellFactorType(t))));
        }

        // Types 0 to 11: the values overload knows no 10 and 11 and alone swaps "فروش " for 9; the order row takes the *Main templates.
        [Fact]
        public void TemplateByDescType()
        {
            var ds = Order(null);
            var f = SharedData.AppConfig.Company.SellFactor;
            f.DescBuy = "b"; f.DescSell = "فروش s"; f.DescSood = "so"; f.DescZian = "z"; f.DescHaml = "h"; f.DescChapper = "c";
            f.DescBuyMain = "bm"; f.DescSellMain = "فروش sm"; f.DescSoodMain = "som"; f.DescZianMain = "zm"; f.DescAvarezBuyer = "ab"; f.DescAvarezSeller = "as";
            // Each of the three strings joins types 0 to 11 for one path. Type 7 always swaps the
            // sell template's leading word, type 9 swaps it only in the values overload, the
            // values overload leaves 10 and 11 empty, and only the order row uses the *Main
            // templates for 1 to 4 and 7 to 9.
            Assert.Equal(new[] { "|b|فروش s|so|z|h|c|سایر درآمدها s|b|سایر درآمدها s||", "|bm|فروش sm|som|zm|h|c|سایر درآمدها sm|bm|فروش sm|ab|as", "|b|فروش s|so|z|h|c|سایر درآمدها s|b|فروش s|ab|as" },
                Enumerable.Range(0, 3).Select(w => string.Join("|", Enumerable.Range(0, 12).Select(t => One(ds, t, w)))));
        }

        // Every placeholder: 10 days from the truck (1403/07/15) or the order (1403/07/10); the request 30.6 written "#" as 31;
        // 12.5 bags with a whole chapper fee.
        [Fact]
        public void EveryPlaceholder()
        {
            var ds = Order("«سفارش»|«سفارش-»|«نوع»|«وزن»|«واحد حمل»|«واحدحمل»|«شماره خودرو»|«فی فروش»|«فی خرید»|«سود»|«زیان»|«مدت فروش»|«مدت خرید»|«سررسید»|«سررسیدسفارش»|«شماره سفارش»|«سریال»|«تاریخ»|«تاریخ سفارش»|«تاریخ حمل»|«پته»|«مبدا»|«مبداء»|«مقصد»|«گیرنده»|«توضیحات»|«شهر»|«آدرس»|«کد ملی»|«هزینه حمل»|«هزینه چاپر»|«مقدار کیسه»|«بارنامه»|«نام فروشنده»|«نام خریدار»|«پیگیری»|«درخواست»|«نام راننده»|«تلفن راننده»|«واحد»");
            // The price, profit, loss and terms section is the same for all three paths.
            const string Mid = "|1,500|1,200.25|299.75|-299.75|10 روزه از حمل|نقدی| سررسید ";
            // The order row has no truck, so its weight is the request 30.6, its truck fields are
            // empty and its first due date falls back to the order's. The values overload is not
            // given a description, fees or names, so those fields are empty in its text.
            Assert.Equal(new[] {
                "نوین|پخش-نوین|سیمان|12.5|تن|تن|نرفته" + Mid + "15/07/1403| سررسید 10/07/1403|120|S9|1403/06/31|1403/06/31|1403/07/05|B5|کارخانه|کارخانه|انبار|انبار||تهران|خیابان آزادی|0012345678|||||||P7|31|علی|0912|تن",
                "نوین|پخش-نوین|(سیمان)|30.6|تن|تن|" + Mid + "10/07/1403| سررسید 10/07/1403|120||1403/06/31|1403/06/31|||کارخانه|کارخانه|انبار|انبار|فوری|تهران|خیابان آزادی|0012345678|||||فولاد|نامشخص|P7|31|||تن",
                "نوین|پخش-نوین|(سیمان)|12.5|تن|تن|12-345" + Mid + "15/07/1403| سررسید 10/07/1403|120|S9|1403/06/31|1403/06/31|1403/07/05|B5|کارخانه|کارخانه|انبار|انبار|فوری|تهران|خیابان آزادی|0012345678|300|200|12.5|B-77|فولاد|نامشخص|P7|31|علی|0912|تن" },
                All(ds, 2));
        }

        // Values overload and truck row: type 1 takes the buy terms; months clamp (1403/06/31 + 1 = 1403/07/30, + 6 = 1403/12/30),
        // days cross the year (1403/12/15 + 20 = 1404/01/05); 10 and 11 count from the order; day first unless RevDate alone.
        [Theory]
        [InlineData(1, 0, 1, 1, "2024-09-16", "2024-09-21", true, true, false, false, "سررسید 30/07/1403| سررسید 26/07/1403")]
        [InlineData(2, 11, 0, 20, "2025-03-05", "2025-03-10", true, false, false, false, "سررسید 05/01/04| سررسید 05/01/04")]
        [InlineData(2, 10, 0, 6, "2024-09-21", "2024-09-26", false, true, true, false, "سررسید 2025/03/20| سررسید 2025/03/20")]
        [InlineData(2, 2, 0, 10, null, null, true, true, true, true, "سررسید ۱۵/۰۷/۱۴۰۳| سررسید ۱۰/۰۷/۱۴۰۳")]
        [InlineData(5, 1, 1, 1, null, null, true, true, false, false, "|")]
        [InlineData(1, 1, 0, 1, null, null, true, true, false, false, "|")]
        public void DueDates(int DescType, int SellType, int BuyType, int Time, string OrderDate, string TruckDate, bool Shamsi, bool Century, bool Rev, bool Digits, string Expected)
        {
            var ds = Order("«سررسید»|«سررسیدسفارش»");
            var o = ds.AccSellFactor[0];
            o.SellType = SellType; o.BuyType = BuyType; o.SellTime = o.BuyTime = Time;
            if (OrderDate != null)
            {
                // Both dates move together, so the due date counted from the truck and the one
                // counted from the order shift alike.
                o.OrderDate = DateTime.Parse(OrderDate, CultureInfo.InvariantCulture);
                ds.AccSellFactorTrucks[0]._Date = DateTime.Parse(TruckDate, CultureInfo.InvariantCulture);
            }
            SharedData.AppConfig.Company.TarikhShamsi = Shamsi;
            SharedData.AppConfig.Company.TarikhBaGharn = Century;
            SharedData.AppConfig.Global.RevDate = Rev;
            SharedData.AppConfig.Global.ChangeDigitShapes = Digits;
            // The values overload and the truck row must give the same due dates for every case.
            // In the last two cases, DescType 5, or buy kind 0 under DescType 1, leaves both due
            // dates empty.
            Assert.Equal(Expected, One(ds, DescType, 0));
            Assert.Equal(Expected, One(ds, DescType, 2));
        }

        // Order and truck rows, prices 100 / 80, second 0 / 90: swapped, a zero falls back; 8 and 9 print the second prices.
        [Theory]
        [InlineData(true, 2, "100|90|10|-10")]
        [InlineData(true, 9, "100|80|10|-10")]
        [InlineData(false, 8, "0|90|20|-20")]
        public void PriceSwapFallbacks(bool Swap, int DescType, string Expected)
        {
            var ds = Order("«فی فروش»|«فی خرید»|«سود»|«زیان»");
            SharedData.AppConfig.Company.SellFactor.PriceSwap = Swap;
            var o = ds.AccSellFactor[0];
            // The second sell price of 0 and the second buy price of 90 are set against first
            // prices of 100 and 80. The order row and the truck row must print the same four
            // values in every case.
            o.SellPrice = 100; o.BuyPrice = 80; o.SellPrice2 = 0; o.BuyPrice2 = 90;
            Assert.Equal(Expected, One(ds, DescType, 1));
            Assert.Equal(Expected, One(ds, DescType, 2));
        }

        // "@ac;t;c;d1;d2" becomes the account's title (Persian digits too); fewer parts or no account keep it; a letter throws.
        [Theory]
        [InlineData("@ac;{0};{1};{2};0", "پخش-نوین", false)]
        [InlineData("@ac;{0};{1};{3};0", "فولاد", true)]
        [InlineData("@ac;{0};{1};{2}", "@ac;{0};{1};{2}", false)]
        [InlineData("@ac;{0};{1};999;0", "@ac;{0};{1};999;0", false)]
        [InlineData("@ac;x;{1};{2};0", null, false)]
        public void AccountDestinations(string Dest, string Title, bool Persian)
        {
            var ds = Order("«مقصد»|«گیرنده»");
            // The placeholders are filled with the level IDs created by Order, so a path such as
            // total, control and the first detail points at the first account.
            Dest = string.Format(Dest, T, C, D, S);
            // In the Persian case the path is passed through Language.StandardText before use and
            // must still resolve to the second detail's title.
            ds.AccSellFactor[0].Destination = Persian ? Language.StandardText(Dest, false, true) : Dest;
            if (Title == null)
                for (int i = 0; i < 3; i++)
                    Assert.Throws<FormatException>(() => One(ds, 2, i));
            else
            {
                Title = string.Format(Title, T, C, D, S);
                Assert.Equal(Enumerable.Repeat(Title + "|" + Title, 3), All(ds, 2));
            }
        }

        [Fact]
        public void CutAt2000Characters()
        {
            // The template is 1995 x's, the number and a y. With number 120123 the text would be
            // 1995 + 6 + 1 = 2002 characters, so it is cut to 2000 and ends at "12012".
            var ds = Order(new string('x', 1995) + "«شماره سفارش»y");
            ds.AccSellFactor[0].Number = 120123;
            Assert.Equal(Enumerable.Repeat(new string('x', 1995) + "12012", 3), All(ds, 2));
        }

        // The values overload shows the bare type, the rows "(type)" when AccSellFactorTypeVisable, unlisted «نامشخص».
        [Theory]
        [InlineData(true, true, "سیمان|تن|تن", "(سیمان)|تن|تن", "(سیمان)|تن|تن")]
        [InlineData(false, true, "||", "(«نامشخص»)||", "(«نامشخص»)|تن|")]
        [InlineData(true, false, "سیمان|تن|تن", "|تن|تن", "|تن|تن")]
        public void TypeAndUnitTitles(bool Listed, bool Visible, string Values, string Row, string Truck)
        {
            var ds = Order("«نوع»|«واحد حمل»|«واحد»");
            // Clearing SmallLists leaves the type and unit IDs with no title to look up.
            if (!Listed)
                SharedData.dsoApp.SmallLists.Clear();
            AccToolsSettings.AccSellFactorTypeVisable = Visible;
            Assert.Equal(new[] { Values, Row, Truck }, All(ds, 2));
        }

        // An order with no unit: «واحد» emptied in the order's and the truck's texts, as «واحد حمل» in the order's.
        [Fact]
        public void NoUnit()
        {
            var ds = Order("«واحد حمل»|«واحد»|«شماره سفارش»");
            // With the unit cleared, the truck row still fills the first placeholder while the
            // order row leaves it empty, and the order number still prints in both.
            ds.AccSellFactor[0].SetRequestUnitNull();
            Assert.Equal(new[] { "||120", "تن||120" }, new[] { One(ds, 2, 1), One(ds, 2, 2) });
        }

        /// <summary>The order with voucher 7 (two items) and an address; the numbers Stored already saved.</summary>
        static dsDoc Voucher(params long[] Stored)
        {
            var ds = Order(null);
            var h = ds.AccDocHeader.AddAccDocHeaderRow(7, new DateTime(2024, 9, 26), 2);
            ds.AccDocItem.AddAccDocItemRow(h, T, C, D, 0, 1500, 0, "فروش", 0, 0);
            ds.AccDocItem.AddAccDocItemRow(h, T, C, S, 0, 0, 1500, "فروش", 0, 0);
            ds.AccSellFactorAddress.AddAccSellFactorAddressRow("خیابان  آزادی", true, "خیابانآزادی");
            // Each stored number becomes an order row with only its number set, so Save finds that
            // number already taken.
            foreach (long n in Stored)
                Db.Exec("INSERT INTO AccSellFactor(Number) VALUES(@p0)", n);
            return ds;
        }

        static List<string> Save(dsDoc ds)
        {
            using (var d = new Dialogs())
            using (var sf = new SellFactor())
            {
                sf.Save(ds, false, false, true);
                d.Pump();
                return d.Texts;
            }
        }

        /// <summary>A value read over a new connection.</summary>
        static object Q(string Sql, params object[] Values)
        {
            // The parameters are named @p0 upward to match the SQL written in these tests.
            using (var cn = PublicValues.GetConnection(30))
            using (var cmd = new SqlCommand(Sql, cn))
            {
                cn.Open();
                for (int i = 0; i < Values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, Values[i]);
                return cmd.ExecuteScalar();
            }
        }

        static long N(string Sql, params object[] Values) => Convert.ToInt64(Q(Sql, Values));

        // 120 is free (135 stored) and kept; the rows get their IDs and links.
        [Fact]
        public void SaveNewOrder()
        {
            var ds = Voucher(135);
            // Only 135 is stored, so 120 is free and kept, and the single message reports it.
            Assert.Equal(new[] { "شماره سفارش جدید: 120" }, Save(ds));
            var o = ds.AccSellFactor[0];
            long h = ds.AccDocHeader[0].ID;
            Assert.True(o.ID > 0 && h > 0);
            // The join checks that the truck row was saved with the order's new ID in FactorID and
            // kept its truck number.
            Assert.Equal(1L, N("SELECT COUNT(*) FROM AccSellFactor f JOIN AccSellFactorTrucks t ON t.FactorID = f.ID WHERE f.ID = @p0 AND f.Number = 120 AND t.ID = @p1 AND t.TruckNo = @p2", o.ID, ds.AccSellFactorTrucks[0].ID, "12-345"));
            Assert.Equal(2L, N("SELECT COUNT(*) FROM AccDocItem i JOIN AccDocHeader h ON h.ID = i.DocID WHERE h.ID = @p0 AND h.Number = 7", h));
            Assert.Equal("خیابان  آزادی", Q("SELECT Address FROM AccSellFactorAddress WHERE NoSpace = @p0 AND Selected = 1", "خیابانآزادی"));
        }

        // 120 taken, 135 the last: the order becomes 136; an address with the same NoSpace is not stored twice.
        [Fact]
        public void SaveMovesTakenNumber()
        {
            var ds = Voucher(120, 135);
            Db.Exec("INSERT INTO AccSellFactorAddress(Address, Selected, NoSpace) VALUES(@p0, @p1, @p2)", "خیابان آزادی", false, "خیابانآزادی");
            // With 120 and 135 taken, the order gets 136, the highest stored number plus one.
            // Carriage returns are stripped so the message compares the same whatever line endings
            // it uses.
            Assert.Equal("شماره 120 وجود داشت.\n شماره « 136 » ایجاد گردید.", Assert.Single(Save(ds)).Replace("\r", ""));
            Assert.Equal(136L, ds.AccSellFactor[0].Number);
            Assert.Equal(1L, N("SELECT COUNT(*) FROM AccSellFactor WHERE Number = 136 AND ID = @p0", ds.AccSellFactor[0].ID));
            // The address inserted beforehand shares the same NoSpace key, so the saved address is
            // not added as a second row.
            Assert.Equal(1L, N("SELECT COUNT(*) FROM AccSellFactorAddress"));
        }

        // The trucks' insert fails after the voucher and the order went in.
        [Fact]
        public void FailedSaveRollsBack()
        {
            var ds = Voucher();
            // Dropping the trucks table makes the last insert fail after the voucher and the order
            // have been written.
            Db.Exec("DROP TABLE AccSellFactorTrucks");
            Assert.Contains("AccSellFactorTrucks", Assert.Single(Save(ds)));
            // The single message names the missing table, and the combined count of zero across
            // the four tables shows that nothing from the voucher, order or address remained.
            Assert.Equal(0L, N("SELECT (SELECT COUNT(*) FROM AccSellFactor) + (SELECT COUNT(*) FROM AccDocHeader) + (SELECT COUNT(*) FROM AccDocItem) + (SELECT COUNT(*) FROM AccSellFactorAddress)"));
        }
    }
}

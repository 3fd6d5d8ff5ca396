using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using AccWin.AccTools;
using AccWin.AccTools.My;
using AccWinData;
using Xunit;

namespace AccWin.Tests
{
    public class AccountTests : IDisposable
    {
        const string S = "\u202A-\u202B";

        // In every test the message boxes the code opens are closed and their texts kept.
        readonly Dialogs Shown = new Dialogs();

        public void Dispose() => Shown.Dispose();

        // A code with plain hyphens as the chart joins its parts.
        static string Bidi(string Code) => Code?.Replace("-", S);

        // The chart 1 دارایی, 1-01 بانک, 1-01-001 ملت, 1-01-001-01 شعبه: AccTotal 1, AccControl 1, AccDetail 1 and 2.
        static void Chart()
        {
            Db.NewDatabase();
            Db.Level("AccTotal", "1", "دارایی");
            Db.Level("AccControl", "01", "بانک");
            Db.Level("AccDetail", "001", "ملت");
            Db.Level("AccDetail", "01", "شعبه");
            Db.Exec("INSERT INTO AccTotalControl(TotalID, ControlID) VALUES(@p0, @p0); INSERT INTO AccControlDetail(ControlID, DetailID) VALUES(@p0, @p0); INSERT INTO AccDetailDetail(DetailID1, DetailID2) VALUES(@p0, @p1)", 1, 2);
            Db.Reload();
        }

        // An info row (AccID, Type) in both tables, Text in every column but Mobile; then the chart is reloaded.
        static void Info(long AccID, int Type, string Text)
        {
            Db.Exec("INSERT INTO AccWarehouseInfo(AccID, Type, BarCode, StandardCode) VALUES(@p0, @p1, @p2, @p2); INSERT INTO AccPersonInfo(AccID, Type, Mobile, Tel1, MelliID) VALUES(@p0, @p1, '', @p2, @p2)", AccID, Type, Text);
            Db.Reload();
        }

        // A number read over a new connection, so that it comes from the database.
        static int Read(string Sql, params object[] Values)
        {
            using (var conn = PublicValues.GetConnection(30))
            {
                conn.Open();
                var cmd = new SqlCommand(Sql, conn);
                for (int i = 0; i < Values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, Values[i]);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        // Finder 0-3: by barcode, standard code, phone, national ID; 4: by title.
        static dsAccounts.AccListRow Find(int Finder, string Text, out DataRow Info)
        {
            dsAccounts.AccWarehouseInfoRow w = null;
            dsAccounts.AccPersonInfoRow p = null;
            var Row = Finder == 0 ? SharedData.FindAccListRowByBarcode(Text, ref w) : Finder == 1 ? SharedData.FindAccListRowByStandardCode(Text, ref w)
                : Finder == 2 ? SharedData.FindAccListRowByPhone(Text, ref p) : Finder == 3 ? SharedData.FindAccListRowByShenase(Text, ref p) : SharedData.FindAccListRowTitle(Text);
            Info = (DataRow)w ?? p;
            return Row;
        }

        // By each info row, by title (spaces ignored), and from another dataset's account (phone: mobile, then Tel1).
        [Fact]
        public void FindsByInfoAndTitle()
        {
            Chart();
            Info(1, 2, "123");
            for (int f = 0; f < 4; f++)
            {
                Assert.Equal(Bidi("1-01-001"), Find(f, "123", out DataRow info).Code);
                Assert.Equal(2, info["Type"]);
            }
            Assert.Equal(Bidi("1-01"), SharedData.FindAccListRowTitle(" با نک").Code);
            var src = new dsAccounts();
            src.AccWarehouseInfo.AddAccWarehouseInfoRow(8, 1, "123", "123");
            src.AccPersonInfo.AddAccPersonInfoRow(8, 1, "0999", "123", "123");
            foreach (var row in new[] { SharedData.FindOrderAccountByBarcode(src, 7, 8, 0, 0), SharedData.FindOrderAccountByStandardcode(src, 7, 8, 0, 0), SharedData.FindAccountByShenase(src, 7, 8, 0, 0), SharedData.FindAccountByPhone(src, 7, 8, 0, 0) })
                Assert.Equal(Bidi("1-01-001"), row.Code);
        }

        // Type is AccID's level: 0 total, 1 control, 2 detail, 3 second detail, 4 a single second detail, else the
        // detail. An info row without its account gives null but is handed back.
        [Theory]
        [InlineData(0, 1, "1")]
        [InlineData(1, 1, "1-01")]
        [InlineData(2, 1, "1-01-001")]
        [InlineData(3, 2, "1-01-001-01")]
        [InlineData(4, 2, "1-01-001-01")]
        [InlineData(4, 1, "1-01-001")]
        [InlineData(3, 1, null)]
        public void InfoTypePicksLevel(int Type, long AccID, string Code)
        {
            Chart();
            Info(AccID, Type, "7");
            for (int f = 0; f < 4; f++)
            {
                Assert.Equal(Bidi(Code), Find(f, "7", out DataRow info)?.Code);
                Assert.Equal(Type, info["Type"]);
            }
        }

        // A stored list matches a value between commas: ",111,222," gives 222, "111,222" does not.
        [Theory]
        [InlineData(",111,222,", "222", true)]
        [InlineData("111,222", "222", false)]
        public void ListMatch(string Stored, string Value, bool Found)
        {
            Chart();
            Info(1, 2, Stored);
            for (int f = 0; f < 4; f++)
                Assert.Equal(Found, Find(f, Value, out DataRow info) != null);
        }

        // Several fit: the user is told and the first is used (info rows by key, titles by title).
        [Theory]
        [InlineData(0, "d", "بار کد «d» برای «2» کالا وجود دارد. کالای اول استفاده شد.", "1")]
        [InlineData(1, "d", "بار کد «d» برای «2» کالا وجود دارد. کالای اول استفاده شد.", "1")]
        [InlineData(2, "d", "تلفن «d» برای «2» شخص وجود دارد. شخص اول استفاده شد.", "1")]
        [InlineData(3, "d", "کد/شناسه ملی «d» برای «2» شخص وجود دارد. شخص اول استفاده شد.", "1")]
        [InlineData(4, "دور", "اسم حساب «دور» تکراری است. ", "1-01-001")]
        public void DuplicatesWarn(int Finder, string Text, string Message, string Code)
        {
            Chart();
            Info(1, 0, "d");
            Info(1, 2, "d");
            Db.Exec("UPDATE AccControl SET Title = N'دور', TitleNoSpace = N'دور'; UPDATE AccDetail SET Title = N'دو ر', TitleNoSpace = N'دور' WHERE ID = 1");
            Db.Reload();
            Assert.Equal(Bidi(Code), Find(Finder, Text, out DataRow info).Code);
            Assert.Equal(new[] { Message }, Shown.Texts);
        }

        // By level IDs, level-free, the info row's ID (the deepest given), and by code start and end.
        [Fact]
        public void FindsByIDsAndCodes()
        {
            Chart();
            Assert.Equal(Bidi("1-01-001"), SharedData.FindAccListRow(1, 1, 1, 0, false, false).Code);
            Assert.Equal(Bidi("1-01-001-01"), SharedData.FindAccListRowLevelFree(0, 0, 0, 2).Code);
            Assert.Equal(new long[] { 9, 5, 8, 3 }, new[] { SharedData.GetInfoAccID(3, 8, 5, 9), SharedData.GetInfoAccID(3, 8, 5, 0), SharedData.GetInfoAccID(3, 8, 0, 0), SharedData.GetInfoAccID(3, 0, 0, 0) });
            Assert.Equal(Bidi("1-01-001"), SharedData.FindAccListRow("1", "001").Code);
        }

        // Lower levels are zero, not open. Outside AccList (unlinked 05 آزاد: AccControl 2, AccDetail 3): SearchDB
        // gives the deepest level's row (its code and title) or null; ForShow a masked row; else null.
        // AccList is not touched.
        [Theory]
        [InlineData(1, 0, 0, 0, false, false, "1", "دارایی")]
        [InlineData(0, 1, 0, 0, false, false, "1-01", "بانک")]
        [InlineData(1, 2, 0, 0, true, false, "05", "آزاد")]
        [InlineData(1, 1, 3, 0, true, false, "05", "آزاد")]
        [InlineData(1, 1, 1, 3, true, false, "05", "آزاد")]
        [InlineData(1, 1, 9, 0, true, true, null, null)]
        [InlineData(1, 1, 9, 0, false, true, "#####", "**********************")]
        [InlineData(1, 1, 9, 0, false, false, null, null)]
        [InlineData(0, 0, 0, 0, true, true, null, null)]
        public void FindByIDs(long T, long C, long D1, long D2, bool SearchDB, bool ForShow, string Code, string Title)
        {
            Chart();
            Db.Level("AccControl", "05", "آزاد");
            Db.Level("AccDetail", "05", "آزاد");
            Db.Reload();
            var row = SharedData.FindAccListRow(T, C, D1, D2, SearchDB, ForShow);
            Assert.Equal(Bidi(Code), row?.Code);
            Assert.Equal(Title, row?.Title);
            Assert.Equal(4, SharedData.dsoAccounts.AccList.Count);
        }

        // Two rows of one ID set: reported, the greatest code used and cached (no second report); a cached row gone
        // from AccList is reported and the filter finds the other.
        [Fact]
        public void AccListTempCache()
        {
            Chart();
            var list = SharedData.dsoAccounts.AccList;
            var row = (dsAccounts.AccListRow)list.Select("DetailID1 = 1 AND DetailID2 = 0")[0];
            var copy = list.NewAccListRow();
            copy.ItemArray = row.ItemArray;
            copy.LocalID = 100;
            copy.Code += "9";
            list.AddAccListRow(copy);
            Assert.Same(copy, SharedData.FindAccListRow(1, 1, 1, 0, false, false));
            Assert.Same(copy, SharedData.FindAccListRow(1, 1, 1, 0, false, false));
            list.RemoveAccListRow(copy);
            Assert.Same(row, SharedData.FindAccListRow(1, 1, 1, 0, false, false));
            Assert.Equal(new[] { "بیش از یک حساب وجود دارد:TotalID=1 AND ControlID=1 AND DetailID1=1 AND DetailID2=0", "خطای داخلی: اطلاعات کمکی در FindAccListRow یافت نشد." }, Shown.Texts);
        }

        // None, several, or all rows (no ID) give null.
        [Theory]
        [InlineData(0, 0, 1, 0)]
        [InlineData(0, 0, 0, 9)]
        [InlineData(0, 0, 0, 0)]
        public void LevelFreeNeedsOne(long T, long C, long D1, long D2)
        {
            Chart();
            Assert.Null(SharedData.FindAccListRowLevelFree(T, C, D1, D2));
        }

        // The last of several wins; both parts blank, or no fit, give null.
        [Theory]
        [InlineData("1", "", "1-01-001-01")]
        [InlineData(" ", " ", null)]
        [InlineData("", "9", null)]
        public void FindByStartAndEnd(string Start, string End, string Code)
        {
            Chart();
            Assert.Equal(Bidi(Code), SharedData.FindAccListRow(Start, End)?.Code);
        }

        // A new total, control and detail are saved with their links and come back from the database.
        [Fact]
        public void FindAccListRowCreatesAndSaves()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            var row = SharedData.FindAccListRow("1", "01", "001", "", "دارایی", "بانک", "ملت", "");
            Assert.Equal("ملت", row.Title);
            Assert.True(row.DetailID1 > 0);
            Assert.Equal(1, Read("SELECT COUNT(*) FROM AccControlDetail WHERE ControlID = @p0 AND DetailID = @p1", row.ControlID, row.DetailID1));
            long t = row.TotalID, c = row.ControlID, d = row.DetailID1;
            Db.Reload();
            Assert.Equal(Bidi("1-01-001"), SharedData.FindAccListRow(t, c, d, 0, false, false).Code);
            // Titles with an apostrophe: created, then found again by them (the total by its title alone).
            var q = SharedData.FindAccListRow("2", "02", "002", "", "O'Total", "O'Control", "O'Detail", "");
            Assert.Equal("O'Detail", q.Title);
            Assert.Same(q, SharedData.FindAccListRow("", "02", "002", "", "O'Total", "O'Control", "O'Detail", ""));
        }

        // Four new levels, each saved before its link (so links carry database IDs and the chart loads back); a second
        // account reuses the linked levels; FindOrCreateAccount adds another dataset's account (null while a level is
        // missing there). No error is shown.
        [Fact]
        public void NewLevelsSavedThenReused()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            var a = SharedData.FindAccListRow("1", "01", "001", "01", "دارایی", "بانک", "ملت", "شعبه");
            var b = SharedData.FindAccListRow("1", "01", "001", "02", "دارایی", "بانک", "ملت", "شعبه دو");
            Assert.Equal(new[] { a.TotalID, a.ControlID, a.DetailID1 }, new[] { b.TotalID, b.ControlID, b.DetailID1 });
            var src = (dsAccounts)SharedData.dsoAccounts.Copy();
            var d = src.AccDetail.FindByID(b.DetailID2);
            d.Code = "002";
            d.Title = "تجارت";
            Assert.Null(SharedData.FindOrCreateAccount(src, a.TotalID, 99, d.ID, 0));
            Assert.Equal(Bidi("1-01-002"), SharedData.FindOrCreateAccount(src, a.TotalID, a.ControlID, d.ID, 0).Code);
            Db.Reload();
            Assert.Equal(new[] { "1", "1-01", "1-01-001", "1-01-001-01", "1-01-001-02", "1-01-002" }, SharedData.dsoAccounts.AccList.Select(r => r.Code.Replace(S, "-")).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal(4, Read("SELECT COUNT(*) FROM AccDetail"));
            Assert.Empty(Shown.Texts);
        }

        // Control 01 بانک under total 1 among controls "code|title|L linked, B no TitleNoSpace": a title match of
        // another code is not taken; a linked " X1" reused; an unlinked one leads to " 1X".." 5X", else to a title
        // padded with X; no match takes the next free " X" number. The result is linked in the database.
        [Theory]
        [InlineData("05|بانک|", "بانک X1", true, "1-01")]
        [InlineData("02|بانک|B;02|بانک X1|", "بانک X2", true, "1-01")]
        [InlineData("01|بانک X1|L", "بانک X1", false, "1-01")]
        [InlineData("01|بانک X1|;01|بانک 3X|", "بانک 3X", false, "1-01")]
        [InlineData("01|بانک X1|;02|بانک|B", "بانکX", true, "1-01")]
        public void ControlTitles(string Existing, string Title, bool New, string Code)
        {
            Db.NewDatabase();
            Db.Level("AccTotal", "1", "دارایی");
            var all = Existing.Split(';');
            foreach (var e in all)
            {
                var p = e.Split('|');
                long id = Db.Level("AccControl", p[0], p[1]);
                if (p[2] == "L")
                    Db.Exec("INSERT INTO AccTotalControl(TotalID, ControlID) VALUES(1, @p0)", id);
                if (p[2] == "B")
                    Db.Exec("UPDATE AccControl SET TitleNoSpace = '' WHERE ID = @p0", id);
            }
            Db.User(false, false, false);
            var row = SharedData.FindAccListRow("1", "01", "", "", "دارایی", "بانک", "", "");
            Assert.Equal(Title, row.Title);
            Assert.Equal(Bidi(Code), row.Code);
            Assert.Equal(all.Length + (New ? 1 : 0), Read("SELECT COUNT(*) FROM AccControl"));
            Assert.Equal(1, Read("SELECT COUNT(*) FROM AccTotalControl WHERE TotalID = 1 AND ControlID = @p0", row.ControlID));
        }

        // A failed save (the control's table gone; the total saved) is shown, gives null and rolls dsoAccounts back.
        [Fact]
        public void FailedSaveRollsBack()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            Db.Exec("DROP TABLE AccControl");
            Assert.Null(SharedData.FindAccListRow("1", "01", "", "", "دارایی", "بانک", "", ""));
            Assert.Single(Shown.Texts);
            var ds = SharedData.dsoAccounts;
            Assert.False(ds.HasChanges());
            Assert.Equal(0, ds.AccControl.Count + ds.AccTotalControl.Count + ds.AccList.Count);
        }

        // AccDetail 1: cost center 10 «مرکز الف»; 2: project 10 «پروژه ب»; 3, 4: cost centers 20 ج, 20 د.
        static void CostCenters()
        {
            Db.NewDatabase();
            Db.Level("AccDetail", "10", "مرکز الف", 21);
            Db.Level("AccDetail", "10", "پروژه ب", 22);
            Db.Level("AccDetail", "20", "ج", 21);
            Db.Level("AccDetail", "20", "د", 21);
            Db.User(false, false, false);
        }

        // A cost center created and saved, then found by code and ID; a project by code; a range's IDs.
        [Fact]
        public void CostCentersAndProjects()
        {
            CostCenters();
            long id = SharedData.FindCostCenter("30", "ه");
            Assert.Equal(1, Read("SELECT COUNT(*) FROM AccDetail WHERE ID = @p0 AND Code = N'30' AND Title = N'ه' AND Type = 21", id));
            Assert.Equal(id, SharedData.FindCostCenter("30", ""));
            Assert.Equal("30", SharedData.FindCostCenter(id));
            Assert.Equal(2, SharedData.FindProject("10", "x"));
            Assert.Equal("-1,2", SharedData.FindProjectIDs("1", "2"));
        }

        // By code (as typed or standard; a shared code counts as none), then title (spaces and all), else created with the type.
        [Theory]
        [InlineData(21, "۱۰", "x", 1)]
        [InlineData(21, "20", "د", 4)]
        [InlineData(21, "", "مرکز الف", 1)]
        [InlineData(21, "30", "ه", 5)]
        [InlineData(22, "10", "x", 2)]
        [InlineData(22, "", "پروژه ب", 2)]
        [InlineData(22, "30", "ه", 5)]
        public void CostCenterOrProject(int Type, string Code, string Title, long ID)
        {
            CostCenters();
            Assert.Equal(ID, Type == 21 ? SharedData.FindCostCenter(Code, Title) : SharedData.FindProject(Code, Title));
            Assert.Equal(ID == 5 ? 5 : 4, Read("SELECT COUNT(*) FROM AccDetail"));
            Assert.Equal(Type, Read("SELECT Type FROM AccDetail WHERE ID = @p0", ID));
        }

        // Codes compare as texts, ends included: "10", "20" lie between "1" and "9"; none gives "-1".
        [Theory]
        [InlineData(21, "1", "9", "-1,1,3,4")]
        [InlineData(21, "10", "10", "-1,1")]
        [InlineData(22, "2", "9", "-1")]
        public void DetailIDsLexical(int Type, string From, string To, string IDs)
        {
            CostCenters();
            Assert.Equal(IDs, SharedData.FindDetailIDs(Type, From, To));
        }

        // A number (zeros dropped) plus one; else the first character kept and the rest increased; a lone
        // non-digit or a blank gives "1".
        [Theory]
        [InlineData("1001", "1002")]
        [InlineData("009", "10")]
        [InlineData("A09", "A10")]
        [InlineData("AB", "A1")]
        [InlineData("  ", "1")]
        public void AddOneToString(string Code, string Next)
        {
            Assert.Equal(Next, SharedData.AddOneToString(Code));
        }

        [Fact]
        public void AddOneToStringOverflows()
        {
            Assert.Throws<OverflowException>(() => SharedData.AddOneToString("A2147483647"));
        }

        class OtherBox : TextBox { }

        // Shows c on a form, focuses Focus, selects in Box and sends Text; Box then holds Result. Gives the caret.
        static int Send(Control c, Control Focus, TextBox Box, string Text, string Result, int Start = 0, int Length = 0)
        {
            using (var f = new Form())
            {
                f.Controls.Add(c);
                f.Show();
                Focus.Focus();
                Application.DoEvents();
                Box.Select(Start, Length);
                SharedData.SendStringToKeyboard(f, Text);
                Assert.Equal(Result, Box.Text);
                return Box.SelectionStart;
            }
        }

        // The text goes in at the end of the focused box's selection, the caret after it.
        [Fact]
        public void SendStringToKeyboard()
        {
            var box = new TextBox { Text = "hello" };
            Assert.Equal(5, Send(box, box, box, "ab", "helablo", 1, 2));
        }

        // An account selector's box; a document item's description with <<حساب>> as the account title, or its account
        // box as is; a QuickListTextbox; a TextBox of another class takes nothing.
        [Fact]
        public void SendStringToKeyboardBoxes()
        {
            var acc = new AccAccountFull();
            Send(acc, acc.txtTitle, acc.txtTitle, "ملت", "ملت");
            var item = new ucDocItems();
            item.acAccTitle.txtTitle.Text = "بانک";
            Send(item, item.txtDescription, item.txtDescription, "<<حساب>> ملت", "بانک ملت");
            item = new ucDocItems();
            Send(item, item.acAccTitle.txtTitle, item.acAccTitle.txtTitle, "<<حساب>>", "<<حساب>>");
            var quick = new QuickListTextbox();
            Send(quick, quick, quick, "x", "x");
            var other = new OtherBox();
            Send(other, other, other, "x", "");
        }

        // A saved setting comes back on reload after a change (each one set before the first save).
        [Fact]
        public void SaveAndLoadSetting()
        {
            var s = MySettingsProperty.Settings;
            s.NumberColumnWidth = 120;
            s.AccCodeColumnWidth = 95;
            s.DateColumnWidth = 85;
            s.DocNoColumnWidth = 65;
            SharedData.SaveSetting();
            s.NumberColumnWidth = 200;
            SharedData.LoadSetting();
            Assert.Equal(120, s.NumberColumnWidth);
        }

        // SetConnection points all four commands of an adapter at a connection, and back at MainConnection.
        [Fact]
        public void SetConnectionMovesAdapter()
        {
            Db.NewDatabase();
            string First = SharedData.CurDataBase;
            Db.NewDatabase();
            SharedData.CurDataBase = First;
            using (var Other = PublicValues.GetConnection(30))
            {
                SharedData.SetConnection(SharedData.daTotal, Other);
                SharedData.dsoAccounts.AccTotal.AddAccTotalRow("7", "سرمایه", -1, 0, "", 0L, 0m, 0m, DateTime.Now, 1L, "", "سرمایه");
                SharedData.daTotal.Update(SharedData.dsoAccounts.AccTotal);
                Assert.Equal(1, Read("SELECT COUNT(*) FROM AccTotal WHERE Code = @p0", "7"));
                SharedData.SetConnection(SharedData.daTotal);
                Assert.Same(SharedData.MainConnection, SharedData.daTotal.DeleteCommand.Connection);
            }
        }

        // Between includes both ends, false when they are reversed; Contains is false for no list.
        [Theory]
        [InlineData(1, 1, 10, true)]
        [InlineData(10, 1, 10, true)]
        [InlineData(0, 1, 10, false)]
        [InlineData(11, 1, 10, false)]
        [InlineData(5, 10, 1, false)]
        public void Between(int Value, int Min, int Max, bool Result)
        {
            Assert.Equal(Result, Extensions.Between(Value, Min, Max));
        }

        [Fact]
        public void Contains()
        {
            Assert.True(Extensions.Contains(3, 1, 2, 3));
            Assert.False(Extensions.Contains(4, 1, 2, 3));
            Assert.False(Extensions.Contains(1, null));
        }
    }
}

/*
 * Connects to the database and loads the chart of accounts into the shared datasets.
 * ConnectDataBase must run first: it opens MainConnection and builds each SqlDataAdapter through
 * NewAdapter, which writes the SELECT, INSERT, UPDATE and DELETE text from a table name, its key
 * and its columns. NewCommand binds every parameter to a DataRow column. LoadData then fills the
 * datasets through those adapters and flattens the account levels into AccList, one row per
 * account at each level, with its joined code.
 */
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using AccWinData;

namespace AccWin.AccTools
{
    public partial class SharedData
    {
        /// <summary>
        /// Opens MainConnection to the current database (Cur*) and creates the adapters the
        /// program saves through, each with its four commands pointed at MainConnection.
        /// </summary>
        public static void ConnectDataBase()
        {
            MainConnection = PublicValues.GetConnection(30);
            MainConnection.Open();
            // This column list is shared by the control and detail levels. The total level has
            // GroupID and no Active, so it gets its own list.
            const string Level = "Code, Title, Type, CreditType, Description, MaxDebit, MaxCredit, CreateDate, Creator, Active, Comment, TitleNoSpace";
            daTotal = NewAdapter("AccTotal", "ID", "Code, Title, Type, CreditType, Description, GroupID, MaxDebit, MaxCredit, CreateDate, Creator, Comment, TitleNoSpace");
            daControl = NewAdapter("AccControl", "ID", Level);
            daDetail = NewAdapter("AccDetail", "ID", Level);
            // Link tables have two-column keys and no other columns. Their adapters insert both
            // keys, and UPDATE sets only the keys, matched on their original values.
            daTotalControl = NewAdapter("AccTotalControl", "TotalID, ControlID", "");
            daControlDetail = NewAdapter("AccControlDetail", "ControlID, DetailID", "");
            daDetailDetail = NewAdapter("AccDetailDetail", "DetailID1, DetailID2", "");
            daDocHeader = NewAdapter("AccDocHeader", "ID", "Number, DocDate, DocType");
            daDocItem = NewAdapter("AccDocItem", "ID", "DocID, TotalID, ControlID, DetailID1, DetailID2, Debit, Credit, Description, CostCenterID, ProjectID");
            daSellFactor = NewAdapter("AccSellFactor", "ID", "Number, OrderDate, OrderTotalID, OrderControlID, OrderDetailID1, OrderDetailID2, SellerTotalID, SellerControlID, SellerDetailID1, SellerDetailID2, BuyerTotalID, BuyerControlID, BuyerDetailID1, BuyerDetailID2, Type, Request, RequestUnit, SellPrice, BuyPrice, SellPrice2, BuyPrice2, SellType, SellTime, BuyType, BuyTime, Destination, AddDescriptionToDoc, Description, City, Address, MelliCode, BPeygiri, Source");
            // [Date] is bracketed in the SQL text. Param and NewCommand strip the brackets for the
            // parameter name and the source column.
            daSellFactorTrucks = NewAdapter("AccSellFactorTrucks", "ID", "FactorID, [Date], Weigh, TruckNo, HamlPrice, ChaperPrice, Pack, BarName, TruckName, TruckTel, BarnameSerial, BSK");
            daSmallLists = NewAdapter("SmallLists", "ID", "Title");
            // The key here is composite (AccID, Type), so it is written on insert like any other
            // column.
            daWarehouseInfo = NewAdapter("AccWarehouseInfo", "AccID, Type", "BarCode, StandardCode");
            daPersonInfo = NewAdapter("AccPersonInfo", "AccID, Type", "Mobile, Tel1, MelliID");
            SetConnection(daPayedFor);
        }

        /// <summary>
        /// An adapter of Table. A single Key of "ID" is the table's identity: inserts leave it
        /// out and read the new row back with it. Otherwise the key columns are written as given.
        /// </summary>
        private static SqlDataAdapter NewAdapter(string Table, string Key, string Columns)
        {
            // Only a key of exactly "ID" counts as identity; any longer key string, such as
            // "AccID, Type", is handled as a composite key. For ("SmallLists", "ID", "Title") the
            // result is: SELECT ID, Title FROM SmallLists; INSERT INTO SmallLists(Title)
            // VALUES(@Title) followed by a SELECT of the row WHERE ID = SCOPE_IDENTITY(); UPDATE
            // SmallLists SET Title = @Title WHERE ID = @Original_ID; and DELETE ... WHERE ID =
            // @Original_ID.
            bool Identity = Key == "ID";
            string[] Keys = Key.Split(',').Select(k => k.Trim()).ToArray();
            // RemoveEmptyEntries makes an empty Columns give no columns at all. A blank name would
            // otherwise end up in the INSERT list.
            string[] Cols = Columns.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).ToArray();
            string[] Written = Identity ? Cols : Keys.Concat(Cols).ToArray();
            // All keeps the caller's text, brackets included, for the SELECT lists.
            string All = Key + (Columns.Length > 0 ? ", " + Columns : "");
            // The WHERE clause matches on original key values, so a row whose key was edited is
            // still found by the key it was loaded with.
            string Where = string.Join(" AND ", Keys.Select(k => k + " = @Original_" + k));
            var da = new SqlDataAdapter();
            da.SelectCommand = new SqlCommand("SELECT " + All + " FROM " + Table, MainConnection);
            string Insert = "INSERT INTO " + Table + "(" + string.Join(", ", Written) + ") VALUES(" + string.Join(", ", Written.Select(Param)) + ")";
            if (Identity)
                Insert += "; SELECT " + All + " FROM " + Table + " WHERE ID = SCOPE_IDENTITY()";
            da.InsertCommand = NewCommand(Insert, Written, new string[0]);
            // FirstReturnedRecord copies the row returned by the trailing SELECT back into the
            // DataRow, which gives a new row its database ID. Composite-key tables return no row.
            da.InsertCommand.UpdatedRowSource = Identity ? UpdateRowSource.FirstReturnedRecord : UpdateRowSource.None;
            // For identity tables ID is never in SET. For composite keys the keys themselves are
            // set, so a key can be changed.
            da.UpdateCommand = NewCommand("UPDATE " + Table + " SET " + string.Join(", ", Written.Select(c => c + " = " + Param(c))) + " WHERE " + Where, Written, Keys);
            da.DeleteCommand = NewCommand("DELETE FROM " + Table + " WHERE " + Where, new string[0], Keys);
            return da;
        }

        private static string Param(string Column)
        {
            return "@" + Column.Trim('[', ']');
        }

        /// <summary>A command whose parameters take the row's current values, and its original key values.</summary>
        private static SqlCommand NewCommand(string Text, string[] Columns, string[] Keys)
        {
            var Cmd = new SqlCommand(Text, MainConnection);
            foreach (string c in Columns)
                Cmd.Parameters.Add(new SqlParameter(Param(c), null) { SourceColumn = c.Trim('[', ']') });
            foreach (string k in Keys)
                Cmd.Parameters.Add(new SqlParameter("@Original_" + k, null) { SourceColumn = k, SourceVersion = DataRowVersion.Original });
            return Cmd;
        }

        /// <summary>
        /// Loads the chart (levels, links, info), builds AccList from it, and loads the small
        /// lists and the users; the current user is then his newly loaded row.
        /// </summary>
        public static void LoadData()
        {
            // The ID is kept before dsoUsers is cleared, because Clear removes the current user's
            // row. The row with the same ID is then looked up again after the reload; a user who
            // is no longer in the table leaves CurUser null.
            long UserID = PublicValues.CurUser is null ? 0L : PublicValues.CurUser.ID;
            FindAccListClearCash();
            dsoAccounts.Clear();
            dsoApp.Clear();
            dsoUsers.Clear();
            daTotal.Fill(dsoAccounts.AccTotal);
            daControl.Fill(dsoAccounts.AccControl);
            daDetail.Fill(dsoAccounts.AccDetail);
            daTotalControl.Fill(dsoAccounts.AccTotalControl);
            daControlDetail.Fill(dsoAccounts.AccControlDetail);
            daDetailDetail.Fill(dsoAccounts.AccDetailDetail);
            daWarehouseInfo.Fill(dsoAccounts.AccWarehouseInfo);
            daPersonInfo.Fill(dsoAccounts.AccPersonInfo);
            daSmallLists.Fill(dsoApp.SmallLists);
            // Only these five columns of Users are read, through an adapter made on the spot.
            new SqlDataAdapter("SELECT ID, UserName, SellFactor, POS, SalesAccess FROM Users", MainConnection).Fill(dsoUsers.Users);
            if (UserID > 0L)
                PublicValues.CurUser = dsoUsers.Users.FindByID(UserID);
            // One AccList row for each account at each level, with its code parts joined as
            // FindAccListRow(codes...) joins those of a new account.
            const string Sep = "\u202A-\u202B";
            // Codes are trimmed and then joined with Sep: a total with code 1, a control with 02
            // and a detail with 003 give AccList codes "1", "1" Sep "02" and "1" Sep "02" Sep
            // "003". An account linked under several parents gets one AccList row for each path.
            foreach (dsAccounts.AccTotalRow t in dsoAccounts.AccTotal)
            {
                AddAccList(t.ID, 0L, 0L, 0L, t.Code.Trim(), t.Title, t.TitleNoSpace, t.CreditType);
                foreach (dsAccounts.AccTotalControlRow tc in dsoAccounts.AccTotalControl.Select("TotalID=" + t.ID))
                {
                    var c = dsoAccounts.AccControl.FindByID(tc.ControlID);
                    string CodeC = t.Code.Trim() + Sep + c.Code.Trim();
                    AddAccList(t.ID, c.ID, 0L, 0L, CodeC, c.Title, c.TitleNoSpace, c.CreditType);
                    foreach (dsAccounts.AccControlDetailRow cd in dsoAccounts.AccControlDetail.Select("ControlID=" + c.ID))
                    {
                        var d = dsoAccounts.AccDetail.FindByID(cd.DetailID);
                        string CodeD = CodeC + Sep + d.Code.Trim();
                        AddAccList(t.ID, c.ID, d.ID, 0L, CodeD, d.Title, d.TitleNoSpace, d.CreditType);
                        // Second-level details come only from this detail's AccDetailDetail links,
                        // so AccList never goes deeper than four levels.
                        foreach (dsAccounts.AccDetailDetailRow dd in dsoAccounts.AccDetailDetail.Select("DetailID1=" + d.ID))
                        {
                            var d2 = dsoAccounts.AccDetail.FindByID(dd.DetailID2);
                            AddAccList(t.ID, c.ID, d.ID, d2.ID, CodeD + Sep + d2.Code.Trim(), d2.Title, d2.TitleNoSpace, d2.CreditType);
                        }
                    }
                }
            }
            // AcceptChanges leaves every filled and built row Unchanged. A later adapter Update on
            // these tables therefore writes nothing for them.
            dsoAccounts.AcceptChanges();
        }

        private static void AddAccList(long TotalID, long ControlID, long DetailID1, long DetailID2, string Code, string Title, string TitleNoSpace, int CreditType)
        {
            // Only the IDs, the code, the titles and CreditType come from the chart. Every other
            // field gets a fixed starting value: zero for the amounts and empty for the text.
            var Row = dsoAccounts.AccList.AddAccListRow(TotalID, ControlID, DetailID1, DetailID2, Code, Title, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, -1, TitleNoSpace, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, CreditType, 0L);
            // The colours are set to DBNull instead of a value, so that code testing them for null
            // finds that none is set.
            Row.SetBackColorNull();
            Row.SetForeColorNull();
        }
    }
}

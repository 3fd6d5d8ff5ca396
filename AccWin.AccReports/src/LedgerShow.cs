/*
 * Adds rows to the ledger's goods table for sale and purchase factors that still have quantity
 * left to load, when a checkbox asks for them, and swallows a key press on request.
 * CreateSellfactorItems builds a sell filter and a buy filter, then runs up to four grouped
 * queries through the shared sell-factor adapter: sell with ControlA, sell with ControlB, buy with
 * ControlA and buy with ControlB. The adapter's command text is swapped for each query and put
 * back afterwards. Each fetched row gets an order name, a generated description and an amount, is
 * added to dsMain.AccDocumentGoods and is coloured by type. The counter is refreshed once, after
 * every block has run.
 */
using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using System.Security.Policy;
using System.Windows.Forms;
using AccWin.AccTools;
using AccWinData;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace AccWin.AccReports
{
    public partial class LedgerShow : BaseFormRad
    {
        /// <summary>
        /// Returns with nothing added when there is no ledger form, the checkbox is off, POS access
        /// is missing or both filters are empty. Otherwise one data table is reused for up to four
        /// queries and is cleared before each refill. The remaining quantity is Request times
        /// UnitMultiply minus the summed TrucksWeight; with Request 10, UnitMultiply 1000 and
        /// TrucksWeight 3500, 6500 is left. That quantity goes into both the description and the
        /// amount. Sell rows price it with SellPrice, and buy rows price it with BuyPrice.
        /// </summary>
        private void CreateSellfactorItems()
        {
            if (_LedgerForm != null && cbShowSellfactor.IsChecked)
            {
                // Without POS access the method leaves before it builds the filters or opens a
                // connection, so the goods table stays as it was and SetCounter is not called.
                if (!SharedData.HasSystemAccess(SharedData.SystemAccessType.POS))
                {
                    return;
                }

                // The first argument picks sale (true) or purchase (false) filtering. Each result
                // is pasted directly into a WHERE clause below, so an empty string means that
                // whole side is skipped.
                var sellFilter = SellFactorFilter(true, false);
                var buyFilter = SellFactorFilter(false, false);
                // Both filters empty means there is nothing to query. The method returns before
                // the data table and connection are created, and SetCounter is not called.
                if (string.IsNullOrEmpty(sellFilter) && string.IsNullOrEmpty(buyFilter))
                {
                    return;
                }

                // This single typed table receives every query's result in turn. It is cleared
                // between queries because Fill adds to the rows already there, and a stale row
                // would otherwise be added to the goods table a second time.
                var dtSell = new dsReports2.ViwAccSellFactorDataTable();
                var conn = PublicValues.GetConnection(120);
                // The adapter is shared through SharedData. Any transaction left on its command is
                // cleared before the connection is replaced, so the command is not tied to a
                // transaction from another connection.
                SharedData.daSellFactor.SelectCommand.Transaction = null;
                // The command timeout is copied from the new connection's ConnectionTimeout. This
                // new connection, timeout and null transaction stay set on the shared command
                // after the method ends; only the command text is put back.
                SharedData.daSellFactor.SelectCommand.CommandTimeout = conn.ConnectionTimeout;
                SharedData.daSellFactor.SelectCommand.Connection = conn;
                // The adapter's own SELECT is saved here. Every finally block below restores it,
                // so later users of the shared adapter get their usual query even when a Fill
                // throws.
                var selectCommandText = SharedData.daSellFactor.SelectCommand.CommandText;
                if (!string.IsNullOrEmpty(sellFilter))
                {
                    try
                    {
                        // The query gives one row for each distinct combination of ID, the four
                        // Control columns, Trailer, Selected and BuyerRef. TrucksWeight is summed
                        // across the grouped view rows, and most other columns take their Min.
                        // This query keeps only rows where ControlA is 1.
                        SharedData.daSellFactor.SelectCommand.CommandText = "SELECT BuyerRef as MainBuyerRef, ID as BuyerRef, (ID) as ID, Min(Number) as Number, Min(OrderDate) as OrderDate, Min(OrderTotalID) as OrderTotalID, Min(OrderControlID) as OrderControlID,Min(OrderDetailID1) as OrderDetailID1, Min(OrderDetailID2) as OrderDetailID2, Min(Type) as Type, Min(Source) as Source, Min(BuyerTotalID) as BuyerTotalID, Min(BuyerControlID) as BuyerControlID, Min(BuyerDetailID1) as BuyerDetailID1, Min(BuyerDetailID2) as BuyerDetailID2, Min(SellerTotalID) as SellerTotalID, Min(SellerControlID) as SellerControlID, Min(SellerDetailID1) as SellerDetailID1, Min(SellerDetailID2) as SellerDetailID2, Min(Request) as Request, Min(RequestUnit) as RequestUnit, Min(RequestText) as RequestText, Min(SendDate) as SendDate, ControlA, ControlB, ControlC, ControlD,Min(SellType) as SellType, Min(SellTime) as SellTime, Min(SellPrice) as SellPrice, Min(BuyType) as BuyType, Min(BuyTime) as BuyTime, Min(BuyPrice) as BuyPrice, Min(City) as City, Min(Destination) as Destination, Min(Address) as Address,Min(DocItemID) as DocItemID, Min(DocItemRelationID) as DocItemRelationID, Min(DocItemType) as DocItemType, Min(Description) as Description, Min(UpdateDate) as UpdateDate, Min(Updater) as Updater, Trailer, Sum(TrucksWeight) as TrucksWeight, Min(OrderDatePer) as OrderDatePer,Selected, Min(TrucksDocItemID) as TrucksDocItemID, Min(PrintCount) as PrintCount, Min(BuyerRef) as BuyerRef, Min(MelliCode) as MelliCode, Min(Tel) as Tel, dbo.FARSI_DATE2(Min(MinDate)) as FirstTruckDatePer, dbo.FARSI_DATE2(Max(MaxDate)) as LastTruckDatePer " +
                                    "FROM ViwAccSellFactorTrucks WITH(NOLOCK) " +
                                    "Where " + sellFilter + " AND ControlA=1 " +
                                    "Group by ID, ControlA, ControlB, ControlC, ControlD, Trailer, Selected, BuyerRef";
                        // Fill adds the grouped rows to dtSell. If it throws, the finally still
                        // restores the command text, and the exception leaves the method before
                        // any goods row is added.
                        SharedData.daSellFactor.Fill(dtSell);
                    }
                    finally
                    {
                        SharedData.daSellFactor.SelectCommand.CommandText = selectCommandText;
                    }

                    // Every sell row fetched with ControlA=1 becomes one goods row.
                    foreach (var viwAccSellFactorRow in dtSell)
                    {
                        // The order account is looked up by its four ID parts. When a match is
                        // found, its Title becomes OrderName, which is then passed into the
                        // description.
                        var orderRow = SharedData.FindAccListRow(viwAccSellFactorRow.OrderTotalID,
                            viwAccSellFactorRow.OrderControlID, viwAccSellFactorRow.OrderDetailID1,
                            viwAccSellFactorRow.OrderDetailID2, true, false);
                        if (orderRow != null)
                        {
                            viwAccSellFactorRow.OrderName = orderRow.Title;
                        }
                        // The kind passed first is 2 on the sell side and 1 on the buy side. The
                        // unit argument is RequestUnit when AllSameUnit is set and TruckUnit
                        // otherwise. The fixed prefix is added in front of whatever the generator
                        // returns.
                        var sellDescription = "بار نرفته - " + SellFactor.GenerateDocDescription(2,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderName,
                            viwAccSellFactorRow.Request * SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                            viwAccSellFactorRow.TrucksWeight, viwAccSellFactorRow.SellPrice, viwAccSellFactorRow.BuyPrice,
                            viwAccSellFactorRow.SellType, viwAccSellFactorRow.SellTime, viwAccSellFactorRow.BuyType,
                            viwAccSellFactorRow.BuyTime, viwAccSellFactorRow.Destination, viwAccSellFactorRow.City,
                            viwAccSellFactorRow.Address, viwAccSellFactorRow.MelliCode,
                            SharedData.AppConfig.Company.SellFactor.AllSameUnit
                                ? viwAccSellFactorRow.RequestUnit
                                : SharedData.AppConfig.Company.SellFactor.TruckUnit, (int)viwAccSellFactorRow.Type,
                            viwAccSellFactorRow.BPeygiri, Convert.ToDouble(viwAccSellFactorRow.Request), "",
                            "", (int)viwAccSellFactorRow.RequestUnit, viwAccSellFactorRow.OrderDate,
                            viwAccSellFactorRow.RequestUnit, "", DateAndTime.Now.Date, "", viwAccSellFactorRow.Source);

                        // The amount is SellPrice times the remaining quantity and goes in the
                        // second amount position, with 0 in the first. With SellPrice 2 and 6500
                        // left, the amount is 13000. Like the other blocks, it passes Number as
                        // the third argument and 0 as the kind.
                        var docItem = dsMain.AccDocumentGoods.AddAccDocumentGoodsRow(viwAccSellFactorRow.ID,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderDate,
                            0, false, -1L, 0L, 0L, 0L, 0L, 0.0m,
                            viwAccSellFactorRow.SellPrice * (viwAccSellFactorRow.Request *
                                                             SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                                                             viwAccSellFactorRow.TrucksWeight), sellDescription,
                            viwAccSellFactorRow.OrderDate, viwAccSellFactorRow.OrderDatePer,
                            viwAccSellFactorRow.OrderDatePer, "", "", "", "", "", 0, 0, false, 0L, 0, 0, 0L, "", 0.0m,
                            0.0m, 0L, 0L, "", 0L, DateAndTime.Now.Date, "", "", "", 0.0m, "-1");
                        // A SellType of 3 gets the light blue colour (166, 215, 233), and every
                        // other sell type gets BurlyWood. The colour is stored as an ARGB integer
                        // on the row.
                        if (viwAccSellFactorRow.SellType == 3)
                        {
                            docItem.BackColor = Color.FromArgb(166, 215, 233).ToArgb();
                        }
                        else
                        {
                            docItem.BackColor = Color.BurlyWood.ToArgb();
                        }
                        // The fore colour is set to null so the row has no explicit text colour,
                        // only a background colour.
                        docItem.SetForeColorNull();
                    }

                    // The ControlA rows were already turned into goods rows. Without this Clear,
                    // the next Fill would keep them in the table and the loop below would add them
                    // again.
                    dtSell.Clear();
                    try
                    {
                        // This query matches the one above except that it filters on ControlB=1
                        // instead of ControlA=1. A group can have both flags set, in which case it
                        // is fetched and added once by each query.
                        SharedData.daSellFactor.SelectCommand.CommandText = "SELECT BuyerRef as MainBuyerRef, ID as BuyerRef, (ID) as ID, Min(Number) as Number, Min(OrderDate) as OrderDate, Min(OrderTotalID) as OrderTotalID, Min(OrderControlID) as OrderControlID,Min(OrderDetailID1) as OrderDetailID1, Min(OrderDetailID2) as OrderDetailID2, Min(Type) as Type, Min(Source) as Source, Min(BuyerTotalID) as BuyerTotalID, Min(BuyerControlID) as BuyerControlID, Min(BuyerDetailID1) as BuyerDetailID1, Min(BuyerDetailID2) as BuyerDetailID2, Min(SellerTotalID) as SellerTotalID, Min(SellerControlID) as SellerControlID, Min(SellerDetailID1) as SellerDetailID1, Min(SellerDetailID2) as SellerDetailID2, Min(Request) as Request, Min(RequestUnit) as RequestUnit, Min(RequestText) as RequestText, Min(SendDate) as SendDate, ControlA, ControlB, ControlC, ControlD,Min(SellType) as SellType, Min(SellTime) as SellTime, Min(SellPrice) as SellPrice, Min(BuyType) as BuyType, Min(BuyTime) as BuyTime, Min(BuyPrice) as BuyPrice, Min(City) as City, Min(Destination) as Destination, Min(Address) as Address,Min(DocItemID) as DocItemID, Min(DocItemRelationID) as DocItemRelationID, Min(DocItemType) as DocItemType, Min(Description) as Description, Min(UpdateDate) as UpdateDate, Min(Updater) as Updater, Trailer, Sum(TrucksWeight) as TrucksWeight, Min(OrderDatePer) as OrderDatePer,Selected, Min(TrucksDocItemID) as TrucksDocItemID, Min(PrintCount) as PrintCount, Min(BuyerRef) as BuyerRef, Min(MelliCode) as MelliCode, Min(Tel) as Tel, dbo.FARSI_DATE2(Min(MinDate)) as FirstTruckDatePer, dbo.FARSI_DATE2(Max(MaxDate)) as LastTruckDatePer " +
                                    "FROM ViwAccSellFactorTrucks WITH(NOLOCK) " +
                                    "Where " + sellFilter + " AND ControlB=1 " +
                                    "Group by ID, ControlA, ControlB, ControlC, ControlD, Trailer, Selected, BuyerRef";
                        SharedData.daSellFactor.Fill(dtSell);
                    }
                    finally
                    {
                        SharedData.daSellFactor.SelectCommand.CommandText = selectCommandText;
                    }

                    // This loop does the same work as the ControlA loop for the ControlB rows: it
                    // sets the order name, builds the description, adds the goods row and applies
                    // the colour.
                    foreach (dsReports2.ViwAccSellFactorRow viwAccSellFactorRow in dtSell)
                    {
                        var orderRow = SharedData.FindAccListRow(viwAccSellFactorRow.OrderTotalID,
                            viwAccSellFactorRow.OrderControlID, viwAccSellFactorRow.OrderDetailID1,
                            viwAccSellFactorRow.OrderDetailID2, true, false);
                        if (orderRow != null)
                        {
                            viwAccSellFactorRow.OrderName = orderRow.Title;
                        }
                        var purchaseDescription = "بار نرفته - " + SellFactor.GenerateDocDescription(2,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderName,
                            viwAccSellFactorRow.Request * SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                            viwAccSellFactorRow.TrucksWeight, viwAccSellFactorRow.SellPrice, viwAccSellFactorRow.BuyPrice,
                            viwAccSellFactorRow.SellType, viwAccSellFactorRow.SellTime, viwAccSellFactorRow.BuyType,
                            viwAccSellFactorRow.BuyTime, viwAccSellFactorRow.Destination, viwAccSellFactorRow.City,
                            viwAccSellFactorRow.Address, viwAccSellFactorRow.MelliCode,
                            SharedData.AppConfig.Company.SellFactor.AllSameUnit
                                ? viwAccSellFactorRow.RequestUnit
                                : SharedData.AppConfig.Company.SellFactor.TruckUnit, (int)viwAccSellFactorRow.Type,
                            viwAccSellFactorRow.BPeygiri, Convert.ToDouble(viwAccSellFactorRow.Request), "",
                            "", (int)viwAccSellFactorRow.RequestUnit, viwAccSellFactorRow.OrderDate,
                            viwAccSellFactorRow.RequestUnit, "", DateAndTime.Now.Date, "", viwAccSellFactorRow.Source);

                        // As in the ControlA block: Number as the third argument, 0 as the kind,
                        // and SellPrice times the quantity left as the amount.
                        var docItem = dsMain.AccDocumentGoods.AddAccDocumentGoodsRow(viwAccSellFactorRow.ID,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderDate,
                            0, false, -1L, 0L, 0L, 0L, 0L, 0.0m,
                            viwAccSellFactorRow.SellPrice * (viwAccSellFactorRow.Request *
                                                             SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                                                             viwAccSellFactorRow.TrucksWeight), purchaseDescription,
                            viwAccSellFactorRow.OrderDate, viwAccSellFactorRow.OrderDatePer,
                            viwAccSellFactorRow.OrderDatePer, "", "", "", "", "", 0, 0, false, 0L, 0, 0, 0L, "", 0.0m,
                            0.0m, 0L, 0L, "", 0L, DateAndTime.Now.Date, "", "", "", 0.0m, "-1");
                        if (viwAccSellFactorRow.SellType == 3)
                        {
                            docItem.BackColor = Color.FromArgb(166, 215, 233).ToArgb();
                        }
                        else
                        {
                            docItem.BackColor = Color.BurlyWood.ToArgb();
                        }
                        docItem.SetForeColorNull();
                    }
                }

                // The buy side runs on its own. It depends only on buyFilter, so it still runs
                // when the sell side was skipped.
                if (!string.IsNullOrEmpty(buyFilter))
                {
                    // This Clear removes any ControlB sell rows left in the table, so they are not
                    // treated as purchases.
                    dtSell.Clear();
                    try
                    {
                        // This is the same grouped query as on the sell side, but filtered by
                        // buyFilter and ControlA=1.
                        SharedData.daSellFactor.SelectCommand.CommandText = "SELECT BuyerRef as MainBuyerRef, ID as BuyerRef, (ID) as ID, Min(Number) as Number, Min(OrderDate) as OrderDate, Min(OrderTotalID) as OrderTotalID, Min(OrderControlID) as OrderControlID,Min(OrderDetailID1) as OrderDetailID1, Min(OrderDetailID2) as OrderDetailID2, Min(Type) as Type, Min(Source) as Source, Min(BuyerTotalID) as BuyerTotalID, Min(BuyerControlID) as BuyerControlID, Min(BuyerDetailID1) as BuyerDetailID1, Min(BuyerDetailID2) as BuyerDetailID2, Min(SellerTotalID) as SellerTotalID, Min(SellerControlID) as SellerControlID, Min(SellerDetailID1) as SellerDetailID1, Min(SellerDetailID2) as SellerDetailID2, Min(Request) as Request, Min(RequestUnit) as RequestUnit, Min(RequestText) as RequestText, Min(SendDate) as SendDate, ControlA, ControlB, ControlC, ControlD,Min(SellType) as SellType, Min(SellTime) as SellTime, Min(SellPrice) as SellPrice, Min(BuyType) as BuyType, Min(BuyTime) as BuyTime, Min(BuyPrice) as BuyPrice, Min(City) as City, Min(Destination) as Destination, Min(Address) as Address,Min(DocItemID) as DocItemID, Min(DocItemRelationID) as DocItemRelationID, Min(DocItemType) as DocItemType, Min(Description) as Description, Min(UpdateDate) as UpdateDate, Min(Updater) as Updater, Trailer, Sum(TrucksWeight) as TrucksWeight, Min(OrderDatePer) as OrderDatePer,Selected, Min(TrucksDocItemID) as TrucksDocItemID, Min(PrintCount) as PrintCount, Min(BuyerRef) as BuyerRef, Min(MelliCode) as MelliCode, Min(Tel) as Tel, dbo.FARSI_DATE2(Min(MinDate)) as FirstTruckDatePer, dbo.FARSI_DATE2(Max(MaxDate)) as LastTruckDatePer " +
                                    "FROM ViwAccSellFactorTrucks WITH(NOLOCK) " +
                                    "Where " + buyFilter + " AND ControlA=1 " +
                                    "Group by ID, ControlA, ControlB, ControlC, ControlD, Trailer, Selected, BuyerRef";
                        SharedData.daSellFactor.Fill(dtSell);
                    }
                    finally
                    {
                        SharedData.daSellFactor.SelectCommand.CommandText = selectCommandText;
                    }

                    foreach (dsReports2.ViwAccSellFactorRow viwAccSellFactorRow in dtSell)
                    {
                        var orderRow = SharedData.FindAccListRow(viwAccSellFactorRow.OrderTotalID,
                            viwAccSellFactorRow.OrderControlID, viwAccSellFactorRow.OrderDetailID1,
                            viwAccSellFactorRow.OrderDetailID2, true, false);
                        if (orderRow != null)
                        {
                            viwAccSellFactorRow.OrderName = orderRow.Title;
                        }

                        // Kind 1 is passed to the description generator here instead of 2. All the
                        // other arguments, including the remaining-quantity formula, match the
                        // sell blocks.
                        var sellDescription = "بار نرفته - " + SellFactor.GenerateDocDescription(1,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderName,
                            viwAccSellFactorRow.Request * SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                            viwAccSellFactorRow.TrucksWeight, viwAccSellFactorRow.SellPrice, viwAccSellFactorRow.BuyPrice,
                            viwAccSellFactorRow.SellType, viwAccSellFactorRow.SellTime, viwAccSellFactorRow.BuyType,
                            viwAccSellFactorRow.BuyTime, viwAccSellFactorRow.Destination, viwAccSellFactorRow.City,
                            viwAccSellFactorRow.Address, viwAccSellFactorRow.MelliCode,
                            SharedData.AppConfig.Company.SellFactor.AllSameUnit
                                ? viwAccSellFactorRow.RequestUnit
                                : SharedData.AppConfig.Company.SellFactor.TruckUnit, (int)viwAccSellFactorRow.Type,
                            viwAccSellFactorRow.BPeygiri, Convert.ToDouble(viwAccSellFactorRow.Request), "",
                            "", (int)viwAccSellFactorRow.RequestUnit, viwAccSellFactorRow.OrderDate,
                            viwAccSellFactorRow.RequestUnit, "", DateAndTime.Now.Date, "", viwAccSellFactorRow.Source);

                        // For purchases the amount is BuyPrice times the remaining quantity and
                        // goes in the first amount position, with 0.0 in the second. This is the
                        // reverse of the sell blocks. With BuyPrice 3 and 6500 left, the first
                        // amount is 19500.
                        var docItem = dsMain.AccDocumentGoods.AddAccDocumentGoodsRow(viwAccSellFactorRow.ID,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderDate,
                            0, false, -1L, 0L, 0L, 0L, 0L,
                            viwAccSellFactorRow.BuyPrice * (viwAccSellFactorRow.Request *
                                                            SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                                                            viwAccSellFactorRow.TrucksWeight), 0.0m,
                            sellDescription,
                            viwAccSellFactorRow.OrderDate, viwAccSellFactorRow.OrderDatePer,
                            viwAccSellFactorRow.OrderDatePer, "", "", "", "", "", 0, 0, false, 0L, 0, 0, 0L, "", 0.0m,
                            0.0m, 0L, 0L, "", 0L, DateAndTime.Now.Date, "", "", "", 0.0m, "-1");
                        // The colour is chosen by BuyType instead of SellType. A BuyType of 3 gets
                        // the light blue colour, and any other value gets BurlyWood.
                        if (viwAccSellFactorRow.BuyType == 3)
                        {
                            docItem.BackColor = Color.FromArgb(166, 215, 233).ToArgb();
                        }
                        else
                        {
                            docItem.BackColor = Color.BurlyWood.ToArgb();
                        }
                        docItem.SetForeColorNull();
                    }

                    // The ControlA buy rows are cleared before the ControlB refill so each
                    // purchase group is added only once per query.
                    dtSell.Clear();
                    try
                    {
                        // This is the buy-side query for ControlB=1, using the same grouping and
                        // the same aggregates as the other three queries.
                        SharedData.daSellFactor.SelectCommand.CommandText = "SELECT BuyerRef as MainBuyerRef, ID as BuyerRef, (ID) as ID, Min(Number) as Number, Min(OrderDate) as OrderDate, Min(OrderTotalID) as OrderTotalID, Min(OrderControlID) as OrderControlID,Min(OrderDetailID1) as OrderDetailID1, Min(OrderDetailID2) as OrderDetailID2, Min(Type) as Type, Min(Source) as Source, Min(BuyerTotalID) as BuyerTotalID, Min(BuyerControlID) as BuyerControlID, Min(BuyerDetailID1) as BuyerDetailID1, Min(BuyerDetailID2) as BuyerDetailID2, Min(SellerTotalID) as SellerTotalID, Min(SellerControlID) as SellerControlID, Min(SellerDetailID1) as SellerDetailID1, Min(SellerDetailID2) as SellerDetailID2, Min(Request) as Request, Min(RequestUnit) as RequestUnit, Min(RequestText) as RequestText, Min(SendDate) as SendDate, ControlA, ControlB, ControlC, ControlD,Min(SellType) as SellType, Min(SellTime) as SellTime, Min(SellPrice) as SellPrice, Min(BuyType) as BuyType, Min(BuyTime) as BuyTime, Min(BuyPrice) as BuyPrice, Min(City) as City, Min(Destination) as Destination, Min(Address) as Address,Min(DocItemID) as DocItemID, Min(DocItemRelationID) as DocItemRelationID, Min(DocItemType) as DocItemType, Min(Description) as Description, Min(UpdateDate) as UpdateDate, Min(Updater) as Updater, Trailer, Sum(TrucksWeight) as TrucksWeight, Min(OrderDatePer) as OrderDatePer,Selected, Min(TrucksDocItemID) as TrucksDocItemID, Min(PrintCount) as PrintCount, Min(BuyerRef) as BuyerRef, Min(MelliCode) as MelliCode, Min(Tel) as Tel, dbo.FARSI_DATE2(Min(MinDate)) as FirstTruckDatePer, dbo.FARSI_DATE2(Max(MaxDate)) as LastTruckDatePer " +
                                    "FROM ViwAccSellFactorTrucks WITH(NOLOCK) " +
                                    "Where " + buyFilter + " AND ControlB=1 " +
                                    "Group by ID, ControlA, ControlB, ControlC, ControlD, Trailer, Selected, BuyerRef";
                        SharedData.daSellFactor.Fill(dtSell);
                    }
                    finally
                    {
                        SharedData.daSellFactor.SelectCommand.CommandText = selectCommandText;
                    }

                    // Each purchase row with ControlB set is added the same way as in the ControlA
                    // buy loop above.
                    foreach (var viwAccSellFactorRow in dtSell)
                    {
                        var orderRow = SharedData.FindAccListRow(viwAccSellFactorRow.OrderTotalID,
                            viwAccSellFactorRow.OrderControlID, viwAccSellFactorRow.OrderDetailID1,
                            viwAccSellFactorRow.OrderDetailID2, true, false);
                        if (orderRow != null)
                        {
                            viwAccSellFactorRow.OrderName = orderRow.Title;
                        }

                        // The description arguments match the ControlA buy block, including kind 1
                        // and the unit chosen by AllSameUnit.
                        var purchaseDescription = "بار نرفته - " + SellFactor.GenerateDocDescription(1,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderName,
                            viwAccSellFactorRow.Request * SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                            viwAccSellFactorRow.TrucksWeight, viwAccSellFactorRow.SellPrice, viwAccSellFactorRow.BuyPrice,
                            viwAccSellFactorRow.SellType, viwAccSellFactorRow.SellTime, viwAccSellFactorRow.BuyType,
                            viwAccSellFactorRow.BuyTime, viwAccSellFactorRow.Destination, viwAccSellFactorRow.City,
                            viwAccSellFactorRow.Address, viwAccSellFactorRow.MelliCode,
                            SharedData.AppConfig.Company.SellFactor.AllSameUnit
                                ? viwAccSellFactorRow.RequestUnit
                                : SharedData.AppConfig.Company.SellFactor.TruckUnit, (int)viwAccSellFactorRow.Type,
                            viwAccSellFactorRow.BPeygiri, Convert.ToDouble(viwAccSellFactorRow.Request), "", "",
                            (int)viwAccSellFactorRow.RequestUnit, viwAccSellFactorRow.OrderDate,
                            viwAccSellFactorRow.RequestUnit, "", DateAndTime.Now.Date, "", viwAccSellFactorRow.Source);

                        // As in the ControlA buy block, BuyPrice times the remaining quantity goes
                        // in the first amount position and 0.0 in the second.
                        var docItem = dsMain.AccDocumentGoods.AddAccDocumentGoodsRow(viwAccSellFactorRow.ID,
                            viwAccSellFactorRow.Number, viwAccSellFactorRow.Number, viwAccSellFactorRow.OrderDate,
                            0, false, -1L, 0L, 0L, 0L, 0L,
                            viwAccSellFactorRow.BuyPrice * (viwAccSellFactorRow.Request *
                                                            SharedData.AppConfig.Company.SellFactor.UnitMultiply -
                                                            viwAccSellFactorRow.TrucksWeight), 0.0m,
                            purchaseDescription,
                            viwAccSellFactorRow.OrderDate, viwAccSellFactorRow.OrderDatePer,
                            viwAccSellFactorRow.OrderDatePer, "", "", "", "", "", 0, 0, false, 0L, 0, 0, 0L, "", 0.0m,
                            0.0m, 0L, 0L, "", 0L, DateAndTime.Now.Date, "", "", "", 0.0m, "-1");
                        // The colour here follows BuyType, as in the other purchase loop.
                        if (viwAccSellFactorRow.BuyType == 3)
                        {
                            docItem.BackColor = Color.FromArgb(166, 215, 233).ToArgb();
                        }
                        else
                        {
                            docItem.BackColor = Color.BurlyWood.ToArgb();
                        }
                        docItem.SetForeColorNull();
                    }
                }
                // SetCounter runs once, after whichever blocks have run, so it sees every added
                // goods row. It is not reached on any of the early returns.
                SetCounter();
                // The reused table is emptied and disposed only after the last query has been
                // processed. The goods rows were added to dsMain and do not depend on it.
                dtSell.Clear();
                dtSell.Dispose();
            }
        }

        /// <summary>
        /// This handler acts as a one-shot filter. When BypassKey is set, the current key press is
        /// marked handled and the flag is turned off, so the next key press gets through.
        /// </summary>
        private void me_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (BypassKey)
            {
                // Setting Handled stops the character from being processed any further. Clearing
                // BypassKey right after limits this to a single key press.
                e.Handled = true;
                BypassKey = false;
            }
        }
    }
}

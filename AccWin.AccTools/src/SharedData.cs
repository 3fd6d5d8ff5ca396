/*
 * Keeps the program's shared database state in static fields: the SQL connections, the data
 * adapters, the typed data sets and the connection settings. It also holds helpers that work on
 * that state. SetConnection points an adapter's commands at a connection, by default
 * MainConnection. The Find methods search rows already loaded into dsoAccounts, and never query
 * the server themselves. FindCostCenter and FindProject with a code and a title create a missing
 * AccDetail row and save it at once through daDetail. SendStringToKeyboard inserts text into the
 * focused text box of a form, and SaveSetting and LoadSetting write and re-read the user settings.
 */
using System;
using AccWin.AccTools.My;
using System.Data;
using System.Data.SqlClient;
using System.Management;
using System.Runtime.CompilerServices;
using DorraTia;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using Microsoft.VisualBasic;
using System.Windows.Forms;

namespace AccWin.AccTools
{
    public partial class SharedData
    {
        public static bool IsMultiuser = true;


        public static bool DoMultiuser = false;

        /// <summary>
        /// The connection that the one-argument SetConnection overloads use, so it must be assigned
        /// before they are called.
        /// </summary>
        public static SqlConnection MainConnection;

        public static SqlConnection LockConnection;

        /// <summary>
        /// The SqlDataAdapter fields have no initializer and start null. Calling SetConnection or
        /// Update on one that was never assigned throws NullReferenceException.
        /// </summary>
        public static SqlDataAdapter daCommittee;

        public static SqlDataAdapter daControl;

        public static SqlDataAdapter daControlDetail;

        /// <summary>
        /// The adapter that FindCostCenter(Code, Title) and FindProject(Code, Title) use to save a
        /// newly created AccDetail row.
        /// </summary>
        public static SqlDataAdapter daDetail;

        public static SqlDataAdapter daDetailDetail;

        public static SqlDataAdapter daUnitConvertor;

        public static SqlDataAdapter daTotal;

        public static SqlDataAdapter daDocHeader;

        public static SqlDataAdapter daDocItem;

        public static SqlDataAdapter daPersonInfo;

        public static SqlDataAdapter daWarehouseInfo;

        public static SqlDataAdapter daAppSetting;

        public static SqlDataAdapter daAccValuesInDocs;

        public static SqlDataAdapter daTotalControl;

        public static SqlDataAdapter daSmallLists;

        public static SqlDataAdapter daSelAndBuyForm1;

        public static SqlDataAdapter daSellFactor;

        public static SqlDataAdapter daSellFactorTrucks;

        public static SqlDataAdapter daSellFactorTrucksView;

        public static SqlDataAdapter daSellFactorShip;

        public static SqlDataAdapter daChequeInfo;

        public static SqlDataAdapter daChequeOut;

        public static SqlDataAdapter daChequeOutItemInfo;

        public static SqlDataAdapter daChequeIn;

        public static SqlDataAdapter daWarehouse;

        public static SqlDataAdapter daWarehouseDetails;

        public static SqlDataAdapter daWarehouseDelivery;

        public static SqlDataAdapter daDocAttach;

        public static SqlDataAdapter daViwWarehousDetails;

        public static ToolStripSeparator MenuItem5;

        public static SqlDataAdapter daChequeInCredit;

        public static SqlDataAdapter daChequeInOwner;

        public static SqlDataAdapter daChequeOutDebit;

        public static SqlDataAdapter daChequeFree;

        public static SqlDataAdapter daAccBenefitList;

        public static SqlDataAdapter daUserNotes;

        public static SqlDataAdapter daViwFactorDetail;

        public static SqlDataAdapter daWareCount;

        public static SqlDataAdapter daViwWareCount;

        public static SqlDataAdapter daFactor;

        public static AccWinData.dsLogsTableAdapters.SellFactorTableAdapter daLogsSellFactor;

        public static AccWinData.dsLogsTableAdapters.SellFactorTrucksTableAdapter daLogsSellFactorTrucks;

        public static AccWinData.dsLogsTableAdapters.FactorTableAdapter daLogsFactor;

        public static AccWinData.dsLogsTableAdapters.FactorDetailTableAdapter daLogsFactorDetail;

        public static AccWinData.dsLogsTableAdapters.DocTableAdapter daLogsDoc;

        public static AccWinData.dsLogsTableAdapters.DocItemTableAdapter daLogsDocItem;

        public static SqlDataAdapter daFactorDetail;

        /// <summary>
        /// Unlike the SqlDataAdapter fields, this typed adapter and the data sets below are created
        /// when the class is first used, so they are never null at the start.
        /// </summary>
        public static AccWinData.dsDocTableAdapters.AccPaiedForTableAdapter daPayedFor = new AccWinData.dsDocTableAdapters.AccPaiedForTableAdapter();

        /// <summary>
        /// The data set that every Find method in this class searches, through DataTable.Select. A
        /// lookup only sees the rows that have already been loaded into it.
        /// </summary>
        public static AccWinData.dsAccounts dsoAccounts = new AccWinData.dsAccounts();

        public static AccWinData.dsAccounts dsoSAccounts = new AccWinData.dsAccounts();

        public static AccWinData.dsAccounts dsoFAccounts = new AccWinData.dsAccounts();

        public static AccWinData.dsAccounts dsoCCAccounts = new AccWinData.dsAccounts();

        public static AccWinData.dsAccounts dsoPrAccounts = new AccWinData.dsAccounts();

        public static AccWinData.dsDoc dsoDoc = new AccWinData.dsDoc();

        public static AccWinData.dsApplication dsoApp = new AccWinData.dsApplication();

        public static AccWinData.dsUser dsoUsers = new AccWinData.dsUser();

        public static AccWinData.dsLogs dsoLogs = new AccWinData.dsLogs();

        public static AccWinData.dsDoc.AccValuesInDocsDataTable dtAccValuesInDocs = new AccWinData.dsDoc.AccValuesInDocsDataTable();

        /// <summary>
        /// Start values of the connection settings. They are public and static, so any code can
        /// replace them.
        /// </summary>
        public static string CurDataBase = "master";

        public static string CurDBServer = "(local)";

        // The SQL login comes from the program's settings (appSettings DBUser and DBPass).
        public static string CurDBUser = System.Configuration.ConfigurationManager.AppSettings["DBUser"] ?? string.Empty;

        public static string CurDBPass = System.Configuration.ConfigurationManager.AppSettings["DBPass"] ?? string.Empty;

        public static string CurDBFilename = string.Empty;

        public static bool CurUseSQLUser = true;

        /// <summary>
        /// Assigns through the BackgroundTasks property, which the attribute on _BackgroundTasks
        /// names as that field's accessor, so the worker exists before any member of the class is
        /// used.
        /// </summary>
        static SharedData()
        {
            BackgroundTasks = new BackgroundWorker();
        }

        /// <summary>
        /// Points all four commands of the adapter at Conn, so Fill and Update use the same
        /// connection. Every command must be non-null, or the matching assignment throws
        /// NullReferenceException.
        /// </summary>
        public static void SetConnection(SqlDataAdapter da, SqlConnection Conn)
        {
            da.SelectCommand.Connection = Conn;
            da.UpdateCommand.Connection = Conn;
            da.InsertCommand.Connection = Conn;
            da.DeleteCommand.Connection = Conn;
        }

        /// <summary>
        /// The typed adapter has no public command properties to set, so the connection is handed
        /// to its own SetConnection method.
        /// </summary>
        public static void SetConnection(AccWinData.dsDocTableAdapters.AccPaiedForTableAdapter da, SqlConnection Conn)
        {
            da.SetConnection(Conn);
        }

        public static void SetConnection(SqlDataAdapter da)
        {
            SetConnection(da, MainConnection);
        }

        public static void SetConnection(AccWinData.dsDocTableAdapters.AccPaiedForTableAdapter da)
        {
            SetConnection(da, MainConnection);
        }

        /// <summary>
        /// The data set that FindAccListClearCash empties.
        /// </summary>
        private static AccWinData.dsAccounts dsTemp = new AccWinData.dsAccounts();

        public static bool UseAccTemp = true;

        private static long UpdateTreeMainTicks;

        private static long FillTreeMainTicks;

        private static bool FillTreeMainWorks = false;

        private static bool AccFillFull = true;

        private static string XMLFile = string.Empty;

        private static string BadCodes = string.Empty;

        public static bool ChangeAccountDigits = false;

        private static AccWinData.dsDoc.AccValuesInDocsDataTable
            dtAccValuesInDocsFilterd = new AccWinData.dsDoc.AccValuesInDocsDataTable();

        /// <summary>
        /// Inserts Text into the text box that has focus on activeChild. Nothing happens when there
        /// is no form, no active control, or a control of a type not listed here.
        /// </summary>
        public static void SendStringToKeyboard(Form activeChild, string Text)
        {
            string Result = string.Empty;
            if (activeChild != null)
            {
                try
                {
                    TextBox Box = null;
                    Control Control = activeChild.ActiveControl;
                    // A form with no focused control has nothing to type into.
                    if (Control is null)
                        return;
                    // The types are compared with GetType() ==, so they must match exactly. A
                    // subclass of TextBox does not match the TextBox branch, which is why
                    // QuickListTextbox has a branch of its own.
                    if (Control.GetType() ==  typeof(DorraTia.UcSearchBox))
                    {
                        Box = ((DorraTia.UcSearchBox)Control).txtBox;
                    }
                    else if (Control.GetType() ==  typeof(TextBox))
                    {
                        Box = (TextBox)Control;
                    }
                    else if (Control.GetType() ==  typeof(AccAccountFull))
                    {
                        Box = ((AccAccountFull)Control).txtTitle;
                    }
                    else if (Control.GetType() ==  typeof(ucDocItems))
                    {
                        // In a document-items control, only the account title or the description
                        // box can receive the text. If neither has focus, Box stays null and
                        // nothing is inserted.
                        if (((ucDocItems)Control).acAccTitle.txtTitle.Focused)
                        {
                            Box = ((ucDocItems)Control).acAccTitle.txtTitle;
                        }
                        else if (((ucDocItems)Control).txtDescription.Focused)
                        {
                            Box = ((ucDocItems)Control).txtDescription;
                            // In the description, the token «<<حساب>>» is replaced by the text of
                            // the account title box before insertion. For example, with the title
                            // "Cash", "Paid from <<حساب>>" becomes "Paid from Cash".
                            Text = Text.Replace("<<حساب>>", ((ucDocItems)Control).acAccTitle.txtTitle.Text);
                        }
                    }
                    else if (Control.GetType() ==  typeof(QuickListTextbox))
                    {
                        Box = (TextBox)Control;
                    }

                    if (Box != null)
                    {
                        // The insert point is the end of the selection. For "hello" with
                        // SelectionStart 1 and SelectionLength 2, P is 3, and inserting "ab" gives
                        // "helablo" with the caret at 5.
                        int P = Box.SelectionStart + Box.SelectionLength;
                        Result = Box.Text.Substring(0, P) + Text;
                        // Substring(P) with P equal to the length would only add an empty string,
                        // so the tail is appended only when text follows the insert point.
                        if (P < Box.Text.Length)
                        {
                            Result += Box.Text.Substring(P);
                        }

                        Box.Text = Result;
                        // Setting Text resets the caret, so it is placed again, just after the
                        // inserted text.
                        Box.SelectionStart = P + Text.Length;
                    }
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Writes the current values of the user settings to storage.
        /// </summary>
        public static void SaveSetting()
        {
            MySettingsProperty.Settings.Save();
        }

        /// <summary>
        /// Re-reads the settings from storage, so values changed since the last SaveSetting are
        /// lost.
        /// </summary>
        public static void LoadSetting()
        {
            MySettingsProperty.Settings.Reload();
        }

        private static bool SuspendFillTreeValue = false;

        /// <summary>
        /// The attribute ties this field to the BackgroundTasks property, which the static
        /// constructor assigns.
        /// </summary>
        [AccessedThroughProperty("BackgroundTasks")]
        private static BackgroundWorker _BackgroundTasks;

        private static bool StopUpdateTreeValue = false;

        public static long UpdateTreeTicks;

        private static string CommCode;

        private static string CommTitle;

        private static int CommType;

        private static int ShowState;

        /// <summary>
        /// FindCostCenterByTitle reads AppConfig.Global, so AppConfig must be set before that call.
        /// </summary>
        public static AccConfigurationValues AppConfig;

        private static string TitlePattern;

        private static readonly char[] sa = "This is a Test...AAAAABAAABBABBBA".ToCharArray();

        private static string HelpFile;

        /// <summary>
        /// Finds the account that belongs to the warehouse item with this barcode. InfoRow receives
        /// the item's warehouse info row, and the method returns the matching AccList row or null.
        /// </summary>
        public static AccWinData.dsAccounts.AccListRow
            FindAccListRowByBarcode(string BarCode, ref AccWinData.dsAccounts.AccWarehouseInfoRow InfoRow)
        {
            // A null, empty or blank barcode returns null at once and leaves InfoRow unchanged.
            if (string.IsNullOrWhiteSpace(BarCode))
            {
                return null;
            }

            var FilRow =
                (AccWinData.dsAccounts.AccWarehouseInfoRow[])
                SharedData.dsoAccounts.AccWarehouseInfo.Select(string.Format("Barcode='{0}'", BarCode));
            // If no exact match is found, the code is searched for inside a list stored with
            // commas around each entry. The pattern '%,222,%' matches ",111,222,", so each stored
            // code needs a comma before and after it to be found this way.
            if (FilRow.Length <= 0)
            {
                FilRow = (AccWinData.dsAccounts.AccWarehouseInfoRow[])
                         SharedData.dsoAccounts.AccWarehouseInfo.Select(string.Format("Barcode like '%,{0},%'", BarCode));
            }

            if (FilRow.Length > 0)
            {
                // When several items share the code, the message reports the code and the count,
                // and the first row that Select returned is used.
                if (FilRow.Length > 1)
                {
                    AzMsgBox.Show(string.Format("بار کد «{0}» برای «{1}» کالا وجود دارد. کالای اول استفاده شد.", BarCode, FilRow.Length));
                }

                AccWinData.dsAccounts.AccListRow[] FilListRows = null;
                // Type says which level of the account tree AccID refers to. Type 0 looks for the
                // total row, where the control and both detail IDs are 0. Type 1 looks for a
                // control row with no details. Type 2 matches DetailID1 with DetailID2 equal to 0.
                // Type 3 matches DetailID2. Each result is sorted by Code.
                switch (FilRow[0].Type)
                {
                    case 0:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("TotalID={0} AND ControlID=0 AND DetailID1=0 AND DetailID2=0",
                                              FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 1:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(string.Format(
                                                                                                                       "ControlID={0} AND DetailID1=0 AND DetailID2=0",
                                                                                                                       FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 2:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                DataViewRowState.CurrentRows);
                            break;
                        }

                    case 3:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 4:
                        {
                            // Type 4 first tries AccID as DetailID2 and takes that result only if
                            // exactly one row matches. With zero or several matches, it searches
                            // again with AccID as DetailID1 and DetailID2 equal to 0.
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            if (FilListRows.Length != 1)
                            {
                                FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                    string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                    DataViewRowState.CurrentRows);
                            }

                            break;
                        }
                }

                // InfoRow is set whenever a warehouse row is found, even if no account row matches
                // and the method returns null.
                InfoRow = FilRow[0];
                if (FilListRows.Length > 0)
                {
                    // Rows are sorted by Code, so the account with the lowest code is returned.
                    return FilListRows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Works like FindAccListRowByBarcode but matches the StandardCode column: an exact match
        /// first, then the comma-separated list.
        /// </summary>
        public static AccWinData.dsAccounts.AccListRow
            FindAccListRowByStandardCode(string StandardCode,
                                         ref AccWinData.dsAccounts.AccWarehouseInfoRow InfoRow)
        {
            if (string.IsNullOrWhiteSpace(StandardCode))
            {
                return null;
            }

            var FilRow =
                (AccWinData.dsAccounts.AccWarehouseInfoRow[])
                SharedData.dsoAccounts.AccWarehouseInfo.Select(string.Format("StandardCode='{0}'", StandardCode));
            if (FilRow.Length <= 0)
            {
                FilRow = (AccWinData.dsAccounts.AccWarehouseInfoRow[])
                         SharedData.dsoAccounts.AccWarehouseInfo.Select(string.Format("StandardCode like '%,{0},%'", StandardCode));
            }

            if (FilRow.Length > 0)
            {
                if (FilRow.Length > 1)
                {
                    // The same duplicate message as the barcode lookup is shown, with the standard
                    // code and the number of items.
                    AzMsgBox.Show(string.Format("بار کد «{0}» برای «{1}» کالا وجود دارد. کالای اول استفاده شد.", StandardCode, FilRow.Length));
                }

                AccWinData.dsAccounts.AccListRow[] FilListRows = null;
                // The same mapping from Type to account level as in the barcode lookup, including
                // the fallback from DetailID2 to DetailID1 for Type 4.
                switch (FilRow[0].Type)
                {
                    case 0:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("TotalID={0} AND ControlID=0 AND DetailID1=0 AND DetailID2=0",
                                              FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 1:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(string.Format(
                                                                                                                       "ControlID={0} AND DetailID1=0 AND DetailID2=0",
                                                                                                                       FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 2:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                DataViewRowState.CurrentRows);
                            break;
                        }

                    case 3:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 4:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            if (FilListRows.Length != 1)
                            {
                                FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                    string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                    DataViewRowState.CurrentRows);
                            }

                            break;
                        }
                }

                // InfoRow is set from the first item even when no account row matches it.
                InfoRow = FilRow[0];
                if (FilListRows.Length > 0)
                {
                    return FilListRows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a person's account by phone number. The number is compared with both the Mobile
        /// and the Tel1 column in AccPersonInfo, and InfoRow receives the person row.
        /// </summary>
        public static AccWinData.dsAccounts.AccListRow
            FindAccListRowByPhone(string Phone, ref AccWinData.dsAccounts.AccPersonInfoRow InfoRow)
        {
            if (string.IsNullOrWhiteSpace(Phone))
            {
                return null;
            }

            var FilRow =
                (AccWinData.dsAccounts.AccPersonInfoRow[])
                SharedData.dsoAccounts.AccPersonInfo.Select(string.Format("Mobile='{0}' OR Tel1='{1}'", Phone, Phone));
            // The fallback searches both columns for the number inside a comma-separated list, for
            // example ",0912,0935,".
            if (FilRow.Length <= 0)
            {
                FilRow = (AccWinData.dsAccounts.AccPersonInfoRow[])
                         SharedData.dsoAccounts.AccPersonInfo.Select(string.Format(
                                                                         "Mobile like '%,{0},%' OR Tel1 like '%,{1},%'", Phone, Phone));
            }

            if (FilRow.Length > 0)
            {
                if (FilRow.Length > 1)
                {
                    // When several people share the number, the message reports it with the count,
                    // and the first person is used.
                    AzMsgBox.Show(string.Format("تلفن «{0}» برای «{1}» شخص وجود دارد. شخص اول استفاده شد.", Phone, FilRow.Length));
                }

                AccWinData.dsAccounts.AccListRow[] FilListRows = null;
                // The person row's Type selects the account level, with the same five cases as the
                // warehouse lookups.
                switch (FilRow[0].Type)
                {
                    case 0:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("TotalID={0} AND ControlID=0 AND DetailID1=0 AND DetailID2=0",
                                              FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 1:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(string.Format(
                                                                                                                       "ControlID={0} AND DetailID1=0 AND DetailID2=0",
                                                                                                                       FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 2:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                DataViewRowState.CurrentRows);
                            break;
                        }

                    case 3:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 4:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            if (FilListRows.Length != 1)
                            {
                                FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                    string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                    DataViewRowState.CurrentRows);
                            }

                            break;
                        }
                }

                // InfoRow is set from the first person found, whether or not an account row is
                // returned.
                InfoRow = FilRow[0];
                if (FilListRows.Length > 0)
                {
                    return FilListRows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a person's account by the value in the MelliID column: an exact match first, then
        /// the value inside a comma-separated list.
        /// </summary>
        public static AccWinData.dsAccounts.AccListRow
            FindAccListRowByShenase(string Shenase, ref AccWinData.dsAccounts.AccPersonInfoRow InfoRow)
        {
            if (string.IsNullOrWhiteSpace(Shenase))
            {
                return null;
            }

            var FilRow = (AccWinData.dsAccounts.AccPersonInfoRow[])SharedData.dsoAccounts.AccPersonInfo.Select(
                string.Format("MelliID='{0}'", Shenase));
            if (FilRow.Length <= 0)
            {
                FilRow = (AccWinData.dsAccounts.AccPersonInfoRow[])SharedData.dsoAccounts.AccPersonInfo.Select(
                    string.Format("MelliID like '%,{0},%'", Shenase));
            }

            if (FilRow.Length > 0)
            {
                if (FilRow.Length > 1)
                {
                    // Duplicates are reported with the value and the number of people, and the
                    // first person is used.
                    AzMsgBox.Show(string.Format("کد/شناسه ملی «{0}» برای «{1}» شخص وجود دارد. شخص اول استفاده شد.", Shenase, FilRow.Length));
                }

                AccWinData.dsAccounts.AccListRow[] FilListRows = null;
                // The same mapping from Type to account level as the other person and item
                // lookups.
                switch (FilRow[0].Type)
                {
                    case 0:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("TotalID={0} AND ControlID=0 AND DetailID1=0 AND DetailID2=0",
                                              FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 1:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(string.Format(
                                                                                                                       "ControlID={0} AND DetailID1=0 AND DetailID2=0",
                                                                                                                       FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 2:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                DataViewRowState.CurrentRows);
                            break;
                        }

                    case 3:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            break;
                        }

                    case 4:
                        {
                            FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                string.Format("DetailID2={0}", FilRow[0].AccID), "Code", DataViewRowState.CurrentRows);
                            if (FilListRows.Length != 1)
                            {
                                FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                                    string.Format("DetailID1={0} AND DetailID2=0", FilRow[0].AccID), "Code",
                                    DataViewRowState.CurrentRows);
                            }

                            break;
                        }
                }

                // InfoRow is set even when the method goes on to return null.
                InfoRow = FilRow[0];
                if (FilListRows.Length > 0)
                {
                    return FilListRows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds an account by title, ignoring spaces. The title without spaces is compared with
        /// the TitleNoSpace column, and the results are sorted by Title.
        /// </summary>
        public static AccWinData.dsAccounts.AccListRow
            FindAccListRowTitle(string Title)
        {
            // Only an exactly empty title returns early. A title of spaces, once they are removed,
            // is searched like any other.
            if (Title == string.Empty)
            {
                return null;
            }

            var FilListRows = (AccWinData.dsAccounts.AccListRow[])SharedData.dsoAccounts.AccList.Select(
                "TitleNoSpace='" + FilterText(Language.RemoveSpace(Title)) + "'", "Title", DataViewRowState.CurrentRows);
            if (FilListRows.Length > 0)
            {
                // A repeated title is reported by name, and the first row in title order is still
                // returned.
                if (FilListRows.Length > 1)
                {
                    AzMsgBox.Show("اسم حساب «" + Title + "» تکراری است. ");
                }

                return FilListRows[0];
            }

            return null;
        }

        public static void FindAccListClearCash()
        {
            dsTemp.Clear();
        }

        /// <summary>
        /// Adds one to a code and keeps any leading non-digit characters. "42" gives "43", "A9"
        /// gives "A" + "10" = "A10", and "007" gives "8", so leading zeros are lost.
        /// </summary>
        public static string AddOneToString(string Code)
        {
            if (int.TryParse(Code, out int CodeNum))
            {
                // The checked addition throws OverflowException for "2147483647". int.TryParse
                // also accepts a sign and surrounding spaces, so "-5" gives "-4" and " 7 " gives
                // "8".
                return checked(CodeNum + 1).ToString(string.Empty);
            }
            else if (Code.Trim().Length > 1)
            {
                // The first character is kept and the rest is processed again. "AB" becomes "A" +
                // AddOneToString("B"), and "B" is a single character with no number, so the result
                // is "A1".
                return Code.Substring(0, 1) + AddOneToString(Code.Substring(1));
            }
            else
            {
                // One character that is not a number, or a blank string, gives "1". A null Code
                // fails TryParse, and then Trim throws NullReferenceException.
                return "1";
            }
        }

        /// <summary>
        /// Finds a cost center (AccDetail Type 21) whose Code equals the code as given or its
        /// Language.StandardText form.
        /// </summary>
        public static long FindCostCenter(string Code)
        {
            var rows = (AccWinData.dsAccounts.AccDetailRow[])SharedData.dsoAccounts.AccDetail.Select("(Code='" + Code + "' OR Code='" + Language.StandardText(Code) + "') AND Type=21");
            // Only a single match counts. Zero matches or several matches both give 0, which
            // callers treat as not found.
            if (rows.Length == 1)
            {
                return rows[0].ID;
            }

            return 0L;
        }

        public static long FindCostCenterByTitle(string Title)
        {
            // The title is standardized, with digit shapes changed according to the global
            // setting, and compared without its spaces with TitleNoSpace.
            Title = Language.StandardText(Title, false, SharedData.AppConfig.Global.ChangeDigitShapes);
            var rows = (AccWinData.dsAccounts.AccDetailRow[])SharedData.dsoAccounts.AccDetail.Select("TitleNoSpace='" + FilterText(Language.RemoveSpace(Title)) + "' AND Type=21");
            if (rows.Length == 1)
            {
                return rows[0].ID;
            }

            return 0L;
        }

        /// <summary>
        /// Looks up by primary key and returns the row's code, or an empty string when no row has
        /// this ID.
        /// </summary>
        public static string FindCostCenter(long ID)
        {
            var row = SharedData.dsoAccounts.AccDetail.FindByID(ID);
            if (row is object)
            {
                return row.Code;
            }

            return string.Empty;
        }

        /// <summary>
        /// Same lookup as FindCostCenter(long), but returns the title.
        /// </summary>
        public static string FindCostCenterTitle(long ID)
        {
            var row = SharedData.dsoAccounts.AccDetail.FindByID(ID);
            if (row is object)
            {
                return row.Title;
            }

            return string.Empty;
        }

        /// <summary>
        /// Finds a cost center by code, then by title, and creates one if neither lookup gives a
        /// single match. It always returns an ID.
        /// </summary>
        public static long FindCostCenter(string Code, string Title)
        {
            long ID = 0L;
            // An empty code skips the code search, so the title alone decides, and a new row is
            // created with an empty code.
            if (Code.Length > 0)
            {
                ID = SharedData.FindCostCenter(Code);
            }

            // A code or title shared by several rows gives 0, just as when nothing matches, so
            // such input also creates a new row.
            if (ID > 0)
            {
                return ID;
            }
            else
            {
                ID = SharedData.FindCostCenterByTitle(Title);
                if (ID > 0)
                {
                    return ID;
                }
                else
                {
                    // The new row has Type 21 and the current user's ID, with TitleNoSpace filled
                    // from the title, so FindCostCenterByTitle finds it next time.
                    // PublicValues.CurUser must be set.
                    var NewRow = SharedData.dsoAccounts.AccDetail.AddAccDetailRow(Code, Title, 21, 0, string.Empty, 0M, 0M, DateAndTime.Now, PublicValues.CurUser.ID, true, string.Empty, Language.RemoveSpace(Title));
                    // Update sends every pending change in the AccDetail table, not only this new
                    // row, to the database through daDetail.
                    SharedData.daDetail.Update(SharedData.dsoAccounts.AccDetail);
                    // The ID is read from the row after Update has run, so it is whatever value
                    // the row holds once the adapter has finished.
                    return NewRow.ID;
                }
            }
        }

        /// <summary>
        /// Same as FindCostCenter(string) but for projects, AccDetail Type 22: the raw or
        /// standardized code must match exactly one row.
        /// </summary>
        public static long FindProject(string Code)
        {
            var rows = (AccWinData.dsAccounts.AccDetailRow[])SharedData.dsoAccounts.AccDetail.Select("(Code='" + Code + "' OR Code='" + Language.StandardText(Code) + "') AND Type=22");
            if (rows.Length == 1)
            {
                return rows[0].ID;
            }

            return 0L;
        }

        public static long FindProjectByTitle(string Title)
        {
            // The standardized title is compared without its spaces with TitleNoSpace, and only
            // one match counts.
            Title = Language.StandardText(Title);
            // Unlike FindCostCenterByTitle, no digit-shape setting is passed to StandardText here.
            var rows = (AccWinData.dsAccounts.AccDetailRow[])SharedData.dsoAccounts.AccDetail.Select("TitleNoSpace='" + FilterText(Language.RemoveSpace(Title)) + "' AND Type=22");
            if (rows.Length == 1)
            {
                return rows[0].ID;
            }

            return 0L;
        }

        /// <summary>
        /// Finds a project by code, then by title, and creates a Type 22 row when neither lookup
        /// gives a single match, as FindCostCenter(Code, Title) does.
        /// </summary>
        public static long FindProject(string Code, string Title)
        {
            long ID = 0L;
            if (Code.Length > 0)
            {
                ID = SharedData.FindProject(Code);
            }

            if (ID > 0)
            {
                return ID;
            }
            else
            {
                ID = SharedData.FindProjectByTitle(Title);
                if (ID > 0)
                {
                    return ID;
                }
                else
                {
                    // The new project row is saved at once through daDetail, together with any
                    // other pending AccDetail changes.
                    var NewRow = SharedData.dsoAccounts.AccDetail.AddAccDetailRow(Code, Title, 22, 0, string.Empty, 0M, 0M, DateAndTime.Now, PublicValues.CurUser.ID, true, string.Empty, Language.RemoveSpace(Title));
                    SharedData.daDetail.Update(SharedData.dsoAccounts.AccDetail);
                    return NewRow.ID;
                }
            }
        }

        /// <summary>
        /// Gives the IDs of cost centers whose codes fall between the two bounds.
        /// </summary>
        public static string FindCostCenterIDs(string FromCode, string ToCode)
        {
            return FindDetailIDs(21, FromCode, ToCode);
        }

        /// <summary>
        /// Gives the IDs of projects whose codes fall between the two bounds.
        /// </summary>
        public static string FindProjectIDs(string FromCode, string ToCode)
        {
            return FindDetailIDs(22, FromCode, ToCode);
        }

        /// <summary>
        /// Returns the IDs of AccDetail rows of this Type whose Code lies between FromCode and
        /// ToCode, both bounds included, as a comma-separated list.
        /// </summary>
        public static string FindDetailIDs(int Type, string FromCode, string ToCode)
        {
            // Code is compared as text, so "10" and "25" fall between "1" and "3", while "4" does
            // not.
            var rows = (AccWinData.dsAccounts.AccDetailRow[])SharedData.dsoAccounts.AccDetail.Select("Type=" + Type.ToString() + " and '" + FromCode + "' <= Code " + " AND " + " Code <= '" + ToCode + "'");
            // The list starts with -1, so the result is never empty. With no matches it is "-1",
            // and with rows 5 and 8 it is "-1,5,8".
            string result = ",-1";
            foreach (var row in rows)
            {
                result = result + "," + row.ID.ToString();
            }

            // Substring(1) drops the leading comma of the seed value.
            return result.Substring(1);
        }
    }
}

/*
 * Finds rows of the account list `dsoAccounts.AccList` and, when needed, creates the account
 * hierarchy behind them. An account is keyed by four IDs: total, control and two detail levels. It
 * can be found by that ID tuple, by a code prefix and/or suffix, or through a warehouse or person
 * info row via barcode, standard code, MelliID or phone. `FindOrCreateAccount` turns IDs from a
 * source dataset into codes and titles. It then calls the string overload of `FindAccListRow`,
 * which matches or adds `AccTotal`, `AccControl` and `AccDetail` rows and their link rows, writes
 * them through the data adapters, adds `AccList` rows, and finally resolves the result with the ID
 * overload. When `UseAccTemp` is set, `dsTemp.AccListTemp` serves as a lookup from the ID tuple to
 * an `AccList` `LocalID`. `dsTemp.AccList` holds placeholder rows that never enter the main list.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using AccWinData;
using DorraTia;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace AccWin.AccTools
{
    public partial class SharedData
    {
        public static dsAccounts.AccListRow FindAccListRow(long TotalID, long ControlID, long DetailID1, long DetailID2, bool SearchDB, bool ForShow)
        {
            // The filter is built as " AND col=value" pieces; the leading " AND " is cut off once
            // all levels have been added.
            string filterExpression = "";
            dsAccounts.AccListRow[] rows;
            // With the temp table on, the ID tuple is first looked up there, and the cached
            // `LocalID` is resolved in the main list without running a filter.
            if (UseAccTemp)
            {
                dsAccounts.AccListTempRow accListTempRow = dsTemp.AccListTemp.FindByTotalIDControlIDDetailID1DetailID2(TotalID, ControlID, DetailID1, DetailID2);
                if (accListTempRow is not null)
                {
                    // The temp row stores only the `LocalID` of the account row; the account data
                    // itself is always read from `dsoAccounts.AccList`.
                    dsAccounts.AccListRow result = dsoAccounts.AccList.FindByLocalID(accListTempRow.ID);
                    if (result is not null)
                    {
                        return result;
                    }
                    else
                    {
                        // A cached key whose `LocalID` is no longer in the list is reported, but
                        // execution goes on to the filter search below, which may still find the
                        // row.
                        Common.ReportErrors(new NullReferenceException("خطای داخلی: اطلاعات کمکی در FindAccListRow یافت نشد."), "", true);
                    }
                }
            }
            // A level enters the filter when its ID is positive, or when any higher level is
            // already in the filter. So every level below the first positive one is matched
            // exactly, zeros included.
            if (TotalID > 0L)
            {
                filterExpression = filterExpression + " AND TotalID=" + Conversions.ToString(TotalID);
            }
            // Worked example: (5,0,0,0) becomes "TotalID=5 AND ControlID=0 AND DetailID1=0 AND
            // DetailID2=0", matching only the total row itself. (0,7,0,0) becomes "ControlID=7 AND
            // DetailID1=0 AND DetailID2=0" and ignores TotalID. The non-short-circuit `|` has no
            // side effects here.
            if (ControlID > 0L | filterExpression.Length > 0)
            {
                filterExpression = filterExpression + " AND ControlID=" + Conversions.ToString(ControlID);
            }
            if (DetailID1 > 0L | filterExpression.Length > 0)
            {
                filterExpression = filterExpression + " AND DetailID1=" + Conversions.ToString(DetailID1);
            }
            if (DetailID2 > 0L | filterExpression.Length > 0)
            {
                filterExpression = filterExpression + " AND DetailID2=" + Conversions.ToString(DetailID2);
            }
            // Substring(5) removes the first " AND ". An all-zero or all-negative tuple leaves the
            // filter empty and yields null.
            if (filterExpression.Length > 0)
                filterExpression = filterExpression.Substring(5);
            else
                return null;
            // The matches are sorted by `Code`, so with duplicates the row chosen below is the one
            // with the greatest code.
            rows = (dsAccounts.AccListRow[])dsoAccounts.AccList.Select(filterExpression, "Code");
            if (rows.Length > 0)
            {
                if (rows.Length > 1)
                {
                    Common.ReportErrors(new NullReferenceException("بیش از یک حساب وجود دارد:TotalID=" + Conversions.ToString(TotalID) + " AND ControlID=" + Conversions.ToString(ControlID) + " AND DetailID1=" + Conversions.ToString(DetailID1) + " AND DetailID2=" + Conversions.ToString(DetailID2)), "", true);
                }
                // More than one match is reported but not fatal; the last row, the highest code,
                // is returned.
                dsAccounts.AccListRow result = rows[rows.Length - 1];
                // The found row's own IDs are added to the temp lookup once, so the next call with
                // the same tuple takes the cached path.
                if (UseAccTemp)
                    if (dsTemp.AccListTemp.FindByTotalIDControlIDDetailID1DetailID2(result.TotalID, result.ControlID, result.DetailID1, result.DetailID2) is null)
                        dsTemp.AccListTemp.AddAccListTempRow(result.LocalID, result.TotalID, result.ControlID, result.DetailID1, result.DetailID2);
                return result;
            }
            else if (SearchDB)
            {
                // The placeholder is added to `dsTemp.AccList`, not to the main list, so it never
                // shows up in later filter searches over `dsoAccounts.AccList`.
                dsAccounts.AccListRow row = null;
                if (UseAccTemp | row is null)
                {
                    // The placeholder starts with an empty code and title and zero amounts; only
                    // the title and code are filled in below.
                    row = dsTemp.AccList.AddAccListRow(TotalID, ControlID, DetailID1, DetailID2, string.Empty, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, 0, string.Empty, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, 0, 0L);
                }
                // The title and code come from the deepest level whose ID is set. If that level's
                // row is missing, the placeholder is removed and the result is null, even when a
                // higher level exists.
                if (DetailID2 > 0L)
                {
                    dsAccounts.AccDetailRow accDetailRow = dsoAccounts.AccDetail.FindByID(DetailID2);
                    if (accDetailRow is not null)
                    {
                        row.Title = accDetailRow.Title;
                        row.Code = accDetailRow.Code;
                        return row;
                    }
                    dsTemp.AccList.RemoveAccListRow(row);
                    return null;
                }
                else if (DetailID1 > 0L)
                {
                    dsAccounts.AccDetailRow accDetailRow = dsoAccounts.AccDetail.FindByID(DetailID1);
                    if (accDetailRow is not null)
                    {
                        row.Title = accDetailRow.Title;
                        row.Code = accDetailRow.Code;
                        return row;
                    }
                    dsTemp.AccList.RemoveAccListRow(row);
                    return null;
                }
                else if (ControlID > 0L)
                {
                    dsAccounts.AccControlRow accControlRow = dsoAccounts.AccControl.FindByID(ControlID);
                    if (accControlRow is not null)
                    {
                        row.Title = accControlRow.Title;
                        row.Code = accControlRow.Code;
                        return row;
                    }
                    dsTemp.AccList.RemoveAccListRow(row);
                    return null;
                }
                else if (TotalID > 0L)
                {
                    dsAccounts.AccTotalRow accTotalRow = dsoAccounts.AccTotal.FindByID(TotalID);
                    if (accTotalRow is not null)
                    {
                        row.Title = accTotalRow.Title;
                        row.Code = accTotalRow.Code;
                        return row;
                    }
                    dsTemp.AccList.RemoveAccListRow(row);
                    return null;
                }
                // Every tuple that reaches this point has at least one positive ID, so one of the
                // branches above returns first.
                return null;
            }
            else if (ForShow)
            {
                // For display only: a placeholder in `dsTemp.AccList` with masked code and title,
                // so an account missing from the list still has a row to show.
                return dsTemp.AccList.AddAccListRow(TotalID, ControlID, DetailID1, DetailID2, "#####", "**********************", decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, 0, string.Empty, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, 0, 0L);
            }
            return null;
        }

        public static dsAccounts.AccListRow FindAccListRowLevelFree(long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            // Unlike `FindAccListRow`, only positive IDs enter the filter, so any zero level acts
            // as a wildcard.
            string filterExpression = string.Empty;
            if (TotalID > 0L)
            {
                filterExpression += string.Format(" AND TotalID={0}", TotalID);
            }
            if (ControlID > 0L)
            {
                filterExpression += string.Format(" AND ControlID={0}", ControlID);
            }
            if (DetailID1 > 0L)
            {
                filterExpression += string.Format(" AND DetailID1={0}", DetailID1);
            }
            if (DetailID2 > 0L)
            {
                filterExpression += string.Format(" AND DetailID2={0}", DetailID2);
            }
            // When every ID is zero or less the filter stays empty, and `Select` then matches the
            // whole table.
            if (filterExpression.StartsWith(" AND "))
                filterExpression = filterExpression.Substring(5);
            // Example: (5,0,0,0) matches the total row and every row under total 5.
            dsAccounts.AccListRow[] rows = (dsAccounts.AccListRow[])dsoAccounts.AccList.Select(filterExpression, "Code");
            // A match counts only when it is unique; zero or several rows give null.
            if (rows.Length == 1)
                return rows[0];
            else
                return null;
        }

        /// <summary>
        /// جستجوی حساب در دیتابیس و در صورتی که وجود نداشت افزودن آن
        /// </summary>
        public static dsAccounts.AccListRow FindOrCreateAccount(dsAccounts dsSource, long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            string CodeTotal;
            string CodeControl;
            string CodeDetail1;
            string CodeDetail2;
            string TitleTotal;
            string TitleControl;
            string TitleDetail1;
            string TitleDetail2;

            // A non-positive TotalID gives null at once, because the string overload cannot work
            // without a total code.
            if (TotalID > 0L)
            {
                var totalRow = dsSource.AccTotal.FindByID(TotalID);
                // All four lookups run even for zero IDs; a zero ID is treated as an absent level
                // further down.
                var controlRow = dsSource.AccControl.FindByID(ControlID);
                var detailRow1 = dsSource.AccDetail.FindByID(DetailID1);
                var detailRow2 = dsSource.AccDetail.FindByID(DetailID2);

                // A missing total row gives null. For each lower level, a missing row gives null
                // only when its ID is positive.
                if (totalRow is not null)
                {
                    CodeTotal = totalRow.Code;
                    TitleTotal = totalRow.Title;
                }
                else
                {
                    return null;
                }

                // An unused level gets an empty code and title, which tells the string overload to
                // stop before that level.
                if (controlRow is not null)
                {
                    CodeControl = controlRow.Code;
                    TitleControl = controlRow.Title;
                }
                else if (ControlID > 0L)
                {
                    return null;
                }
                else
                {
                    CodeControl = "";
                    TitleControl = "";
                }

                if (detailRow1 is not null)
                {
                    CodeDetail1 = detailRow1.Code;
                    TitleDetail1 = detailRow1.Title;
                }
                else if (DetailID1 > 0L)
                {
                    return null;
                }
                else
                {
                    CodeDetail1 = "";
                    TitleDetail1 = "";
                }

                if (detailRow2 is not null)
                {
                    CodeDetail2 = detailRow2.Code;
                    TitleDetail2 = detailRow2.Title;
                }
                else if (DetailID2 > 0L)
                {
                    return null;
                }
                else
                {
                    CodeDetail2 = "";
                    TitleDetail2 = "";
                }
                // Codes and titles come from `dsSource`, but the search and any creation happen in
                // `dsoAccounts`, so `dsSource` may be a different dataset.
                return FindAccListRow(CodeTotal, CodeControl, CodeDetail1, CodeDetail2, TitleTotal, TitleControl, TitleDetail1, TitleDetail2);
            }

            return null;
        }

        public static long GetInfoAccID(long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            // Returns the ID of the deepest positive level. Example: (3,8,0,0) returns 8, and
            // (3,8,12,0) returns 12. When no lower level is positive, TotalID is returned as is.
            if (DetailID2 > 0L)
            {
                return DetailID2;
            }
            else if (DetailID1 > 0L)
            {
                return DetailID1;
            }
            else if (ControlID > 0L)
            {
                return ControlID;
            }
            return TotalID;
        }

        public static dsAccounts.AccListRow FindOrderAccountByBarcode(dsAccounts dsSource, long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            // Only a negative TotalID is rejected here; a zero TotalID still goes on to the info
            // lookup.
            if (TotalID < 0L)
            {
                return null;
            }
            else
            {
                // Info rows are keyed by the deepest-level ID from `GetInfoAccID`, not by the full
                // tuple.
                dsAccounts.AccWarehouseInfoRow[] rows = (dsAccounts.AccWarehouseInfoRow[])dsSource.AccWarehouseInfo.Select("AccID=" + Conversions.ToString(GetInfoAccID(TotalID, ControlID, DetailID1, DetailID2)));
                // Zero or several info rows for the same AccID give null.
                if (rows.Length != 1)
                {
                    return null;
                }
                else
                {
                    // The row passed by reference is discarded; only the account row is returned.
                    dsAccounts.AccWarehouseInfoRow pRow = null;
                    return FindAccListRowByBarcode(rows[0].BarCode, ref pRow);
                }
            }
        }

        public static dsAccounts.AccListRow FindOrderAccountByStandardcode(dsAccounts dsSource, long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            if (TotalID < 0L)
            {
                return null;
            }
            else
            {
                // Same path as the barcode lookup, but it matches on the warehouse row's
                // `StandardCode`.
                dsAccounts.AccWarehouseInfoRow[] rows = (dsAccounts.AccWarehouseInfoRow[])dsSource.AccWarehouseInfo.Select("AccID=" + Conversions.ToString(GetInfoAccID(TotalID, ControlID, DetailID1, DetailID2)));
                if (rows.Length != 1)
                {
                    return null;
                }
                else
                {
                    dsAccounts.AccWarehouseInfoRow pRow = null;
                    return FindAccListRowByStandardCode(rows[0].StandardCode, ref pRow);
                }
            }
        }

        public static dsAccounts.AccListRow FindAccountByShenase(dsAccounts dsSource, long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            if (TotalID < 0L)
            {
                return null;
            }
            else
            {
                // Person info is keyed the same way; the account is then found by the person's
                // `MelliID`.
                dsAccounts.AccPersonInfoRow[] rows = (dsAccounts.AccPersonInfoRow[])dsSource.AccPersonInfo.Select("AccID=" + Conversions.ToString(GetInfoAccID(TotalID, ControlID, DetailID1, DetailID2)));
                if (rows.Length != 1)
                {
                    return null;
                }
                else
                {
                    dsAccounts.AccPersonInfoRow pRow = null;
                    return FindAccListRowByShenase(rows[0].MelliID, ref pRow);
                }
            }
        }

        public static dsAccounts.AccListRow FindAccountByPhone(dsAccounts dsSource, long TotalID, long ControlID, long DetailID1, long DetailID2)
        {
            dsAccounts.AccListRow findResult;
            if (TotalID < 0L)
            {
                return null;
            }
            else
            {
                dsAccounts.AccPersonInfoRow[] rows = (dsAccounts.AccPersonInfoRow[])dsSource.AccPersonInfo.Select("AccID=" + Conversions.ToString(GetInfoAccID(TotalID, ControlID, DetailID1, DetailID2)));
                if (rows.Length != 1)
                {
                    return null;
                }
                else
                {
                    dsAccounts.AccPersonInfoRow pRow = null;
                    // The mobile number is tried first, and `Tel1` only when no account matches
                    // the mobile.
                    findResult = FindAccListRowByPhone(rows[0].Mobile, ref pRow);
                    if (findResult is null)
                    {
                        findResult = FindAccListRowByPhone(rows[0].Tel1, ref pRow);
                    }
                    return findResult;
                }
            }
        }

        /// <summary>A text as a quoted value of a DataTable filter: each apostrophe doubled.</summary>
        static string FilterText(string Text) => Text.Replace("'", "''");

        /// <summary>A trimmed text as a literal part of a LIKE pattern: wildcards and brackets in brackets.</summary>
        static string LikeText(string Text) => FilterText(System.Text.RegularExpressions.Regex.Replace(Text.Trim(), @"[\[\]*%]", "[$0]"));

        public static dsAccounts.AccListRow FindAccListRow(string CodeTotal, string CodeControl, string CodeDetail1, string CodeDetail2, string TitleTotal, string TitleControl, string TitleDetail1, string TitleDetail2)
        {
            bool isNewTotal = false;
            bool isNewControl = false;
            bool isNewDetail = false;
            bool isNewDetailDetail = false;
            dsAccounts.AccTotalRow[] Totals = null;
            dsAccounts.AccControlRow[] Controls = null;
            dsAccounts.AccDetailRow[] Details1 = null;
            dsAccounts.AccDetailRow[] Details2 = null;
            dsAccounts.AccTotalRow newAccTotalRow = null;
            dsAccounts.AccControlRow newAccControlRow = null;
            dsAccounts.AccDetailRow newAccDetailRow = null;
            dsAccounts.AccDetailRow newAccDetailRow2 = null;
            string selectExpression;
            dsAccounts.AccListRow result = null;
            try
            {
                // Titles are normalized with `Language.StandardText`, using the digit-shape
                // setting, before any comparison, and the normalized form is what gets stored in
                // new rows.
                TitleTotal = Language.StandardText(TitleTotal, false, AppConfig.Global.ChangeDigitShapes);
                TitleControl = Language.StandardText(TitleControl, false, AppConfig.Global.ChangeDigitShapes);
                TitleDetail1 = Language.StandardText(TitleDetail1, false, AppConfig.Global.ChangeDigitShapes);
                TitleDetail2 = Language.StandardText(TitleDetail2, false, AppConfig.Global.ChangeDigitShapes);

                // A total is matched by code first, and by title only when the code finds nothing.
                Totals = (dsAccounts.AccTotalRow[])dsoAccounts.AccTotal.Select("Code='" + CodeTotal + "'");
                if (Totals.Length <= 0 && TitleTotal.Length > 0)
                {
                    // The title match also accepts the space-free title, and that title after
                    // `ReversNumFromStandardText`, against `TitleNoSpace`.
                    Totals = (dsAccounts.AccTotalRow[])dsoAccounts.AccTotal.Select(string.Format("Title='{0}' OR TitleNoSpace='{1}' OR TitleNoSpace='{2}'", FilterText(TitleTotal), FilterText(Language.RemoveSpace(TitleTotal)), FilterText(Language.ReversNumFromStandardText(Language.RemoveSpace(TitleTotal)))));
                }
                // A new total is added only with a non-empty title; with no match and no title the
                // whole call gives null. New rows stay pending in `dsoAccounts` until the adapter
                // updates below.
                if (Totals.Length <= 0 && TitleTotal.Length > 0)
                {
                    newAccTotalRow = dsoAccounts.AccTotal.AddAccTotalRow(CodeTotal, TitleTotal, -1, 0, string.Empty, 0L, decimal.Zero, decimal.Zero, DateAndTime.Now, PublicValues.CurUser.ID, "", Language.RemoveSpace(TitleTotal));
                    isNewTotal = true;
                }
                else if (Totals.Length > 0)
                    newAccTotalRow = Totals[0];
                else
                    return null;
                // An empty control code skips this level, leaving `newAccControlRow` null and
                // ending the hierarchy at the total.
                if (CodeControl.Length > 0)
                {
                    selectExpression = string.Format("Code='{0}'", CodeControl);
                    // The title check is in parentheses, so a control is matched by its code and
                    // its title together.
                    if (TitleControl.Length > 0)
                        selectExpression += string.Format(" AND (Title = '{0}' OR TitleNoSpace='{1}' OR TitleNoSpace='{2}')", FilterText(TitleControl), FilterText(Language.RemoveSpace(TitleControl)), FilterText(Language.ReversNumFromStandardText(Language.RemoveSpace(TitleControl))));
                    Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select(selectExpression);
                    // When code and title together find nothing, controls whose title starts with
                    // the title plus " X" are looked for, which is the suffix form used for
                    // uniquely renamed copies.
                    if (Controls.Length < 1)
                    {
                        // A title containing "*" skips this search, so `Controls` stays empty.
                        if (!TitleControl.Contains("*"))
                            Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Title Like '" + FilterText(TitleControl) + " X%'");
                        if (Controls.Length > 0)
                        {
                            // The search counts down from one past the number of "Title X…" rows.
                            // Example: rows "Cash X1" and "Cash X2" give i=3, then "Cash X3" is
                            // tried, then "Cash X2", which is found.
                            int i = Controls.Length + 1;
                            Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " X" + i + "'");
                            // The loop ends at the first row that has this code and a suffixed
                            // title, or after trying suffix " X0".
                            while ((Controls.Length <= 0) & (i > 0))
                            {
                                i -= 1;
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " X" + i + "'");
                            }
                        }
                    }

                    // No usable control exists, so a new one is created under a title not yet
                    // taken.
                    if (Controls.Length <= 0)
                    {
                        Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Title='" + FilterText(TitleControl) + "'");
                        // Example: "Cash" and "Cash X1" both exist, so j ends at 2 and the new
                        // control is titled "Cash X2".
                        int j = 0;
                        while (Controls.Length > 0)
                        {
                            j += 1;
                            Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Title='" + FilterText(TitleControl) + " X" + j + "'");
                        }
                        // Without a clash, j stays 0 and the title is kept unchanged.
                        if (j > 0)
                            TitleControl = TitleControl + " X" + j;
                        // A new control is created only with a non-empty title, and it is linked
                        // to the total through `AccTotalControl`.
                        if (TitleControl.Length > 0)
                        {
                            newAccControlRow = dsoAccounts.AccControl.AddAccControlRow(CodeControl, TitleControl, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleControl));
                            dsoAccounts.AccTotalControl.AddAccTotalControlRow(newAccTotalRow, newAccControlRow);
                            isNewControl = true;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // Among matching controls, one already linked to the chosen total is
                        // preferred, so an existing branch of the tree is reused.
                        foreach (dsAccounts.AccControlRow row in Controls)
                        {
                            if (dsoAccounts.AccTotalControl.FindByTotalIDControlID(newAccTotalRow.ID, row.ID) is not null)
                            {
                                newAccControlRow = row;
                                break;
                            }
                        }
                        // Matches exist but none belongs to this total, so a control is reused or
                        // created and then linked to the total below.
                        if (newAccControlRow is null)
                        {
                            // This rerun of the code-and-title filter finds nothing when
                            // `Controls` came from the " X" search. The fixed suffixes " 1X" to "
                            // 5X" are then tried in turn.
                            Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select(selectExpression);
                            if (Controls.Length == 0)
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " 1X'");
                            if (Controls.Length == 0)
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " 2X'");
                            if (Controls.Length == 0)
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " 3X'");
                            if (Controls.Length == 0)
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " 4X'");
                            if (Controls.Length == 0)
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Code='" + CodeControl + "' AND Title = '" + FilterText(TitleControl) + " 5X'");

                            // If nothing matched, "X" is appended to the title until it is unique;
                            // for example "Cash" becomes "CashX" when "Cash" is taken.
                            if (Controls.Length > 0)
                                newAccControlRow = Controls[0];
                            else
                            {
                                Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Title='" + FilterText(TitleControl) + "'");
                                while (Controls.Length > 0)
                                {
                                    TitleControl += "X";
                                    Controls = (dsAccounts.AccControlRow[])dsoAccounts.AccControl.Select("Title='" + FilterText(TitleControl) + "'");
                                }
                                newAccControlRow = dsoAccounts.AccControl.AddAccControlRow(CodeControl, TitleControl, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleControl));
                            }
                            // Whether reused or new, the control gets a new link to the total, and
                            // the flag makes the link and an `AccList` row get written.
                            dsoAccounts.AccTotalControl.AddAccTotalControlRow(newAccTotalRow, newAccControlRow);
                            isNewControl = true;
                        }
                    }
                }
                // Detail level 1 is matched by code and title like the control, and it is linked
                // under the chosen control through `AccControlDetail`.
                if (CodeDetail1.Length > 0)
                {
                    selectExpression = string.Format("Code='{0}'", CodeDetail1);
                    if (TitleDetail1.Length > 0)
                        selectExpression += string.Format(" AND (Title = '{0}' OR TitleNoSpace='{1}' OR TitleNoSpace='{2}')", FilterText(TitleDetail1), FilterText(Language.RemoveSpace(TitleDetail1)), FilterText(Language.ReversNumFromStandardText(Language.RemoveSpace(TitleDetail1))));
                    Details1 = (dsAccounts.AccDetailRow[])dsoAccounts.AccDetail.Select(selectExpression);
                    // With no match, a detail is created only when a title is given; otherwise the
                    // call gives null.
                    if (Details1.Length <= 0)
                    {
                        if (TitleDetail1.Length > 0)
                        {
                            newAccDetailRow = dsoAccounts.AccDetail.AddAccDetailRow(CodeDetail1, TitleDetail1, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleDetail1));
                            dsoAccounts.AccControlDetail.AddAccControlDetailRow(newAccControlRow, newAccDetailRow);
                            isNewDetail = true;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // A matching detail already linked to the chosen control is preferred.
                        foreach (dsAccounts.AccDetailRow row in Details1)
                        {
                            if (dsoAccounts.AccControlDetail.FindByControlIDDetailID(newAccControlRow.ID, row.ID) is not null)
                            {
                                newAccDetailRow = row;
                                break;
                            }
                        }
                        // If none is linked and a title is given, the first code-and-title match
                        // is reused, or a new detail is added, and it is linked to the control.
                        // With an empty title, `newAccDetailRow` stays null.
                        if (newAccDetailRow is null && TitleDetail1.Length > 0)
                        {
                            Details1 = (dsAccounts.AccDetailRow[])dsoAccounts.AccDetail.Select(selectExpression);
                            if (Details1.Length > 0)
                            {
                                newAccDetailRow = Details1[0];
                            }
                            else
                            {
                                newAccDetailRow = dsoAccounts.AccDetail.AddAccDetailRow(CodeDetail1, TitleDetail1, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleDetail1));
                            }
                            dsoAccounts.AccControlDetail.AddAccControlDetailRow(newAccControlRow, newAccDetailRow);
                            isNewDetail = true;
                        }
                    }
                }
                // Detail level 2 comes from the same `AccDetail` table and is linked under detail
                // level 1 through `AccDetailDetail`.
                if (CodeDetail2.Length > 0)
                {
                    selectExpression = string.Format("Code='{0}'", CodeDetail2);
                    if (TitleDetail2.Length > 0)
                        selectExpression += string.Format(" AND (Title = '{0}' OR TitleNoSpace='{1}' OR TitleNoSpace='{2}')", FilterText(TitleDetail2), FilterText(Language.RemoveSpace(TitleDetail2)), FilterText(Language.ReversNumFromStandardText(Language.RemoveSpace(TitleDetail2))));
                    Details2 = (dsAccounts.AccDetailRow[])dsoAccounts.AccDetail.Select(selectExpression);
                    // As with level 1, a missing match with no title gives null.
                    if (Details2.Length <= 0)
                    {
                        if (TitleDetail2.Length > 0)
                        {
                            newAccDetailRow2 = dsoAccounts.AccDetail.AddAccDetailRow(CodeDetail2, TitleDetail2, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleDetail2));
                            dsoAccounts.AccDetailDetail.AddAccDetailDetailRow(newAccDetailRow, newAccDetailRow2);
                            isNewDetailDetail = true;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        // A level-2 detail already paired with the chosen level-1 detail is
                        // preferred.
                        foreach (dsAccounts.AccDetailRow row in Details2)
                        {
                            if (dsoAccounts.AccDetailDetail.FindByDetailID1DetailID2(newAccDetailRow.ID, row.ID) is not null)
                            {
                                newAccDetailRow2 = row;
                                break;
                            }
                        }
                        // With no existing pair, a matching detail is reused only if it differs
                        // from the level-1 detail and is not itself a level-1 parent in any
                        // `AccDetailDetail` row.
                        if (newAccDetailRow2 is null)
                        {
                            Details2 = (dsAccounts.AccDetailRow[])dsoAccounts.AccDetail.Select(selectExpression);
                            isNewDetailDetail = true;
                            // The flag starts true and is cleared only when such a reusable row is
                            // found; otherwise a new detail is created below.
                            if (Details2.Length > 0)
                            {
                                foreach (dsAccounts.AccDetailRow row in Details2)
                                {
                                    newAccDetailRow2 = row;
                                    // Example: if the only match is the level-1 detail itself, or
                                    // a detail that already has children, no row qualifies and a
                                    // new detail is added.
                                    if (newAccDetailRow2.ID != newAccDetailRow.ID && dsoAccounts.AccDetailDetail.Select($"DetailID1={newAccDetailRow2.ID}").Length == 0)
                                    {
                                        isNewDetailDetail = false;
                                        break;
                                    }
                                }
                            }
                            // A new pair row is always added after this, so the flag is set again
                            // and the pair gets written and listed.
                            if (isNewDetailDetail)
                            {
                                newAccDetailRow2 = dsoAccounts.AccDetail.AddAccDetailRow(CodeDetail2, TitleDetail2, -1, 0, "", 0L, 0L, DateAndTime.Now, PublicValues.CurUser.ID, true, "", Language.RemoveSpace(TitleDetail2));
                            }
                            dsoAccounts.AccDetailDetail.AddAccDetailDetailRow(newAccDetailRow, newAccDetailRow2);
                            isNewDetailDetail = true;
                        }
                    }
                }
                // Parent tables are written before the link tables that refer to them: total, then
                // control with its total link, then details with their links.
                if (isNewTotal | isNewControl | isNewDetail | isNewDetailDetail)
                {
                    if (isNewTotal)
                    {
                        // Each newly added level also gets its own `AccList` row, built from the
                        // stored row's code, title, `TitleNoSpace` and `CreditType`.
                        daTotal.Update(dsoAccounts.AccTotal);
                        // For a new total the list code is just the trimmed total code; the color
                        // columns are explicitly set to null.
                        result = dsoAccounts.AccList.AddAccListRow(newAccTotalRow.ID, 0L, 0L, 0L, newAccTotalRow.Code.Trim(), newAccTotalRow.Title, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, -1, newAccTotalRow.TitleNoSpace, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, newAccTotalRow.CreditType, 0L);
                        result.SetBackColorNull();
                        result.SetForeColorNull();
                    }
                    if (isNewControl)
                    {
                        daControl.Update(dsoAccounts.AccControl);
                        daTotalControl.Update(dsoAccounts.AccTotalControl);
                        // Codes of deeper levels are joined with a hyphen wrapped in Unicode
                        // left-to-right and right-to-left embedding marks. For example, total "1"
                        // and control "02" become "1", the marks with "-", then "02".
                        result = dsoAccounts.AccList.AddAccListRow(newAccTotalRow.ID, newAccControlRow.ID, 0L, 0L, newAccTotalRow.Code.Trim() + "\u202A-\u202B" + newAccControlRow.Code.Trim(), newAccControlRow.Title, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, -1, newAccControlRow.TitleNoSpace, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, newAccControlRow.CreditType, 0L);
                        result.SetBackColorNull();
                        result.SetForeColorNull();
                    }
                    // The detail table is written once for both detail levels, before either of
                    // their link tables.
                    if (isNewDetail | isNewDetailDetail)
                        daDetail.Update(dsoAccounts.AccDetail);
                    if (isNewDetail)
                    {
                        daControlDetail.Update(dsoAccounts.AccControlDetail);
                        // A detail-1 list row uses the three joined codes and the detail's own
                        // title.
                        result = dsoAccounts.AccList.AddAccListRow(newAccTotalRow.ID, newAccControlRow.ID, newAccDetailRow.ID, 0L, newAccTotalRow.Code.Trim() + "\u202A-\u202B" + newAccControlRow.Code.Trim() + "\u202A-\u202B" + newAccDetailRow.Code.Trim(), newAccDetailRow.Title, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, -1, newAccDetailRow.TitleNoSpace, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, newAccDetailRow.CreditType, 0L);
                        result.SetBackColorNull();
                        result.SetForeColorNull();
                    }
                    if (isNewDetailDetail)
                    {
                        daDetailDetail.Update(dsoAccounts.AccDetailDetail);
                        // A detail-2 list row uses all four joined codes and the level-2 detail's
                        // title.
                        result = dsoAccounts.AccList.AddAccListRow(newAccTotalRow.ID, newAccControlRow.ID, newAccDetailRow.ID, newAccDetailRow2.ID, newAccTotalRow.Code.Trim() + "\u202A-\u202B" + newAccControlRow.Code.Trim() + "\u202A-\u202B" + newAccDetailRow.Code.Trim() + "\u202A-\u202B" + newAccDetailRow2.Code.Trim(), newAccDetailRow2.Title, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, string.Empty, 0, false, 0, 0, false, -1, newAccDetailRow2.TitleNoSpace, string.Empty, decimal.Zero, decimal.Zero, decimal.Zero, decimal.Zero, newAccDetailRow2.CreditType, 0L);
                        result.SetBackColorNull();
                        result.SetForeColorNull();
                    }
                }

                // The rows just added are not returned directly; the result is resolved again
                // through the ID overload, without the placeholder options.
                result = null;
                // The deepest requested level is returned. If a code was given for a level but no
                // row was resolved for it, no branch matches and the result is null.
                if (newAccDetailRow2 is not null)
                    result = FindAccListRow(newAccTotalRow.ID, newAccControlRow.ID, newAccDetailRow.ID, newAccDetailRow2.ID, false, false);
                else if (newAccDetailRow is not null && CodeDetail2.Length <= 0)
                    result = FindAccListRow(newAccTotalRow.ID, newAccControlRow.ID, newAccDetailRow.ID, 0L, false, false);
                else if (newAccControlRow is not null && CodeDetail1.Length <= 0)
                    result = FindAccListRow(newAccTotalRow.ID, newAccControlRow.ID, 0L, 0L, false, false);
                else if (newAccTotalRow is not null && CodeControl.Length <= 0)
                    result = FindAccListRow(newAccTotalRow.ID, 0L, 0L, 0L, false, false);
            }
            catch (Exception ex)
            {
                // On any exception the error is reported and null is returned.
                result = null;
                Common.ReportErrors(ex, "", true);
                // `RejectChanges` rolls back every pending change in the whole `dsoAccounts`
                // dataset, not only the rows added in this call.
                dsoAccounts.RejectChanges();
            }
            return result;
        }

        public static dsAccounts.AccListRow FindAccListRow(string StartCode, string EndCode)
        {
            string filterExpression = string.Empty;
            // Blank or whitespace-only bounds on both sides give null rather than a filter that
            // matches everything.
            if (StartCode.Trim().Length <= 0 && EndCode.Trim().Length <= 0)
            {
                return null;
            }
            if (StartCode.Trim().Length > 0)
            {
                // `LikeText` trims the value and brackets wildcard and bracket characters, so the
                // codes match literally.
                filterExpression = $"Code Like '{LikeText(StartCode)}%'";
            }
            // Example: "1" and "5" give "Code Like '1%' AND Code like '%5'", that is, codes that
            // start with 1 and end with 5.
            if (StartCode.Trim().Length > 0 && EndCode.Trim().Length > 0)
            {
                filterExpression += " AND ";
            }
            if (EndCode.Trim().Length > 0)
            {
                filterExpression += $"Code like '%{LikeText(EndCode)}'";
            }
            // No sort order is given, so the rows come in the order `Select` returns them.
            dsAccounts.AccListRow[] rows = (dsAccounts.AccListRow[])dsoAccounts.AccList.Select(filterExpression);
            if (rows.Length > 0)
            {
                // With several matches, the last one in that order is returned.
                return rows[rows.Length - 1];
            }
            else
            {
                return null;
            }
        }
    }
}

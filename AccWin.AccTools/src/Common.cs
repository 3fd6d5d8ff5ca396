using System;
using System.Data.SqlClient;
using System.Diagnostics;
using DorraTia;

namespace AccWin.AccTools
{
    /// <summary>Helpers shared by every part of the program.</summary>
    public static class Common
    {
        /// <summary>The number format with thousands separators and the default two decimals.</summary>
        public static string NumberFormat()
        {
            return NumberFormat(2);
        }

        /// <summary>The number format with thousands separators and up to Decimals decimals, shown only when present.</summary>
        public static string NumberFormat(int Decimals)
        {
            return Decimals > 0 ? "#,##0." + new string('#', Decimals) : "#,##0";
        }

        /// <summary>
        /// The decimals the value really has, at most MaxDecimals: 12.50 with 3 gives 1, so that
        /// rounding to it keeps every digit that counts.
        /// </summary>
        public static int ActualPrecision(decimal Value, int MaxDecimals)
        {
            Value = Math.Round(Value, Math.Max(0, MaxDecimals));
            int Res = 0;
            while (Res < MaxDecimals && Value != Math.Truncate(Value))
            {
                Value *= 10;
                Res++;
            }
            return Res;
        }

        /// <summary>
        /// The part of an account title after its last hyphen (the title of the deepest level), or
        /// the whole title when it has none.
        /// </summary>
        public static string GetShortAccountName(string Title)
        {
            if (string.IsNullOrEmpty(Title))
                return string.Empty;
            int P = Title.LastIndexOf('-');
            return (P >= 0 ? Title.Substring(P + 1) : Title).Trim();
        }

        /// <summary>The title of a unit from the small lists, or an empty text.</summary>
        public static string GetUnitName(long Unit)
        {
            var row = SharedData.dsoApp.SmallLists.FindByID(Unit);
            return row is null ? string.Empty : row.Title.Trim();
        }

        /// <summary>
        /// An account is a leaf when no account of the chart has a code that starts with its own
        /// followed by the level separator.
        /// </summary>
        public static bool IsAccountLeaf(string Code)
        {
            return SharedData.dsoAccounts.AccList.Select("Code LIKE '" + Code.Replace("'", "''") + "\u202A-\u202B*'").Length == 0;
        }

        public static int CountChar(string Text, char C)
        {
            int Res = 0;
            foreach (char T in Text)
                if (T == C)
                    Res++;
            return Res;
        }

        public static void ReportErrors(Exception ex)
        {
            ReportErrors(ex, string.Empty, false);
        }

        /// <summary>
        /// Writes the error to the trace log; Show also tells the user.
        /// </summary>
        public static void ReportErrors(Exception ex, string Title, bool Show)
        {
            Trace.WriteLine(DateTime.Now.ToString("s") + " " + Title + " " + ex);
            if (Show)
                AzMsgBox.Show(ex.Message, Title);
        }

        /// <summary>Puts every command of the adapter that exists into the transaction (and its connection).</summary>
        public static void SetDataAdapterTransaction(SqlDataAdapter da, SqlTransaction Trans)
        {
            foreach (var cmd in new[] { da.SelectCommand, da.InsertCommand, da.UpdateCommand, da.DeleteCommand })
            {
                if (cmd is null)
                    continue;
                cmd.Connection = Trans.Connection;
                cmd.Transaction = Trans;
            }
        }
    }
}

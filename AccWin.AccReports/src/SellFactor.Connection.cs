namespace AccWin.AccReports
{
    using System;
    using System.Data.SqlClient;
    using AccWin.AccTools;
    using Microsoft.VisualBasic.CompilerServices;

    public partial class SellFactor : IDisposable
    {
        /// <summary>The transaction the order is saved in; Save starts one when it is null.</summary>
        public SqlTransaction LockTrans;

        private SqlConnection myConnection;

        /// <summary>The connection and its transaction are this object's own, so Save commits and closes them.</summary>
        private bool TransIsMyOwn;

        public SellFactor()
        {
            myConnection = PublicValues.GetConnection(120);
            TransIsMyOwn = true;
        }

        /// <summary>The ID of the stored order that has this number, or 0.</summary>
        public long GetIDByNumber(long Number)
        {
            using (var Cmd = new SqlCommand("Select ID from AccSellFactor where Number=@Number", myConnection, LockTrans))
            {
                Cmd.Parameters.AddWithValue("@Number", Number);
                object Res = Cmd.ExecuteScalar();
                return Res is null || Res is DBNull ? 0L : Conversions.ToLong(Res);
            }
        }

        /// <summary>The greatest stored order number, or 0.</summary>
        public long GetLastNumber()
        {
            using (var Cmd = new SqlCommand("Select Max(Number) from AccSellFactor", myConnection, LockTrans))
            {
                object Res = Cmd.ExecuteScalar();
                return Res is null || Res is DBNull ? 0L : Conversions.ToLong(Res);
            }
        }

        /// <summary>An uncommitted transaction of its own is rolled back and its connection closed.</summary>
        public void Dispose()
        {
            if (TransIsMyOwn)
            {
                LockTrans?.Dispose();
                LockTrans = null;
                myConnection.Dispose();
            }
        }
    }
}

using System.Data.SqlClient;

namespace AccWin.AccTools
{
    /// <summary>Values that every part of the program reads: the current user, the order kinds and the connection.</summary>
    public static class PublicValues
    {
        /// <summary>The user who runs the program (his row of dsoUsers).</summary>
        public static AccWinData.dsUser.UsersRow CurUser;

        /// <summary>The order payment kinds by number, as SellFactor.GetSellFactorType(Type, Time) spells them.</summary>
        public static string[] SellBuyTypes = { "نقدی", "ماهه از حمل", "روزه از حمل", "واریزی", "وزن پول", "نامشخص", "حواله", "تحویلی", "بار رسید", "عرف", "ماهه از سفارش", "روزه از سفارش", "اکوتام ماهه", "اکوتام روزه", "پالیز ماهه", "پالیز روزه" };

        /// <summary>Kinds that carry a time and so a due date.</summary>
        public static int[] TimeTypes = { 1, 2, 4, 6, 7, 10, 11, 12, 13, 14, 15 };

        /// <summary>Kinds whose time is counted in months.</summary>
        public static int[] TimeTypesMonth = { 1, 10, 12, 14 };

        /// <summary>Kinds whose time is counted in days.</summary>
        public static int[] TimeTypesDays = { 2, 4, 6, 7, 11, 13, 15 };

        /// <summary>Kinds whose time runs from the order date, not from the shipment.</summary>
        public static int[] TimeTypesOrder = { 10, 11 };

        /// <summary>A new connection to the current database (SharedData.Cur*), not yet opened.</summary>
        public static SqlConnection GetConnection(int Timeout)
        {
            var csb = new SqlConnectionStringBuilder
            {
                DataSource = SharedData.CurDBServer,
                InitialCatalog = SharedData.CurDataBase,
                ConnectTimeout = Timeout,
                IntegratedSecurity = !SharedData.CurUseSQLUser
            };
            if (SharedData.CurUseSQLUser)
            {
                csb.UserID = SharedData.CurDBUser;
                csb.Password = SharedData.CurDBPass;
            }
            return new SqlConnection(csb.ConnectionString);
        }
    }
}

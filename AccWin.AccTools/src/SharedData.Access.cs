using System.ComponentModel;

namespace AccWin.AccTools
{
    public partial class SharedData
    {
        /// <summary>The parts of the program a user may be given access to; each is a column of the user's row.</summary>
        public enum SystemAccessType
        {
            SellFactor,
            POS,
            SalesAccess
        }

        public static BackgroundWorker BackgroundTasks
        {
            get => _BackgroundTasks;
            set => _BackgroundTasks = value;
        }

        /// <summary>Whether the current user's row gives him that access; no user, no access.</summary>
        public static bool HasSystemAccess(SystemAccessType Access)
        {
            var User = PublicValues.CurUser;
            return User != null && !User.IsNull(Access.ToString()) && (bool)User[Access.ToString()];
        }
    }
}

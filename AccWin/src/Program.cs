/*
 * Starts the program from the command line. Main hands the arguments to Start, which needs the
 * server, the database and the user name in that order. Start sets the shared server and database,
 * connects, loads the data and looks the user up in the freshly loaded Users table. If an argument
 * is missing or the user is unknown, Start returns null and Main exits without a window. Otherwise
 * the MDI main window runs, and its menu opens the balance and ledger panels as child windows.
 */
using System;
using System.Windows.Forms;
using AccWin.AccReports;
using AccWin.AccTools;

namespace AccWin
{
    public static class Program
    {
        /// <summary>AccWin.exe SERVER DATABASE USER: SERVER as host,port.</summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            var Main = Start(args);
            if (Main != null)
                Application.Run(Main);
        }

        /// <summary>Connects to the database, loads the chart, the settings and the user, and makes the main window.</summary>
        public static Form Start(string[] args)
        {
            if (args.Length < 3)
            {
                DorraTia.AzMsgBox.Show("AccWin.exe SERVER DATABASE USER", "AccWin");
                return null;
            }
            SharedData.CurDBServer = args[0];
            SharedData.CurDataBase = args[1];
            SharedData.AppConfig = new AccConfigurationValues();
            SharedData.ConnectDataBase();
            SharedData.LoadData();
            // Quotes are doubled so that a name like a'b stays a single string literal in the
            // DataTable filter expression.
            var Users = SharedData.dsoUsers.Users.Select("UserName = '" + args[2].Replace("'", "''") + "'");
            if (Users.Length == 0)
            {
                DorraTia.AzMsgBox.Show("کاربر «" + args[2] + "» تعریف نشده است.", "AccWin");
                return null;
            }
            // If the name occurs more than once, the first match becomes the current user.
            PublicValues.CurUser = (AccWinData.dsUser.UsersRow)Users[0];
            return new MainForm();
        }
    }

    /// <summary>The main window: the reports open from its menu as child windows.</summary>
    public class MainForm : BaseFormRad
    {
        public MainForm()
        {
            Text = "AccWin - " + SharedData.CurDataBase;
            IsMdiContainer = true;
            StartPosition = FormStartPosition.Manual;
            // Bounds are set before the form is maximized, so the restored size also fills the
            // primary screen's working area.
            Bounds = Screen.PrimaryScreen.WorkingArea;
            WindowState = FormWindowState.Maximized;
            var Reports = new ToolStripMenuItem("گزارش‌ها");
            Reports.DropDownItems.Add("تراز آزمایشی", null, (s, e) => ShowChild(new BalancePanel()));
            Reports.DropDownItems.Add("دفتر حساب", null, (s, e) => ShowChild(new LedgerPanel()));
            MainMenuStrip = new MenuStrip { RightToLeft = RightToLeft.Yes };
            MainMenuStrip.Items.Add(Reports);
            Controls.Add(MainMenuStrip);
        }

        void ShowChild(Form Child)
        {
            Child.MdiParent = this;
            Child.Show();
        }
    }
}

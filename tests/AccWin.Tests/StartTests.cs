/*
 * Tests Program.Start with the server, database and user name as arguments. The first test seeds a
 * user, checks the loaded user and access rights, then opens both report menu items. The second
 * test expects null and one dialog naming the unknown user.
 */
using System.Linq;
using System.Windows.Forms;
using AccWin.AccReports;
using AccWin.AccTools;
using Xunit;

namespace AccWin.Tests
{
    public class StartTests
    {
        // The start connects to the database named on the command line, loads the user and opens the main window.
        [Fact]
        public void StartOpensMainWindowWithReports()
        {
            Db.NewDatabase();
            Db.Exec("INSERT INTO Users(UserName, SellFactor, POS, SalesAccess) VALUES(@p0, 1, 0, 0)", "admin");
            // The shared connection is closed first, so Start must connect again from its
            // arguments.
            SharedData.MainConnection.Close();
            using (var main = Program.Start(new[] { SharedData.CurDBServer, SharedData.CurDataBase, "admin" }))
            {
                Assert.Equal("admin", PublicValues.CurUser.UserName);
                Assert.True(SharedData.HasSystemAccess(SharedData.SystemAccessType.SellFactor));
                main.Show();
                var items = ((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems;
                Assert.Equal(2, items.Count);
                // The first child is expected to be the balance panel and the second the ledger
                // panel.
                items[0].PerformClick();
                items[1].PerformClick();
                Assert.IsType<BalancePanel>(main.MdiChildren[0]);
                Assert.IsType<LedgerPanel>(main.MdiChildren[1]);
            }
        }

        [Fact]
        public void StartRefusesUnknownUser()
        {
            Db.NewDatabase();
            // Single makes the test fail unless exactly one dialog text was recorded during the
            // start.
            using (var d = new Dialogs())
            {
                Assert.Null(Program.Start(new[] { SharedData.CurDBServer, SharedData.CurDataBase, "nobody" }));
                Assert.Contains("nobody", d.Texts.Single());
            }
        }
    }
}

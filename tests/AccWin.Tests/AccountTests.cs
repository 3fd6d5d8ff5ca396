using System.Data.SqlClient;
using AccWin.AccTools;
using Xunit;

namespace AccWin.Tests
{
    public class AccountTests
    {
        // Job 7: a new total, control and detail are saved with their links and come back from the database.
        [Fact]
        public void FindAccListRowCreatesAndSaves()
        {
            Db.NewDatabase();
            Db.User(false, false, false);
            var row = SharedData.FindAccListRow("1", "01", "001", "", "دارایی", "بانک", "ملت", "");
            Assert.Equal("ملت", row.Title);
            Assert.True(row.DetailID1 > 0);
            using (var conn = PublicValues.GetConnection(30))
            {
                conn.Open();
                var cmd = new SqlCommand("SELECT COUNT(*) FROM AccControlDetail WHERE ControlID = @c AND DetailID = @d", conn);
                cmd.Parameters.AddWithValue("@c", row.ControlID);
                cmd.Parameters.AddWithValue("@d", row.DetailID1);
                Assert.Equal(1, (int)cmd.ExecuteScalar());
            }
            long t = row.TotalID, c = row.ControlID, d = row.DetailID1;
            Db.Reload();
            Assert.Equal("1\u202A-\u202B01\u202A-\u202B001", SharedData.FindAccListRow(t, c, d, 0, false, false).Code);
        }
    }
}

// Stand-in for Microsoft SQL Server, used to run AccWin here (SQL Server cannot run on this machine):
// a TDS listener on 127.0.0.1 that keeps each database in a SQLite file.
// Usage: dotnet SqlServerStandIn.dll PORT DATADIR SCHEMAFILE
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

static class Program
{
    static readonly object CreateLock = new();

    static void Main(string[] args)
    {
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("listening on " + args[0]);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(new TdsSession(client, args[1], args[2]).Run) { IsBackground = true }.Start();
        }
    }

    // Opens DATADIR/<name>.db; a database without tables gets the schema first, in one transaction so that
    // a failed schema leaves it empty and is tried again on the next login.
    public static SqliteConnection Open(string dataDir, string schemaFile, string name)
    {
        var c = new SqliteConnection("Data Source=" + Path.Combine(dataDir, name + ".db"));
        c.Open();
        c.CreateFunction<object, string>("FARSI_DATE2", FarsiDate, true);
        lock (CreateLock)
        {
            using var count = c.CreateCommand();
            count.CommandText = "SELECT count(*) FROM sqlite_master";
            if ((long)count.ExecuteScalar() > 0) return c;
            using var tx = c.BeginTransaction();
            foreach (var batch in Regex.Split(File.ReadAllText(schemaFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                // Functions the schema defines in T-SQL are given natively (FARSI_DATE2 above).
                if (Regex.IsMatch(batch, @"^\s*CREATE\s+FUNCTION\b", RegexOptions.Multiline | RegexOptions.IgnoreCase)) continue;
                foreach (var st in Sql.Statements(batch))
                {
                    using var cmd = c.CreateCommand();
                    cmd.Transaction = tx;
                    cmd.CommandText = st;
                    cmd.ExecuteNonQuery();
                }
            }
            tx.Commit();
        }
        return c;
    }

    // dbo.FARSI_DATE2: a date as a Persian (solar hijri) 'yyyy/mm/dd' string.
    static string FarsiDate(object v)
    {
        if (v is null or DBNull) return null;
        var d = v is string s ? DateTime.Parse(s, CultureInfo.InvariantCulture) : Convert.ToDateTime(v, CultureInfo.InvariantCulture);
        var pc = new PersianCalendar();
        return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
    }
}

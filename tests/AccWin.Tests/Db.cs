using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using AccWin.AccTools;
using Xunit;

// SharedData is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AccWin.Tests
{
    /// <summary>The SQL Server stand-in, started once for the run; each test gets a new empty database.</summary>
    public static class Db
    {
        public static readonly string Root = FindRoot();
        static Process Server;
        static int Port, Count;

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "README.md")))
                dir = dir.Parent;
            return dir.FullName;
        }

        static void Start()
        {
            if (Server != null)
                return;
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            Port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            string data = Path.Combine(Path.GetTempPath(), "accwin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            var psi = new ProcessStartInfo("dotnet", string.Format("\"{0}\" {1} \"{2}\" \"{3}\"",
                Path.Combine(Root, "stubs/SqlServer/bin/Release/net10.0/SqlServerStandIn.dll"), Port, data,
                Path.Combine(Root, "AccWin.AccTools/Schema.sql")))
            { UseShellExecute = false, RedirectStandardOutput = true };
            Server = Process.Start(psi);
            Server.StandardOutput.ReadLine();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Server.Kill();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => Server.Kill();
        }

        /// <summary>Points SharedData at a new database with the schema, connects and loads it, with default settings and no user.</summary>
        public static void NewDatabase()
        {
            Start();
            SharedData.MainConnection?.Dispose();
            SharedData.CurDBServer = "127.0.0.1," + Port;
            SharedData.CurDataBase = "Test" + (++Count);
            SharedData.CurUseSQLUser = true;
            SharedData.AppConfig = new AccConfigurationValues();
            PublicValues.CurUser = null;
            SharedData.ConnectDataBase();
            SharedData.LoadData();
        }

        /// <summary>Runs SQL whose values are @p0, @p1, ...; a trailing SELECT's first value is returned.</summary>
        public static object Exec(string Sql, params object[] Values)
        {
            using (var cmd = new SqlCommand(Sql, SharedData.MainConnection))
            {
                for (int i = 0; i < Values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, Values[i] ?? DBNull.Value);
                return cmd.ExecuteScalar();
            }
        }

        public static void Reload() => SharedData.LoadData();

        /// <summary>Adds a user with these accesses and makes him the current user.</summary>
        public static void User(bool SellFactor, bool POS, bool SalesAccess)
        {
            Exec("INSERT INTO Users(UserName, SellFactor, POS, SalesAccess) VALUES(@p0, @p1, @p2, @p3)", "user", SellFactor, POS, SalesAccess);
            Reload();
            PublicValues.CurUser = SharedData.dsoUsers.Users[SharedData.dsoUsers.Users.Count - 1];
        }

        /// <summary>A document header; its ID.</summary>
        public static object DocHeader(long Number, DateTime Date, int Kind)
        {
            return Exec("INSERT INTO AccDocHeader(Number, DocDate, DocType) VALUES(@p0, @p1, @p2); SELECT ID FROM AccDocHeader WHERE ID = SCOPE_IDENTITY()", Number, Date, Kind);
        }

        /// <summary>An account of the chart as four levels "1", "1-01", "1-01-001", ..., each level row saved with its link.</summary>
        public static long Level(string Table, string Code, string Title, int Type = -1)
        {
            return Convert.ToInt64(Exec("INSERT INTO " + Table + "(Code, Title, Type, CreditType, Description, MaxDebit, MaxCredit, CreateDate, Creator, " + (Table == "AccTotal" ? "GroupID" : "Active") + ", Comment, TitleNoSpace) VALUES(@p0, @p1, @p2, 0, '', 0, 0, @p3, 1, 1, '', @p4); SELECT ID FROM " + Table + " WHERE ID = SCOPE_IDENTITY()",
                Code, Title, Type, DateTime.Now, DorraTia.Language.RemoveSpace(Title)));
        }
    }

    /// <summary>
    /// Closes the message boxes and passing messages that the code under test opens, and keeps
    /// their texts, so that a test runs on instead of waiting for a user.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        readonly Timer timer = new Timer { Interval = 50 };

        public Dialogs()
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in new List<Form>(EnumerateForms()))
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null)
                        Texts.Add((string)text.GetValue(f));
                    else if (f is DorraTia.TimeMessage)
                        Texts.Add(f.Controls[0].Text);
                    else
                        continue;
                    f.Close();
                }
            };
            timer.Start();
        }

        static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form f in Application.OpenForms)
                yield return f;
        }

        /// <summary>Lets pending window messages (and the timer) run.</summary>
        public void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(60);
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}

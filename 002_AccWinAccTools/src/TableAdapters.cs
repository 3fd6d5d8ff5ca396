using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace AccWinData.dsLogsTableAdapters
{
    // SharedData only declares fields of these types; nothing creates or calls them.
    public class SellFactorTableAdapter : Component { }

    public class SellFactorTrucksTableAdapter : Component { }

    public class FactorTableAdapter : Component { }

    public class FactorDetailTableAdapter : Component { }

    public class DocTableAdapter : Component { }

    public class DocItemTableAdapter : Component { }
}

namespace AccWinData.dsDocTableAdapters
{
    /// <summary>
    /// Reads and writes AccPaiedFor (which document item a payment item pays, and how much).
    /// SharedData creates one and points it at a connection.
    /// </summary>
    public class AccPaiedForTableAdapter : Component
    {
        private readonly SqlDataAdapter _adapter = new SqlDataAdapter();

        public AccPaiedForTableAdapter()
        {
            const string Cols = "ID, DocItemID, PaiedForID, Amount";
            _adapter.SelectCommand = new SqlCommand("SELECT " + Cols + " FROM AccPaiedFor");
            // The new row's identity is read back into it, as SharedData's adapters do.
            _adapter.InsertCommand = Command("INSERT INTO AccPaiedFor(DocItemID, PaiedForID, Amount) VALUES(@DocItemID, @PaiedForID, @Amount); SELECT " + Cols + " FROM AccPaiedFor WHERE ID = SCOPE_IDENTITY()", "DocItemID", "PaiedForID", "Amount");
            _adapter.UpdateCommand = Command("UPDATE AccPaiedFor SET DocItemID = @DocItemID, PaiedForID = @PaiedForID, Amount = @Amount WHERE ID = @ID", "DocItemID", "PaiedForID", "Amount", "ID");
            _adapter.DeleteCommand = Command("DELETE FROM AccPaiedFor WHERE ID = @ID", "ID");
        }

        /// <summary>A command whose parameters take the row's columns of the same names.</summary>
        private static SqlCommand Command(string Text, params string[] Columns)
        {
            var Cmd = new SqlCommand(Text);
            foreach (var Col in Columns)
                Cmd.Parameters.Add("@" + Col, Col == "Amount" ? SqlDbType.Decimal : SqlDbType.BigInt, 0, Col);
            return Cmd;
        }

        /// <summary>Points all four commands at Conn.</summary>
        public void SetConnection(SqlConnection Conn)
        {
            _adapter.SelectCommand.Connection = Conn;
            _adapter.InsertCommand.Connection = Conn;
            _adapter.UpdateCommand.Connection = Conn;
            _adapter.DeleteCommand.Connection = Conn;
        }
    }
}

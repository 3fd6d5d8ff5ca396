using System.ComponentModel;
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
    /// The adapter of AccPaiedFor (which document item a payment item pays, and how much).
    /// SharedData creates one and only points it at a connection.
    /// </summary>
    public class AccPaiedForTableAdapter : Component
    {
        /// <summary>The connection SetConnection gave.</summary>
        public SqlConnection Connection { get; private set; }

        public void SetConnection(SqlConnection Conn)
        {
            Connection = Conn;
        }
    }
}

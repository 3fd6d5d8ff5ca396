// Stand-in for Microsoft SQL Server, used to run AccWin here: one client connection speaking TDS 7.4 as
// Mono's System.Data.SqlClient does (no TLS), running its batches, sp_executesql calls and transactions
// on the login's SQLite database.
using System.Buffers.Binary;
using System.Globalization;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

sealed class TdsSession(TcpClient client, string dataDir, string schemaFile)
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly DateTime Base1900 = new(1900, 1, 1);
    // SQL_Latin1_General_CP1_CI_AS; without this ENVCHANGE the client fails on its first parameter.
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    static readonly Regex DateText = new(@"^\d{4}-\d\d-\d\d( \d\d:\d\d(:\d\d(\.\d+)?)?)?$");

    readonly MemoryStream o = new();
    BinaryWriter w;
    Stream s;
    SqliteConnection db;
    SqliteTransaction tx;
    long txId;
    int packetSize = 4096;

    public void Run()
    {
        w = new BinaryWriter(o);
        s = client.GetStream();
        try
        {
            while (true)
            {
                var (type, status, m) = Receive();
                // A pooled connection handed out again: SQL Server drops what the last user left open.
                if ((status & 0x08) != 0 && tx != null) { tx.Dispose(); tx = null; }
                try { Dispatch(type, m); }
                catch (Exception e)
                {
                    // Half-written results are dropped; the connection stays usable.
                    o.SetLength(0);
                    Error(e);
                    Done(0xFD, 2, 0, 0);
                }
                Send();
            }
        }
        catch (Exception e) { if (e is not (EndOfStreamException or IOException)) Console.Error.WriteLine(e); }
        finally { tx?.Dispose(); db?.Dispose(); client.Dispose(); }
    }

    (int, int, byte[]) Receive()
    {
        var body = new MemoryStream();
        var h = new byte[8];
        int type = -1, status = 0;
        do
        {
            s.ReadExactly(h);
            if (type < 0) (type, status) = (h[0], h[1]);
            var b = new byte[(h[2] << 8 | h[3]) - 8];
            s.ReadExactly(b);
            body.Write(b);
        } while ((h[1] & 1) == 0);
        return (type, status, body.ToArray());
    }

    // Sends the buffered answer as tabular-result packets of the negotiated size.
    void Send()
    {
        var data = o.ToArray();
        o.SetLength(0);
        int max = packetSize - 8, at = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, data.Length - at);
            var p = new byte[n + 8];
            p[0] = 4;
            p[1] = (byte)(at + n == data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(p.AsSpan(2), (ushort)(n + 8));
            p[6] = id++;
            Buffer.BlockCopy(data, at, p, 8, n);
            s.Write(p);
            at += n;
        } while (at < data.Length);
    }

    void Dispatch(int type, byte[] m)
    {
        var r = new BinaryReader(new MemoryStream(m));
        switch (type)
        {
            case 0x12: // PRELOGIN: version 15.0.2000, encryption 2 = not supported, so no TLS follows
                w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2 });
                break;
            case 0x10:
                Login(m);
                break;
            case 0x01: // SQL batch
                Headers(r);
                Exec(Encoding.Unicode.GetString(r.ReadBytes(m.Length - (int)r.BaseStream.Position)), [], false);
                break;
            case 0x03:
                Rpc(r);
                break;
            case 0x0E:
                Transaction(r);
                break;
            case 0x06: // attention: the answer was already sent whole, so only acknowledge
                Done(0xFD, 0x20, 0, 0);
                break;
            default:
                throw new NotSupportedException("TDS packet type " + type);
        }
    }

    void Login(byte[] m)
    {
        uint version = BitConverter.ToUInt32(m, 4);
        int size = BitConverter.ToInt32(m, 8);
        string name = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        if (name == "") name = "master";
        // Only the database name is read from the login record; no user name or password is
        // checked. SQL Server refuses a login that fails authentication.
        db = Program.Open(dataDir, schemaFile, name);
        EnvChange(1, BV(name), BV("master"));
        EnvChange(7, [5, .. Collation], [0]);
        EnvChange(4, BV(size.ToString(Inv)), BV(packetSize.ToString(Inv)));
        var prog = BV("Microsoft SQL Server");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + prog.Length + 4));
        w.Write((byte)1);
        w.Write(BinaryPrimitives.ReverseEndianness(version)); // LOGINACK carries the TDS version big-endian
        w.Write(prog);
        w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        Done(0xFD, 0, 0, 0);
        packetSize = size;
    }

    // Transaction manager request: begin (5), commit (7), rollback (8) as a real SQLite transaction.
    void Transaction(BinaryReader r)
    {
        Headers(r);
        int request = r.ReadUInt16();
        if (request == 5)
        {
            tx = db.BeginTransaction();
            EnvChange(8, [8, .. BitConverter.GetBytes(++txId)], [0]);
        }
        else if (request is 7 or 8)
        {
            if (tx == null) throw new InvalidOperationException("No transaction is open.");
            if (request == 7) tx.Commit(); else tx.Rollback();
            tx.Dispose();
            tx = null;
            EnvChange((byte)(request + 2), [0], [8, .. BitConverter.GetBytes(txId)]);
        }
        else throw new NotSupportedException("transaction request " + request);
        Done(0xFD, 0, 0, 0);
    }

    void Rpc(BinaryReader r)
    {
        Headers(r);
        if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != 10) throw new NotSupportedException("Only sp_executesql is served.");
        r.ReadUInt16();
        var ps = new List<(string, object)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte();
            ps.Add((name, Param(r)));
        }
        // The statement and the declaration string come first; the named values follow.
        Exec((string)ps[0].Item2, ps[2..], true);
        w.Write((byte)0x79);
        w.Write(0);
        Done(0xFE, 0, 0, 0);
    }

    // A parameter value as SQLite stores it: whole numbers and bits as long, decimals and floats as double,
    // dates as 'yyyy-MM-dd HH:mm:ss.fff' text.
    static object Param(BinaryReader r)
    {
        byte t = r.ReadByte();
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: // INTN, BITN, FLTN, DATETIMN
                {
                    r.ReadByte();
                    var b = r.ReadBytes(r.ReadByte());
                    if (b.Length == 0) return DBNull.Value;
                    return t switch
                    {
                        0x26 => b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) },
                        0x68 => b[0] != 0 ? 1L : 0L,
                        0x6D => b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                        _ => DateText2(b.Length == 4
                            ? Base1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                            : Base1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0))),
                    };
                }
            case 0x6C: // NUMERICN: sign byte, then the unscaled magnitude
                {
                    r.ReadByte(); r.ReadByte();
                    int scale = r.ReadByte();
                    var b = r.ReadBytes(r.ReadByte());
                    if (b.Length == 0) return DBNull.Value;
                    return (b[0] == 1 ? 1 : -1) * (double)new BigInteger(b.AsSpan(1), true) / Math.Pow(10, scale);
                }
            case 0xE7: // NVARCHAR
                {
                    int max = r.ReadUInt16();
                    r.ReadBytes(5);
                    byte[] data;
                    if (max == 0xFFFF) // (max): chunked
                    {
                        if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                        var ms = new MemoryStream();
                        for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n));
                        data = ms.ToArray();
                    }
                    else
                    {
                        int n = r.ReadUInt16();
                        if (n == 0xFFFF) return DBNull.Value;
                        data = r.ReadBytes(n);
                    }
                    return Encoding.Unicode.GetString(data);
                }
            default:
                throw new NotSupportedException($"Parameter type 0x{t:X2} is not served.");
        }
    }

    static string DateText2(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    void Exec(string sql, List<(string, object)> ps, bool inProc)
    {
        var list = Sql.Statements(sql).ToList();
        byte token = (byte)(inProc ? 0xFF : 0xFD);
        for (int i = 0; i < list.Count; i++) Statement(list[i], ps, token, inProc || i < list.Count - 1);
        if (list.Count == 0 && !inProc) Done(token, 0, 0, 0);
    }

    void Statement(string st, List<(string, object)> ps, byte token, bool more)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = st;
        cmd.Transaction = tx;
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v);
        using var r = cmd.ExecuteReader();
        int status = more ? 1 : 0, fc = r.FieldCount;
        if (fc == 0)
        {
            int cur = Sql.Verb(st) switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            if (cur == 0) Done(token, status, 0, 0);
            else Done(token, status | 0x10, cur, r.RecordsAffected);
            return;
        }
        var declared = Enumerable.Range(0, fc).Select(r.GetDataTypeName).ToArray();
        var rows = new List<object[]>();
        while (r.Read())
        {
            var v = new object[fc];
            r.GetValues(v);
            rows.Add(v);
        }
        var types = Enumerable.Range(0, fc).Select(i => ColumnType(declared[i], rows.Select(v => v[i]))).ToArray();
        w.Write((byte)0x81);
        w.Write((ushort)fc);
        for (int i = 0; i < fc; i++)
        {
            // Every column is flagged nullable: the client reads a NOT NULL column as a fixed-length type.
            w.Write(0);
            w.Write((ushort)1);
            if (types[i] == 's') { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); }
            else
            {
                w.Write(types[i] switch { 'b' => (byte)0x68, 'f' => (byte)0x6D, 'd' => (byte)0x6F, _ => (byte)0x26 });
                w.Write((byte)(types[i] == 'b' ? 1 : types[i] == '4' ? 4 : 8));
            }
            w.Write(BV(r.GetName(i)));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < fc; i++) Value(types[i], row[i]);
        }
        Done(token, status | 0x10, 0xC1, rows.Count);
    }

    // The wire type of a result column: b bit, 4 int, 8 bigint, f float, d datetime, s nvarchar(max).
    // SQLite keeps no types, so the declared type decides; computed columns go by their values.
    static char ColumnType(string declared, IEnumerable<object> column)
    {
        switch (Regex.Match(declared, @"^\w*").Value.ToUpperInvariant())
        {
            case "BIT": return 'b';
            case "BIGINT": return '8';
            case "INT": return '4';
            // DECIMAL and NUMERIC columns go out as 8-byte float, so the client reads a double.
            // SQL Server sends them as decimal with their precision and scale.
            case "DECIMAL": case "NUMERIC": case "FLOAT": case "DOUBLE": return 'f';
            case "DATETIME": return 'd';
            case "INTEGER": case "REAL": case "TEXT": case "BLOB": case "": break; // no declared type
            default: return 's';
        }
        var values = column.Where(v => v is not DBNull).ToList();
        if (values.Count == 0) return 's';
        if (values.All(v => v is long)) return values.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? '4' : '8';
        if (values.All(v => v is long or double)) return 'f';
        return values.All(v => v is string t && DateText.IsMatch(t)) ? 'd' : 's';
    }

    void Value(char type, object v)
    {
        if (type == 's')
        {
            if (v is DBNull) { w.Write(ulong.MaxValue); return; }
            var b = Encoding.Unicode.GetBytes(Convert.ToString(v, Inv));
            w.Write((ulong)b.Length);
            if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
            w.Write(0);
            return;
        }
        if (v is DBNull) { w.Write((byte)0); return; }
        switch (type)
        {
            case 'b': w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, Inv) != 0 ? 1 : 0)); break;
            case '4': w.Write((byte)4); w.Write(Convert.ToInt32(v, Inv)); break;
            case '8': w.Write((byte)8); w.Write(Convert.ToInt64(v, Inv)); break;
            case 'f': w.Write((byte)8); w.Write(Convert.ToDouble(v, Inv)); break;
            default:
                var d = v is string t ? DateTime.Parse(t, Inv) : Convert.ToDateTime(v, Inv);
                w.Write((byte)8);
                w.Write((d.Date - Base1900).Days);
                w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
                break;
        }
    }

    void Error(Exception e)
    {
        int number = e is not SqliteException x ? 50000 : x.SqliteExtendedErrorCode switch
        {
            1555 or 2067 => 2627, // primary key / unique
            1299 => 515,          // NOT NULL
            _ => x.Message.Contains("no such table") ? 208 : x.Message.Contains("no such column") ? 207 : 50000,
        };
        var text = Encoding.Unicode.GetBytes(e.Message);
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4));
        w.Write(number);
        w.Write((byte)1);  // state
        w.Write((byte)16); // class
        w.Write((ushort)(text.Length / 2));
        w.Write(text);
        w.Write((byte)0); // server name
        w.Write((byte)0); // procedure name
        w.Write(1);       // line
    }

    static void Headers(BinaryReader r) => r.ReadBytes(r.ReadInt32() - 4);

    static byte[] BV(string v) => [(byte)Math.Min(v.Length, 255), .. Encoding.Unicode.GetBytes(v.Length > 255 ? v[..255] : v)];

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    void Done(byte token, int status, int command, long count)
    {
        w.Write(token);
        w.Write((ushort)status);
        w.Write((ushort)command);
        w.Write(count);
    }
}

// Stand-in for SQL Server, not a defect: it speaks just enough TDS 7.4 (PRELOGIN without
// encryption, LOGIN7, RPC requests naming a stored procedure) for the site's stored-procedure
// calls through SqlClient, runs each call as a CALL on the MariaDB database named in the login
// (with the user and password the client sent) and sends the result sets back as TDS tokens.
// Usage: SqlServer [--port 1433] [--mariadb "Server=127.0.0.1;Port=3306"]
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using MySqlConnector;

namespace SqlServerStandIn;

public static class Program
{
    public static string MariaDb = "Server=127.0.0.1;Port=3306";
    public static Encoding Ansi;

    public static async Task Main(string[] args)
    {
        int port = 1433;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port")
            {
                port = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--mariadb")
            {
                MariaDb = args[i + 1];
            }
        }
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Ansi = Encoding.GetEncoding(1252);
        // Listens on the loopback address only, so unlike SQL Server it cannot be reached from
        // other hosts.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => new Session(client).Run());
        }
    }
}

// A parameter's or TVP column's TYPE_INFO as far as needed to read its value.
internal sealed class TypeInfo
{
    public byte Type;
    public int Len;
    public byte Prec, Scale;
    public bool Default;
    public List<TypeInfo> Cols;
}

internal sealed class Reader
{
    public byte[] B;
    public int P;

    public byte U8() => B[P++];
    public ushort U16() => BitConverter.ToUInt16(Take(2));
    public int I32() => BitConverter.ToInt32(Take(4));
    public long I64() => BitConverter.ToInt64(Take(8));
    public string BStr() => Encoding.Unicode.GetString(Take(U8() * 2));

    public byte[] Take(int n)
    {
        P += n;
        return B[(P - n)..P];
    }
}

internal sealed class Session
{
    // LCID 0x0409, sort id 52: SQL_Latin1_General_CP1_CI_AS, code page 1252.
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1);

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly MemoryStream ms = new MemoryStream();
    readonly BinaryWriter w;
    int packetSize = 4096;
    byte packetId;
    string connStr, database;

    public Session(TcpClient client)
    {
        this.client = client;
        client.NoDelay = true;
        stream = client.GetStream();
        w = new BinaryWriter(ms);
    }

    public async Task Run()
    {
        try
        {
            while (true)
            {
                var (type, data) = await ReadMessage();
                if (data == null)
                {
                    break;
                }
                ms.SetLength(0);
                packetId = 0;
                switch (type)
                {
                    case 0x12:
                        // PRELOGIN: VERSION, ENCRYPTION (not supported), INSTOPT, MARS (off).
                        w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF });
                        w.Write(new byte[] { 13, 0, 0x10, 0, 0, 0, 2, 0, 0 });
                        break;
                    case 0x10:
                        await Login(data);
                        break;
                    case 0x03:
                        await Rpc(new Reader { B = data });
                        break;
                    case 0x06:
                        // Attention is acknowledged without cancelling anything, since each
                        // request has already run to the end before the next message is read; SQL
                        // Server stops the running batch.
                        Done(0xFD, 0x20, 0, 0);
                        break;
                    default:
                        // Any other message, such as a SQL batch or a transaction manager request,
                        // gets an empty DONE and runs nothing, where SQL Server would execute it,
                        // so plain SQL text and transactions silently do nothing.
                        Done(0xFD, 0, 0, 0);
                        break;
                }
                await Flush(true);
            }
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("connection error: " + ex.Message);
        }
        finally
        {
            client.Dispose();
        }
    }

    async Task<(byte, byte[])> ReadMessage()
    {
        var header = new byte[8];
        var body = new MemoryStream();
        byte type = 0;
        do
        {
            if (await stream.ReadAtLeastAsync(header, 8, false) < 8)
            {
                return (0, null);
            }
            type = header[0];
            var chunk = new byte[((header[2] << 8) | header[3]) - 8];
            await stream.ReadExactlyAsync(chunk);
            body.Write(chunk);
        }
        while ((header[1] & 1) == 0);
        return (type, body.ToArray());
    }

    // Sends what has been written as type-4 packets of at most the packet size; without eom the
    // tail that does not fill a packet stays for later.
    async Task Flush(bool eom)
    {
        byte[] buf = ms.GetBuffer();
        int len = (int)ms.Length, max = packetSize - 8, off = 0;
        while (len - off > max || (eom && off < len))
        {
            int n = Math.Min(max, len - off);
            var packet = new byte[n + 8];
            packet[0] = 4;
            packet[1] = (byte)(eom && off + n == len ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = ++packetId;
            Buffer.BlockCopy(buf, off, packet, 8, n);
            await stream.WriteAsync(packet);
            off += n;
        }
        byte[] rest = buf[off..len];
        ms.SetLength(0);
        ms.Write(rest);
    }

    void BVar(string s)
    {
        w.Write((byte)s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }

    void Done(byte token, ushort status, ushort cmd, long rows)
    {
        w.Write(token);
        w.Write(status);
        w.Write(cmd);
        w.Write(rows);
    }

    void Error(int number, string message)
    {
        w.Write((byte)0xAA);
        w.Write((ushort)(14 + 2 * message.Length));
        w.Write(number);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write((short)0);
        w.Write(1);
    }

    void EnvChange(byte type, string newValue, string oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + 2 * (newValue.Length + oldValue.Length)));
        w.Write(type);
        BVar(newValue);
        BVar(oldValue);
    }

    async Task Login(byte[] d)
    {
        byte[] Raw(int at) => d[BitConverter.ToUInt16(d, at)..][..(BitConverter.ToUInt16(d, at + 2) * 2)];
        string Field(int at) => Encoding.Unicode.GetString(Raw(at));
        int size = BitConverter.ToInt32(d, 8);
        size = size == 0 ? 4096 : Math.Clamp(size, 512, 32767);
        string user = Field(40);
        // The password comes scrambled: each byte had its nibbles swapped and was XORed with 0xA5.
        byte[] pwd = Raw(44);
        for (int i = 0; i < pwd.Length; i++)
        {
            int b = pwd[i] ^ 0xA5;
            pwd[i] = (byte)(((b << 4) | (b >> 4)) & 0xFF);
        }
        database = Field(68);
        var csb = new MySqlConnectionStringBuilder(Program.MariaDb)
        {
            UserID = user,
            Password = Encoding.Unicode.GetString(pwd),
            Database = database,
            GuidFormat = MySqlGuidFormat.None,
            CharacterSet = "utf8mb4",
        };
        try
        {
            await using var conn = new MySqlConnection(csb.ConnectionString);
            await conn.OpenAsync();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"login failed for '{user}': {ex.Message}");
            Error(18456, $"Login failed for user '{user}'. {ex.Message}");
            Done(0xFD, 2, 0, 0);
            return;
        }
        connStr = csb.ConnectionString;
        EnvChange(1, database, "master");
        w.Write((byte)0xE3);
        w.Write((ushort)8);
        w.Write((byte)7);
        w.Write((byte)5);
        w.Write(Collation);
        w.Write((byte)0);
        const string prog = "Microsoft SQL Server";
        w.Write((byte)0xAD);
        w.Write((ushort)(10 + 2 * prog.Length));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0, 0, 4 });
        BVar(prog);
        w.Write(new byte[] { 13, 0, 0x10, 0 });
        EnvChange(4, size.ToString(CultureInfo.InvariantCulture), packetSize.ToString(CultureInfo.InvariantCulture));
        Done(0xFD, 0, 0, 0);
        packetSize = size;
    }

    async Task Rpc(Reader r)
    {
        string proc = "?";
        try
        {
            r.P = r.I32();
            int nameLen = r.U16();
            if (nameLen == 0xFFFF)
            {
                // SqlClient sends sp_executesql by procedure id for parameterized text commands;
                // SQL Server accepts such ids, but this stub throws for them.
                throw new NotSupportedException("Procedure ids are not supported.");
            }
            proc = Encoding.Unicode.GetString(r.Take(nameLen * 2));
            // Any schema or database prefix is dropped, so dbo.X and other.X reach the same
            // MariaDB routine, where SQL Server would resolve each qualifier.
            proc = proc.Substring(proc.LastIndexOf('.') + 1).Trim('[', ']');
            r.U16();
            var args = new List<(string Name, object Value)>();
            while (r.P < r.B.Length && r.B[r.P] != 0x80 && r.B[r.P] != 0xFF)
            {
                string name = r.BStr();
                byte status = r.U8();
                object value = ReadValue(r, ReadTypeInfo(r));
                // A parameter flagged to take its default is passed as null here, while SQL Server
                // uses the procedure's declared default; output parameters go in as inputs only
                // and no value comes back for them.
                args.Add((name.TrimStart('@'), (status & 2) != 0 ? null : value));
            }
            await Call(proc, args);
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"{proc}: {ex.Message}");
            Error(ex is MySqlException me ? (me.Number == 1644 || me.Number == 0 ? 50000 : me.Number) : 50000, ex.Message);
            Done(0xFE, 2, 0xE0, 0);
        }
    }

    async Task Call(string proc, List<(string Name, object Value)> args)
    {
        // A fresh MariaDB connection per call means nothing survives between calls on one client
        // connection, such as temporary tables or an open transaction, which SQL Server keeps for
        // the session.
        await using var conn = new MySqlConnection(connStr);
        await conn.OpenAsync();
        string routine = null;
        var names = new List<string>();
        using (var q = new MySqlCommand(
            "SELECT r.ROUTINE_NAME, p.PARAMETER_NAME FROM information_schema.ROUTINES r " +
            "LEFT JOIN information_schema.PARAMETERS p ON p.SPECIFIC_SCHEMA = r.ROUTINE_SCHEMA " +
            "AND p.SPECIFIC_NAME = r.SPECIFIC_NAME AND p.ROUTINE_TYPE = 'PROCEDURE' " +
            "WHERE r.ROUTINE_SCHEMA = @db AND r.ROUTINE_TYPE = 'PROCEDURE' AND r.ROUTINE_NAME = @name " +
            "ORDER BY p.ORDINAL_POSITION", conn))
        {
            q.Parameters.AddWithValue("@db", database);
            q.Parameters.AddWithValue("@name", proc);
            using var pr = await q.ExecuteReaderAsync();
            while (await pr.ReadAsync())
            {
                routine = pr.GetString(0);
                if (!pr.IsDBNull(1))
                {
                    names.Add(pr.GetString(1));
                }
            }
        }
        if (routine == null)
        {
            throw new InvalidOperationException($"Could not find stored procedure '{proc}'.");
        }
        // Parameters the client leaves out are passed as null, where SQL Server fails when a
        // parameter without a default is missing.
        var values = new object[names.Count];
        foreach (var (name, value) in args)
        {
            int i = names.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
            {
                throw new InvalidOperationException($"@{name} is not a parameter for procedure {routine}.");
            }
            values[i] = value;
        }
        using var cmd = new MySqlCommand { Connection = conn, CommandTimeout = 0 };
        var sql = new StringBuilder("CALL `" + routine.Replace("`", "``") + "`(");
        for (int i = 0; i < values.Length; i++)
        {
            sql.Append(i == 0 ? "@p0" : ",@p" + i);
            cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        }
        cmd.CommandText = sql.Append(')').ToString();
        using (var rd = await cmd.ExecuteReaderAsync())
        {
            do
            {
                if (rd.FieldCount > 0)
                {
                    await SendResult(rd);
                }
            }
            while (await rd.NextResultAsync());
        }
        w.Write((byte)0x79);
        // The return status is always 0, not a value returned by the procedure as on SQL Server.
        w.Write(0);
        Done(0xFE, 0, 0xE0, 0);
    }

    // Kinds of result columns: i = int, l = bigint, b = bit, f = float, d = decimal,
    // t = datetime, s = nvarchar.
    static char Kind(DbColumn c) => Type.GetTypeCode(c.DataType) switch
    {
        TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32 => 'i',
        TypeCode.UInt64 when ((MySqlDbColumn)c).ProviderType == MySqlDbType.Bit && c.ColumnSize == 1 => 'b',
        TypeCode.Int64 or TypeCode.UInt32 or TypeCode.UInt64 => 'l',
        TypeCode.Boolean => 'b',
        TypeCode.Single or TypeCode.Double => 'f',
        TypeCode.Decimal => 'd',
        TypeCode.DateTime => 't',
        _ => 's',
    };

    /// <summary>
    /// Every column is marked nullable and reduced to one of the seven kinds of Kind, so a MariaDB
    /// date, time or binary column, for example, reaches the client as datetime or nvarchar rather
    /// than as its own type.
    /// </summary>
    async Task SendResult(MySqlDataReader rd)
    {
        var cols = rd.GetColumnSchema();
        var kinds = new char[cols.Count];
        var prec = new byte[cols.Count];
        var scale = new byte[cols.Count];
        var plp = new bool[cols.Count];
        w.Write((byte)0x81);
        w.Write((ushort)cols.Count);
        for (int i = 0; i < cols.Count; i++)
        {
            DbColumn c = cols[i];
            kinds[i] = Kind(c);
            w.Write(0);
            w.Write((ushort)1);
            prec[i] = (byte)Math.Clamp(c.NumericPrecision ?? 38, 1, 38);
            scale[i] = (byte)Math.Clamp(c.NumericScale ?? 0, 0, prec[i]);
            int chars = Math.Max(c.ColumnSize ?? int.MaxValue, 1);
            plp[i] = chars > 4000;
            w.Write(kinds[i] switch
            {
                'i' => new byte[] { 0x26, 4 },
                'l' => new byte[] { 0x26, 8 },
                'b' => new byte[] { 0x68, 1 },
                'f' => new byte[] { 0x6D, 8 },
                't' => new byte[] { 0x6F, 8 },
                'd' => new byte[] { 0x6A, 17, prec[i], scale[i] },
                _ => new byte[] { 0xE7, (byte)(plp[i] ? 0xFF : chars * 2), (byte)(plp[i] ? 0xFF : chars >> 7) },
            });
            if (kinds[i] == 's')
            {
                w.Write(Collation);
            }
            BVar(c.ColumnName);
        }
        long rows = 0;
        while (await rd.ReadAsync())
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++)
            {
                object v = rd.IsDBNull(i) ? null : rd.GetValue(i);
                WriteValue(kinds[i], v, prec[i], scale[i], plp[i]);
            }
            rows++;
            if (ms.Length >= packetSize)
            {
                await Flush(false);
            }
        }
        Done(0xFF, 0x11, 0xC1, rows);
    }

    void WriteValue(char kind, object v, byte prec, byte scale, bool plp)
    {
        if (v == null && kind != 's')
        {
            w.Write((byte)0);
            return;
        }
        switch (kind)
        {
            case 'i':
                w.Write((byte)4);
                w.Write(Convert.ToInt32(v));
                break;
            case 'l':
                w.Write((byte)8);
                w.Write(v is ulong u ? unchecked((long)u) : Convert.ToInt64(v));
                break;
            case 'b':
                w.Write((byte)1);
                w.Write((byte)(Convert.ToBoolean(v) ? 1 : 0));
                break;
            case 'f':
                w.Write((byte)8);
                w.Write(Convert.ToDouble(v));
                break;
            case 'd':
                SqlDecimal sd = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)v), prec, scale);
                w.Write((byte)17);
                w.Write((byte)(sd.IsPositive ? 1 : 0));
                foreach (int part in sd.Data)
                {
                    w.Write(part);
                }
                break;
            case 't':
                DateTime dt = (DateTime)v;
                w.Write((byte)8);
                w.Write((dt.Date - Epoch1900).Days);
                w.Write((uint)Math.Min(Math.Round(dt.TimeOfDay.Ticks * 3 / 100000.0), 25919999));
                break;
            default:
                // Binary values are sent as UTF-8 decoded text instead of varbinary.
                string s = v == null ? null
                    : v is byte[] bytes ? Encoding.UTF8.GetString(bytes) : Convert.ToString(v, CultureInfo.InvariantCulture);
                byte[] text = Encoding.Unicode.GetBytes(s ?? "");
                if (plp)
                {
                    // PLP: total length (or -1 for null), one chunk, terminator.
                    w.Write(s == null ? -1L : text.Length);
                    if (text.Length > 0)
                    {
                        w.Write(text.Length);
                    }
                }
                else
                {
                    w.Write((ushort)(s == null ? 0xFFFF : text.Length));
                }
                w.Write(text);
                if (plp && s != null)
                {
                    w.Write(0);
                }
                break;
        }
    }

    static TypeInfo ReadTypeInfo(Reader r)
    {
        var ti = new TypeInfo { Type = r.U8() };
        switch (ti.Type)
        {
            case 0x26: // INTN
            case 0x68: // BITN
            case 0x6D: // FLTN
            case 0x6F: // DATETIMN
                ti.Len = r.U8();
                break;
            case 0x6A: // DECIMALN
            case 0x6C: // NUMERICN
                ti.Len = r.U8();
                ti.Prec = r.U8();
                ti.Scale = r.U8();
                break;
            case 0x28: // DATEN
                break;
            case 0xA7: // BIGVARCHAR
            case 0xAF: // BIGCHAR
            case 0xE7: // NVARCHAR
            case 0xEF: // NCHAR
                ti.Len = r.U16();
                // The five collation bytes are skipped, so char and varchar values are always
                // decoded with code page 1252, where SQL Server honours the collation sent.
                r.Take(5);
                break;
            case 0xF3: // table-valued parameter
                r.BStr();
                r.BStr();
                r.BStr();
                ti.Cols = new List<TypeInfo>();
                int count = r.U16();
                for (int i = 0; count != 0xFFFF && i < count; i++)
                {
                    r.I32();
                    ushort flags = r.U16();
                    TypeInfo col = ReadTypeInfo(r);
                    col.Default = (flags & 0x200) != 0;
                    r.BStr();
                    ti.Cols.Add(col);
                }
                for (byte token = r.U8(); token != 0; token = r.U8())
                {
                    // TVP_ORDER_UNIQUE (0x10) or TVP_COLUMN_ORDERING (0x11).
                    int n = r.U16();
                    r.Take(n * (token == 0x10 ? 3 : 2));
                }
                break;
            default:
                // Types outside this list, such as varbinary, uniqueidentifier or datetime2, are
                // rejected, although SQL Server accepts them.
                throw new NotSupportedException($"TDS parameter type 0x{ti.Type:X2} is not supported.");
        }
        return ti;
    }

    static object ReadValue(Reader r, TypeInfo ti)
    {
        switch (ti.Type)
        {
            case 0xF3:
                var rows = new List<object[]>();
                while (r.U8() == 0x01)
                {
                    var row = new List<object>();
                    foreach (TypeInfo col in ti.Cols)
                    {
                        if (!col.Default)
                        {
                            row.Add(ReadValue(r, col));
                        }
                    }
                    rows.Add(row.ToArray());
                }
                // A table-valued parameter reaches MariaDB as a JSON array of row arrays, with
                // default columns left out, instead of the table SQL Server would provide.
                return JsonSerializer.Serialize(rows, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            case 0xA7:
            case 0xAF:
            case 0xE7:
            case 0xEF:
                byte[] bytes = ReadBytes(r, ti.Len == 0xFFFF);
                return bytes == null ? null : (ti.Type < 0xE0 ? Program.Ansi : Encoding.Unicode).GetString(bytes);
        }
        int len = r.U8();
        if (len == 0)
        {
            return null;
        }
        switch (ti.Type)
        {
            case 0x26:
                return len == 1 ? r.U8() : len == 2 ? (short)r.U16() : len == 4 ? r.I32() : r.I64();
            case 0x68:
                return r.U8() != 0;
            case 0x6D:
                return len == 4 ? BitConverter.ToSingle(r.Take(4)) : BitConverter.ToDouble(r.Take(8));
            case 0x6F:
                return len == 4
                    ? Epoch1900.AddDays(r.U16()).AddMinutes(r.U16())
                    : Epoch1900.AddDays(r.I32()).AddTicks((uint)r.I32() * 100000L / 3);
            case 0x28:
                byte[] d = r.Take(3);
                return DateTime.MinValue.AddDays(d[0] | (d[1] << 8) | (d[2] << 16));
            default:
                bool positive = r.U8() == 1;
                var bits = new int[4];
                Buffer.BlockCopy(r.Take(len - 1), 0, bits, 0, len - 1);
                return new SqlDecimal(ti.Prec, ti.Scale, positive, bits).Value;
        }
    }

    static byte[] ReadBytes(Reader r, bool plp)
    {
        if (!plp)
        {
            int n = r.U16();
            return n == 0xFFFF ? null : r.Take(n);
        }
        if (r.I64() == -1)
        {
            return null;
        }
        var buf = new MemoryStream();
        for (int n = r.I32(); n != 0; n = r.I32())
        {
            buf.Write(r.Take(n));
        }
        return buf.ToArray();
    }
}

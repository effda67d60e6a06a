// SQL Server stand-in for this project (TDS over PostgreSQL), not SQL Server.
// One client connection: PRELOGIN, LOGIN7, SQL batches, RPCs (procedures, sp_executesql) and
// attention, answered from the connection's own NpgsqlConnection, one transaction per batch or call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Npgsql;
using NpgsqlTypes;
using static SqlServerStandIn.TdsWriter;
using static System.Globalization.CultureInfo;

namespace SqlServerStandIn;

sealed class Session(TcpClient client, string pgConnection)
{
    readonly TdsStream tds = new(client.GetStream());
    NpgsqlConnection pg;
    static readonly bool Trace = Environment.GetEnvironmentVariable("TDS_TRACE") is { Length: > 0 };

    public void Run()
    {
        try
        {
            while (tds.Read(out byte type, out byte[] data))
            {
                var o = new TdsWriter();
                switch (type)
                {
                    case 0x12: PreLogin(o); break;
                    case 0x10: Login(data, o); break;
                    case 0x01: Batch(data, o); break;
                    case 0x03: Rpc(data, o); break;
                    case 0x06: o.Done(DONE, ATTN, 0, 0); break; // attention: the request has run
                    default: o.Error($"The stand-in does not take TDS messages of type {type}."); o.Done(DONE, ERROR, 0, 0); break;
                }
                tds.Send(o.ToArray());
            }
        }
        catch (Exception e) when (e is System.IO.IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("stand-in: connection dropped: " + e); }
        finally
        {
            pg?.Dispose();
            client.Dispose();
        }
    }

    static void PreLogin(TdsWriter o)
    {
        // VERSION, ENCRYPTION = ENCRYPT_NOT_SUP (no TLS), INSTOPT, THREADID (empty), MARS off
        byte[][] values = [[15, 0, 0x07, 0xD0, 0, 0], [2], [0], [], [0]];
        int offset = values.Length * 5 + 1;
        for (int token = 0; token < values.Length; offset += values[token++].Length)
        {
            o.U8(token); o.U8(offset >> 8); o.U8(offset); o.U8(0); o.U8(values[token].Length);
        }
        o.U8(0xFF);
        foreach (var v in values) o.Bytes(v);
    }

    void Login(byte[] data, TdsWriter o)
    {
        // any login is accepted; packet size and database name come from LOGIN7
        var r = new TdsReader(data, 8);
        int size = Math.Clamp(r.I32() is int s && s > 0 ? s : 4096, 512, 32767);
        r.Pos = 68;
        (r.Pos, int dbLength) = (r.U16(), r.U16());
        // The name is only echoed back, and every query goes to the database of PG_CONNECTION
        // whatever it says. SQL Server would switch to that database, or refuse a login to one
        // that does not exist.
        o.EnvChange(1, dbLength > 0 ? r.Ucs(dbLength) : "master", "master");
        o.U8(0xE3); o.U16(8); o.U8(7); o.U8(5); o.Bytes(Collation); o.U8(0); // collation
        o.EnvChange(2, "us_english", "");
        o.EnvChange(4, size.ToString(), "4096");
        o.LoginAck();
        o.Done(DONE, 0, 0, 0);
        tds.PacketSize = size;
    }

    void Batch(byte[] data, TdsWriter o)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        string sql = Encoding.Unicode.GetString(data, r.Pos, data.Length - r.Pos);
        long count = -1;
        bool ok = InTransaction(o, sql, () => count = RunSql(sql, null, o, DONE));
        o.Done(DONE, !ok ? ERROR : count >= 0 ? COUNT : 0, CmdChange, Math.Max(count, 0));
    }

    void Rpc(byte[] data, TdsWriter o)
    {
        var r = new TdsReader(data);
        r.SkipAllHeaders();
        while (!r.End)
        {
            int nameLength = r.U16();
            // Of the numbered system procedures only id 10 (sp_executesql) runs. Any other id gets
            // a name no function has, so the call ends in the 'Could not find stored procedure'
            // error.
            string name = nameLength != 0xFFFF ? r.Ucs(nameLength) : r.U16() == 10 ? "sp_executesql" : "(system procedure)";
            r.U16(); // option flags
            var args = new List<(string Name, string Value)>();
            while (!r.End && r.Peek is not (0x80 or 0xFF or 0xFE)) // up to the batch separator
            {
                string argName = r.Ucs(r.U8()).TrimStart('@').ToLowerInvariant();
                r.U8(); // status flags
                args.Add((argName, r.Value()));
            }
            if (!r.End) r.U8();

            long count = -1;
            int status = 0;
            bool ok;
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                // @stmt, @params (the declarations: not needed), then the named parameters
                string sql = args.Count > 0 ? args[0].Value ?? "" : "";
                var values = args.Skip(2).DistinctBy(a => a.Name).ToDictionary(a => a.Name, a => a.Value);
                ok = InTransaction(o, sql, () => count = RunSql(sql, values, o, DONEINPROC));
            }
            else
                ok = InTransaction(o, name, () => (count, status) = CallProcedure(name, args, o));
            if (ok) o.ReturnStatus(status);
            o.Done(DONEPROC, (r.End ? 0 : MORE) | (!ok ? ERROR : count >= 0 ? COUNT : 0), CmdChange, Math.Max(count, 0));
        }
    }

    NpgsqlTransaction tx;

    /// <summary>Runs one batch or call in its own transaction; on an error rolls back and writes ERROR instead.</summary>
    bool InTransaction(TdsWriter o, string what, Action body)
    {
        int mark = o.Length;
        try
        {
            if (pg == null) { pg = new NpgsqlConnection(pgConnection); pg.Open(); }
            // In SQL Server each statement of a batch commits on its own unless a transaction is
            // open. Here an error anywhere rolls back every earlier statement of the same batch or
            // call.
            using (tx = pg.BeginTransaction())
            {
                body();
                tx.Commit();
            }
            return true;
        }
        catch (Exception e) // PostgreSQL's errors, and the stand-in's
        {
            if (pg?.State != System.Data.ConnectionState.Open) { pg?.Dispose(); pg = null; }
            string message = e is PostgresException p ? p.MessageText : e.Message;
            Console.Error.WriteLine($"stand-in: {message}\n    in: {what}");
            o.Truncate(mark);
            o.Error(message);
            return false;
        }
    }

    // every value goes as text of unknown type, so PostgreSQL types it from where it is used
    static NpgsqlParameter Parameter(string value) => new() { Value = (object)value ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown };

    NpgsqlCommand Command(string sql, IEnumerable<string> values = null)
    {
        if (Trace) Console.Error.WriteLine("stand-in sql: " + sql);
        var cmd = new NpgsqlCommand(sql, pg, tx) { CommandTimeout = 0 };
        foreach (var v in values ?? []) cmd.Parameters.Add(Parameter(v));
        return cmd;
    }

    /// <summary>A SQL batch or sp_executesql. Returns the rows its INSERT/UPDATE/DELETE changed (-1: none ran).</summary>
    long RunSql(string tsql, Dictionary<string, string> values, TdsWriter o, byte doneToken)
    {
        using var batch = new NpgsqlBatch(pg, tx) { Timeout = 0 };
        foreach (var st in TSql.Rewrite(tsql))
        {
            if (Trace) Console.Error.WriteLine("stand-in sql: " + st.Sql);
            var bc = new NpgsqlBatchCommand(st.Sql);
            foreach (var p in st.Params)
                bc.Parameters.Add(Parameter(values != null && values.TryGetValue(p, out var v) ? v
                    : throw new StandInException($"Must declare the scalar variable \"@{p}\".")));
            batch.BatchCommands.Add(bc);
        }
        if (batch.BatchCommands.Count == 0) return -1;
        var names = TSql.Names(tsql);
        using (var rd = batch.ExecuteReader())
            do if (rd.FieldCount > 0) ResultSet(rd, names, o, doneToken);
            while (rd.NextResult());
        var changes = batch.BatchCommands.Cast<NpgsqlBatchCommand>()
            .Where(c => c.StatementType is StatementType.Insert or StatementType.Update or StatementType.Delete or StatementType.Merge).ToList();
        return changes.Count == 0 ? -1 : changes.Sum(c => (long)c.RecordsAffected);
    }

    /// <summary>
    /// A procedure call: the PL/pgSQL function of that name, the parameters as named arguments.
    /// Returns the rows changed (the rule at the top of Program.cs; -1: none) and the return status.
    /// </summary>
    (long, int) CallProcedure(string name, List<(string Name, string Value)> args, TdsWriter o)
    {
        // Schema and database parts of the name are dropped, so dbo.X and any other X call the
        // same function, with the one visible on the search path taken first, where SQL Server
        // resolves the schema.
        string fn = name.Split('.')[^1].Trim('[', ']', '"').ToLowerInvariant();
        string returns, source;
        bool returnsSet;
        using (var cmd = Command("select prorettype::regtype::text, proretset, prosrc from pg_proc where proname = $1 " +
                                 "order by pg_function_is_visible(oid) desc limit 1", [fn]))
        using (var rd = cmd.ExecuteReader())
        {
            if (!rd.Read()) throw new StandInException($"Could not find stored procedure '{name}'.");
            (returns, returnsSet, source) = (rd.GetString(0), rd.GetBoolean(1), rd.GetString(2));
        }
        string call = Ident(fn) + "(" + string.Join(", ", args.Select((a, i) => $"{Ident(a.Name)} => ${i + 1}")) + ")";
        var values = args.Select(a => a.Value).ToList();
        var names = TSql.Names(source);
        long before = Changed();
        int status = 0;
        if (returns == "refcursor") // one result set per cursor, in order
        {
            var cursors = new List<string>();
            using (var cmd = Command("select * from " + call, values))
            using (var rd = cmd.ExecuteReader())
                while (rd.Read()) if (!rd.IsDBNull(0)) cursors.Add(rd.GetString(0));
            foreach (var cursor in cursors)
            {
                using var cmd = Command("fetch all in " + Ident(cursor));
                using var rd = cmd.ExecuteReader();
                ResultSet(rd, names, o, DONEINPROC);
            }
        }
        else if (!returnsSet && returns is "integer" or "smallint" or "bigint" or "void")
        {
            using var cmd = Command("select " + call, values); // an integer is the return status
            status = cmd.ExecuteScalar() is IConvertible v and not DBNull ? Convert.ToInt32(v) : 0;
        }
        else
        {
            using var cmd = Command("select * from " + call, values);
            using var rd = cmd.ExecuteReader();
            ResultSet(rd, names, o, DONEINPROC);
        }
        long changed = Changed() - before;
        return (changed > 0 ? changed : -1, status);
    }

    /// <summary>Rows inserted, updated and deleted so far in this transaction (see Program.cs).</summary>
    long Changed()
    {
        using var cmd = Command("select coalesce(sum(n_tup_ins + n_tup_upd + n_tup_del), 0)::bigint from pg_stat_xact_user_tables");
        return (long)cmd.ExecuteScalar();
    }

    // quoted (names are lower case already), so that parameters such as @Type or @User stay plain names
    static string Ident(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    /// <summary>
    /// COLMETADATA, ROWs and DONE for the reader's current result. Column kinds: i int, l bigint,
    /// d decimal(38, s), f float, b bit, t datetime, s nvarchar (PostgreSQL's text of the value).
    /// </summary>
    static void ResultSet(NpgsqlDataReader rd, Dictionary<string, string> names, TdsWriter o, byte doneToken)
    {
        int n = rd.FieldCount;
        var kinds = new char[n];
        var scale = new int[n];
        var plp = new bool[n];
        for (int i = 0; i < n; i++)
            kinds[i] = Type.GetTypeCode(rd.GetFieldType(i)) switch
            {
                TypeCode.Int16 or TypeCode.Int32 => 'i', TypeCode.Int64 => 'l', TypeCode.Decimal => 'd',
                TypeCode.Double or TypeCode.Single => 'f', TypeCode.Boolean => 'b', TypeCode.DateTime => 't',
                _ => rd.GetFieldType(i) == typeof(DateOnly) ? 't' : 's',
            };
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
                row[i] = rd.IsDBNull(i) ? null : (kinds[i], rd.GetValue(i)) switch
                {
                    ('f', float f) => double.Parse(f.ToString("R", InvariantCulture), InvariantCulture),
                    ('t', DateOnly d) => d.ToDateTime(TimeOnly.MinValue),
                    ('t', DateTime { Kind: DateTimeKind.Utc } t) => t.ToLocalTime(),
                    ('s', var v) => v as string ?? Convert.ToString(v, InvariantCulture),
                    (_, var v) => v,
                };
            for (int i = 0; i < n; i++)
                if (row[i] is decimal d) scale[i] = Math.Max(scale[i], d.Scale);
                else plp[i] |= row[i] is string { Length: > 4000 };
            rows.Add(row);
        }

        o.U8(0x81); o.U16(n);
        for (int i = 0; i < n; i++)
        {
            // Every column is sent as nullable, where SQL Server reports each column's real
            // nullability.
            o.I32(0); o.U16(1); // user type; flags: nullable
            o.Bytes(kinds[i] switch
            {
                'i' => [0x26, 4], 'l' => [0x26, 8], 'd' => [0x6A, 17, 38, (byte)scale[i]], 'f' => [0x6D, 8], 'b' => [0x68, 1], 't' => [0x6F, 8],
                _ => [0xE7, .. BitConverter.GetBytes((ushort)(plp[i] ? 0xFFFF : 8000)), .. Collation], // nvarchar(4000) or (max)
            });
            o.BVar(TSql.ColumnName(rd.GetName(i), names));
        }
        foreach (var row in rows)
        {
            o.U8(0xD1);
            for (int i = 0; i < n; i++) Value(o, kinds[i], scale[i], plp[i], row[i]);
        }
        o.Done(doneToken, MORE | COUNT, CmdSelect, rows.Count);
    }

    static void Value(TdsWriter o, char kind, int scale, bool plp, object v)
    {
        switch (kind, v)
        {
            case ('s', null): if (plp) o.I64(-1); else o.U16(0xFFFF); break;
            case (_, null): o.U8(0); break;
            case ('i', _): o.U8(4); o.I32(Convert.ToInt32(v)); break;
            case ('l', long l): o.U8(8); o.I64(l); break;
            case ('f', double f): o.U8(8); o.Bytes(BitConverter.GetBytes(f)); break;
            case ('b', bool b): o.U8(1); o.U8(b ? 1 : 0); break;
            case ('t', DateTime t): // days since 1900, 1/300 s
                long ticks = (long)Math.Round(t.TimeOfDay.Ticks * 3 / 100000.0);
                o.U8(8); o.I32((t.Date - new DateTime(1900, 1, 1)).Days + (ticks >= 25920000 ? 1 : 0)); o.I32((int)(ticks % 25920000));
                break;
            case ('d', decimal d): // sign, 16-byte magnitude at the scale
                var bytes = new byte[16];
                BigInteger.Parse(Math.Abs(d).ToString("F" + scale, InvariantCulture).Replace(".", "")).ToByteArray(isUnsigned: true).CopyTo(bytes, 0);
                o.U8(17); o.U8(d < 0 ? 0 : 1); o.Bytes(bytes);
                break;
            default: // nvarchar, or PLP chunks
                var text = Encoding.Unicode.GetBytes((string)v);
                if (!plp) { o.U16(text.Length); o.Bytes(text); break; }
                o.I64(text.Length);
                if (text.Length > 0) { o.I32(text.Length); o.Bytes(text); }
                o.I32(0);
                break;
        }
    }
}

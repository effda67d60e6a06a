// SQL Server stand-in for this project (TDS over PostgreSQL), not SQL Server.
//
//   PG_CONNECTION='Host=...;Database=backoffice' dotnet SqlServer.dll <path to web.config>
//
// A small TDS 7.4 server for the site's System.Data.SqlClient (Mono's managed client) on the host
// and port of the Data Source in web.config's appSettings key DBConnectionDefault. It accepts any
// login, without TLS, and hands every SQL batch and RPC to PostgreSQL through Npgsql: one
// NpgsqlConnection per client connection, one transaction per batch or call (commit on success,
// rollback on error; PostgreSQL's error text comes back as an ERROR token, so SqlClient raises
// SqlException with it). TDS_TRACE=1 prints every statement sent to PostgreSQL.
//
// - Batches and sp_executesql: the T-SQL is rewritten (TSql.cs holds every rule), @name
//   parameters become $n, and every parameter value goes as text of unknown type.
// - A procedure call [Name] / Name runs the PL/pgSQL function name(param => value, ...) (names
//   without @, lower case). setof refcursor: one result set per cursor, in order; a scalar integer:
//   the return status (RETURNSTATUS, what ParameterDirection.ReturnValue reads); void: nothing;
//   anything else: one result set.
// - ROWS CHANGED BY A PROCEDURE (what ExecuteNonQuery returns): the growth, during the call and
//   inside its transaction, of n_tup_ins + n_tup_upd + n_tup_del summed over
//   pg_stat_xact_user_tables, sent as the row count of the call's DONEPROC when above 0 (else no
//   count: ExecuteNonQuery gives -1). Result sets carry SELECT counts, which SqlClient leaves out.
//   Batches and sp_executesql count the rows of their INSERT, UPDATE and DELETE statements.
// - Result columns: int2/int4 -> int, int8 -> bigint, numeric -> decimal(38, largest scale among
//   the column's values), float -> float, bool -> bit, date/timestamp -> datetime, anything else
//   -> nvarchar (nvarchar(max) when a value is over 4000 characters). Column names keep the
//   spelling of the SQL text (or of the function's source).
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Npgsql;

namespace SqlServerStandIn;

static class Program
{
    // run at start-up: T-SQL forms that PostgreSQL is taught rather than rewritten
    const string SetupSql = """
        DO $$ BEGIN
          CREATE OPERATOR + (leftarg = text, rightarg = text, function = textcat); -- 'a' + 'b'
        EXCEPTION WHEN duplicate_function THEN NULL;
        END $$;
        """;

    static int Main(string[] args)
    {
        string pgConnection = Environment.GetEnvironmentVariable("PG_CONNECTION");
        if (args.Length != 1 || string.IsNullOrEmpty(pgConnection))
        {
            Console.Error.WriteLine("usage: PG_CONNECTION=<Npgsql connection string> dotnet SqlServer.dll <path to web.config>");
            return 2;
        }
        var (host, port) = DataSource(args[0]);
        for (int attempt = 1; ; attempt++)
            try
            {
                using var connection = new NpgsqlConnection(pgConnection);
                connection.Open();
                new NpgsqlCommand(SetupSql, connection).ExecuteNonQuery();
                break;
            }
            catch (NpgsqlException) when (attempt < 30)
            {
                Thread.Sleep(1000); // PostgreSQL (or the database) not there yet
            }

        var address = IPAddress.TryParse(host, out var ip) ? ip : Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        var listener = new TcpListener(address, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in (TDS over PostgreSQL) listening on {address}:{port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client, pgConnection).Run()) { IsBackground = true }.Start();
        }
    }

    /// <summary>Host and port of the Data Source in web.config's DBConnectionDefault.</summary>
    static (string, int) DataSource(string webConfig)
    {
        string connection = XDocument.Load(webConfig).Descendants("add")
            .First(e => (string)e.Attribute("key") == "DBConnectionDefault").Attribute("value")!.Value;
        string source = connection.Split(';').Select(p => p.Split('=', 2))
            .First(p => p[0].Trim().ToLowerInvariant() is "data source" or "server" or "address" or "addr" or "network address")[1].Trim();
        string[] parts = (source.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase) ? source[4..] : source).Split(',');
        string host = parts[0].Split('\\')[0].Trim();
        return (host is "." or "(local)" or "localhost" ? "127.0.0.1" : host, parts.Length > 1 ? int.Parse(parts[1]) : 1433);
    }
}

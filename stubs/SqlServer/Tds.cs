// SQL Server stand-in for this project (TDS over PostgreSQL), not SQL Server.
// TDS 7.4 wire format (MS-TDS): packets, request fields and RPC parameter values, response tokens.
using System;
using System.IO;
using System.Numerics;
using System.Text;
using static System.Globalization.CultureInfo;

namespace SqlServerStandIn;

/// <summary>An error for the client's ERROR token.</summary>
sealed class StandInException(string message) : Exception(message);

/// <summary>Packets: 8-byte header (type, status, big-endian length, spid, packet id, window).</summary>
sealed class TdsStream(Stream s)
{
    public int PacketSize = 4096;
    byte packetId = 1;

    /// <summary>One message: the packets up to the one with the end-of-message status bit.</summary>
    public bool Read(out byte type, out byte[] data)
    {
        var msg = new MemoryStream();
        var head = new byte[8];
        (type, data) = (0, null);
        do
        {
            if (!Fill(head)) return false;
            type = head[0];
            var body = new byte[((head[2] << 8) | head[3]) - 8];
            if (!Fill(body)) return false;
            msg.Write(body);
        } while ((head[1] & 1) == 0);
        data = msg.ToArray();
        return true;
    }

    bool Fill(byte[] b)
    {
        for (int o = 0, r; o < b.Length; o += r)
            if ((r = s.Read(b, o, b.Length - o)) <= 0) return false;
        return true;
    }

    /// <summary>Sends a tabular-result message split at the packet size.</summary>
    public void Send(byte[] payload)
    {
        var wire = new MemoryStream();
        int off = 0;
        do
        {
            int n = Math.Min(PacketSize - 8, payload.Length - off);
            // The SPID bytes are always 0, where SQL Server sends the session's id.
            wire.Write([4, (byte)(off + n >= payload.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packetId++, 0]);
            wire.Write(payload, off, n);
            off += n;
        } while (off < payload.Length);
        s.Write(wire.GetBuffer(), 0, (int)wire.Length);
    }
}

/// <summary>Little-endian reader over a request message.</summary>
sealed class TdsReader(byte[] b, int pos = 0)
{
    public int Pos = pos;
    public bool End => Pos >= b.Length;
    public byte Peek => b[Pos];
    public byte U8() => b[Pos++];
    public int U16() => BitConverter.ToUInt16(Bytes(2));
    public int I32() => BitConverter.ToInt32(Bytes(4));
    public byte[] Bytes(int n) { Pos += n; return b[(Pos - n)..Pos]; }
    public string Ucs(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public void SkipAllHeaders() => Pos += BitConverter.ToInt32(b, Pos);

    const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";

    /// <summary>TYPE_INFO and value of an RPC parameter, as the text PostgreSQL gets (null for NULL).</summary>
    public string Value()
    {
        byte t = U8();
        switch (t)
        {
            case 0x1F: return null;
            case 0x30: case 0x32: return Fixed(t, Bytes(1)); // tinyint, bit
            case 0x34: return Fixed(t, Bytes(2)); // smallint
            case 0x38: case 0x3B: return Fixed(t, Bytes(4)); // int, real
            case 0x7F: case 0x3E: case 0x3D: return Fixed(t, Bytes(8)); // bigint, float, datetime
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: // INTN BITN FLTN DATETIMN GUID
            {
                U8();
                int len = U8();
                return len == 0 ? null : Fixed(t, Bytes(len));
            }
            case 0x6A: case 0x6C: // decimal, numeric
            {
                U8(); U8();
                int scale = U8(), len = U8();
                if (len == 0) return null;
                bool negative = U8() == 0;
                string d = new BigInteger(Bytes(len - 1), isUnsigned: true).ToString().PadLeft(scale + 1, '0');
                return (negative ? "-" : "") + (scale > 0 ? d.Insert(d.Length - scale, ".") : d);
            }
            case 0x28: return U8() == 0 ? null : Date(Bytes(3), 0).ToString("yyyy-MM-dd"); // date
            case 0x2A: // datetime2
            {
                int scale = U8(), len = U8();
                if (len == 0) return null;
                var v = Bytes(len);
                long units = 0;
                for (int k = len - 4; k >= 0; k--) units = units * 256 + v[k];
                return Date(v, len - 3).AddTicks(units * (long)Math.Pow(10, 7 - scale)).ToString(DateFmt);
            }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: // (n)varchar, (n)char
            {
                int max = U16();
                Bytes(5); // collation
                byte[] v = max == 0xFFFF ? Plp() : U16() is int n && n != 0xFFFF ? Bytes(n) : null;
                // The collation is skipped, and varchar and char bytes are read as Latin-1
                // whatever code page the collation names, unlike SQL Server.
                return v == null ? null : t >= 0xE7 ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
            }
            case 0x23: case 0x63: // text, ntext
            {
                I32(); Bytes(5);
                int len = I32();
                return len == -1 ? null : t == 0x63 ? Encoding.Unicode.GetString(Bytes(len)) : Encoding.Latin1.GetString(Bytes(len));
            }
            // Types such as varbinary, money, time or datetimeoffset end here, though SQL Server
            // takes them as parameters.
            default: throw new StandInException($"The stand-in does not take parameters of TDS type 0x{t:X2}.");
        }
    }

    byte[] Plp()
    {
        if (BitConverter.ToUInt64(Bytes(8)) == ulong.MaxValue) return null;
        var m = new MemoryStream();
        for (int n; (n = I32()) != 0;) m.Write(Bytes(n));
        return m.ToArray();
    }

    static DateTime Date(byte[] v, int at) => DateTime.MinValue.AddDays(v[at] | v[at + 1] << 8 | v[at + 2] << 16);

    static string Fixed(byte t, byte[] v) => t switch
    {
        0x68 or 0x32 => v[0] != 0 ? "true" : "false",
        0x6D or 0x3B or 0x3E => v.Length == 4 ? BitConverter.ToSingle(v).ToString("R", InvariantCulture) : BitConverter.ToDouble(v).ToString("R", InvariantCulture),
        0x6F or 0x3D => (v.Length == 4 ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                         : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(v, 4) * 100000.0 / 3))).ToString(DateFmt),
        0x24 => new Guid(v).ToString(),
        _ => v.Length switch { 1 => v[0].ToString(), 2 => BitConverter.ToInt16(v).ToString(), 4 => BitConverter.ToInt32(v).ToString(), _ => BitConverter.ToInt64(v).ToString() },
    };
}

/// <summary>Writes response tokens.</summary>
sealed class TdsWriter
{
    readonly MemoryStream m = new();
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34]; // SQL_Latin1_General_CP1_CI_AS
    public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    public const int MORE = 0x01, ERROR = 0x02, COUNT = 0x10, ATTN = 0x20, CmdSelect = 0xC1, CmdChange = 0xC3;

    public int Length => (int)m.Length;
    public void Truncate(int length) => m.SetLength(length);
    public byte[] ToArray() => m.ToArray();

    public void U8(int v) => m.WriteByte((byte)v);
    public void U16(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void I32(int v) => Bytes(BitConverter.GetBytes(v));
    public void I64(long v) => Bytes(BitConverter.GetBytes(v));
    public void Bytes(byte[] v) => m.Write(v);
    public void BVar(string s) { s = s.Length > 255 ? s[..255] : s; U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void Done(byte token, int status, int cmd, long count) { U8(token); U16(status); U16(cmd); I64(count); }
    public void ReturnStatus(int v) { U8(0x79); I32(v); }
    public void EnvChange(int type, string now, string old) { U8(0xE3); U16(3 + 2 * (now.Length + old.Length)); U8(type); BVar(now); BVar(old); }

    /// <summary>ERROR token: number 50000, class 16, so SqlClient raises SqlException with the text.</summary>
    public void Error(string message)
    {
        message = message.Length > 4000 ? message[..4000] : message;
        const string server = "SqlServerStandIn";
        U8(0xAA); U16(14 + 2 * message.Length + 2 * server.Length);
        I32(50000); U8(1); U8(16);
        U16(message.Length); Bytes(Encoding.Unicode.GetBytes(message));
        // The line number is always 1, where SQL Server gives the line of the failing statement.
        BVar(server); BVar(""); I32(1);
    }

    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        U8(0xAD); U16(10 + 2 * prog.Length);
        // The version is fixed at 15.0.2000, where SQL Server reports its own build.
        U8(1); Bytes([0x74, 0x00, 0x00, 0x04]); BVar(prog); Bytes([15, 0, 0x07, 0xD0]); // TDS 7.4, version 15.0.2000
    }
}

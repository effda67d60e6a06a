using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

/// <summary>
/// Stored-procedure calls from parallel arrays of parameter names, type codes and values. The
/// arrays are read up to their first unused (null) name. Type codes: V varchar, I int, D datetime,
/// DE decimal.
/// </summary>
public static class SQLProcedures
{
    public static DataTable SelectProcedureArr(string procedureName, string[] names, string[] types, string[] values)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = Command(procedureName, con, names, types, values, null))
        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
        {
            DataTable dt = new DataTable();
            da.Fill(dt);
            return dt;
        }
    }

    /// <summary>Runs the procedure and returns its return value.</summary>
    public static int Execute_Return_StoreProcedure(string procedureName, string[] names, string[] types, string[] values, string[] sizes)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = Command(procedureName, con, names, types, values, sizes))
        {
            // This parameter only holds the procedure's return value after ExecuteNonQuery has
            // run.
            SqlParameter result = cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.Int);
            result.Direction = ParameterDirection.ReturnValue;
            con.Open();
            cmd.ExecuteNonQuery();
            return Convert.ToInt32(result.Value);
        }
    }

    static SqlCommand Command(string procedureName, SqlConnection con, string[] names, string[] types, string[] values, string[] sizes)
    {
        SqlCommand cmd = new SqlCommand(procedureName, con);
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandTimeout = 0;
        // The loop stops at the end of names or at its first null entry, so fixed-size arrays can
        // be partly filled. types and values must be at least that long, and so must sizes when it
        // is given.
        for (int i = 0; i < names.Length && names[i] != null; i++)
        {
            SqlParameter p = cmd.Parameters.Add("@" + names[i], DbType(types[i]));
            int size;
            // A size that is absent or not a number leaves the provider's default size in place.
            if (sizes != null && int.TryParse(sizes[i], out size)) p.Size = size;
            p.Value = Value(types[i], values[i]);
        }
        return cmd;
    }

    static SqlDbType DbType(string code)
    {
        switch (code)
        {
            case "I": return SqlDbType.Int;
            case "D": return SqlDbType.DateTime;
            case "DE": return SqlDbType.Decimal;
            // Any other code, V included, sends the value as VarChar text.
            default: return SqlDbType.VarChar;
        }
    }

    static object Value(string code, string value)
    {
        if (value == null) return DBNull.Value;
        switch (code)
        {
            case "I": return value.Trim() == "" ? (object)DBNull.Value : long.Parse(value);
            case "D": return value.Trim() == "" ? (object)DBNull.Value : DateTime.Parse(value);
            case "DE": return decimal.Parse(value, CultureInfo.InvariantCulture);
            default: return value;
        }
    }
}

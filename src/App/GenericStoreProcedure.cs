/*
 * Splits each 'name|type|size|value|direction' string to run a stored procedure into a DataSet, or
 * to render the same call as exec text. Only the name, size and value parts are read, and every
 * parameter is sent as NVarChar input.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>
/// Stored-procedure calls from parameter strings of the form "name|type|size|value|direction".
/// </summary>
public class GenericStoreProcedure
{
    public enum ParamDBType { NVarchar }
    public enum ParamType { Normal }

    public DataSet Procedure_DataSet(string[] parameters, string procedureName)
    {
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = new SqlCommand(procedureName, con))
        using (SqlDataAdapter da = new SqlDataAdapter(cmd))
        {
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandTimeout = 0;
            foreach (string parameter in parameters)
            {
                string[] part = parameter.Split('|');
                // The size part must parse as an integer, and each string needs at least four
                // parts, or this line throws.
                SqlParameter p = cmd.Parameters.Add("@" + part[0], SqlDbType.NVarChar, int.Parse(part[2]));
                p.Value = part[3];
            }
            DataSet ds = new DataSet();
            da.Fill(ds);
            return ds;
        }
    }

    /// <summary>The exec text of the call, as written to the debug file.</summary>
    public string PrepareExecuteSpContent(string[] parameters, string procedureName)
    {
        string content = "exec " + procedureName;
        for (int i = 0; i < parameters.Length; i++)
        {
            string[] part = parameters[i].Split('|');
            // Single quotes in values are doubled, so a value of it's is written as @name='it''s'.
            content += (i == 0 ? " " : ", ") + "@" + part[0] + "='" + part[3].Replace("'", "''") + "'";
        }
        return content;
    }
}

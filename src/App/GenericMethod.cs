/*
 * Small helpers for pages. They cover the page-access check (handed to DBEngine), the name of the
 * currency type-ahead list, a call to a scalar SQL function with its arguments bound as
 * parameters, and writing text to a file under the site.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Web;

public class GenericMethod
{
    public enum WhichCall { Masters, FormName }

    /// <summary>The page-access check for the current page.</summary>
    public void PageInitializer(WhichCall call, string[] request)
    {
        // Neither argument is read; the current request URL alone decides the check.
        new DBEngine(string.Empty).Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
    }

    /// <summary>The name of the type-ahead list of currencies (see AjaxList).</summary>
    public string GetCurrencyDetail()
    {
        return "Currency";
    }

    /// <summary>The integer that database function gives for the "~"-separated arguments.</summary>
    public int CallGeneric_ScalerFunction_Int(string functionName, string arguments)
    {
        // For 'A~B' the command text is select f(@p0,@p1), with @p0='A' and @p1='B'. Every
        // argument is passed as a string.
        string[] values = arguments.Split('~');
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = new SqlCommand())
        {
            string list = "";
            for (int i = 0; i < values.Length; i++)
            {
                list += (i == 0 ? "@p" : ",@p") + i;
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            cmd.CommandText = "select " + functionName + "(" + list + ")";
            cmd.Connection = con;
            con.Open();
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }

    public void WriteFile(string text, string path, bool append)
    {
        // The path is a virtual path mapped to disk. Its folder is created first so that writing
        // does not fail on a missing directory.
        string file = HttpContext.Current.Server.MapPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        if (append) File.AppendAllText(file, text);
        else File.WriteAllText(file, text);
    }
}

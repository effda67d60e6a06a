using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// Data access over System.Data.SqlClient. An empty connection string means the DBConnectionDefault
/// setting. SQL fragments that callers hand in (tables, fields, where, order) are used as given.
/// </summary>
public class DBEngine
{
    string connectionString;

    public DBEngine(string connection)
    {
        connectionString = string.IsNullOrEmpty(connection) ? ConfigurationManager.AppSettings["DBConnectionDefault"] : connection;
    }

    public DataTable GetDataTable(string query)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        using (SqlDataAdapter da = new SqlDataAdapter(query, con))
        {
            DataTable dt = new DataTable();
            da.SelectCommand.CommandTimeout = 0;
            da.Fill(dt);
            return dt;
        }
    }

    public DataTable GetDataTable(string tables, string fields, string where)
    {
        return GetDataTable(tables, fields, where, null);
    }

    public DataTable GetDataTable(string tables, string fields, string where, string order)
    {
        string query = "select " + fields + " from " + tables;
        if (!string.IsNullOrEmpty(where)) query += " where " + where;
        if (!string.IsNullOrEmpty(order)) query += " order by " + order;
        return GetDataTable(query);
    }

    public string[,] GetFieldValue(string tables, string fields, string where, int fieldCount)
    {
        return GetFieldValue(tables, fields, where, fieldCount, null);
    }

    /// <summary>The rows as text, fieldCount fields each; "n" at [0,0] when no row matches.</summary>
    public string[,] GetFieldValue(string tables, string fields, string where, int fieldCount, string order)
    {
        DataTable dt = GetDataTable(tables, fields, where, order);
        if (dt.Rows.Count == 0)
        {
            string[,] none = new string[1, fieldCount];
            none[0, 0] = "n";
            return none;
        }
        string[,] values = new string[dt.Rows.Count, fieldCount];
        for (int i = 0; i < dt.Rows.Count; i++)
            for (int j = 0; j < fieldCount; j++)
                values[i, j] = dt.Rows[i][j].ToString();
        return values;
    }

    public int DeleteValue(string table, string where)
    {
        return ExecuteNonQuery("delete from " + table + " where " + where);
    }

    public int getCount(string table, string where)
    {
        return Convert.ToInt32(GetDataTable(table, "count(*)", where).Rows[0][0]);
    }

    public DateTime GetDate()
    {
        return Convert.ToDateTime(GetDataTable("select getdate()").Rows[0][0]);
    }

    /// <summary>The server's date and time as convert(varchar, getdate(), style) gives it.</summary>
    public string GetDate(int style)
    {
        return GetDataTable("select convert(varchar, getdate(), " + style + ")").Rows[0][0].ToString();
    }

    /// <summary>Value from the first field, text from the second.</summary>
    public void AddDataToDropDownList(string[,] data, DropDownList list)
    {
        if (data[0, 0] == "n") return;
        for (int i = 0; i < data.GetLength(0); i++)
            list.Items.Add(new ListItem(data[i, 1], data[i, 0]));
    }

    /// <summary>
    /// The page-access check: a visitor without a signed-in user, or whose user lacks the right to
    /// this page, is sent to the sign-in page.
    /// </summary>
    public void Call_CheckPageaccessebility(string url)
    {
        HttpContext context = HttpContext.Current;
        string page = VirtualPathUtility.ToAppRelative(new Uri(url).AbsolutePath).TrimStart('~', '/');
        object user = context.Session["userid"];
        if (user != null)
        {
            using (SqlConnection con = new SqlConnection(connectionString))
            using (SqlCommand cmd = new SqlCommand("select count(*) from tbl_trans_pageaccess where pageaccess_userid=@userid and lower(pageaccess_page)=lower(@page)", con))
            {
                cmd.Parameters.AddWithValue("@userid", Convert.ToInt32(user));
                cmd.Parameters.AddWithValue("@page", page);
                con.Open();
                if (Convert.ToInt32(cmd.ExecuteScalar()) > 0) return;
            }
        }
        context.Response.Redirect(VirtualPathUtility.ToAbsolute("~/Login.aspx") + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl), true);
    }

    int ExecuteNonQuery(string query)
    {
        using (SqlConnection con = new SqlConnection(connectionString))
        using (SqlCommand cmd = new SqlCommand(query, con))
        {
            con.Open();
            return cmd.ExecuteNonQuery();
        }
    }
}

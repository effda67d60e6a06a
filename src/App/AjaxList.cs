/*
 * Answers type-ahead requests. It needs a signed-in session and a list name found in Lists, which
 * together pick one fixed SQL query. The trimmed, upper-cased letters plus a % wildcard become
 * that query's @q parameter. Each result row becomes an {id, text} pair, and the pairs are written
 * out as one JSON array. A request with no session user, or with a list name not in Lists, gets
 * status 403 and an empty body.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;

/// <summary>
/// The one endpoint of the type-ahead lists (AjaxList.ashx?list=NAME&amp;q=letters): the entries
/// of that list whose name or code starts with the letters, as JSON [{id, text}], for a signed-in
/// user only. It runs only the queries it holds, with the letters as a parameter.
/// </summary>
public class AjaxList : IHttpHandler, IRequiresSessionState
{
    /// <summary>
    /// Two list names below share this query. Its text column is the first and last name with the
    /// code in brackets, so first 'X', last 'Y' and code 'Z1' give 'X Y [Z1]'.
    /// </summary>
    const string Contacts = "select cnt_internalId, rtrim(ltrim(isnull(cnt_firstName,''))) + ' ' + rtrim(ltrim(isnull(cnt_lastName,''))) + ' [' + rtrim(ltrim(isnull(cnt_UCC,''))) + ']' from tbl_master_contact where upper(cnt_firstName) like @q or upper(cnt_lastName) like @q or upper(cnt_UCC) like @q order by cnt_firstName";

    /// <summary>
    /// Keys use the default case-sensitive comparer, so list=currency finds nothing and is refused.
    /// Every query must return the id in column 0 and the text in column 1, because ProcessRequest
    /// reads them by position.
    /// </summary>
    static readonly Dictionary<string, string> Lists = new Dictionary<string, string>
    {
        { "Currency", "select cast(Currency_ID as varchar) + '~' + Currency_AlphaCode, Currency_AlphaCode + ' - ' + Currency_Name from Master_Currency where upper(Currency_AlphaCode) like @q or upper(Currency_Name) like @q order by Currency_AlphaCode" },
        { "SearchGroupID", "select gpm_id, ltrim(rtrim(gpm_Description)) + '[' + ltrim(rtrim(gpm_code)) + ']' from tbl_master_groupMaster where upper(gpm_Description) like @q or upper(gpm_code) like @q order by gpm_Description" },
        { "SearchBranchID", "select branch_id, ltrim(rtrim(branch_description)) + '[' + ltrim(rtrim(branch_code)) + ']' from tbl_master_branch where upper(branch_description) like @q or upper(branch_code) like @q order by branch_description" },
        { "SourceTrader", Contacts },
        { "SearchCustomer", Contacts },
    };

    public bool IsReusable { get { return true; } }

    public void ProcessRequest(HttpContext context)
    {
        string query;
        // A missing list parameter becomes an empty string, which is not a key, so TryGetValue
        // fails instead of throwing on null.
        if (context.Session["userid"] == null || !Lists.TryGetValue(context.Request.QueryString["list"] ?? "", out query))
        {
            context.Response.StatusCode = 403;
            return;
        }
        List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
        using (SqlConnection con = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        using (SqlCommand cmd = new SqlCommand(query, con))
        {
            // With q=' us ' the parameter is 'US%', which matches values that begin with US. An
            // empty q gives '%', which matches every non-null value.
            cmd.Parameters.AddWithValue("@q", (context.Request.QueryString["q"] ?? "").Trim().ToUpper() + "%");
            con.Open();
            using (SqlDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                    entries.Add(new Dictionary<string, string> { { "id", reader[0].ToString() }, { "text", reader[1].ToString() } });
        }
        context.Response.ContentType = "application/json";
        context.Response.Write(new JavaScriptSerializer().Serialize(entries));
    }
}

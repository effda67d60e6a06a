/*
 * Lists the power-of-attorney details for one CDSL client in a DevExpress grid. The client's
 * first-holder name is looked up in master_cdslclients by the Id query-string value, then passed
 * with the type value to the POAFetchDetail stored procedure, whose rows are bound to
 * gridStcokIssue. Page_Load does this on every request and copies Id and type into hidden fields.
 * The grid's custom callback repeats the same lookup and fetch from those hidden fields, either
 * showing the filter row ("s") or clearing the filter ("All") before rebinding.
 */
using System;
using DevExpress.Web.ASPxEditors;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Data.SqlClient;
using EL_Web_Application;
using System.Data.Common;
using DevExpress.Web.ASPxCallback;
public partial class management_frmCdslPoaDetails : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Constructed with an empty string and used for both the page access check and the name
    /// lookup.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(string.Empty);
    string str = "";
    string id = "";
    string strpoa = "";
    /// <summary>
    /// Filled by GetFieldValue; only element [0,0] is read, and it counts as a found name only when
    /// it is not the empty string.
    /// </summary>
    string[,] strname;

    protected void Page_Load(object sender, EventArgs e)
    {
        string PageUrl = System.Web.HttpContext.Current.Request.Url.ToString();
        // Runs before the query string is read, so the access check comes ahead of any data work.
        oDBEngine.Call_CheckPageaccessebility(PageUrl);

        str = Request.QueryString["Id"].ToString();
        // The hidden fields keep Id and type in the posted form, so callbacks can read them back
        // even though the page's fields start empty on every request.
        hdnID.Value = str;
        id = Request.QueryString["type"].ToString();
        hdnSeg.Value = id;

        if (str != null)
        {
            // Single quotes are doubled so the id fits inside the quoted SQL literal; for example
            // O'B becomes O''B.
            strname = oDBEngine.GetFieldValue("master_cdslclients", "cdslclients_FirstHolderName", "cdslclients_ID='" + str.Replace("'", "''") + "'", 1);
        }
        // An empty name skips the stored procedure call, and the grid stays unbound for this
        // request.
        if (strname[0,0]!="")
         {   
            strpoa = strname[0, 0].ToString();
            
            DataSet dsEmp = new DataSet();



            // The using block disposes the connection, and SqlDataAdapter.Fill opens and closes it
            // around the query.
            using (SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlcon;
                cmd.CommandText = "[POAFetchDetail]";
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@PoaName", strpoa);
                cmd.Parameters.AddWithValue("@DP", hdnSeg.Value);
                // A timeout of 0 lets the procedure run with no time limit.
                cmd.CommandTimeout = 0;
                SqlDataAdapter sqlda = new SqlDataAdapter();
                sqlda.SelectCommand = cmd;
              
               sqlda.Fill(dsEmp);
               
            }
            gridStcokIssue.DataSource = dsEmp;
            gridStcokIssue.DataBind();
         }
        // When no userid is in session, the client-side SignOff script is emitted, but the grid
        // has already been bound above.
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
        }

        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // The "Today" key makes sure PageLoad() is registered only once per request.
        if (!ClientScript.IsStartupScriptRegistered("Today"))
        {
            ClientScript.RegisterStartupScript(typeof(Page), "Today", "<script>PageLoad();</script>");
        }
    }

    /// <summary>
    /// Page_Load runs before this handler, so strname already holds its lookup when the hidden Id
    /// is empty; parameter values other than "s" and "All" leave the grid unchanged.
    /// </summary>
    protected void gridStcokIssue_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        if (e.Parameters == "s")
        {
            // The filter row is switched on before the data is rebound, so it appears on the
            // refreshed grid.
            gridStcokIssue.Settings.ShowFilterRow = true;

            if (hdnID.Value != "")
            {
                str = hdnID.Value.ToString();

                strname = oDBEngine.GetFieldValue("master_cdslclients", "cdslclients_FirstHolderName", "cdslclients_ID='" + str.Replace("'", "''") + "'", 1);
            }
            if (strname[0,0] != "")
            {
                strpoa = strname[0,0].ToString();



                DataSet dsEmp = new DataSet();



                using (SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = sqlcon;
                    cmd.CommandText = "[POAFetchDetail]";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@PoaName", strpoa);
                    cmd.Parameters.AddWithValue("@DP", hdnSeg.Value);
                    cmd.CommandTimeout = 0;
                    SqlDataAdapter sqlda = new SqlDataAdapter();
                    sqlda.SelectCommand = cmd;

                    sqlda.Fill(dsEmp);

                }
                gridStcokIssue.DataSource = dsEmp;
                gridStcokIssue.DataBind();

            }
        }


        // This check is separate from the "s" branch; only one of the two can match a given
        // parameter.
        if (e.Parameters == "All")
        {
            // Clearing FilterExpression drops any filter the user applied, so the rebind shows
            // every row the procedure returns.
            gridStcokIssue.FilterExpression = string.Empty;

            if (hdnID.Value != "")
            {
                str = hdnID.Value.ToString();
                strname = oDBEngine.GetFieldValue("master_cdslclients", "cdslclients_FirstHolderName", "cdslclients_ID='" + str.Replace("'", "''") + "'", 1);
            }
            if (strname[0,0] != "")
            {
                strpoa = strname[0,0].ToString();
                DataSet dsEmp = new DataSet();



                using (SqlConnection sqlcon = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
                {
                    SqlCommand cmd = new SqlCommand();
                    cmd.Connection = sqlcon;
                    cmd.CommandText = "[POAFetchDetail]";
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@PoaName", strpoa);
                    cmd.Parameters.AddWithValue("@DP", hdnSeg.Value);
                    cmd.CommandTimeout = 0;
                    SqlDataAdapter sqlda = new SqlDataAdapter();
                    sqlda.SelectCommand = cmd;

                    sqlda.Fill(dsEmp);

                }
                gridStcokIssue.DataSource = dsEmp;
                gridStcokIssue.DataBind();
            }
        }
        


    }
}

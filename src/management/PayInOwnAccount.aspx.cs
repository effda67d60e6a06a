/*
 * Builds transfer instructions from a company's own account to a chosen target account. On the
 * first request it checks page access, sets the transfer date to the database server's date and
 * the pay-in date from the session's settlement, and fills the source and target dropdowns through
 * Fetch_AccountName. The screen button runs Report_DeliveryProcessing for the chosen source
 * account and binds its first table to the grid with a summary line. Either generate button turns
 * the checked grid rows into an instruction table, serializes it to XML and passes it to
 * DeliveryProcessingPayInOwnAccount. Session values for company, financial year, segment,
 * settlement number and user feed these queries.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Drawing.Printing;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using SecuritiSqlDataAccess;

public partial class management_PayInOwnAccount : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    Converter oconverter = new Converter();
    DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Procedure fills this DataSet and hands it to GridBind. Each request gets a new page
    /// instance, so it holds nothing across postbacks.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// These single-slot arrays are reused by OwnAccountFetch: the same name and type are sent
    /// twice, with a new value each time.
    /// </summary>
    public string[] InputName = new string[1];
    public string[] InputType = new string[1];
    public string[] InputValue = new string[1];
    
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Access is checked on the first request only; postbacks rely on the session test in
        // Page_Load.
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // When the session has no user, the client SignOff script is registered and the access
        // check runs; with no user in the session, that check redirects to the sign-in page.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            oDBEngine.Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
        }
        if (!IsPostBack)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
            DateBind();
            OwnAccountFetch();
        }
    }
    public void DateBind()
    {
        DataTable dt;
        DtTransferDate.EditFormatString = oconverter.GetDateFormat("Date");
        // The server's date is cut to its date part through ToShortDateString and parsed back,
        // which drops the time.
        DtTransferDate.Value = Convert.ToDateTime(oDBEngine.GetDate().ToShortDateString());
        DtPayinDate.EditFormatString = oconverter.GetDateFormat("Date");
        // LastSettNo holds the settlement number in its first seven characters and the type suffix
        // in the eighth: '1234567W' gives number '1234567' and suffix 'W'. A value shorter than
        // eight characters throws in Substring. Quotes in the session values are doubled because
        // DBEngine uses the where text as given.
        dt = oDBEngine.GetDataTable("Master_Settlements ", "settlements_DeliveryPayin", "settlements_exchangesegmentid='" + HttpContext.Current.Session["ExchangeSegmentID"].ToString().Trim().Replace("'", "''") + "' and  Settlements_FinYear='" + HttpContext.Current.Session["LastFinYear"].ToString().Trim().Replace("'", "''") + "' and RTRIM(settlements_Number)='" + Session["LastSettNo"].ToString().Substring(0, 7).ToString().Trim().Replace("'", "''") + "' and RTRIM(settlements_TypeSuffix)='" + Session["LastSettNo"].ToString().Substring(7, 1).ToString().Trim().Replace("'", "''") + "'");
        if (dt.Rows.Count > 0)
        {
            // If no settlement matches, the pay-in date keeps whatever value it already had.
            DtPayinDate.Value = Convert.ToDateTime(dt.Rows[0][0].ToString().Trim());
        }
        dt.Clear();
    }

    private void OwnAccountFetch()
    {
        InputName[0] = "Criteria";
        InputType[0] = "V";
        // Criteria is where-clause text handed to the procedure. It keeps only '[Own]' accounts of
        // the session company that are not closed; a null closed flag counts as open.
        InputValue[0] = " where rtrim(DPACCounts_AccountType) in ('[Own]') and DPACCounts_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' and isnull(DpAccounts_IsClosed,'O')<>'C'";
        DataTable DT = SQLProcedures.SelectProcedureArr("[Fetch_AccountName]", InputName, InputType, InputValue);
        ddlSourceAc.DataTextField = "ShortName";
        ddlSourceAc.DataValueField = "ID";
        ddlSourceAc.DataSource = DT;
        ddlSourceAc.DataBind();
        DT.Clear();
        // The target list reuses the same name and type slots. It also filters by the user's
        // segment and allows three account types.
        InputValue[0] = " where rtrim(DPACCounts_AccountType) in ('[POOL]','[PLPAYIN]','[PLDRCTDEL]') and DPACCounts_CompanyID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' and dpaccounts_exchangesegmentid='" + Session["usersegid"].ToString().Trim().Replace("'", "''") + "' and isnull(DpAccounts_IsClosed,'O')<>'C'";
        DT = SQLProcedures.SelectProcedureArr("[Fetch_AccountName]", InputName, InputType, InputValue);
        ddlTargetAc.DataTextField = "ShortName";
        ddlTargetAc.DataValueField = "ID";
        ddlTargetAc.DataSource = DT;
        ddlTargetAc.DataBind();
        DT.Clear();
    }

    /// <summary>
    /// Runs the report procedure in PIOWN mode for a single source account, with the other filters
    /// set to NA, and passes the result to GridBind. The pay-in date control's value is sent as it
    /// is.
    /// </summary>
    private void Procedure(string SourceAc)
    {
        using (SqlConnection sqlCon = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            SqlCommand sqlCmd = new SqlCommand();
            sqlCmd.Connection = sqlCon;
            sqlCmd.CommandText = "[Report_DeliveryProcessing]";
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@Finyear", HttpContext.Current.Session["LastFinYear"].ToString().Trim());
            sqlCmd.Parameters.AddWithValue("@CompanyID", Session["LastCompany"].ToString());
            sqlCmd.Parameters.AddWithValue("@SegmentID", Session["usersegid"].ToString().Trim());
            sqlCmd.Parameters.AddWithValue("@PayoutDate", DtPayinDate.Value);
            sqlCmd.Parameters.AddWithValue("@Client", "NA");
            sqlCmd.Parameters.AddWithValue("@Scrip", "NA");
            sqlCmd.Parameters.AddWithValue("@GrpId", "NA");
            sqlCmd.Parameters.AddWithValue("@GrpType", "NA");
            sqlCmd.Parameters.AddWithValue("@branchhiearchy", "NA");
            sqlCmd.Parameters.AddWithValue("@Type", "PIOWN");
            sqlCmd.Parameters.AddWithValue("@ReleaseAcDetails", SourceAc.ToString().Trim());
            sqlCmd.Parameters.AddWithValue("@ActType", "NA");
            SqlDataAdapter sqlDa = new SqlDataAdapter();
            sqlDa.SelectCommand = sqlCmd;
            // A timeout of 0 means the command has no time limit.
            sqlCmd.CommandTimeout = 0;
            // Reset drops the schema of any earlier fill, so the tables match this result alone.
            ds.Reset();
            ds.Clear();
            sqlDa.Fill(ds);
            sqlDa.Dispose();
            GridBind(ds);
        }
    }
    protected void BtnScreen_Click(object sender, EventArgs e)
    {
        // Dropdown values have the form id~rest, and only the part before the first ~ is sent:
        // '12~X' sends '12'.
        string SourceAcName = ddlSourceAc.SelectedValue;
        string[] SourceAcName2 = SourceAcName.Split('~');
        Procedure(SourceAcName2[0].ToString().Trim());
    }

    private void GridBind(DataSet ds)
    {
        // GridBind reads Tables[0], so the procedure must return at least one result set.
        if (ds.Tables[0].Rows.Count > 0)
        {
            grdPayInOwnAc.DataSource = ds.Tables[0];
            grdPayInOwnAc.DataBind();
            string strTable = string.Empty;
            // Convert.ToChar(34) is the double-quote character, so this builds <table width="50%"
            // border="1" cellpadding=0 …>.
            strTable = "<table width=" + Convert.ToChar(34) + "50%" + Convert.ToChar(34) + " border=" + Convert.ToChar(34) + 1 + Convert.ToChar(34) + " cellpadding=" + 0 + " cellspacing=" + 0 + " class=" + Convert.ToChar(34) + "gridcellleft" + Convert.ToChar(34) + ">";
            strTable += "<tr style=" + Convert.ToChar(34) + "background-color:lavender ;text-align:left" + Convert.ToChar(34) + ">";
            strTable += "<td align=" + Convert.ToChar(34) + "left" + Convert.ToChar(34) + " nowrap=" + Convert.ToChar(34) + "nowrap;" + Convert.ToChar(34) + ">";
            // ArrangeDate2 rewrites both dates as dd-MM-yyyy.
            strTable += " <b> Payin Date : </b> " + oconverter.ArrangeDate2(DtPayinDate.Value.ToString()) + "<b> Transfer Date : </b> " + oconverter.ArrangeDate2(DtTransferDate.Value.ToString()) + "" + " <b> Source Account : </b> " + ddlSourceAc.SelectedItem.Text.ToString().Trim() + "<b> Target Account : </b> " + ddlTargetAc.SelectedItem.Text.ToString().Trim() + "";
            strTable += "</td></tr></table>";
            divdisplay.InnerHtml = strTable;
            // RecordDisplay is a client-side script. This page calls it with '2' after a filled
            // grid, '1' after an empty result and '4' after the instructions are saved.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "RecordDisplay", "RecordDisplay('2');", true);
        }
        else
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "RecordDisplay", "RecordDisplay('1');", true);
        }
    }

    protected void btnGenerate1_Click(object sender, EventArgs e)
    {
        PayInOwnAcDataTabelCreate();
    }

    protected void btnGenerate2_Click(object sender, EventArgs e)
    {
        PayInOwnAcDataTabelCreate();
    }

    /// <summary>
    /// Each checked row whose transferable quantity is not "0" gives one IA row from the source
    /// account to the target account. When the row's product differs from its other product, two XE
    /// rows through the system account are added as well. SlNo counts included grid rows, not
    /// instruction rows, so all rows built from one grid row share the same Remarks.
    /// </summary>
    private void PayInOwnAcDataTabelCreate()
    {
        int flag = 0;
        string SourceAcName = ddlSourceAc.SelectedItem.Value;
        string[] SourceAcName2 = SourceAcName.Split('~');
        string TargetAcName = ddlTargetAc.SelectedItem.Value;
        string[] TargetAcName2 = TargetAcName.Split('~');
        DataTable dtInstruction = new DataTable();
        dtInstruction.Columns.Add(new DataColumn("CustomerID", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("ISIN", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("ProductID", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("TransFerable", typeof(decimal)));
        dtInstruction.Columns.Add(new DataColumn("AccountID", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("SettNumberSource", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("SettTypeSource", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("OwnAccTarget", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("SettNumber", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("SettType", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("Type", typeof(string)));
        dtInstruction.Columns.Add(new DataColumn("Remarks", typeof(string)));
        int SlNo = 0;

        foreach (GridViewRow gvrow in grdPayInOwnAc.Rows)
        {
            Label lbl_ClientId = (Label)gvrow.FindControl("lblClientId");
            Label lbl_Isin = (Label)gvrow.FindControl("lblIsin");
            Label lbl_ProductId = (Label)gvrow.FindControl("lblProductId");
            Label lbl_TransFerable = (Label)gvrow.FindControl("lblTransFerable");
            Label lbl_SettNum = (Label)gvrow.FindControl("lblSettlementNumber");

            Label lbl_OtherProductId = (Label)gvrow.FindControl("lblOtherProductid");
            Label lbl_OtherScripName = (Label)gvrow.FindControl("lblOtherScripName");
            Label lbl_SystmAcId = (Label)gvrow.FindControl("lblSystmAcId");

            CheckBox chkSelected = (CheckBox)gvrow.FindControl("chkSelected");

            // A checked row whose transferable text is "0" is skipped. A row with blank text has
            // its checkbox hidden by RowDataBound, so it never reads as checked here.
            if (chkSelected.Checked == true && lbl_TransFerable.Text.ToString().Trim() != "0")
            {
                SlNo = SlNo + 1;
                // Remarks reads 'source To target~scrip~Self~settlement~n', where n is SlNo; the
                // third included grid row ends in ~3.
                string Remarks = ddlSourceAc.SelectedItem.Text + " To " + ddlTargetAc.SelectedItem.Text + "~" + lbl_OtherScripName.Text.ToString().Trim() + "~Self~" + lbl_SettNum.Text.ToString().Trim() + "~" + SlNo;
                //Added in source           
                DataRow dr = dtInstruction.NewRow();
                dr[0] = lbl_ClientId.Text.ToString().Trim();
                dr[1] = lbl_Isin.Text.ToString().Trim();
                dr[2] = lbl_OtherProductId.Text.ToString().Trim();
                // This column is typed decimal, so the label text must convert to a decimal or the
                // assignment throws.
                dr[3] = lbl_TransFerable.Text.ToString().Trim();
                dr[4] = SourceAcName2[0].ToString().Trim();
                dr[5] = "Own";
                dr[6] = "O";
                dr[7] = TargetAcName2[0].ToString().Trim();
                // The settlement label splits the same way as LastSettNo: seven characters of
                // number, then one character of type.
                dr[8] = lbl_SettNum.Text.ToString().Substring(0, 7);
                dr[9] = lbl_SettNum.Text.ToString().Substring(7, 1);
                dr[10] = "IA";
                dr[11] = Remarks.ToString().Trim();

                dtInstruction.Rows.Add(dr);
                if (lbl_ProductId.Text.ToString().Trim() != lbl_OtherProductId.Text.ToString().Trim())
                {
                    //This is to reconstitute
                    DataRow dr1 = dtInstruction.NewRow();
                    dr1[0] = lbl_ClientId.Text.ToString().Trim();
                    dr1[1] = lbl_Isin.Text.ToString().Trim();
                    dr1[2] = lbl_ProductId.Text.ToString().Trim();
                    dr1[3] = lbl_TransFerable.Text.ToString().Trim();
                    dr1[4] = lbl_SystmAcId.Text.ToString().Trim();
                    dr1[5] = "SYSTM";
                    dr1[6] = "C";
                    dr1[7] = TargetAcName2[0].ToString().Trim();
                    dr1[8] = lbl_SettNum.Text.ToString().Substring(0, 7);
                    dr1[9] = lbl_SettNum.Text.ToString().Substring(7, 1);
                    dr1[10] = "XE";
                    dr1[11] = Remarks.ToString().Trim();

                    dtInstruction.Rows.Add(dr1);

                    // The second XE row reverses the roles for the other product. Columns 5 and 6
                    // carry the grid row's settlement, and columns 7 to 9 carry the system account
                    // with SYSTM and C.
                    DataRow dr2 = dtInstruction.NewRow();
                    dr2[0] = lbl_ClientId.Text.ToString().Trim();
                    dr2[1] = lbl_Isin.Text.ToString().Trim();
                    dr2[2] = lbl_OtherProductId.Text.ToString().Trim();
                    dr2[3] = lbl_TransFerable.Text.ToString().Trim();
                    dr2[4] = TargetAcName2[0].ToString().Trim();
                    dr2[5] = lbl_SettNum.Text.ToString().Substring(0, 7);
                    dr2[6] = lbl_SettNum.Text.ToString().Substring(7, 1);
                    dr2[7] = lbl_SystmAcId.Text.ToString().Trim();
                    dr2[8] = "SYSTM";
                    dr2[9] = "C";
                    dr2[10] = "XE";
                    dr2[11] = Remarks.ToString().Trim();

                    dtInstruction.Rows.Add(dr2);
                }
                // This is for reconstitute Ends
            }
        }

        // The table has no name, so Converter names it Table and the procedure receives
        // <NewDataSet> with one Table element per instruction row. If nothing was selected, the
        // procedure is still called, with an XML document that holds no rows.
        string instructionXml = oconverter.ConvertDataTableToXML(dtInstruction);
        string strConnection = ConfigurationManager.AppSettings["DBConnectionDefault"];
        using (SqlConnection con = new SqlConnection(strConnection))
        {

            con.Open();
            SqlCommand cmd = new SqlCommand("DeliveryProcessingPayInOwnAccount", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@PayInOwnAccount", instructionXml);
            cmd.Parameters.AddWithValue("@Finyear", Session["LastFinYear"].ToString().Trim());
            cmd.Parameters.AddWithValue("@compID", Session["LastCompany"].ToString().Trim());
            cmd.Parameters.AddWithValue("@segmentid", Session["usersegid"].ToString().Trim());
            cmd.Parameters.AddWithValue("@TransferDate", Convert.ToDateTime(DtTransferDate.Value));
            cmd.Parameters.AddWithValue("@CreateUser", Session["userid"].ToString());
            cmd.CommandTimeout = 0;
            // ExecuteNonQuery returns the affected row count, or -1 when the procedure sets
            // NOCOUNT on. Only a positive count triggers message 4.
            flag = cmd.ExecuteNonQuery();
            con.Close();
        }
        if (flag > 0)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "JJ", "RecordDisplay('4');", true);
        }
    }

    protected void grdPayInOwnAc_RowCreated(object sender, GridViewRowEventArgs e)
    {
        string scrollRowID = string.Empty;
        // Each data row gets the id rowN and an onclick that passes that id, and the grid's
        // Rows.Count at the moment the row is created, to ChangeRowColor.
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            //Get unique id for the client side scripts
            scrollRowID = "row" + e.Row.RowIndex;
            //Assign it to our id attribute
            e.Row.Attributes.Add("id", "row" + e.Row.RowIndex);
            //Client-side mouse events     
            e.Row.Attributes.Add("onclick", "ChangeRowColor('" + scrollRowID + "','" + grdPayInOwnAc.Rows.Count + "')");
        }
    }

   
    protected void grdPayInOwnAc_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lbl_TransFerable = (Label)e.Row.FindControl("lblTransFerable");
            // A blank transferable quantity hides the row's checkbox, so that row cannot be picked
            // for an instruction.
            if (lbl_TransFerable.Text.ToString().Trim() == "")
            {
                CheckBox chkBoxItem = (CheckBox)e.Row.FindControl("chkSelected");
                chkBoxItem.Visible = false;
            }
        }
    }
}

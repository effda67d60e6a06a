/*
 * Add/edit popup for an IFS trading entity, covering source company, source segment, trader and a
 * date range. The AcType query value picks the mode. Any value other than "Add" loads the record
 * named by docid through ShowForm on first load; otherwise the form opens with today's date and an
 * unselected company list. Button1_Click validates the selections, sends the values to
 * PRC_IFSTEINSERTUPDATEFETCHDELETE with action IFSTEEdit or IFSTEInsert, then closes the popup and
 * may send the parent window to the id query value. The shared Input arrays are reset through
 * ClearArray before each procedure call, and two URL helpers decide whether and how that return
 * address goes into the script.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;

public partial class management_frmAddEditIFS_TradingEntities : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    Converter objConverter = new Converter();
    DBEngine oDBEngine = new DBEngine(ConfigurationSettings.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Id of the entity being edited, taken from the docid query value; stays empty in add mode.
    /// </summary>
    string DocID = "";
    string DocementTypeId = "";
    public string pageAccess = "";
    DataSet ds = new DataSet();

    #region Variable
    /// <summary>
    /// Shared by ShowForm and Button1_Click; slot i of the three arrays describes one procedure
    /// parameter.
    /// </summary>
    public string[] InputName = new string[15];
    public string[] InputType = new string[15];
    public string[] InputValue = new string[15];
    #endregion

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The access check runs only on the first request, not on postbacks.
        if (!IsPostBack)
        {
          string url=HttpContext.Current.Request.Url.ToString();  
          oDBEngine.Call_CheckPageaccessebility(url);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

        // The guard stops PageLoad() from being queued twice under the same key.
        if (!ClientScript.IsStartupScriptRegistered("Today"))
        {
            ClientScript.RegisterStartupScript(typeof(Page), "Today", "<script>PageLoad();</script>");
        }
        // These client attributes are added again on every request. The trader box triggers an
        // ajax lookup as the user types, and Validation() can cancel the save click on the client.
        txtTrader.Attributes.Add("onkeyup", "CallAjaxForTrader(this,'SourceTrader',event)");
        btnCancel.Attributes.Add("Onclick", "javascript:OnCloseButtonClick();");
        Button1.Attributes.Add("onclick", "javascript:return Validation();");
        if (Request.QueryString["id1"] != null)
        {
            DocementTypeId = Request.QueryString["id1"].ToString();
        }
        if (Request.QueryString["docid"] != null)
        {
            DocID = Request.QueryString["docid"].ToString();
        }
        if (!IsPostBack)
        {
            // A missing AcType counts as add mode.
            if (Request.QueryString["AcType"] != null && Request.QueryString["AcType"].ToString().Trim() != "Add")
            {
                ShowForm();
            }
            else
            {
                txtDateFrom.EditFormatString = objConverter.GetDateFormat("Date");
                txtDateFrom.Value = oDBEngine.GetDate();
                txtDateTo.EditFormatString = objConverter.GetDateFormat("Date");
                // Only the first 10 companies by internal id are listed; ShowForm appends the
                // record's own company if it falls outside them.
                string[,] CompanyC = oDBEngine.GetFieldValue("tbl_master_company ", "top 10 cmp_internalid,ltrim(rtrim(cmp_Name)) as Name", " cmp_internalid is not null ", 2, "cmp_internalid");
                oDBEngine.AddDataToDropDownList(CompanyC, cmbCompSeg);
                // The value "0" marks no selection, which Button1_Click rejects.
                cmbCompSeg.Items.Insert(0, new ListItem("--Select--", "0"));
                cmbCompSeg.Focus();
            }
        }
    }
    public void ShowForm()
    {
        if (Request.QueryString["docid"] != null)
        {
            DocID = Request.QueryString["docid"].ToString();
        }
        ClearArray();
        InputName[0] = "IFSENTITY_ID";
        InputType[0] = "V";
        InputValue[0] = DocID.ToString().Trim();
        DataTable dt = new DataTable();
        // Only the first returned row is read below, so the docid must match a record.
        dt = SQLProcedures.SelectProcedureArr("PRC_TRADINGDETAILSFETCH", InputName, InputType, InputValue);

        string[,] CompanyC = oDBEngine.GetFieldValue("tbl_master_company ", "top 10 cmp_internalid,ltrim(rtrim(cmp_Name)) as Name", " cmp_internalid is not null ", 2, "cmp_internalid");
        oDBEngine.AddDataToDropDownList(CompanyC, cmbCompSeg);
        cmbCompSeg.Items.Insert(0, new ListItem("--Select--", "0"));
        // Offered segments are limited to FO, COMM, CDX and CM for the record's company, each
        // shown as the exchange short name, a hyphen and the segment code. Quotes in the company
        // id are doubled for the SQL literal.
        DataTable dt_p = oDBEngine.GetDataTable("tbl_master_company c,tbl_master_companyExchange d,tbl_master_exchange e", "distinct top 10 d.exch_internalId,e.exh_shortName+'-'+d.exch_segmentId as Name", "c.cmp_internalid='" + dt.Rows[0]["CompanyId"].ToString().Replace("'", "''") + "' and c.cmp_internalid=d.exch_compId and d.exch_exchId=e.exh_cntId and d.exch_segmentId in('FO','COMM','CDX','CM')", "e.exh_shortName+'-'+d.exch_segmentId");
        cmbSrcSeg.DataSource = dt_p;
        cmbSrcSeg.DataBind();
        // FindByText below would return null if the record's company were not in the top-10 list,
        // so that company is appended first.
        if (cmbCompSeg.Items.FindByText(dt.Rows[0]["Company"].ToString()) == null)
        {
            cmbCompSeg.Items.Add(new ListItem(dt.Rows[0]["Company"].ToString(), dt.Rows[0]["CompanyId"].ToString()));
        }
        cmbCompSeg.Items.FindByText(dt.Rows[0]["Company"].ToString()).Selected = true;
        cmbSrcSeg.Items.FindByText(dt.Rows[0]["Segment"].ToString()).Selected = true;

        txtTrader.Text = dt.Rows[0]["Trader"].ToString();
        txtTrader_hidden.Text = dt.Rows[0]["TradeId"].ToString();
        txtDateFrom.Value = Convert.ToDateTime(dt.Rows[0]["DateFrom"].ToString());
        txtDateFrom.EditFormatString = objConverter.GetDateFormat("Date");
        // An empty value, or the 1900-01-01 value that Button1_Click stores for a blank till date,
        // is shown as an empty date box, so the placeholder round-trips.
        if (dt.Rows[0]["DateTo"].ToString().Trim() != new DateTime(1900, 1, 1).ToString() && dt.Rows[0]["DateTo"].ToString().Trim() != null && dt.Rows[0]["DateTo"].ToString().Trim() != "")
        {
            txtDateTo.Value = Convert.ToDateTime(dt.Rows[0]["DateTo"].ToString());
        }
        else
        {
            txtDateTo.Value = "";
        }
        txtDateTo.EditFormatString = objConverter.GetDateFormat("Date");
    }

    public void ClearArray()
    {
        // Array.Clear with a count of Length - 1 nulls slots 0 to 13 of each 15-slot array.
        Array.Clear(InputName, 0, InputName.Length - 1);
        Array.Clear(InputType, 0, InputType.Length - 1);
        Array.Clear(InputValue, 0, InputValue.Length - 1);
    }


    protected void Button1_Click(object sender, EventArgs e)
    {
        // The checks run in order and stop at the first failure, each showing an alert under the
        // same script key and focusing the control concerned.
        if (cmbCompSeg.SelectedItem.Value.ToString() == "0")
        {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "ifstradealert", "alert('Please Select valid Source Company.');", true);
            cmbCompSeg.Focus();
            return;
        }
        if (cmbSrcSeg.SelectedItem.Value.ToString() == "0")
        {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "ifstradealert", "alert('Please Select valid Source Segment.');", true);
            cmbSrcSeg.Focus();
            return;
        }
        if (txtTrader.Text == "")
        {
            this.Page.ClientScript.RegisterStartupScript(GetType(), "ifstradealert", "alert('Trader can not be left blank.');", true);
            txtTrader.Focus();
            return;
        }
        string stEmpDt = "";
        // The id query value is the page to return to after saving; it is checked and encoded
        // before it is placed into script.
        string EntryURL = Request.QueryString["id"].ToString();
        // This session value is sent as the entity's IFS code.
        string strCompID = Convert.ToString(Session["KeyVal_InternalID_New"]);

        string Userid = Convert.ToString(Session["userid"]);
        // Uses the same mode test as Page_Load, so a record loaded by ShowForm is saved as an
        // edit.
        if (Request.QueryString["AcType"] != null && Request.QueryString["AcType"].ToString().Trim() != "Add")
        {
            if (Request.QueryString["docid"] != null)
            {
                DocID = Request.QueryString["docid"].ToString();
            }
            ClearArray();
            InputName[0] = "Action";
            InputName[1] = "IFSENTITY_ID";
            InputName[2] = "IFSENTITY_COMPANY";
            InputName[3] = "IFSENTITY_SEGMENT";
            InputName[4] = "IFSENTITY_IFSCODE";
            InputName[5] = "IFSENTITY_SOURCECOMPANY";
            InputName[6] = "IFSENTITY_SOURCESEGMENT";
            InputName[7] = "IFSENTITY_CUSTOMERID";
            InputName[8] = "IFSENTITY_DATEFROM";
            InputName[9] = "IFSENTITY_DATETO";
            InputName[10] = "UserId";
            InputType[0] = "V";
            InputType[1] = "I";
            InputType[2] = "V";
            InputType[3] = "I";
            InputType[4] = "V";
            InputType[5] = "V";
            InputType[6] = "I";
            InputType[7] = "V";
            InputType[8] = "D";
            InputType[9] = "D";
            InputType[10] = "I";
            InputValue[0] = "IFSTEEdit";
            InputValue[1] = DocID;
            // Company and segment come from the session, not the form; the form's choices go in as
            // source company and source segment.
            InputValue[2] = HttpContext.Current.Session["LastCompany"].ToString();
            InputValue[3] = HttpContext.Current.Session["usersegid"].ToString();
            InputValue[4] = strCompID;
            InputValue[5] = cmbCompSeg.SelectedItem.Value.ToString();
            InputValue[6] = cmbSrcSeg.SelectedItem.Value.ToString();
            // The trader id comes from the hidden box, not from the visible trader name.
            InputValue[7] = txtTrader_hidden.Text;
            InputValue[8] = txtDateFrom.Value.ToString();
            // An empty till date is sent as 1900-01-01, which ShowForm later reads back as blank.
            if (txtDateTo.Value != null)
            {
                InputValue[9] = txtDateTo.Value.ToString();
            }
            else
            {
                InputValue[9] = "1900-01-01";
            }
            InputValue[10] = Userid;
            SQLProcedures.SelectProcedureArr("PRC_IFSTEINSERTUPDATEFETCHDELETE", InputName, InputType, InputValue);
        }
        else
        {
            ClearArray();
            InputName[0] = "Action";
            InputName[1] = "IFSENTITY_COMPANY";
            InputName[2] = "IFSENTITY_SEGMENT";
            InputName[3] = "IFSENTITY_IFSCODE";
            InputName[4] = "IFSENTITY_SOURCECOMPANY";
            InputName[5] = "IFSENTITY_SOURCESEGMENT";
            InputName[6] = "IFSENTITY_CUSTOMERID";
            InputName[7] = "IFSENTITY_DATEFROM";
            InputName[8] = "IFSENTITY_DATETO";
            InputName[9] = "UserId";
            InputType[0] = "V";
            InputType[1] = "V";
            InputType[2] = "V";
            InputType[3] = "V";
            InputType[4] = "V";
            InputType[5] = "V";
            InputType[6] = "V";
            InputType[7] = "D";
            InputType[8] = "D";
            InputType[9] = "I";
            InputValue[0] = "IFSTEInsert";
            InputValue[1] = HttpContext.Current.Session["LastCompany"].ToString();
            InputValue[2] = HttpContext.Current.Session["usersegid"].ToString();
            InputValue[3] = strCompID;
            InputValue[4] = cmbCompSeg.SelectedItem.Value.ToString();
            InputValue[5] = cmbSrcSeg.SelectedItem.Value.ToString();
            InputValue[6] = txtTrader_hidden.Text;
            InputValue[7] = txtDateFrom.Value.ToString();
            if (txtDateTo.Value != null)
            {
                InputValue[8] = txtDateTo.Value.ToString();
            }
            else
            {
                InputValue[8] = "1900-01-01";
            }
            InputValue[9] = Userid;
            SQLProcedures.SelectProcedureArr("PRC_IFSTEINSERTUPDATEFETCHDELETE", InputName, InputType, InputValue);
        }
        // The parent window is redirected only when IsNavigableUrl accepts the address, which is
        // first escaped with JsStringEncode. The popup is hidden either way.
        stEmpDt = "<script language='javascript'>alert('Save Successfully');" +
        (IsNavigableUrl(EntryURL) ? "window.parent.location.href='" + JsStringEncode(EntryURL) + "';" : "") +
        "window.parent.popup.Hide();" +
        "</script>";
        ClientScript.RegisterStartupScript(this.GetType(), "PopupScript", stEmpDt);
    }

    protected void cmbCompSeg_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the company rebuilds the segment list for the newly chosen company.
        cmbSrcSeg.Items.Clear();
        cmbSrcSeg.Items.Insert(0, new ListItem("--Select--", "0"));
        DataTable dt_p = oDBEngine.GetDataTable("tbl_master_company c,tbl_master_companyExchange d,tbl_master_exchange e", "distinct top 10 d.exch_internalId,e.exh_shortName+'-'+d.exch_segmentId as Name", "c.cmp_internalid='" + cmbCompSeg.SelectedItem.Value.Replace("'", "''") + "' and c.cmp_internalid=d.exch_compId and d.exch_exchId=e.exh_cntId and d.exch_segmentId in('FO','COMM','CDX','CM')", "e.exh_shortName+'-'+d.exch_segmentId");

        cmbSrcSeg.DataSource = dt_p;
        cmbSrcSeg.DataBind();
        cmbSrcSeg.Focus();
        cmbSrcSeg.SelectedItem.Selected = true;
    }
    protected void cmbSrcSeg_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Clears both the trader name and its hidden id, so a trader picked under the old segment
        // is not saved against the new one.
        txtTrader.Text = "";
        txtTrader_hidden.Text = "";
        txtTrader.Focus();
    }

    private static bool IsNavigableUrl(string url)
    {
        // Any control character, such as a newline or tab, rejects the address outright.
        foreach (char c in url)
        {
            if (char.IsControl(c)) return false;
        }
        Uri uri;
        if (!Uri.TryCreate(url.Trim(), UriKind.RelativeOrAbsolute, out uri)) return false;
        // Relative addresses pass; absolute ones pass only with http or https, so a javascript: or
        // data: address returns false.
        return !uri.IsAbsoluteUri || uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
    }

    private static string JsStringEncode(string value)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in value)
        {
            if (char.IsLetterOrDigit(c) || c == '/' || c == '.' || c == '?' || c == '=' || c == '&' || c == '-' || c == '_' || c == ':')
                sb.Append(c);
            else
                sb.AppendFormat("\\u{0:x4}", (int)c);
        }
        return sb.ToString();
    }

}

/*
 * Shows a page that searches foreign-exchange rates by a single entry date or a date period, and
 * by all currencies or one currency pair, in a DevExpress grid; it also deletes single rates and
 * exports the last result to Excel. The show button and the grid's Show callback read the same
 * filter controls. The callback packs them into an '@'-joined string that BindGridByParams unpacks
 * before BindGrid runs FetchUpDel_FXRate with query type "F". Delete_Record runs the same
 * procedure with query type "D", then counts matching rows so the callback can report the outcome
 * in cpDelete. Each bind caches its table in Session["EXLFxRateData"], and export reads that
 * cached table.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using DevExpress.Web;

public partial class management_FXRateEntry : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Supplies the currency lookup text that the autocomplete script on both currency boxes sends
    /// on each key release.
    /// </summary>
    GenericMethod Gm = new GenericMethod();
    /// <summary>
    /// Database helper built from the DBConnectionDefault app setting; used for the server date,
    /// the company lookup and the delete row count.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    /// <summary>
    /// Public so the markup can read it; it is reassigned from session on every load.
    /// </summary>
    public string dp;

    /// <summary>
    /// Runs on every request, postbacks and callbacks included. Session reads, script registration
    /// and autocomplete wiring happen each time, while date defaults and the company name are set
    /// only on the first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        #region Seesion Check

        // Without a user id the page registers the client sign-off script and runs the access
        // check for the current URL; execution still continues below.
        if (Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            oDBEngine.Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
        }
        #endregion
        // Session["ExchangeSegmentID"] is read with ToString, so it must be present; the same key
        // is later sent as MasterSegment to the procedure.
        int companyexchange = Convert.ToInt32(Session["ExchangeSegmentID"].ToString());

        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");

        // NowDate in session is refreshed with the server date on every request.
        Session["NowDate"] = oDBEngine.GetDate().ToString();
        #region DataProvider
        // Segmentname takes priority, and when set it is also copied to Session["dp"] and to a
        // hidden field for client script; otherwise dp falls back to userlastsegment, which then
        // must exist.
        if (Session["Segmentname"] != null)
        {
            string segname = Session["Segmentname"].ToString();
            dp = segname;
            Session["dp"] = segname;
            hdnDPSessionValue.Value = segname;
        }
        else
        {
            dp = Session["userlastsegment"].ToString();
        }
        #endregion
        Page.ClientScript.RegisterStartupScript(this.GetType(), "PageLoad", "<script>Page_Load();</script>");

        if (!IsPostBack)
        {
            #region DateTimeEdit Settings
            // Dates default to today only on the first load, so dates the user picks survive
            // postbacks.
            dtentrydate.Date = System.DateTime.Today;
            PeriodDateFrom.Date = System.DateTime.Today;
            PeriodDateTo.Date = System.DateTime.Today;
            #endregion

            #region CompanyName

            // The company name is looked up by the internal id in Session["LastCompany"] and kept
            // in ViewState; Rows[0] requires the lookup to return at least one row.
            DataTable dt_comp = oDBEngine.GetDataTable(" tbl_master_company  ", "cmp_Name", "cmp_internalid='" + HttpContext.Current.Session["LastCompany"]+"' ");
            this.ViewState["CompanyName"] = dt_comp.Rows[0]["cmp_Name"].ToString();

            #endregion
        }

        #region Textbox Attributes

        txtFromCurrency.Focus();
        // Both boxes call the same client CallAjax with GenericMethod's currency lookup on each
        // key release.
        txtFromCurrency.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + Gm.GetCurrencyDetail() + "')");
        txtToCurrency.Attributes.Add("onkeyup", "CallAjax(this,'GenericAjaxList',event,'" + Gm.GetCurrencyDetail() + "')");

        #endregion
    }

    /// <summary>
    /// Reads and validates the filters, then binds directly through BindGrid. A failed check
    /// registers an alert, refocuses a box and re-applies the Selected currency mode on the client,
    /// then returns without binding.
    /// </summary>
    protected void btnShow_Click(object sender, EventArgs e)
    {
        string DateEntryType = CmbDateType.SelectedItem.Value.ToString();
        string EntryDate = null;
        string FromDate = null;
        string ToDate = null;
        string CurrencyType = null;
        string FromCurrency = null;
        string ToCurrency = null;


        // Date type "0" means a single entry date, and any other value means a period. The side
        // not in use gets the server date, so every procedure argument is filled.
        if (DateEntryType != "0")
        {
            EntryDate = oDBEngine.GetDate().ToString();
            // The date text is split on '-' and its three parts are rejoined in reverse order, so
            // a-b-c becomes c-b-a; text with fewer than three parts throws here.
            FromDate = (PeriodDateFrom.Text).Split('-')[2] + "-" + (PeriodDateFrom.Text).Split('-')[1] + "-" + (PeriodDateFrom.Text).Split('-')[0];
            ToDate = (PeriodDateTo.Text).Split('-')[2] + "-" + (PeriodDateTo.Text).Split('-')[1] + "-" + (PeriodDateTo.Text).Split('-')[0];
        }
        else
        {
            EntryDate = (dtentrydate.Text).Split('-')[2] + "-" + (dtentrydate.Text).Split('-')[1] + "-" + (dtentrydate.Text).Split('-')[0];
            FromDate = oDBEngine.GetDate().ToString();
            ToDate = oDBEngine.GetDate().ToString();
        }

        // All currencies sends "0" for both ids and clears the visible boxes.
        if (rdbFxRateCurrencyAll.Checked == true)
        {
            CurrencyType = "All";
            FromCurrency = "0";
            ToCurrency = "0";

            txtFromCurrency.Text = "";
            txtToCurrency.Text = "";
        }
        else
        {
            CurrencyType = "Selected";

            // The hidden box may hold the picked id followed by '~' and more text. Only the part
            // before the first '~' is used; without a '~' the whole text is used.
            if (txtFromCurrency_hidden.Text.Contains("~"))
                FromCurrency = txtFromCurrency_hidden.Text.Split('~')[0];
            else
                FromCurrency = txtFromCurrency_hidden.Text;

            if (txtToCurrency_hidden.Text.Contains("~"))
                ToCurrency = txtToCurrency_hidden.Text.Split('~')[0];
            else
                ToCurrency = txtToCurrency_hidden.Text;


            // Emptiness is checked on the visible boxes, while the sameness check compares the ids
            // taken from the hidden boxes.
            if (txtFromCurrency.Text.Length == 0)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select From Currency.');", true);
                txtFromCurrency.Focus();
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fndCurrencyType", "<script>fndCurrencyType('Selected');</script>");
                return;
            }
            else if (txtToCurrency.Text.Length == 0)
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('Please Select To Currency.');", true);
                txtToCurrency.Focus();
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fndCurrencyType", "<script>fndCurrencyType('Selected');</script>");
                return;
            }
            else if (FromCurrency.ToString() == ToCurrency.ToString())
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fxratealert", "alert('From Currency and To Currency can not be same.');", true);
                txtFromCurrency.Focus();
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fndCurrencyType", "<script>fndCurrencyType('Selected');</script>");
                return;
            }
        }
        BindGrid(DateEntryType, EntryDate, FromDate, ToDate, CurrencyType, FromCurrency, ToCurrency);

        // After binding, client scripts restore the period date mode and the Selected currency
        // mode so the form matches the search just shown.
        if (DateEntryType != "0")
            Page.ClientScript.RegisterStartupScript(this.GetType(), "setDateTypeaftershow", "<script>setDateTypeaftershow('1');</script>");

        if (CurrencyType == "Selected")
        {
            txtToCurrency.Focus();
            Page.ClientScript.RegisterStartupScript(this.GetType(), "fndCurrencyType", "<script>fndCurrencyType('Selected');</script>");
        }
    }

    /// <summary>
    /// Calls FetchUpDel_FXRate with twenty parallel name, type and value slots. Slot 0 is the query
    /// type "F" and slots 1–7 are the search filters. Slots 8–13 are update fields and 14–18 delete
    /// fields, all filled with placeholder dates and zeros. Slot 19 is the exchange segment. Index
    /// i of the three arrays describes one field, and the type codes are passed through as given.
    /// </summary>
    protected void BindGrid(string dateEntryType, string entryDate, string fromDate, string toDate, string currencyType, string fromCurrency, string toCurrency)
    {
        string[] FieldsName = new string[20];
        string[] FieldsType = new string[20];
        string[] FieldsValue = new string[20];


        FieldsName[0] = "QueryType";
        FieldsName[1] = "Search_DateEntryType";
        FieldsName[2] = "Search_EntryDate";
        FieldsName[3] = "Search_FromDate";
        FieldsName[4] = "Search_ToDate";
        FieldsName[5] = "Search_CurrencyType";
        FieldsName[6] = "Search_FromCurrency";
        FieldsName[7] = "Search_ToCurrency";

        FieldsType[0] = "V";
        FieldsType[1] = "V";
        FieldsType[2] = "V";
        FieldsType[3] = "V";
        FieldsType[4] = "V";
        FieldsType[5] = "V";
        FieldsType[6] = "V";
        FieldsType[7] = "V";

        FieldsValue[0] = "F";
        FieldsValue[1] = dateEntryType;
        FieldsValue[2] = entryDate;
        FieldsValue[3] = fromDate;
        FieldsValue[4] = toDate;
        FieldsValue[5] = currencyType;
        FieldsValue[6] = fromCurrency;
        FieldsValue[7] = toCurrency;




        FieldsName[8] = "Update_RateDate";
        FieldsName[9] = "Update_FromCurrency";
        FieldsName[10] = "Update_ToCurrency";
        FieldsName[11] = "Update_ModifyUser";
        FieldsName[12] = "Update_ModifyDateTime";
        FieldsName[13] = "Update_Rate";

        FieldsType[8] = "D";
        FieldsType[9] = "I";
        FieldsType[10] = "I";
        FieldsType[11] = "I";
        FieldsType[12] = "D";
        FieldsType[13] = "DE";

        FieldsValue[8] = "1900-01-01";
        FieldsValue[9] = "0";
        FieldsValue[10] = "0";
        FieldsValue[11]="0";
        FieldsValue[12] = "1900-01-01";
        FieldsValue[13] = "0";


        FieldsName[14] = "Delete_RateDate";
        FieldsName[15] = "Delete_FromCurrency";
        FieldsName[16] = "Delete_ToCurrency";
        FieldsName[17] = "Delete_DeleteUser";
        FieldsName[18] = "Delete_DeleteDateTime";
        FieldsName[19] = "MasterSegment";


        FieldsType[14] = "D";
        FieldsType[15] = "I";
        FieldsType[16] = "I";
        FieldsType[17] = "I";
        FieldsType[18] = "D";
        FieldsType[19] = "V";


        FieldsValue[14] = "1900-01-01";
        FieldsValue[15] = "0";
        FieldsValue[16] = "0";
        FieldsValue[17]="0";
        FieldsValue[18] = "1900-01-01";
        FieldsValue[19] = Session["ExchangeSegmentID"].ToString();

        DataTable dt = SQLProcedures.SelectProcedureArr("FetchUpDel_FXRate", FieldsName, FieldsType, FieldsValue);

        // Caches the table that btnExport_Click exports, so an export reflects the latest bind; a
        // callback Show clears this cache before rebinding.
        Session["EXLFxRateData"] = dt;

        GridFXRate.DataSource = dt;
        GridFXRate.DataBind();
    }

    protected void BindGridByParams(string searchParams)
    {
        string SearchStrings = searchParams;
        string[] split = SearchStrings.Split('@');

        string dateEntryType = split[0];
        string entryDate = split[1];
        if (entryDate == "")
            entryDate = oDBEngine.GetDate().ToString();

        string fromDate = split[2];
        if (fromDate == "")
            fromDate = oDBEngine.GetDate().ToString();

        string toDate = split[3];
        if (toDate == "")
            toDate = oDBEngine.GetDate().ToString();

        string currencyType = split[4];
        string fromCurrency = split[5];
        if (fromCurrency == "")
            fromCurrency = "0";
        string toCurrency = split[6];
        if (toCurrency == "")
            toCurrency = "0";

        BindGrid(dateEntryType, entryDate, fromDate, toDate, currencyType, fromCurrency, toCurrency);
    }

    /// <summary>
    /// Handles grid callbacks whose parameter is '~'-separated: the first token is the command, and
    /// a second token is always required. cpDelete is reset first so an old delete result is not
    /// sent back with a Show.
    /// </summary>
    protected void GridFXRate_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        GridFXRate.JSProperties["cpDelete"] = null;
        string[] strSplitCommand = e.Parameters.Split('~');

        string command = strSplitCommand[0];
        string strCommandSorF = strSplitCommand[1];
        string Params = null;

        // Show rebuilds the filters from the controls as btnShow_Click does, but without its
        // validation, and passes them through the '@' string so Show and Delete rebind by one
        // path.
        if (command == "Show")
        {
            if (Session["EXLFxRateData"] != null)
                Session["EXLFxRateData"] = null;

            string DateEntryType = CmbDateType.SelectedItem.Value.ToString();
            string EntryDate = null;
            string FromDate = null;
            string ToDate = null;
            string CurrencyType = null;
            string FromCurrency = "0";
            string ToCurrency = "0";


            if (DateEntryType != "0")
            {
                EntryDate = oDBEngine.GetDate().ToString();
                FromDate = (PeriodDateFrom.Text).Split('-')[2] + "-" + (PeriodDateFrom.Text).Split('-')[1] + "-" + (PeriodDateFrom.Text).Split('-')[0];
                ToDate = (PeriodDateTo.Text).Split('-')[2] + "-" + (PeriodDateTo.Text).Split('-')[1] + "-" + (PeriodDateTo.Text).Split('-')[0];
            }
            else
            {
                EntryDate = (dtentrydate.Text).Split('-')[2] + "-" + (dtentrydate.Text).Split('-')[1] + "-" + (dtentrydate.Text).Split('-')[0];
                FromDate = oDBEngine.GetDate().ToString();
                ToDate = oDBEngine.GetDate().ToString();
            }

            if (rdbFxRateCurrencyAll.Checked == true)
            {
                CurrencyType = "All";
                FromCurrency = "0";
                ToCurrency = "0";

                txtFromCurrency.Text = "";
                txtToCurrency.Text = "";
            }
            else
            {
                CurrencyType = "Selected";

                if (txtFromCurrency_hidden.Text.Contains("~"))
                    FromCurrency = txtFromCurrency_hidden.Text.Split('~')[0];
                else
                    FromCurrency = txtFromCurrency_hidden.Text;

                if (txtToCurrency_hidden.Text.Contains("~"))
                    ToCurrency = txtToCurrency_hidden.Text.Split('~')[0];
                else
                    ToCurrency = txtToCurrency_hidden.Text;
            }

            Params = DateEntryType + "@" + EntryDate + "@" + FromDate + "@" + ToDate + "@" + CurrencyType + "@" + FromCurrency + "@" + ToCurrency;
            BindGridByParams(Params);
            if (CurrencyType == "Selected")
            {
                txtToCurrency.Focus();
                Page.ClientScript.RegisterStartupScript(this.GetType(), "fndCurrencyType", "<script>fndCurrencyType('Selected');</script>");
            }

            // A second token of "s" clears sorting and turns on the filter row; "All" clears
            // sorting and the filter expression; any other value leaves both unchanged.
            if (strCommandSorF == "s")
            {
                GridFXRate.ClearSort();
                GridFXRate.Settings.ShowFilterRow = true;
            }
            if (strCommandSorF == "All")
            {
                GridFXRate.ClearSort();
                GridFXRate.FilterExpression = string.Empty;
            }
        }
        // Delete expects the tokens rate date, from id, to id and the '@' search string, so none
        // of them may contain '~'.
        if (command == "Delete")
        {
            string rateDate = strSplitCommand[1];
            string fromCurrency = strSplitCommand[2];
            string toCurrency = strSplitCommand[3];
            Params = strSplitCommand[4];

            int checkid = 0;
            // Delete_Record returns how many matching rows remain after the delete. More than zero
            // sets cpDelete to "N" and zero sets "Y"; the grid is then rebound with the search
            // string the client sent.
            if (checkid < Delete_Record(rateDate, fromCurrency, toCurrency))
            {
                GridFXRate.JSProperties["cpDelete"] = "N";
            }
            else
            {
                GridFXRate.JSProperties["cpDelete"] = "Y";
            }
            BindGridByParams(Params);
        }
    }      

    /// <summary>
    /// Only the "X" choice exports, using the table cached by the last bind; nothing is written
    /// when that table is missing or has no rows.
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        if (ddlExport.SelectedValue == "X")
        {
            #region Excel With Data Table
            ExportToExcel_Generic((DataTable)Session["EXLFxRateData"], "2007");
            #endregion
        }
    }

    /// <summary>
    /// Works on a copy, so removing the id columns and renaming headings leaves the cached session
    /// table unchanged for the grid and later exports.
    /// </summary>
    private void ExportToExcel_Generic(DataTable Dt, string ExcelVersion)
    {
        if (Dt != null && Dt.Rows.Count > 0)
        {
            Dt = Dt.Copy();
            if (Dt.Columns.Contains("FromCurrencyID"))
                Dt.Columns.Remove("FromCurrencyID");
            if (Dt.Columns.Contains("ToCurrencyID"))
                Dt.Columns.Remove("ToCurrencyID");

            Dt.AcceptChanges();

            GenericExcelExport Gem = new GenericExcelExport();
            string FilePath = "~/Documents/";

            // After the two id columns are removed, the first seven remaining columns are renamed
            // by position, so the procedure's column order decides which heading each gets.
            Dt.Columns[0].ColumnName = "Rate Date";
            Dt.Columns[1].ColumnName = "From Currency";
            Dt.Columns[2].ColumnName = "To Currency";
            Dt.Columns[3].ColumnName = "Fx Rate";
            Dt.Columns[4].ColumnName = "Type";
            Dt.Columns[5].ColumnName = "Status";
            Dt.Columns[6].ColumnName = "Create User";

            // Srl No is moved to the front and numbered from 1, so three rows get 1, 2 and 3. The
            // eight entries of each array below describe the columns in order, starting with Srl
            // No.
            DataColumn Dc = Dt.Columns.Add("Srl No", System.Type.GetType("System.String"));
            Dc.SetOrdinal(0);

            for (int i = 1; i <= Dt.Rows.Count; i++)
            {
                Dt.Rows[i - 1]["Srl No"] = i;
            }
            Dt.AcceptChanges();

            string[] ColumnTypes = { "V", "V", "V", "V", "D", "V", "V", "V" };
            string[] ColumnSizes = { "50", "50", "50", "50", "20,8", "50", "50", "50" };
            string[] ColumnWidths = { "10", "20", "15", "15", "15", "15", "10", "20" };
            // The file name is the server date text in style 113 with colons and spaces removed,
            // prefixed with FxRate_. The unstripped text becomes the first header entry.
            string CurrDate = (oDBEngine.GetDate(113)).ToString();
            string FileName = CurrDate.Replace(":", "");
            FileName = FileName.Replace(" ", "");
            FileName = "FxRate_" + FileName;

            string[] TStructDef = new string[3];
            TStructDef[0] = CurrDate;
            TStructDef[1] = "";
            TStructDef[2] = "FX Currency Rate";

            Gem.ExportToExcel(ColumnTypes, ColumnSizes, ColumnWidths, Dt, Server.MapPath(FilePath), ExcelVersion, FileName, TStructDef, null);
        }
    }

    /// <summary>
    /// Builds the same twenty slots as BindGrid but with query type "D". Search slots get blanks
    /// and placeholder dates, and update slots get placeholders. Delete slots get the rate date,
    /// both ids, the session user id and the server time.
    /// </summary>
    protected int Delete_Record(string rateDate, string fromCurrency, string toCurrency)
    {
        string[] FieldsName = new string[20];
        string[] FieldsType = new string[20];
        string[] FieldsValue = new string[20];


        FieldsName[0] = "QueryType";
        FieldsName[1] = "Search_DateEntryType";
        FieldsName[2] = "Search_EntryDate";
        FieldsName[3] = "Search_FromDate";
        FieldsName[4] = "Search_ToDate";
        FieldsName[5] = "Search_CurrencyType";
        FieldsName[6] = "Search_FromCurrency";
        FieldsName[7] = "Search_ToCurrency";

        FieldsType[0] = "V";
        FieldsType[1] = "V";
        FieldsType[2] = "V";
        FieldsType[3] = "V";
        FieldsType[4] = "V";
        FieldsType[5] = "V";
        FieldsType[6] = "V";
        FieldsType[7] = "V";

        FieldsValue[0] = "D";
        FieldsValue[1] = "";
        FieldsValue[2] = "1900-01-01";
        FieldsValue[3] = "1900-01-01";
        FieldsValue[4] = "1900-01-01";
        FieldsValue[5] = "";
        FieldsValue[6] = "";
        FieldsValue[7] = "";


        FieldsName[8] = "Update_RateDate";
        FieldsName[9] = "Update_FromCurrency";
        FieldsName[10] = "Update_ToCurrency";
        FieldsName[11] = "Update_ModifyUser";
        FieldsName[12] = "Update_ModifyDateTime";
        FieldsName[13] = "Update_Rate";

        FieldsType[8] = "D";
        FieldsType[9] = "I";
        FieldsType[10] = "I";
        FieldsType[11] = "I";
        FieldsType[12] = "D";
        FieldsType[13] = "DE";

        FieldsValue[8] = "1900-01-01";
        FieldsValue[9] = "0";
        FieldsValue[10] = "0";
        FieldsValue[11] = "0";
        FieldsValue[12] = "1900-01-01";
        FieldsValue[13] = "0";


        FieldsName[14] = "Delete_RateDate";
        FieldsName[15] = "Delete_FromCurrency";
        FieldsName[16] = "Delete_ToCurrency";
        FieldsName[17] = "Delete_DeleteUser";
        FieldsName[18] = "Delete_DeleteDateTime";
        FieldsName[19] = "MasterSegment";


        FieldsType[14] = "D";
        FieldsType[15] = "I";
        FieldsType[16] = "I";
        FieldsType[17] = "I";
        FieldsType[18] = "D";
        FieldsType[19] = "V";


        FieldsValue[14] = rateDate;
        FieldsValue[15] = fromCurrency;
        FieldsValue[16] = toCurrency;
        FieldsValue[17] = HttpContext.Current.Session["userid"].ToString();
        FieldsValue[18] = oDBEngine.GetDate().ToString();
        FieldsValue[19] = Session["ExchangeSegmentID"].ToString();


        // The procedure's returned table is not used; the result comes from counting the rows in
        // Trans_FXRate that still match the date and both ids.
        int i = 0;
        SQLProcedures.SelectProcedureArr("FetchUpDel_FXRate", FieldsName, FieldsType, FieldsValue);

        int fromCurrencyId;
        int toCurrencyId;
        // Ids that fail to parse become 0, and quotes in the date are doubled before the date is
        // placed inside the quoted count filter.
        int.TryParse(fromCurrency, out fromCurrencyId);
        int.TryParse(toCurrency, out toCurrencyId);
        i = oDBEngine.getCount("Trans_FXRate", "FXRate_Date='" + (rateDate ?? "").Replace("'", "''") + "' and FXRate_FromCurrency=" + fromCurrencyId + " and FXRate_ToCurrency=" + toCurrencyId + "");
        return i;
    }
}

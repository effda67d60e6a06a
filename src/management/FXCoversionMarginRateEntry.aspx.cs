/*
 * Shows FX conversion margin rates in a DevExpress grid and lets the user delete rows or export
 * them to Excel. Every request rebinds the grid through BindGrid, which calls
 * InsertFetchUpDel_FXCoversionMarginRate with Action "Show" and keeps the resulting table in
 * Session["EXLFxCMRateData"]. The export handler reads that table back, so the grid and the Excel
 * file come from the same fetch. Row deletion queries Trans_FxMargin directly, refuses rows that
 * already carry a till date and reports this to the client through the cpMessage grid property.
 * Each data row's eighth cell is made clickable and calls the client-side Changestatus with the
 * row's id.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class management_FXCoversionMarginRateEntry : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Created in Page_PreInit, so it is set before Page_Load and any event handler runs.
    /// </summary>
    GenericMethod OGM = null;
    DataTable dt = new DataTable();
    DataSet ds = new DataSet();
    DBEngine oDBEngine = new DBEngine(string.Empty);


    protected void Page_PreInit(object sender, EventArgs e)
    {
        string[] FormName={"null"};
        OGM = new GenericMethod();
        // Runs in PreInit, before the page's controls load, on every request including postbacks.
        OGM.PageInitializer(GenericMethod.WhichCall.FormName,FormName);
    }


    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing session user only queues the client-side SignOff script; the method carries on
        // and still binds the grid.
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");

        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // Runs on postbacks too, before control events fire, so the session copy used by the
        // export and delete handlers is refreshed on each request.
        BindGrid();
    }



    protected void BindGrid()
    {
        // ParValue holds parameter names, ParName their values and ParType a type code for each;
        // index i of all three describes one parameter, and all 16 slots are filled below.
        string[] ParValue = new string[16];
        string[] ParType = new string[16];
        string[] ParName = new string[16];

        ParValue[0] = "Action";
        ParType[0] = "V";
        ParName[0] = "Show";
        // Only Action drives this fetch; the insert, update and delete parameters are sent with
        // placeholder values (1900-01-01 for dates, 0 for the rest).
        ParValue[1] = "Insert_RateDate";
        ParValue[2] = "Insert_FromCurrency";
        ParValue[3] = "Insert_ToCurrency";
        ParValue[4] = "Insert_CreateUser";
        ParValue[5] = "Insert_CreateDateTime";
        ParValue[6] = "Insert_Rate";
        ParType[1] = "D";
        ParType[2] = "I";
        ParType[3] = "I";
        ParType[4] = "I";
        ParType[5] = "D";
        ParType[6] = "DE";
        ParName[1] = "1900-01-01";
        ParName[2] = "0";
        ParName[3] = "0";
        ParName[4] = "0";
        ParName[5] = "1900-01-01";
        ParName[6] = "0";
        
        ParValue[7] = "Update_RateDate";
        ParValue[8] = "Update_FromCurrency";
        ParValue[9] = "Update_ToCurrency";
        ParValue[10] = "Update_ModifyUser";
        ParValue[11] = "Update_ModifyDateTime";
        ParValue[12] = "Update_Rate";
        ParType[7] = "D";
        ParType[8] = "I";
        ParType[9] = "I";
        ParType[10] = "I";
        ParType[11] = "D";
        ParType[12] = "DE";
        ParName[7] = "1900-01-01";
        ParName[8] = "0";
        ParName[9] = "0";
        ParName[10] = "0";
        ParName[11] = "1900-01-01";
        ParName[12] = "0";

        ParValue[13] = "Delete_RateDate";
        ParValue[14] = "Delete_FromCurrency";
        ParValue[15] = "Delete_ToCurrency";
        ParType[13] = "D";
        ParType[14] = "I";
        ParType[15] = "I";
        ParName[13] = "1900-01-01";
        ParName[14] = "0";
        ParName[15] = "0";

        DataTable DT = SQLProcedures.SelectProcedureArr("InsertFetchUpDel_FXCoversionMarginRate", ParValue, ParType, ParName);
        // Kept in session so the export handler writes exactly what the grid was bound to.
        Session["EXLFxCMRateData"] = DT;
        GridFXMR.DataSource = DT;
        GridFXMR.DataBind();
    }

    #region Export

    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Only the value 1 is handled; any other choice does nothing.
        int index = int.Parse(cmbExport.SelectedItem.Value.ToString());

        if (index == 1)
        {
            // The string "2007" is handed to GenericExcelExport as the Excel version.
            ExportToExcel_Generic((DataTable)Session["EXLFxCMRateData"], "2007");
        }
    }



    private void ExportToExcel_Generic(DataTable Dt, string ExcelVersion)
    {
        // An empty table produces no file at all.
        if (Dt.Rows.Count > 0)
        {
            // Drops the id and helper columns before renaming; each Contains check makes its
            // removal a no-op when the fetch did not return that column. The table passed in is
            // changed in place.
            if (Dt.Columns.Contains("FxMargin_ID"))
                Dt.Columns.Remove("FxMargin_ID");
            if (Dt.Columns.Contains("FromCurrencyID"))
                Dt.Columns.Remove("FromCurrencyID");
            if (Dt.Columns.Contains("ToCurrencyID"))
                Dt.Columns.Remove("ToCurrencyID");

            if (Dt.Columns.Contains("ToDateChk"))
                Dt.Columns.Remove("ToDateChk");
            if (Dt.Columns.Contains("change"))
                Dt.Columns.Remove("change");
            Dt.AcceptChanges();

            #region Export to Excel

            GenericExcelExport exlexp = new GenericExcelExport();
            string FileName = "";

            // Renaming by position assumes that, after the removals, the six leading columns are
            // in this order: rate date, till date, from currency, to currency, rate and creating
            // user.
            Dt.Columns[0].ColumnName = "Rate Date";
            Dt.Columns[1].ColumnName = "Rate Till Date";
            Dt.Columns[2].ColumnName = "From Currency";
            Dt.Columns[3].ColumnName = "To Currency";
            Dt.Columns[4].ColumnName = "Fx Margin Rate";
            Dt.Columns[5].ColumnName = "Create User";

            //Add New Sl.No
            DataColumn col = Dt.Columns.Add("Srl No", System.Type.GetType("System.String"));
            // Moving the new column to ordinal 0 shifts the others right; with 3 rows, the first
            // column reads 1, 2, 3.
            col.SetOrdinal(0);
            for (int i = 1; i <= Dt.Rows.Count; i++)
            {
                Dt.Rows[i - 1]["Srl No"] = (i);
            }
            Dt.AcceptChanges();

            // Each array has seven entries, one per output column: Srl No followed by the six
            // renamed columns. Index 5 (type D, size 20,8) therefore describes Fx Margin Rate.
            string[] strColumnTypes = { "V", "V", "V", "V", "V", "D", "V" };
            string[] strColumnSizes = { "50", "50", "50", "50", "50", "20,8", "50" };
            string[] strColumnWidths = { "10", "10", "20", "15", "15", "15", "15" };
            string systemdate = oDBEngine.GetDate(113).ToString();
            // Colons and spaces are stripped from the server date text so it can form part of the
            // file name.
            string newdate = systemdate.Replace(":", "");
            newdate = newdate.Replace(" ", "");

            FileName = "FxCoversionMarginRate_" + newdate; 

            string filePath = "~/Documents/";
            string[] Details = { systemdate, "", "FX Coversion Margin Rate" };
            // The file is written under the site's Documents folder; Details carries the date, an
            // empty entry and the report title.
            exlexp.ExportToExcel(strColumnTypes, strColumnSizes, strColumnWidths, Dt, Server.MapPath(filePath),ExcelVersion, FileName, Details, null);

            #endregion

        }
    }

    #endregion
    
    #region Events
    protected void GridFXMR_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        // Sorting is cleared and the data reloaded before the callback parameter is examined.
        GridFXMR.ClearSort();
        BindGrid();
        // "s" turns the filter row on and "All" clears any filter; any other parameter just
        // refreshes the grid.
        if (e.Parameters == "s")
            GridFXMR.Settings.ShowFilterRow = true;
        if (e.Parameters == "All")
            GridFXMR.FilterExpression = string.Empty;
    }

    protected void GridFXMR_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
    {
        DBEngine myDB = new DBEngine("");
        // Single quotes are doubled because the key is spliced into a quoted SQL literal below.
        string Code = e.Keys[0].ToString().Replace("'", "''");

        // Reset first so a refusal message from an earlier callback is not reported again.
        GridFXMR.JSProperties["cpMessage"] = "";

        DataTable DT = myDB.GetDataTable("select FxMargin_DateTo from Trans_FxMargin where FxMargin_ID='" + Code + "'");
        // A row with a non-blank FxMargin_DateTo is kept; a missing row or an empty till date
        // falls through to the delete.
        if (DT.Rows.Count > 0 && DT.Rows[0]["FxMargin_DateTo"].ToString().Trim() != "")
        {
            GridFXMR.JSProperties["cpMessage"] = "Record is not allow to Delete as there is Rate Till Date exists.";                
        }
        else
        {
            myDB.DeleteValue("Trans_FxMargin", " FxMargin_ID='" + Code + "'");
        }
        // Cancelling stops the grid from running its own delete; the code above has already
        // removed or kept the row, and the rebind shows the result.
        e.Cancel = true;
        BindGrid();
    }

    protected void GridFXMR_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableRowEventArgs e)
    {
        // Header, footer and group rows are skipped; only data rows carry an FxMargin_ID.
        if (e.RowType != DevExpress.Web.ASPxGridView.GridViewRowType.Data) return;
        string TYPID = e.GetValue("FxMargin_ID").ToString();
        // Cell 7 is picked by position, so reordering the grid columns moves the click target.
        e.Row.Cells[7].Style.Add("cursor", "hand");
        e.Row.Cells[7].ToolTip = "Click here to Change !";
        e.Row.Cells[7].Attributes.Add("onclick", "javascript:Changestatus('" + TYPID + "');");
        e.Row.Cells[7].Style.Add("color", "Blue");
    }
    #endregion 
}

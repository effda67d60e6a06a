/*
 * Shows the rate rows stored in Trans_IntArbRates for the session's exchange segment in a
 * DevExpress grid, with row delete and export. Page_Load, the grid callback and the delete handler
 * all call FillGridView, which reloads the shared dt table from the database and rebinds the grid.
 * The export combo picks which format the exporter writes to the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxGridView.Export;
using System.Data.OleDb;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

public class Management_ArbitrageRatesMaster_Int : System.Web.UI.Page, IRequiresSessionState
{
    protected ASPxComboBox cmbExport;
    protected HtmlTableCell td_export;
    protected ASPxGridView grid;
    protected TextBox TextBox1;
    protected ASPxGridViewExporter exporter;
    protected HtmlForm form1;

    /// <summary>
    /// Shared by FillGridView on every reload; dt keeps the table from the most recent load.
    /// </summary>
    DBEngine oDBEngine = new DBEngine("");
    System.Data.DataTable dt = new System.Data.DataTable();
    System.Data.DataSet ds = new System.Data.DataSet();
    protected void Page_PreInit(object sender, EventArgs e)
    {
        string[] RequestString = { "null"};

        GenericMethod OGM = new GenericMethod();
        OGM.PageInitializer(GenericMethod.WhichCall.Masters, RequestString);
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only queues the client-side SignOff script. Execution still goes on to the grid fill
        // below.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // The grid is rebound on every request, postbacks included, so callbacks and exports work
        // on freshly loaded data.
        FillGridView();      
    }
    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
       
        // Values 1 to 4 select PDF, XLS, RTF or CSV. Any other number writes nothing, and a
        // non-numeric value makes int.Parse throw.
        int indexExportTo = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (indexExportTo)
        {
            case 1:
                exporter.WritePdfToResponse();
                break;
            case 2:
                exporter.WriteXlsToResponse();
                break;
            case 3:
                exporter.WriteRtfToResponse();
                break;
            case 4:
                exporter.WriteCsvToResponse();
                break;
        }
    }
    public void FillGridView()
    {
        // Style 106 renders dates as day, abbreviated month and year. The asset name is built as
        // the product name followed by " [ short name ]". Single quotes in the segment id are
        // doubled before it is placed in the literal. Rows are ordered by date, newest first, then
        // by asset name.
        dt = oDBEngine.GetDataTable(@"
        Select IntArbRates_ID,
        Convert(Varchar,IntArbRates_Date,106) Date,
        (select (isnull(Products_Name,''))+' [ ' + ltrim(rtrim(Products_ShortName))+' ]' from Master_Products where Products_ID=IntArbRates_AssetID) AssetName,
        (select Exchange_ShortName from Master_Exchange where Exchange_ID=IntArbRates_ExchangeFrom) as ExchangeFromName,
        (select Exchange_ShortName from Master_Exchange where Exchange_ID=IntArbRates_ExchangeTo) as ExchangeToName,
        Convert(Varchar,IntArbRates_ExpiryFrom,106) ExpiryFrom,
        Convert(Varchar,IntArbRates_ExpiryTo,106) ExpiryTo,
        IntArbRates_Rate Rate
        from Trans_IntArbRates
	where IntArbRates_ExchangeSegmentID='" + Session["ExchangeSegmentID"].ToString().Replace("'", "''") + @"'
        order by IntArbRates_Date Desc,AssetName Asc");
        grid.DataSource = dt.DefaultView;
        grid.DataBind();
    }
    protected void grid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
            // Sorting is cleared and the data reloaded before the parameter is read. "s" shows the
            // filter row, "All" clears the filter, and any other value only refreshes.
            grid.ClearSort();
            FillGridView();
            if (e.Parameters == "s")
            {
                grid.Settings.ShowFilterRow = true;
            }
            if (e.Parameters == "All")
            {
                grid.FilterExpression = string.Empty;
            }
    }
    protected void grid_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
    {
        DBEngine Proc = new DBEngine("");
        // Converting the key to Int64 means only a number reaches the delete condition. A
        // non-numeric key throws here.
        string rateId = Convert.ToInt64(e.Keys[0]).ToString();
        Proc.DeleteValue("Trans_IntArbRates", " IntArbRates_ID=" + rateId);
        // The row has already been deleted directly, so the grid's own delete is cancelled and the
        // data is reloaded.
        e.Cancel = true;
        FillGridView();
        
    }
    protected void grid_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        if (e.RowType != GridViewRowType.Data) return;
        string ID = e.GetValue("IntArbRates_ID").ToString();
        // Cells are addressed by position, so these indexes depend on the column order. Clicking
        // cell 8 calls the client Changestatus function with the row id.
        e.Row.Cells[8].Style.Add("cursor", "hand");
        e.Row.Cells[8].ToolTip = "Click here to Change !";
        e.Row.Cells[8].Attributes.Add("onclick", "javascript:Changestatus('" + ID + "');");
        e.Row.Cells[8].Style.Add("color", "Blue");
        e.Row.Cells[8].Enabled = true;
        e.Row.Cells[9].Enabled = true;
        e.Row.Cells[9].Style.Add("color", "Blue");
    }
    protected void grid_CommandButtonInitialize(object sender, ASPxGridViewCommandButtonEventArgs e)
    {
        
    }

}

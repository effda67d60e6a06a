/*
 * Shows the exchange fee rows for the session's current segment in a grid and can export that
 * grid. Page_PreInit runs an access check on the first request. Page_Load runs on every request:
 * it finds the segment's company-exchange id, builds the grid's select command around that id and
 * binds the grid. Grid callbacks rebind and can show the filter row or clear the filter, and rows
 * that already have an end date get their command buttons disabled.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxGridView.Export;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxClasses;



public partial class management_ExchangeFee : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Built with an empty connection string and used here only for the page access check, while
    /// the queries in Page_Load use a separate engine.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(String.Empty);
    protected DevExpress.Web.ASPxEditors.ASPxComboBox cmbExport;
    protected DevExpress.Web.ASPxGridView.ASPxGridView ServiceTaxGrid;
    protected System.Web.UI.WebControls.SqlDataSource ServiceTaxDataSource;
    protected DevExpress.Web.ASPxGridView.Export.ASPxGridViewExporter exporter;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // Checks access only on the first request, not on postbacks or grid callbacks.
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {

        // With no userid, a client SignOff() call is registered and the check repeats, then the
        // method carries on into the queries below.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
            oDBEngine.Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());

        }
        DBEngine Obj = new DBEngine(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]);
        string exch = "0";
        // Finds the company-exchange id in the session's last company whose trimmed segment name
        // matches the name of the session's last segment. That name is the exchange short name
        // joined to the segment id, or the membership type when that pair is null. Both session
        // values must be set, since ToString is called on them directly.
        string[,] exch_internalId = Obj.GetFieldValue("(select A.EXCH_INTERNALID AS exch_internalId ,isnull((TME.EXH_ShortName + '-' + A.EXCH_SEGMENTID),exch_membershipType) AS segment_name from (SELECT TMCE.* FROM TBL_MASTER_COMPANYEXCHANGE AS TMCE WHERE  TMCE.EXCH_COMPID='" + Session["LastCompany"].ToString() + "' ) AS A LEFT OUTER JOIN   TBL_MASTER_EXCHANGE AS TME ON TME.EXH_CNTID=A.EXCH_EXCHID) as K", "exch_internalId", " ltrim(rtrim(segment_name)) in(select ltrim(rtrim(seg_name)) from tbl_master_segment where seg_id='" + HttpContext.Current.Session["userlastsegment"].ToString() + "')", 1);
        // A first cell of "n" leaves exch at "0", and the grid query then filters on that value.
        if (exch_internalId[0, 0] != "n")
        {
            exch = exch_internalId[0, 0];
        }
        // The select command is rebuilt before every bind, so sorting, filtering and callbacks all
        // query the same segment. Dates use SQL Server style 106 (day, short month, year), the
        // rate has eight decimal places and a missing product shows as All.
        ServiceTaxDataSource.SelectCommand = "SELECT b.*,c.ddd FROM (SELECT a.*,MC.cmp_Name  FROM (SELECT ST.ExchangeFee_CompanyID,ST.ExchangeFee_ID,Convert(varchar(12),ExchangeFee_DateTo,106) as ExchangeFee_DateTo,cast(ExchangeFee_Rate as decimal(15,8))as ExchangeFee_Rate,Convert(varchar(12),ExchangeFee_DateFrom,106) as ExchangeFee_DateFrom,isnull((select Products_Name from Master_Products as prd where prd.Products_ID=ST.ExchangeFee_ProductID),'All')as Product,isnull((select Exchange_Name from Master_Exchange as exc where exc.Exchange_ID=ST.ExchangeFee_ExchangeID),'')as Exchange,isnull((select Currency_Name from Master_Currency as cur where cur.Currency_ID=ST.ExchangeFee_ChargeCurrency),'')as currency,  case when st.ExchangeFee_STApplicable='Y' then 'Yes' else 'No' end as STApplicable, st.ExchangeFee_SegmentID as ExchangeFee_SegmentID,(select ChargeGroup_Name from Master_ChargeGroup as mcg where mcg.ChargeGroup_Code=ST.ExchangeFee_GroupCode and mcg.ChargeGroup_Type='2')as r FROM Config_ExchangeFee AS ST) AS a LEFT OUTER JOIN tbl_master_company as MC ON a.ExchangeFee_CompanyID=MC.cmp_internalid)as b LEFT OUTER JOIN(SELECT TMCE.exch_internalID,convert(varchar,TME.exh_shortName)+'_' +convert(varchar,TMCE.exch_segmentId) as 'ddd' FROM tbl_master_companyExchange AS TMCE LEFT OUTER JOIN  tbl_master_exchange AS TME ON TME.exh_cntId=TMCE.exch_exchId) AS C ON b.ExchangeFee_SegmentID=c.exch_internalID where  ExchangeFee_SegmentID=" + exch;
        ServiceTaxGrid.DataBind();
        Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>height();</script>");
    }

    protected void cmbExport_SelectedIndexChanged(Object sender, EventArgs e)
    {

        // Item values 1 to 4 choose PDF, XLS, RTF or CSV. Any other number writes nothing.
        int values = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (values)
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
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }


    protected void ServiceTaxGrid_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
    {
        // Sorting is cleared and the grid rebound before the parameter is read.
        ServiceTaxGrid.ClearSort();
        ServiceTaxGrid.DataBind();
        // "s" turns the filter row on and "All" clears the filter expression. Any other parameter
        // only rebinds.
        if (e.Parameters == "s")
        {
            this.ServiceTaxGrid.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            ServiceTaxGrid.FilterExpression = string.Empty;
        }
    }
    protected void ServiceTaxGrid_CustomJSProperties(object sender, ASPxGridViewClientJSPropertiesEventArgs e)
    {
        e.Properties["cpEND"] = "2";
    }
    protected void ServiceTaxGrid_CommandButtonInitialize(object sender, ASPxGridViewCommandButtonEventArgs e)
    {
        int key = e.VisibleIndex;
        string dateTo;
        // A NULL end date comes back as DBNull, whose ToString is empty. Only rows without an end
        // date keep their buttons enabled.
        dateTo = ServiceTaxGrid.GetRowValues(key, "ExchangeFee_DateTo").ToString();
        if (dateTo != "")
        {
            e.Enabled = false;
        }
    }
}

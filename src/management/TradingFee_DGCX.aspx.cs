/*
 * Lists trading-fee configuration rows for the company exchange segment that matches the session's
 * segment, in a grid that can be exported. On every request, Page_Load resolves that segment's
 * internal id, sets the data source's SelectCommand filtered by it, and binds the grid. A grid
 * callback rebinds with sorting cleared. The export combo writes the grid through the exporter in
 * one of four formats. Command buttons are disabled on rows that carry an end date.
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
public partial class management_TradingFee_DGCX : System.Web.UI.Page
{
    /// <summary>
    /// This field serves the access checks; Page_Load declares a local of the same name on the
    /// default connection string, and the lookups there go through the local.
    /// </summary>
    DBEngine oDBEngine = new DBEngine("");
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
            // Without a userid, the access check is run again on this postback too.
            this.oDBEngine.Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
        }
        
        DBEngine oDBEngine = new DBEngine(System.Configuration.ConfigurationSettings.AppSettings["DBConnectionDefault"]);
        // If no segment matches, "0" is kept, and the grid query then filters on
        // TradingFee_SegmentID=0.
        String NewSegment = "0";
        // Read the current Company Exchange Value
        string[,] exch_internalId = oDBEngine.GetFieldValue("(select A.EXCH_INTERNALID AS exch_internalId ,isnull((TME.EXH_ShortName + '-' + A.EXCH_SEGMENTID),exch_membershipType) AS segment_name from (SELECT TMCE.* FROM TBL_MASTER_COMPANYEXCHANGE AS TMCE WHERE  TMCE.EXCH_COMPID='" + Session["LastCompany"].ToString().Replace("'", "''") + "' ) AS A LEFT OUTER JOIN   TBL_MASTER_EXCHANGE AS TME ON TME.EXH_CNTID=A.EXCH_EXCHID) as K", "exch_internalId", " ltrim(rtrim(segment_name)) in(select ltrim(rtrim(seg_name)) from tbl_master_segment where seg_id='" + System.Web.HttpContext.Current.Session["userlastsegment"].ToString().Replace("'", "''") + "')", 1);
        // The lookup above builds names of the form exchange short name, hyphen, segment id, and
        // compares them trimmed with the session segment's name; a first cell of "n" is taken as
        // no match.
        if (exch_internalId[0, 0] != "n")
        {
            NewSegment = exch_internalId[0, 0];
        }
        // The query renders product, instrument type, exchange, currency and charge group as
        // display text, with 'All' for a missing product and 'Any' for product types other than 1
        // and 2. The segment id is appended unquoted, and the command is rebuilt and rebound on
        // each load.
        ServiceTaxDataSource.SelectCommand = "SELECT b.*,c.ddd FROM (SELECT a.*,MC.cmp_Name  FROM (SELECT ST.TradingFee_CompanyID,ST.TradingFee_ID,Convert(varchar(12),TradingFee_DateTo,106) as TradingFee_DateTo,cast(TradingFee_Rate as decimal(10,4))as TradingFee_Rate,Convert(varchar(12),TradingFee_DateFrom,106) as TradingFee_DateFrom,isnull((select Products_Name from Master_Products as prd where prd.Products_ID=ST.TradingFee_ProductID),'All')as Product,st.TradingFee_AssetType as AssetType,case when st.TradingFee_ProductType='1' then 'Futures' when st.TradingFee_ProductType='2' then 'Options' else 'Any' end as InstrType,isnull((select Exchange_ShortName from Master_Exchange as exc where exc.Exchange_ID=ST.TradingFee_ExchangeID),'')as Exchange,isnull((select Currency_AlphaCode from Master_Currency as cur where cur.Currency_ID=ST.TradingFee_ChargeCurrency),'')as currency,  case when st.TradingFee_STApplicable='Y' then 'Yes' else 'No' end as STApplicable, st.TradingFee_SegmentID as TradingFee_SegmentID,(select ChargeGroup_Name from Master_ChargeGroup as mcg where mcg.ChargeGroup_Code=ST.TradingFee_GroupCode and mcg.ChargeGroup_Type='2')as r FROM Config_TradingFee AS ST) AS a LEFT OUTER JOIN tbl_master_company as MC ON a.TradingFee_CompanyID=MC.cmp_internalid)as b LEFT OUTER JOIN(SELECT TMCE.exch_internalID,convert(varchar,TME.exh_shortName)+'_' +convert(varchar,TMCE.exch_segmentId) as 'ddd' FROM tbl_master_companyExchange AS TMCE LEFT OUTER JOIN  tbl_master_exchange AS TME ON TME.exh_cntId=TMCE.exch_exchId) AS C ON b.TradingFee_SegmentID=c.exch_internalID where  TradingFee_SegmentID=" + NewSegment + "";
        ServiceTaxGrid.DataBind();
        Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
    }
    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Values 1 to 4 pick PDF, XLS, RTF and CSV; any other number writes nothing, and a
        // non-numeric value makes int.Parse throw.
        int type = int.Parse(cmbExport.SelectedItem.Value.ToString());
        switch (type)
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

    protected void ServiceTaxGrid_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {
        // Clearing the sort before rebinding returns the grid to the query's own row order.
        ServiceTaxGrid.ClearSort();
        ServiceTaxGrid.DataBind();
    }
    protected void ServiceTaxGrid_CustomJSProperties(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewClientJSPropertiesEventArgs e)
    {
        // Each render sends cpEND with the value "2" to the grid's client object.
        e.Properties["cpEND"] = "2";
    }
    protected void ServiceTaxGrid_CommandButtonInitialize(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCommandButtonEventArgs e)
    {
        int visibleIndex = e.VisibleIndex;
        // A null end date comes back as DBNull, whose ToString is "", so only rows with an end
        // date get their buttons disabled.
        string dateTo = ServiceTaxGrid.GetRowValues(visibleIndex, new string[] { "TradingFee_DateTo" }).ToString();
        if (dateTo != "")
            e.Enabled = false;
    }
}

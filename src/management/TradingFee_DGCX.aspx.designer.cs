//------------------------------------------------------------------------------
// The controls of TradingFee_DGCX.aspx that its code-behind uses without declaring them.
//------------------------------------------------------------------------------

public partial class management_TradingFee_DGCX
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox cmbExport;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView ServiceTaxGrid;
    protected global::System.Web.UI.WebControls.SqlDataSource ServiceTaxDataSource;
    protected global::DevExpress.Web.ASPxGridView.Export.ASPxGridViewExporter exporter;
}

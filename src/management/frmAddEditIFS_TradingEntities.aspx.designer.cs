public partial class management_frmAddEditIFS_TradingEntities
{
    protected global::System.Web.UI.WebControls.DropDownList cmbCompSeg;
    protected global::System.Web.UI.WebControls.DropDownList cmbSrcSeg;
    protected global::System.Web.UI.WebControls.TextBox txtTrader;
    protected global::System.Web.UI.WebControls.TextBox txtTrader_hidden;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit txtDateFrom;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit txtDateTo;
    protected global::System.Web.UI.WebControls.Button Button1;
    protected global::System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
}

public partial class management_PayInOwnAccount
{
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit DtTransferDate;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit DtPayinDate;
    protected global::System.Web.UI.WebControls.DropDownList ddlSourceAc;
    protected global::System.Web.UI.WebControls.DropDownList ddlTargetAc;
    protected global::System.Web.UI.WebControls.Button BtnScreen;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divdisplay;
    protected global::System.Web.UI.WebControls.Button btnGenerate1;
    protected global::System.Web.UI.WebControls.GridView grdPayInOwnAc;
    protected global::System.Web.UI.WebControls.Button btnGenerate2;
}

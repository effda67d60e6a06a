public partial class management_frmCdslPoaDetails
{
    protected global::System.Web.UI.WebControls.HiddenField hdnID;
    protected global::System.Web.UI.WebControls.HiddenField hdnSeg;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView gridStcokIssue;
}

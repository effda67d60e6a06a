// The controls of FXCoversionMarginRateEntry.aspx that its code uses (the code-behind declares none of them).
public partial class management_FXCoversionMarginRateEntry
{
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView GridFXMR;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox cmbExport;
}

// The controls of FXRateEntry.aspx that its code uses (the code-behind declares none of them).
public partial class management_FXRateEntry
{
    protected global::System.Web.UI.WebControls.HiddenField hdnDPSessionValue;
    protected global::DevExpress.Web.ASPxEditors.ASPxComboBox CmbDateType;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtentrydate;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit PeriodDateFrom;
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit PeriodDateTo;
    protected global::System.Web.UI.WebControls.RadioButton rdbFxRateCurrencyAll;
    protected global::System.Web.UI.WebControls.TextBox txtFromCurrency;
    protected global::System.Web.UI.WebControls.TextBox txtFromCurrency_hidden;
    protected global::System.Web.UI.WebControls.TextBox txtToCurrency;
    protected global::System.Web.UI.WebControls.TextBox txtToCurrency_hidden;
    protected global::System.Web.UI.WebControls.Button btnShow;
    protected global::System.Web.UI.WebControls.DropDownList ddlExport;
    protected global::System.Web.UI.WebControls.Button btnExport;
    protected global::DevExpress.Web.ASPxGridView.ASPxGridView GridFXRate;
}

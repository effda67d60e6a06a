public partial class management_SpreadAccountMapping
{
    protected DevExpress.Web.ASPxEditors.ASPxComboBox cmbExport;
    protected DevExpress.Web.ASPxGridView.ASPxGridView gridSpreadAccounts;
    protected System.Web.UI.WebControls.SqlDataSource sqlSpreadAccounts;
    protected System.Web.UI.WebControls.TextBox txtCustomer;
    protected System.Web.UI.WebControls.TextBox txtLinkedAccount;
    protected System.Web.UI.WebControls.DropDownList drpStatus;
    protected System.Web.UI.WebControls.HiddenField txtCustomer_hidden;
    protected System.Web.UI.WebControls.HiddenField txtLinkedAccount_hidden;
    protected DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel CbpAddSpreadAccounts;
    protected DevExpress.Web.ASPxPopupControl.PopupControlContentControl PopupControlContentControl1;
    protected DevExpress.Web.ASPxPopupControl.ASPxPopupControl PopUpAddSpreadAccount;
    protected DevExpress.Web.ASPxGridView.Export.ASPxGridViewExporter exporter;
    protected System.Web.UI.WebControls.HiddenField hiddenSegmentName;
    protected System.Web.UI.WebControls.HiddenField hiddenCompany;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}

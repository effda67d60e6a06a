public partial class management_frm_NSCCLMarginFO
{
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.HiddenField hdfname;
    protected System.Web.UI.WebControls.FileUpload MarketStatsSelectFile;
    protected System.Web.UI.WebControls.Button BtnSave;
    protected System.Web.UI.HtmlControls.HtmlTableRow trYesNo;
    protected System.Web.UI.WebControls.Button btnYes;
    protected System.Web.UI.WebControls.Button btnNo;
}

/*
 * Serves the spread-account mapping page. On first load it turns the session's exchange segment ID
 * into a display name and passes it, with the last company, to client script. The grid callback
 * shows the filter row or clears filters, then rebinds. The export combo streams the grid in the
 * chosen format. The popup's callback panel takes a tilde-separated command: Add clears the
 * fields, Edit loads one mapping and switches the client to update mode, and Save or SaveUpdate
 * send the hidden IDs to Insert_SpreadAccountMapping, turning its return code into a cpIsInsert
 * message.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxCallbackPanel;
using DevExpress.Web.ASPxPopupControl;

public partial class management_SpreadAccountMapping : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Built from the DBConnectionDefault app setting, once per page instance; in this page only
    /// the Edit lookup uses it.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // Expects LastCompany in session; calling ToString on a missing entry throws.
            string hdnwith = HttpContext.Current.Session["LastCompany"].ToString();
            // Stays empty when the segment ID matches none of the cases below, so the client then
            // receives an empty name.
            string hdnsegname = "";
            #region Segment Name
            // Each check compares the session value as text, so "2" matches but "02" would not;
            // each ID matches at most one case.
            if (Session["ExchangeSegmentID"].ToString() == "18")
            { hdnsegname = "INMX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "2")
            { hdnsegname = "NSE - FO"; }
            if (Session["ExchangeSegmentID"].ToString() == "5")
            { hdnsegname = "BSE - FO"; }
            if (Session["ExchangeSegmentID"].ToString() == "22")
            { hdnsegname = "INSX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "23")
            { hdnsegname = "INFX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "25")
            { hdnsegname = "INBX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "26")
            { hdnsegname = "INAX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "27")
            { hdnsegname = "INEX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "29")
            { hdnsegname = "INPX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "30")
            { hdnsegname = "INUX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "31")
            { hdnsegname = "INGX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "40")
            { hdnsegname = "INOX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "42")
            { hdnsegname = "IACX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "43")
            { hdnsegname = "HGNH - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "44")
            { hdnsegname = "NHUA - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "45")
            { hdnsegname = "OCBC - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "46")
            { hdnsegname = "STRA - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "47")
            { hdnsegname = "ARBE - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "48")
            { hdnsegname = "ARBM - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "49")
            { hdnsegname = "IIBX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "52")
            { hdnsegname = "INKX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "53")
            { hdnsegname = "INQX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "54")
            { hdnsegname = "INWX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "55")
            { hdnsegname = "INRX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "56")
            { hdnsegname = "IBPX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "57")
            { hdnsegname = "STONX - COMM"; }
            if (Session["ExchangeSegmentID"].ToString() == "58")
            { hdnsegname = "APM - COMM"; }
            #endregion

            // JavaScriptStringEncode escapes quotes so both values can sit inside the
            // single-quoted script literals. This script is registered only on the first load.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "setbalue", "<script>SetValueforclient('" + HttpUtility.JavaScriptStringEncode(hdnsegname) + "','" + HttpUtility.JavaScriptStringEncode(hdnwith) + "');</script>");
        }
        // Registered on every request, postbacks included, through ScriptManager so it also runs
        // after partial updates.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "JSct", "height();", true);
    }

    protected void gridSpreadAccounts_HtmlDataCellPrepared(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableDataCellEventArgs e)
    {
    }
    protected void gridSpreadAccounts_CustomJSProperties(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewClientJSPropertiesEventArgs e)
    {
        // Every grid render sends the same cpheight value to the client.
        e.Properties["cpheight"] = "error";
    }
    protected void gridSpreadAccounts_CustomCallback(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewCustomCallbackEventArgs e)
    {


        // "s" shows the filter row and "All" clears any filter; any other parameter only rebinds.
        if (e.Parameters == "s")
        {
            gridSpreadAccounts.Settings.ShowFilterRow = true;
        }
        if (e.Parameters == "All")
        {
            gridSpreadAccounts.FilterExpression = string.Empty;

        }
        // Rebinding after either change makes the callback return refreshed rows.
        gridSpreadAccounts.DataBind();
    }
    protected void cmbExport_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Item values are expected to be numeric strings 1 to 4; a non-numeric value throws in
        // Convert.ToInt32.
        int indexval = Convert.ToInt32(cmbExport.SelectedItem.Value.ToString());
        // A value outside 1 to 4 writes nothing to the response.
        switch (indexval)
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
    protected void CbpAddSpreadAccounts_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {
        // The parameter has the form "Command~id". For example, "Edit~12" splits into
        // ["Edit","12"], while "Add" yields one element.
        string type = e.Parameter;
        string[] fields = type.Split('~');
        // Reset on every callback so Add and Edit responses carry no leftover message; only the
        // save branches set it again.
        CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = null;
        if (fields[0] == "Add")
        {
            txtCustomer.Text = string.Empty;
            txtLinkedAccount.Text = string.Empty;

        }
        if (fields[0] == "Save")
        {
            // IDs come from the hidden fields, while the textboxes hold display text only. The
            // customer value is compared untrimmed and the linked value trimmed.
            if (txtCustomer_hidden.Value != string.Empty && txtLinkedAccount_hidden.Value.Trim() != string.Empty)
            {
                // These four arrays run in parallel by index: name, type code, value and size
                // describe one parameter, so they must keep the same length and order.
                string[] fieldNames = new string[] { "CustomerId", "LinkedAccId", "Status", "SegmentId", "AddEdit", "CreateUser" };
                string[] fieldTypes = new string[] { "V", "V", "V", "V", "V", "I" };
                // The segment comes from usersegid, not the ExchangeSegmentID used for the display
                // name.
                string[] fieldValues = new string[] { txtCustomer_hidden.Value, txtLinkedAccount_hidden.Value, drpStatus.SelectedValue, Session["usersegid"].ToString(), "add", Session["UserID"].ToString() };
                string[] fieldSize = new string[] { "1000", "200", "5", "5", "10", "" };
                int returnCode = SQLProcedures.Execute_Return_StoreProcedure("Insert_SpreadAccountMapping", fieldNames, fieldTypes, fieldValues, fieldSize);
                // Return codes: 2 means saved, 1 means it already exists, 3 means the account is
                // already mapped; any other value, 0 included, is reported as a failure.
                if (returnCode == 2)
                {
                    CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Successfully Saved";
                }
                else if(returnCode==1)
                {
                    CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Already Exists";
                }
                else if (returnCode == 3)
                {
                    CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Account Is Already Mapped";
                }
                else
                {
                    CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Unable To Save!!!";
                }
            }
            else
            {
                CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Please Choose Product Properly";
            }
        }
        if (fields[0] == "Edit")
        {
            int spreadAccountId;
            // On a failed parse TryParse sets spreadAccountId to 0, and since it is an int only
            // digits reach the filter text.
            int.TryParse(fields[1], out spreadAccountId);
            // Display text joins the trimmed first, middle and last names with no separator, then
            // the UCC and branch in brackets. For example, "A", "", "B" with UCC "X1" and branch
            // "Main" gives "AB [X1] [ Main ]".
            DataTable dtEdit=oDBEngine.GetDataTable("Master_SpreadAccounts", "SpreadAccount_CustomerID,SpreadAccount_LinkedAccount,SpreadAccount_Status,(select rtrim(ltrim(isnull(cnt_firstName,''))) + rtrim(ltrim(isnull(cnt_middleName,''))) +rtrim(ltrim(isnull(cnt_lastName,''))) + ' [' + rtrim(ltrim(isnull(cnt_UCC,''))) + ']' +  ' [ ' + rtrim(ltrim(isnull(branch_description,''))) + ' ]' from tbl_master_contact,tbl_master_branch  where cnt_internalId=SpreadAccount_CustomerID and cnt_branchid=branch_id) as customer,(select rtrim(ltrim(isnull(cnt_firstName,'')))  + rtrim(ltrim(isnull(cnt_middleName,''))) + rtrim(ltrim(isnull(cnt_lastName,''))) + ' [' + rtrim(ltrim(isnull(cnt_UCC,''))) + ']' + ' [ ' + rtrim(ltrim(isnull(branch_description,''))) + ' ]'from tbl_master_contact,tbl_master_branch where cnt_internalId=SpreadAccount_LinkedAccount and cnt_branchid=branch_id) as Linkedacc", "SpreadAccount_ID="+spreadAccountId);
            // With no matching row the popup fields keep their current values and no script is
            // registered.
            if (dtEdit.Rows.Count > 0)
            {
                txtCustomer.Text = Convert.ToString(dtEdit.Rows[0]["customer"]);
                txtLinkedAccount.Text = Convert.ToString(dtEdit.Rows[0]["Linkedacc"]);
                drpStatus.SelectedValue = Convert.ToString(dtEdit.Rows[0]["SpreadAccount_Status"]);
                // The textboxes get display text, while the raw customer and linked IDs go to
                // client script through SetClientsEdit. SaveOptions('update') then switches the
                // client to update mode.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "setclients", "<script>SetClientsEdit('" + HttpUtility.JavaScriptStringEncode(Convert.ToString(dtEdit.Rows[0]["SpreadAccount_CustomerID"])) + "','" + HttpUtility.JavaScriptStringEncode(Convert.ToString(dtEdit.Rows[0]["SpreadAccount_LinkedAccount"])) + "');</script>");
                Page.ClientScript.RegisterStartupScript(this.GetType(), "saveoptions", "<script>SaveOptions('update');</script>");
            }
            

        }
        else if (fields[0] == "SaveUpdate")
        {
            // Uses the same procedure as Save, with "edit" and an extra SpreadAccId taken from
            // fields[1]. A bare "SaveUpdate" therefore throws IndexOutOfRangeException.
            string[] fieldNames = new string[] { "CustomerId", "LinkedAccId", "Status", "SegmentId", "AddEdit","SpreadAccId", "CreateUser" };
            string[] fieldTypes = new string[] { "V", "V", "V", "V", "V", "I", "I" };
            string[] fieldValues = new string[] { txtCustomer_hidden.Value, txtLinkedAccount_hidden.Value, drpStatus.SelectedValue, Session["usersegid"].ToString(), "edit", fields[1], Session["UserID"].ToString() };
            string[] fieldSize = new string[] { "1000",  "200", "5", "5", "10", "", "" };
            int returnCode=SQLProcedures.Execute_Return_StoreProcedure("Insert_SpreadAccountMapping", fieldNames, fieldTypes, fieldValues, fieldSize);
            // Uses the same return codes as Save; only the success text differs.
            if (returnCode == 2)
            {
                CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Successfully Updated";
            }
            else if (returnCode == 1)
            {
                CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Already Exists";
            }
            else if (returnCode == 3)
            {
                CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Account Is Already Mapped";
            }
            else
            {

                CbpAddSpreadAccounts.JSProperties["cpIsInsert"] = "Unable To Save!!!";
            }
        }
    }
}

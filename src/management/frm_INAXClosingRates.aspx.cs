/*
 * Imports an uploaded closing-rates CSV through the stored procedure Import_INAXClosingRates and
 * shows what the procedure reports. BtnSave_Click saves the upload under a random .csv name and
 * copies it into the SaveCSVsql folder. It passes that path, a module name and the user id to the
 * procedure as pipe-delimited parameter strings. The first result table's first cell is shown as
 * an alert. The second table fills the missing-products grid and is revealed through HideShowGrid.
 * The finally block deletes both temporary files.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;
using DevExpress.Web.ASPxGridView;

public class management_frm_INAXClosingRates : System.Web.UI.Page, IRequiresSessionState
{
    protected FileUpload OFDSelectFile;
    protected Button BtnSave;
    protected ASPxGridView GvMissingProducts;
    protected Panel Panelmain;
    protected HtmlForm form1;

    DBEngine oDBEngine = new DBEngine("");
    /// <summary>
    /// Both helpers are created anew on each save click.
    /// </summary>
    GenericStoreProcedure oGenericStoreProcedure = null;
    GenericMethod oGenericMethod = null;
    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
        }
    }
    #region Page Load

    protected void Page_Load(object sender, EventArgs e)
    {
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        Page.ClientScript.RegisterStartupScript(GetType(), "PageLoad", "<script>PageLoad();</script>");
    }

    #endregion Page Load

    #region Event
    protected void BtnSave_Click(object sender, EventArgs e)
    {
        string strSaveLocation = string.Empty;
        string filesaveas = string.Empty;
        oGenericMethod = new GenericMethod();
        oGenericStoreProcedure = new GenericStoreProcedure();
        try
        {
            Path.GetFullPath(OFDSelectFile.PostedFile.FileName);
            // GetRandomFileName yields a random short name whose extension ChangeExtension
            // replaces with ".csv".
            strSaveLocation = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + Path.ChangeExtension(Path.GetRandomFileName(), ".csv"));
            OFDSelectFile.PostedFile.SaveAs(strSaveLocation);
            filesaveas = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], Path.GetFileName(strSaveLocation));
            string[] strSplitArr = new string[3];
            File.Copy(strSaveLocation, filesaveas, true);
            // HasFile is checked only after saving and copying; with no file, nothing is imported,
            // but the finally block still removes the copies.
            if (OFDSelectFile.HasFile)
            {

                // The field is replaced by an engine on the default connection string, which
                // GetDate below uses.
                oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
                if (Session["userid"] != null)
                {

                    // Each entry reads name|database type|size|value|parameter type, with the enum
                    // members written by name, e.g. "ModifyUser|NVarchar|50|<userid>|Normal".
                    strSplitArr[0] = "Module|" + GenericStoreProcedure.ParamDBType.NVarchar + "|100|INAXClosingRates|" + GenericStoreProcedure.ParamType.Normal + "";
                    strSplitArr[1] = "FilePath|" + GenericStoreProcedure.ParamDBType.NVarchar + "|250|" + filesaveas.ToString().Trim() + "|" + GenericStoreProcedure.ParamType.Normal + "";
                    strSplitArr[2] = "ModifyUser|" + GenericStoreProcedure.ParamDBType.NVarchar + "|50|" + Session["userid"].ToString() + "|" + GenericStoreProcedure.ParamType.Normal + "";

                    DataSet ds = oGenericStoreProcedure.Procedure_DataSet(strSplitArr, "Import_INAXClosingRates");
                    ViewState["dataset"] = ds;
                    // The global setting GS_DEBUGSTATE is looked up with the key UserSegID + "~" +
                    // name. When it returns 1, the text of the procedure call is written to a file
                    // stamped with the 14-digit time.
                    if (oGenericMethod.CallGeneric_ScalerFunction_Int("GetGlobalSettingsValue", Session["UserSegID"].ToString() + "~" + "GS_DEBUGSTATE") == 1)
                    {
                        string strNowdateTime = string.Empty;
                        strNowdateTime = oDBEngine.GetDate().ToString("yyyyMMddHHmmss");
                        string location = "../ExportFiles/ServerDebugging/Import_INAXClosingRates" + strNowdateTime + ".txt";
                        oGenericMethod.WriteFile(oGenericStoreProcedure.PrepareExecuteSpContent(strSplitArr, "Import_INAXClosingRates"), location, false);
                    }
                    if (ds.Tables.Count > 0)
                    {


                        // The procedure's message is the first cell of its first table.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript14", "<script language='javascript'>alert('" + ds.Tables[0].Rows[0][0] + "');</script>");
                        }
                        // Tables[1] is read whenever any table came back, so a one-table result
                        // goes to the catch's alert.
                        if (ds.Tables[1].Rows.Count > 0)
                        {

                            GvMissingProducts.DataSource = ds.Tables[1];
                            GvMissingProducts.DataBind();

                            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript17", "<script language='javascript'>HideShowGrid('1');</script>");

                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // Any failure, including a missing session value, shows the same generic alert.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript14", "<script language='javascript'>alert('Error importing. Please try again');</script>");
        }
        finally
        {
            // The length checks skip the deletes when the failure happened before a path was
            // assigned.
            if (strSaveLocation.Length > 0 && File.Exists(strSaveLocation))
            {
                File.Delete(strSaveLocation);
            }
            if (filesaveas.Length > 0 && File.Exists(filesaveas))
            {
                File.Delete(filesaveas);
            }
        }
    }
    #endregion
}

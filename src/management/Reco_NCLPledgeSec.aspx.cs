/*
 * Imports an uploaded file through the stored procedure Reco_NCLPledgeSecurities and writes the
 * rows it returns to an Excel workbook under ~/Documents/. Page_PreInit checks page access on the
 * first request, and Page_Load registers the client startup scripts. BtnGenerate_Click does the
 * work. It saves the upload under a unique name, copies it into the SaveCSVsql folder, and looks
 * up the company and user names for the sheet's header lines. It then runs the procedure on the
 * copy's path and exports the first result table. Both temporary files are deleted in the finally
 * block, whether the export succeeds or fails.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.IO;
using EL_Import;
using BusinessLogicLayer;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxCallback;
using DevExpress.Web.ASPxMenu;
using DevExpress.Web.ASPxClasses.Internal;

using System.Data.SqlClient;
using DataAccessLayer;


public partial class management_Reco_NCLPledgeSec : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    DBEngine oDBEngine = new DBEngine(string.Empty);
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.Label importstatus;
    protected System.Web.UI.WebControls.FileUpload OFDSelectFile;
    protected System.Web.UI.WebControls.Button BtnSave;
    protected System.Web.UI.WebControls.HiddenField hdnPath;
    protected System.Web.UI.WebControls.HiddenField hdnFileName;
    protected System.Web.UI.WebControls.Panel Panelmain;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The access check runs only on the initial request, not on postbacks.
        if (!IsPostBack)
        {
            string url = System.Web.HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(url);
            
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing userid only queues the SignOff script; the page still loads, and
        // BtnGenerate_Click checks userid again before querying.
        if (System.Web.HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        
        }
        Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>height();</script>");

    }

    protected void BtnGenerate_Click(object sender, EventArgs e)
    {
        string serverpath = "", importPath = "";
        try
        {
            DataTable dt = new DataTable();
            DataTable csvData = new DataTable();
            DataTable dtcmp = new DataTable();
            DataTable dtuser = new DataTable();
            string ExceFilePath = "";
            string remarks = null;
            string FileNameForData = System.IO.Path.GetFullPath(OFDSelectFile.PostedFile.FileName);

            string filename = Path.GetFileName(OFDSelectFile.PostedFile.FileName);
            hdnFileName.Value = filename.ToString();


            // The "N" format gives 32 hex digits with no hyphens, so concurrent uploads get
            // distinct names; the uploaded file's own extension is not kept.
            serverpath = Server.MapPath(System.Configuration.ConfigurationManager.AppSettings["SaveCSV"].ToString() + Guid.NewGuid().ToString("N"));
            OFDSelectFile.PostedFile.SaveAs(serverpath);

            // The copy keeps the same generated name in the SaveCSVsql folder, and this path is
            // the one passed to the procedure as @FilePath.
            importPath = System.IO.Path.Combine(System.Configuration.ConfigurationManager.AppSettings["SaveCSVsql"], Path.GetFileName(serverpath));
            File.Copy(serverpath, importPath, true);
            // The two characters are appended only to the copy the procedure reads; the file saved
            // at serverpath is left as uploaded.
            File.AppendAllText(importPath, "aa");

            // If this session value is missing, the exception lands in the catch, which shows its
            // message.
            string fileXtn = Session["userlastsegment"].ToString();
            hdnPath.Value = importPath;
            importstatus.Text = "";
            if (System.Web.HttpContext.Current.Session["userid"] != null)
            {
                // Rows[0] is read below for both lookups, so a company or user with no matching
                // row throws and ends in the catch.
                dtcmp = oDBEngine.GetDataTable("tbl_master_company", "cmp_Name", " cmp_internalId" + "='" + HttpContext.Current.Session["LastCompany"].ToString() + "'");
                dtuser = oDBEngine.GetDataTable("tbl_master_user", "user_name", " user_id" + "='" + HttpContext.Current.Session["userid"].ToString() + "'");
                remarks = "Download By: " + dtuser.Rows[0][0].ToString();
                string dateString1 = oDBEngine.GetDate(113).ToString();
                // Colons and spaces are stripped so the date can sit in a file name, e.g. "12
                // 34:56" becomes "123456".
                string dateString2 = dateString1.Replace(":", "");
                dateString2 = dateString2.Replace(" ", "");
                string FileName = "NCLPledgeSecuritiesReco_" + dateString2;

                ExceFilePath = "~/Documents/";
                // These four strings go to ExportToExcel as header lines, in this order: date,
                // user, selected file, company name.
                string[] values = new[] { "Download On: " + dateString1, remarks, "File Selected : " + filename, dtcmp.Rows[0][0].ToString() };
                DataSet retObj = new DataSet();

                using (SqlConnection con = new SqlConnection(System.Configuration.ConfigurationManager.AppSettings["DBConnectionDefault"]))
                {
                    using (SqlDataAdapter sqlDa = new SqlDataAdapter("Reco_NCLPledgeSecurities", con))
                    {

						sqlDa.SelectCommand.Parameters.AddWithValue("@FilePath", importPath.ToString().Trim());
						sqlDa.SelectCommand.Parameters.AddWithValue("@CreateUser", HttpContext.Current.Session["userid"]);
                        sqlDa.SelectCommand.CommandType = CommandType.StoredProcedure;
                        // A CommandTimeout of 0 lets the procedure run with no time limit.
                        sqlDa.SelectCommand.CommandTimeout = 0;
                        if (con.State == ConnectionState.Closed)
                        {
                            con.Open();
                        }
                        // Tables[0] below throws when the procedure returns no result set, which
                        // the catch reports.
                        retObj.Reset();
                        sqlDa.Fill(retObj);

                        dt = retObj.Tables[0];
                                        
                        // The copy detaches the rows from retObj before export.
                        csvData = dt.Copy();
                        csvData.AcceptChanges();

                        GenericExcelExport objData = new GenericExcelExport();

                        if (csvData.Rows.Count > 0)
                        {
                            string[] ColumnTypes, ColumnSizes, ColumnWidths;
                            // The three arrays run in parallel with fourteen entries each, passed
                            // by position alongside the table's columns; the first five types are
                            // "V" and the other nine "I".
                            ColumnTypes = new[] { "V", "V", "V", "V", "V","I","I","I","I","I","I","I","I","I"};
                            ColumnSizes = new[] { "150", "30", "100", "150", "30", "30", "30", "30", "30", "30", "30", "30", "30", "30" };
                            ColumnWidths = new[] { "40", "16", "20", "40", "16", "20", "20", "20", "20", "20", "20", "20", "20", "20" };

                            objData.ExportToExcel(ColumnTypes, ColumnSizes, ColumnWidths, csvData, Server.MapPath(ExceFilePath), "2007", FileName, values, null);
                        }
                        else
                        {
                            // With zero rows, no workbook is written and only this message is
                            // shown.
                            importstatus.Text = "No records found!!";
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any failure shows the exception text followed by a generic retry line.
            importstatus.Text = ex.Message.ToString() + "<br>";
            importstatus.Text += "Error Generating. Please try again";
        }
        finally
        {
            // File.Exists returns false for the empty initial paths, so a failure before the files
            // were saved deletes nothing.
            if (File.Exists(serverpath))
            {
                File.Delete(serverpath);
            }
            if (File.Exists(importPath))
            {
                File.Delete(importPath);
            }
        }
    }
}

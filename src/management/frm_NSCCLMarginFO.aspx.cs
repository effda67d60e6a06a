/*
 * Imports an NSCCL FO margin report from an uploaded CSV file. BtnSave_Click saves the upload
 * under a random .csv name in the SaveCSV folder and copies it to the SaveCSVsql folder. It then
 * passes that copy's path, with the session company, segment and user, to the
 * Import_NSCCL_MarginReportFO procedure, and deletes both copies afterwards whatever the outcome.
 * The random name is kept in the hdfname hidden field so btnYes_Click can repeat the same save,
 * copy and import under that name. btnNo_Click and every Page_Load hide the Yes/No row, and
 * results are reported through alert scripts.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Data.OleDb;
using DBOperations.BussinessLogic;
using System.Net.Mail;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web;
using System.Web.Configuration;

public partial class management_frm_NSCCLMarginFO : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    #region Variables

    /// <summary>
    /// Slot i of InputName, InputType and InputValue describes one procedure parameter.
    /// </summary>
    public string[] InputName = new string[20];
    public string[] InputType = new string[20];
    public string[] InputValue = new string[20];
    public string[] InputName1 = new string[20];
    public string[] InputType1 = new string[20];
    public string[] InputValue1 = new string[20];



    private string FilePath = "";
    DBEngine oDBEngine = new DBEngine(string.Empty);
    /// <summary>
    /// Set by the save and Yes handlers within a single request; as page fields they do not carry
    /// over between postbacks.
    /// </summary>
    private string path, FileName;

    #endregion

    #region PAGE LOAD & TOP RIGHT PANEL

    protected void Page_PreInit(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            string url = HttpContext.Current.Request.Url.ToString();
          oDBEngine.Call_CheckPageaccessebility(url);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");

        }
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
        // Hidden on every request, including postbacks.
        trYesNo.Visible = false;

        if (!IsPostBack)
        {
            // On first load, a missing segment or an empty company in the session calls the parent
            // frame's URL() script.
            if (HttpContext.Current.Session["usersegid"] == null || HttpContext.Current.Session["LastCompany"].ToString().Trim() == "")
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PageScript", "<script language='javascript'>parent.URL();</script>");
            }
        }
    }
    #endregion



    protected void BtnSave_Click(object sender, EventArgs e)
    {
        string savedPath = string.Empty;
        try
        {
            // A zero-length upload, including no file chosen, gets the "cannot be blank" alert
            // instead.
            if (MarketStatsSelectFile.FileContent.Length != 0)
            {
                path = string.Empty;
                FilePath = System.IO.Path.GetFullPath(MarketStatsSelectFile.PostedFile.FileName);
                // The random name with a .csv extension is used on disk, so the user's own file
                // name never becomes a server path.
                FileName = Path.ChangeExtension(Path.GetRandomFileName(), ".csv");
                hdfname.Value = FileName;
                savedPath = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FileName);
                MarketStatsSelectFile.PostedFile.SaveAs(savedPath);

                // The procedure receives the path of the SaveCSVsql copy, not the web-folder file;
                // passing true lets the copy overwrite an existing file of that name.
                path = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], FileName);
                File.Copy(savedPath, path, true);

                ClearArray();

                #region Importing NSCCL Margin Report FO

                InputName[0] = "COMPANY_ID";
                InputName[1] = "SegmentId";
                InputName[2] = "ModifyUser";
                InputName[3] = "FilePath";


                InputType[0] = "V";
                InputType[1] = "I";
                InputType[2] = "I";
                InputType[3] = "V";


                // Company, segment and user all come from the session; a missing entry makes
                // ToString throw, which is handled by the catch below.
                InputValue[0] = HttpContext.Current.Session["LastCompany"].ToString().Trim();
                InputValue[1] = HttpContext.Current.Session["usersegid"].ToString().Trim();
                InputValue[2] = Session["userid"].ToString();
                InputValue[3] = path.ToString().Trim();

              

                SQLProcedures.SelectProcedureArr("[Import_NSCCL_MarginReportFO]", InputName, InputType, InputValue);

                #endregion
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PageScript", "<script language='javascript'>alert('File Imported Successfully!');</script>");
            }
            else
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PageScript", "<script language='javascript'>alert('Selected File Cannot Be Blank!');</script>");

            }
        }
        catch (Exception)
        {
            // Any failure, whether in saving, copying or the procedure, gives the same generic
            // alert.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PageScript", "<script language='javascript'>alert('Error importing. Please try again');</script>");
        }
        finally
        {
            // Runs after success and failure alike, so neither copy stays on disk. File.Exists
            // returns false for an empty or null path, so a failure before the files were written
            // skips the deletes.
            if (File.Exists(savedPath))
            {
                File.Delete(savedPath);
            }
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }

    public void ClearArray()
    {
        // A count of Length - 1 nulls slots 0 to 18 of each 20-slot array.
        Array.Clear(InputName, 0, InputName.Length - 1);
        Array.Clear(InputType, 0, InputType.Length - 1);
        Array.Clear(InputValue, 0, InputValue.Length - 1);
    }

    #region  Yes No BUTTON

    protected void btnYes_Click(object sender, EventArgs e)
    {
        // GetFileName keeps only the name part of the hidden-field value, so the lookup stays
        // inside the SaveCSV folder.
        FileName = Path.GetFileName(hdfname.Value);

        // Nothing happens unless a file with the remembered name is still in SaveCSV; if it is,
        // that file is deleted and replaced with the current upload.
        if (File.Exists(Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FileName)))
        {
            File.Delete(Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FileName));
            path = string.Empty;
            string savedPath = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + FileName);
            MarketStatsSelectFile.PostedFile.SaveAs(savedPath);

            path = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], FileName);
            File.Copy(savedPath, path, true);

            ClearArray();

            #region Importing NSCCL Margin Report FO

            InputName[0] = "COMPANY_ID";
            InputName[1] = "SegmentId";
            InputName[2] = "ModifyUser";
            InputName[3] = "FilePath";


            InputType[0] = "V";
            InputType[1] = "I";
            InputType[2] = "I";
            InputType[3] = "V";


            InputValue[0] = HttpContext.Current.Session["LastCompany"].ToString().Trim();
            InputValue[1] = HttpContext.Current.Session["usersegid"].ToString().Trim();
            InputValue[2] = Session["userid"].ToString();
            InputValue[3] = path.ToString().Trim();

            // Uses the same four parameters and the same procedure as BtnSave_Click.
            SQLProcedures.SelectProcedureArr("[Import_NSCCL_MarginReportFO]", InputName, InputType, InputValue);
          

         

            #endregion

            trYesNo.Visible = false;

            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "PageScript", "<script language='javascript'>alert('Import Successfully!');</script>");
        }
    }


    protected void btnNo_Click(object sender, EventArgs e)
    {
        // Dismisses the prompt row without importing.
        trYesNo.Visible = false;
    }
    #endregion
}

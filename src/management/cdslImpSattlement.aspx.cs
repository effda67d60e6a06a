/*
 * Lets a signed-in user upload a settlement CSV file and pass it, with a date range, to a stored
 * procedure for import. On first load, the date boxes are filled with the April-to-March year that
 * contains today. On save, the upload is written under a random name to the folder set in SaveCSV.
 * It is then copied to the SaveCSVsql folder, whose path goes to the procedure. Both copies are
 * deleted afterwards, and the result or error message is shown in the importstatus label.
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
using EntityLayer.CommonELS;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Web.Configuration;

public partial class management_cdslImpSattlement : System.Web.UI.Page,System.Web.SessionState.IRequiresSessionState
{
    protected System.Web.UI.WebControls.Label importstatus;
    protected DevExpress.Web.ASPxEditors.ASPxDateEdit txtstartDate;
    protected DevExpress.Web.ASPxEditors.ASPxDateEdit txtendDate;
    protected System.Web.UI.WebControls.CustomValidator CustomValidator1;
    protected System.Web.UI.WebControls.FileUpload OFDSelectFile;
    protected System.Web.UI.WebControls.Button BtnSave;
    protected System.Web.UI.WebControls.Panel Panelmain;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    public string[] InputName = new string[5];
    public string[] InputType = new string[5];
    public string[] InputValue = new string[5];
    DBEngine oDBEngine = new DBEngine(string.Empty);

    
    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The page access check runs only on the first request, not on postbacks.
        if (!IsPostBack)
        {
            string PageUrl = HttpContext.Current.Request.Url.ToString();
            oDBEngine.Call_CheckPageaccessebility(PageUrl);
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Without a userid in session, the client SignOff script is registered, but the rest of
        // the load still runs.
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }

        Page.ClientScript.RegisterStartupScript(GetType(), "heightL", "<script>height();</script>");
     
        if (!IsPostBack)
        {
            int comparison;
            // A positive result means today is after 31 March of the current year Y. A day in June
            // of Y gives 01 April Y to 31 March Y+1. On 31 March itself the result is 0, so the
            // else branch gives 01 April Y-1 to 31 March Y.
            comparison = DateTime.Today.CompareTo(Convert.ToDateTime("31-March-" + DateTime.Now.Year.ToString()));
            if (comparison > 0)
            {
                txtstartDate.Text = "01 April " + DateTime.Now.Year;
                txtendDate.Text = "31 March " + (DateTime.Now.Year + 1);
            }
            else
            {
                txtstartDate.Text = "01 April " + (DateTime.Now.Year - 1);
                txtendDate.Text = "31 March " + (DateTime.Now.Year);
            }
        }
    }

    protected void BtnSave_Click(object sender, EventArgs e)
    {
        try
        {
            string empFilename = Path.GetFullPath(OFDSelectFile.PostedFile.FileName);
            string CompleteName = Path.GetFileName(OFDSelectFile.PostedFile.FileName);
            // A random file name keeps uploads from colliding, and ChangeExtension then swaps its
            // random extension for .csv.
            string savedFile = Server.MapPath(ConfigurationManager.AppSettings["SaveCSV"].ToString() + Path.GetRandomFileName());
            savedFile = Path.ChangeExtension(savedFile, ".csv");
            OFDSelectFile.PostedFile.SaveAs(savedFile);
            // The procedure reads the file from this second folder, and the copy overwrites any
            // file already there with that name.
            string csvFile = Path.Combine(ConfigurationManager.AppSettings["SaveCSVsql"], Path.GetFileName(savedFile));

            File.Copy(savedFile, csvFile, true);
            // With no userid, nothing is imported and the status label is left unchanged, but both
            // files are still deleted below.
            if (Session["userid"] != null)
            {
                using (SqlConnection myconnection = new SqlConnection(WebConfigurationManager.AppSettings["DBConnectionDefault"]))
                {
                    try
                    {
                        // Each date is split on '-' and its first two parts are swapped, so a-b-c
                        // becomes b-a-c. Text with fewer than three parts throws here, and the
                        // inner catch reports it.
                        string[] fdate = txtstartDate.Text.Split('-');
                        string FromDate = fdate[1] + '-' + fdate[0] + '-' + fdate[2];

                        string[] tDate = (txtendDate.Text.Split('-'));
                        string ToDate = tDate[1] + '-' + tDate[0] + '-' + tDate[2];

                        SqlCommand cmd = new SqlCommand();
                        cmd.Connection = myconnection;
                        cmd.CommandText = "cdslImportSattlementnew";
                        cmd.CommandType = CommandType.StoredProcedure;

                        cmd.Parameters.AddWithValue("@Module", "settlement");
                        cmd.Parameters.AddWithValue("@FilePath", csvFile.ToString().Trim());
                        cmd.Parameters.AddWithValue("@ModifyUser", Session["userid"]);
                        cmd.Parameters.AddWithValue("@startdate", FromDate);
                        cmd.Parameters.AddWithValue("@enddate", ToDate);

                        if (myconnection.State == ConnectionState.Open)
                            myconnection.Close();

                        myconnection.Open();
                        // A timeout of 0 removes the time limit, so the request waits until the
                        // procedure finishes.
                        cmd.CommandTimeout = 0;
                        cmd.ExecuteNonQuery();
                        myconnection.Close();
                        importstatus.Text = "File " + CompleteName + " Successfully Updated ";
                    }
                    catch (Exception ex)
                    {
                        // The database error text is HTML-encoded before it goes into the label.
                        importstatus.Text = Server.HtmlEncode(ex.Message) + "<br>";
                        importstatus.Text += "File " + CompleteName + " Can not be Updated ";
                    }
                }
            }
            // Cleanup runs whether the import succeeded or not, because the inner catch swallows
            // import errors.
            if (File.Exists(csvFile))
            {
                File.Delete(csvFile);
            }
            if (File.Exists(savedFile))
            {
                File.Delete(savedFile);
            }
        }
        catch (Exception ex)
        {
            // Catches failures in reading the upload or the settings, or in saving, copying or
            // deleting the files.
            importstatus.Text = ex.Message.ToString() + "<br>";
            importstatus.Text += "Error importing. Please try again";
        }
    }

    /// <summary>
    /// Sets every slot of the three five-slot arrays to null while keeping their length.
    /// </summary>
    public void ClearArray()
    {
        Array.Clear(InputName, 0, InputName.Length);
        Array.Clear(InputType, 0, InputType.Length);
        Array.Clear(InputValue, 0, InputValue.Length);
    }

    /// <summary>
    /// Typed view of the request's profile object.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return ((System.Web.Profile.DefaultProfile)(this.Context.Profile)); }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get { return ((ASP.global_asax)(this.Context.ApplicationInstance)); }
    }
}

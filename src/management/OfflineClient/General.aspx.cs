/*
 * Backs the general-details tab of an offline client entry form. It keeps the entered values in
 * XML files on the server and in session until they are passed to stored procedures. Each request
 * builds a new page object, so anything that must survive a postback lives in Session ("KeyVal",
 * "DataInserted", "OfflineClient_XMLPATH", "Edit") or in those files. Page_Load tells a new entry
 * (query id "ADD") from an existing one (numeric id) and, on a first request with a key, fills the
 * controls from the record's XML. For a new entry, the first btnSave_Click appends a row to a
 * per-user XML file, runs the insert procedure and rewrites the row with the generated ID into a
 * per-record file; Session["KeyVal"] is then set, so later saves only edit that file's first row.
 * btnSaveDB_Click sends the per-record DataSet held in session to the update procedure.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.IO;

public partial class management_OfflineClient_General : System.Web.UI.Page
{
    #region Declarations

    public string WLanguage = "";
    public string SpLanguage = "";
    Converter objConverter = new Converter();
    /// <summary>
    /// Built from the DBConnectionDefault app setting, the same connection string SaveDB and
    /// btnSaveDB_Click open directly; it serves the lookup queries for groups, branches and the
    /// static code lists.
    /// </summary>
    DBEngine oDBEngine = new DBEngine(ConfigurationManager.AppSettings["DBConnectionDefault"]);
    public string pageAccess = "";
    DataTable dt = new DataTable();
    /// <summary>
    /// Holds the new-entry rows read back from the per-user staging file; its table is named
    /// NsdlOfflineAccount so SaveDB can pass its XML to the insert procedure with the path
    /// /NewDataSet/NsdlOfflineAccount.
    /// </summary>
    DataSet datatemp = new DataSet();
    /// <summary>
    /// The per-record DataSet whose table is NsdlOfflineAccountNew; it is read back from the
    /// per-record XML file and mirrored in Session["DataInserted"], the entry btnSaveDB_Click sends
    /// to the update procedure.
    /// </summary>
    DataSet DataInserted = new DataSet();
    /// <summary>
    /// Last result of Fetch_GroupType, kept so groupBind can test its row count and bind it.
    /// </summary>
    DataTable dtGroupFrom = new DataTable();
    public string sourceex = "";
    /// <summary>
    /// Shared scratch DataSet. AddDataToXMLFile and AddDataFromDBToXMLFile add OfflineAccountTable
    /// to it, and SaveDB resets it and fills it with the procedure's result sets, so the table
    /// names addRowsToDataTable looks up depend on what ds already holds.
    /// </summary>
    DataSet ds = new DataSet();
    /// <summary>
    /// Table being built for writing; each use first replaces it with a new table added to ds, then
    /// createXMLFileStructure gives it columns and addRowsToDataTable gives it one row.
    /// </summary>
    DataTable OfflineAccountTable = new DataTable();

    /// <summary>
    /// Filled from the per-record XML file by ValueAllocationFromXML or EditOfflineClient; SaveDB
    /// passes its XML to the update procedure in the edit case.
    /// </summary>
    DataSet EditClientDataSet = new DataSet();
    DataTable EditClient = new DataTable();
    /// <summary>
    /// Set by btnSave_Click to the NsdlOfflineAccountNew table of the session DataSet just before
    /// AddNewValuesToXML_General edits its first row; it stays null on requests that do not take
    /// that path.
    /// </summary>
    DataTable NsdlOfflineAccountNew;
    /// <summary>
    /// Virtual path of the XML file in use, mapped with Server.MapPath before every file access.
    /// Page_Load sets it to the per-user staging file for a new entry, and other methods replace it
    /// with the per-record path built from the user ID and record ID.
    /// </summary>
    public string OfflineClient_XMLPATH = string.Empty;
    /// <summary>
    /// These staging fields are copied by position into one row by addRowsToDataSet and
    /// addRowsToDataTable. AddDataToXMLFile assigns the ID, year, company, DPID, branch, group,
    /// category, beneficiary codes, short name, occupation, CorrespondingBPID, address flags,
    /// commodity, auth, standing instruction and sender references; the holder, nominee, bank and
    /// other fields are never set in this class and go into the row as empty strings.
    /// </summary>
    string NsdlOfflineAccount_ID = string.Empty;
    private string NsdlOfflineAccount_FinYear = string.Empty;
    private string NsdlOfflineAccount_CompanyID = string.Empty;
    private string NsdlOfflineAccount_DPID = string.Empty;
    string NsdlOfflineAccount_BranchID = string.Empty;
    string NsdlOfflineAccount_SendBranchAsRef1 = string.Empty;
    string NsdlOfflineAccount_GroupID = string.Empty;
    string NsdlOfflineAccount_SendGroupAsRef2 = string.Empty;
    string NsdlOfflineAccount_AccountCategory = string.Empty;
    string NsdlOfflineAccount_BeneficiaryType = string.Empty;
    string NsdlOfflineAccount_BeneficiarySubType = string.Empty;
    string NsdlOfflineAccount_ShortName = string.Empty;
    string NsdlOfflineAccount_Occupation = string.Empty;
    string NsdlOfflineAccount_CorrespondingBPID = string.Empty;
    string NsdlOfflineAccount_FirstHolderName = string.Empty;
    string NsdlOfflineAccount_FirstHolderFatherHusbandName = string.Empty;
    string NsdlOfflineAccount_SecondHolderName = string.Empty;
    string NsdlOfflineAccount_SecondHolderFatherHusbandName = string.Empty;
    string NsdlOfflineAccount_ThirdHolderName = string.Empty;
    string NsdlOfflineAccount_ThirdHolderFatherHusbandName = string.Empty;
    string NsdlOfflineAccount_AddressPreference = string.Empty;
    string NsdlOfflineAccount_FirstHolderPAN = string.Empty;
    string NsdlOfflineAccount_SecondHolderPAN = string.Empty;
    string NsdlOfflineAccount_ThirdHolderPAN = string.Empty;
    string NsdlOfflineAccount_NomineeGaurdianIndicator = string.Empty;
    string NsdlOfflineAccount_NomineeGaurdianName = string.Empty;
    string NsdlOfflineAccount_NomineeMinorIndicator = string.Empty;
    string NsdlOfflineAccount_MinorNomineeGaurdianName = string.Empty;
    string NsdlOfflineAccount_DOBMinor = string.Empty;
    string NsdlOfflineAccount_DOBMinorNominee = string.Empty;
    string NsdlOfflineAccount_StandingInstruction = string.Empty;
    string NsdlOfflineAccount_BankID = string.Empty;
    string NsdlOfflineAccount_BankAccountType = string.Empty;
    string NsdlOfflineAccount_BenBankAccountNumber = string.Empty;
    string NsdlOfflineAccount_RBIReference = string.Empty;
    string NsdlOfflineAccount_RBIApprovalDate = string.Empty;
    string NsdlOfflineAccount_SEBIRegn = string.Empty;
    string NsdlOfflineAccount_TaxDeductionStatus = string.Empty;
    string NsdlOfflineAccount_LocalAddPresent = string.Empty;
    string NsdlOfflineAccount_BankAddPresent = string.Empty;
    string NsdlOfflineAccount_NomGaurdAddPresent = string.Empty;
    string NsdlOfflineAccount_MinorNomGaurdAddPresent = string.Empty;
    string NsdlOfflineAccount_FornCorrsAddPresent = string.Empty;
    string NsdlOfflineAccount_FirstHolderAuthSignatoriesN = string.Empty;
    string NsdlOfflineAccount_SecondHolderAuthSignatoriesN = string.Empty;
    string NsdlOfflineAccount_ThirdHolderAuthSignatoriesN = string.Empty;
    string NsdlOfflineAccount_SenderReference1 = string.Empty;
    string NsdlOfflineAccount_SenderReference2 = string.Empty;
    string NsdlOfflineAccount_FirstHolderPOAMappingN = string.Empty;
    string NsdlOfflineAccount_FirstHolderEmail = string.Empty;
    string NsdlOfflineAccount_FirstHolderMobile = string.Empty;
    string NsdlOfflineAccount_FirstHolderSMSFacility = string.Empty;
    string NsdlOfflineAccount_FirstHolderAuthFlag = string.Empty;
    string NsdlOfflineAccount_FirstHolderPANFlag = string.Empty;
    string NsdlOfflineAccount_SecondHolderPOAMappingN = string.Empty;
    string NsdlOfflineAccount_SecondHolderEmail = string.Empty;
    string NsdlOfflineAccount_SecondHolderMobile = string.Empty;
    string NsdlOfflineAccount_SecondHolderSMSFacility = string.Empty;
    string NsdlOfflineAccount_SecondHolderAuthFlag = string.Empty;
    string NsdlOfflineAccount_SecondHolderPANFlag = string.Empty;
    string NsdlOfflineAccount_ThirdHolderPOAMappingN = string.Empty;
    string NsdlOfflineAccount_ThirdHolderEmail = string.Empty;
    string NsdlOfflineAccount_ThirdHolderMobile = string.Empty;
    string NsdlOfflineAccount_ThirdHolderSMSFacility = string.Empty;
    string NsdlOfflineAccount_ThirdHolderAuthFlag = string.Empty;
    string NsdlOfflineAccount_ThirdHolderPANFlag = string.Empty;
    string NsdlOfflineAccount_CommodityFlag = string.Empty;
    string NsdlOfflineAccount_AuthFlag = string.Empty;
    string NsdlOfflineAccount_FirstHolderNoNominationFlag = string.Empty;
    /// <summary>
    /// Record ID returned by the insert procedure in SaveDB; AddDataFromDBToXMLFile uses it for the
    /// ID column, the per-record file name and Session["KeyVal"].
    /// </summary>
    int GeneratedAccID;
    /// <summary>
    /// Key of the record on this request, taken from the query string or Session["KeyVal"]; it is
    /// still 0 during a new entry's first save, when no key exists yet.
    /// </summary>
    int AccountID;
    #endregion

    #region function : Adding Data to Dataset.

    /// <summary>
    /// Appends the staging fields as one row to the first table of datatemp, which must already
    /// hold the columns read from the per-user file. Rows.Add matches the array to the columns by
    /// position, so each array must list its values in the table's column order; id &gt; 0 puts the
    /// ID value in front.
    /// </summary>
    public void addRowsToDataSet(int id)
    {
        if (id > 0)
        {
            DataRowCollection myDataRow = datatemp.Tables[0].Rows;
            object[] parameters = { NsdlOfflineAccount_ID, NsdlOfflineAccount_FinYear, NsdlOfflineAccount_CompanyID, NsdlOfflineAccount_DPID, NsdlOfflineAccount_BranchID, NsdlOfflineAccount_SendBranchAsRef1, NsdlOfflineAccount_GroupID, NsdlOfflineAccount_SendGroupAsRef2, NsdlOfflineAccount_AccountCategory, NsdlOfflineAccount_BeneficiaryType, NsdlOfflineAccount_BeneficiarySubType, NsdlOfflineAccount_ShortName, NsdlOfflineAccount_Occupation, NsdlOfflineAccount_CorrespondingBPID, NsdlOfflineAccount_FirstHolderName, NsdlOfflineAccount_FirstHolderFatherHusbandName, NsdlOfflineAccount_SecondHolderName, NsdlOfflineAccount_SecondHolderFatherHusbandName, NsdlOfflineAccount_ThirdHolderName, NsdlOfflineAccount_ThirdHolderFatherHusbandName, NsdlOfflineAccount_AddressPreference, NsdlOfflineAccount_FirstHolderPAN, NsdlOfflineAccount_SecondHolderPAN, NsdlOfflineAccount_ThirdHolderPAN, NsdlOfflineAccount_NomineeGaurdianIndicator, NsdlOfflineAccount_NomineeGaurdianName, NsdlOfflineAccount_NomineeMinorIndicator, NsdlOfflineAccount_MinorNomineeGaurdianName, NsdlOfflineAccount_DOBMinor, NsdlOfflineAccount_DOBMinorNominee, NsdlOfflineAccount_StandingInstruction, NsdlOfflineAccount_BankID, NsdlOfflineAccount_BankAccountType, NsdlOfflineAccount_BenBankAccountNumber, NsdlOfflineAccount_RBIReference, NsdlOfflineAccount_RBIApprovalDate, NsdlOfflineAccount_SEBIRegn, NsdlOfflineAccount_TaxDeductionStatus, NsdlOfflineAccount_LocalAddPresent, NsdlOfflineAccount_BankAddPresent, NsdlOfflineAccount_NomGaurdAddPresent, NsdlOfflineAccount_MinorNomGaurdAddPresent, NsdlOfflineAccount_FornCorrsAddPresent, NsdlOfflineAccount_FirstHolderAuthSignatoriesN, NsdlOfflineAccount_SecondHolderAuthSignatoriesN, NsdlOfflineAccount_ThirdHolderAuthSignatoriesN, NsdlOfflineAccount_SenderReference1, NsdlOfflineAccount_SenderReference2,
                                        NsdlOfflineAccount_FirstHolderPOAMappingN, NsdlOfflineAccount_FirstHolderEmail, NsdlOfflineAccount_FirstHolderMobile, NsdlOfflineAccount_FirstHolderSMSFacility, NsdlOfflineAccount_FirstHolderAuthFlag, NsdlOfflineAccount_FirstHolderPANFlag, NsdlOfflineAccount_SecondHolderPOAMappingN, NsdlOfflineAccount_SecondHolderEmail, NsdlOfflineAccount_SecondHolderMobile, NsdlOfflineAccount_SecondHolderSMSFacility, NsdlOfflineAccount_SecondHolderAuthFlag, NsdlOfflineAccount_SecondHolderPANFlag, NsdlOfflineAccount_ThirdHolderPOAMappingN, NsdlOfflineAccount_ThirdHolderEmail, NsdlOfflineAccount_ThirdHolderMobile, NsdlOfflineAccount_ThirdHolderSMSFacility, NsdlOfflineAccount_ThirdHolderAuthFlag, NsdlOfflineAccount_ThirdHolderPANFlag, NsdlOfflineAccount_CommodityFlag, NsdlOfflineAccount_FirstHolderNoNominationFlag
                                      };
            myDataRow.Add(parameters);
        }
        else
        {
            DataRowCollection myDataRow = datatemp.Tables[0].Rows;
            // With id 0 there is no ID value, the same layout createXMLFileStructure(0) builds for
            // the per-user staging file.
            object[] parameters = { NsdlOfflineAccount_FinYear, NsdlOfflineAccount_CompanyID, NsdlOfflineAccount_DPID, NsdlOfflineAccount_BranchID, NsdlOfflineAccount_SendBranchAsRef1, NsdlOfflineAccount_GroupID, NsdlOfflineAccount_SendGroupAsRef2, NsdlOfflineAccount_AccountCategory, NsdlOfflineAccount_BeneficiaryType, NsdlOfflineAccount_BeneficiarySubType, NsdlOfflineAccount_ShortName, NsdlOfflineAccount_Occupation, NsdlOfflineAccount_CorrespondingBPID, NsdlOfflineAccount_FirstHolderName, NsdlOfflineAccount_FirstHolderFatherHusbandName, NsdlOfflineAccount_SecondHolderName, NsdlOfflineAccount_SecondHolderFatherHusbandName, NsdlOfflineAccount_ThirdHolderName, NsdlOfflineAccount_ThirdHolderFatherHusbandName, NsdlOfflineAccount_AddressPreference, NsdlOfflineAccount_FirstHolderPAN, NsdlOfflineAccount_SecondHolderPAN, NsdlOfflineAccount_ThirdHolderPAN, NsdlOfflineAccount_NomineeGaurdianIndicator, NsdlOfflineAccount_NomineeGaurdianName, NsdlOfflineAccount_NomineeMinorIndicator, NsdlOfflineAccount_MinorNomineeGaurdianName, NsdlOfflineAccount_DOBMinor, NsdlOfflineAccount_DOBMinorNominee, NsdlOfflineAccount_StandingInstruction, NsdlOfflineAccount_BankID, NsdlOfflineAccount_BankAccountType, NsdlOfflineAccount_BenBankAccountNumber, NsdlOfflineAccount_RBIReference, NsdlOfflineAccount_RBIApprovalDate, NsdlOfflineAccount_SEBIRegn, NsdlOfflineAccount_TaxDeductionStatus, NsdlOfflineAccount_LocalAddPresent, NsdlOfflineAccount_BankAddPresent, NsdlOfflineAccount_NomGaurdAddPresent, NsdlOfflineAccount_MinorNomGaurdAddPresent, NsdlOfflineAccount_FornCorrsAddPresent, NsdlOfflineAccount_FirstHolderAuthSignatoriesN, NsdlOfflineAccount_SecondHolderAuthSignatoriesN, NsdlOfflineAccount_ThirdHolderAuthSignatoriesN, NsdlOfflineAccount_SenderReference1, NsdlOfflineAccount_SenderReference2,
                                        NsdlOfflineAccount_FirstHolderPOAMappingN, NsdlOfflineAccount_FirstHolderEmail, NsdlOfflineAccount_FirstHolderMobile, NsdlOfflineAccount_FirstHolderSMSFacility, NsdlOfflineAccount_FirstHolderAuthFlag, NsdlOfflineAccount_FirstHolderPANFlag, NsdlOfflineAccount_SecondHolderPOAMappingN, NsdlOfflineAccount_SecondHolderEmail, NsdlOfflineAccount_SecondHolderMobile, NsdlOfflineAccount_SecondHolderSMSFacility, NsdlOfflineAccount_SecondHolderAuthFlag, NsdlOfflineAccount_SecondHolderPANFlag, NsdlOfflineAccount_ThirdHolderPOAMappingN, NsdlOfflineAccount_ThirdHolderEmail, NsdlOfflineAccount_ThirdHolderMobile, NsdlOfflineAccount_ThirdHolderSMSFacility, NsdlOfflineAccount_ThirdHolderAuthFlag, NsdlOfflineAccount_ThirdHolderPANFlag, NsdlOfflineAccount_CommodityFlag, NsdlOfflineAccount_AuthFlag, NsdlOfflineAccount_FirstHolderNoNominationFlag
                                      };
            myDataRow.Add(parameters);
        }
        // The name must stay NsdlOfflineAccount because SaveDB's insert call points the procedure
        // at /NewDataSet/NsdlOfflineAccount; a file first written by ds.WriteXml already uses that
        // element name.
        datatemp.Tables[0].TableName = "NsdlOfflineAccount";
    }
    #endregion

    #region Event Section

    #region function : after click on save button.

    /// <summary>
    /// Saves the general tab. With Session["KeyVal"] set (an existing record, or a new one inserted
    /// on an earlier save), it only edits the per-record DataSet and file. Otherwise it stages the
    /// values through AddDataToXMLFile and, for a new entry, inserts the record and moves it to a
    /// per-record file, so the next save takes the first branch.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        if (!Page.IsValid)
        {
            return;
        }
        // Enables the database-save button that btnSaveDB_Click disables, so it becomes usable
        // again after each valid save of this tab.
        btnSaveDB.Enabled = true;
        if (HttpContext.Current.Session["KeyVal"] != null)
        {
            // These session entries are set when a record's XML is loaded or first written; this
            // branch depends on them being present.
            DataInserted = (DataSet)Session["DataInserted"];
            NsdlOfflineAccountNew = DataInserted.Tables["NsdlOfflineAccountNew"];
            // OfflineClient_XMLPATH is a field and starts empty on every request, so the
            // per-record path must come from session here.
            OfflineClient_XMLPATH = HttpContext.Current.Session["OfflineClient_XMLPATH"].ToString();
            AddNewValuesToXML_General();
            return;
        }
        else
        {
            AddDataToXMLFile();
        }

        // For a numeric id, Page_Load always puts it in Session["KeyVal"], so this check is
        // reached with an "ADD" id or none, and the insert below follows.
        if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
        {
            return;
        }
        else
        {
            // Order matters: SaveDB runs the insert, sets GeneratedAccID and NsdlOfflineAccount_ID
            // and deletes the staging file, and AddDataFromDBToXMLFile needs those values to write
            // the per-record file and set Session["KeyVal"].
            SaveDB();
            AddDataFromDBToXMLFile();
            // Marks the entry as an existing record for the session; Page_Load sets it back to
            // false on any request whose id is "ADD".
            HttpContext.Current.Session["Edit"] = true;
        }
    }
    #endregion

    #region Function :- Save and exit operation.

    /// <summary>
    /// Sends the per-record DataSet in Session["DataInserted"] to the update procedure as XML, with
    /// the element path /NewDataSet/NsdlOfflineAccountNew telling it where the row is. It relies on
    /// Session["DataInserted"], Session["KeyVal"], "userid" and "usersegid" being set, which
    /// happens when a record's XML is loaded or first saved.
    /// </summary>
    protected void btnSaveDB_Click(object sender, EventArgs e)
    {
        int GeneratedRecordID = 0;
        string OfflineXMLPath = string.Empty;
        // Stays disabled until the next valid btnSave_Click enables it again.
        btnSaveDB.Enabled = false;

        #region Insert
        // Convert.ToInt32 turns a missing key into 0, which gives a path ending in
        // 'offlineClientID0.xml'.
        GeneratedRecordID = Convert.ToInt32(HttpContext.Current.Session["KeyVal"]);
        OfflineXMLPath = "../Documents/NSDLOfflineClientXML/" + HttpContext.Current.Session["userid"].ToString() + "offlineClientID" + GeneratedRecordID.ToString() + ".xml";
        using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            if (myConnection.State == System.Data.ConnectionState.Open)
            {
                myConnection.Close();
            }
            myConnection.Open();
            DataSet SavedData = (DataSet)Session["DataInserted"];
            DataSet ResultData = new DataSet();
            using (SqlCommand myCommand = new SqlCommand("Update_Trans_NSDLOfflineAccount", myConnection))
            {
                myCommand.CommandType = System.Data.CommandType.StoredProcedure;
                // @dp is the user's segment ID from session, the same value AddDataToXMLFile
                // stores as the row's DPID.
                myCommand.Parameters.AddWithValue("@dp", Session["usersegid"].ToString());
                // GetXml returns the DataSet's contents under a root element named after the
                // DataSet; DataInserted keeps the root NewDataSet read from its file, which
                // matches the path passed below.
                myCommand.Parameters.AddWithValue("@doc", SavedData.GetXml());
                myCommand.Parameters.AddWithValue("@userid", Convert.ToInt32(Session["userid"]));
                myCommand.Parameters.AddWithValue("@DataTableName", "/NewDataSet/NsdlOfflineAccountNew");
                using (SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand))
                {
                    // A timeout of 0 lets the procedure run without a time limit.
                    myCommand.CommandTimeout = 0;
                    ResultData.Reset();
                    myAdapter.Fill(ResultData);
                }
            }
        }
        // Stores the same per-record path that the edit branch of btnSave_Click reads back.
        Session["OfflineClient_XMLPATH"] = OfflineXMLPath;
        #endregion
    }
    #endregion

    #region Dataset function tobe added in table opertion.
    /// <summary>
    /// Appends the staging fields as one row to OfflineAccountTable, whose columns
    /// createXMLFileStructure must already have created with the same id choice, because values are
    /// matched to columns by position. It then renames a table of ds so that the WriteXml call that
    /// follows can find it by name.
    /// </summary>
    public void addRowsToDataTable(int id)
    {
        if (id > 0)
        {
            DataRowCollection myDataRow = OfflineAccountTable.Rows;
            object[] parameters = { NsdlOfflineAccount_ID, NsdlOfflineAccount_FinYear, NsdlOfflineAccount_CompanyID, NsdlOfflineAccount_DPID,  NsdlOfflineAccount_BranchID, NsdlOfflineAccount_SendBranchAsRef1,
				NsdlOfflineAccount_GroupID, NsdlOfflineAccount_SendGroupAsRef2,NsdlOfflineAccount_AccountCategory,NsdlOfflineAccount_BeneficiaryType,NsdlOfflineAccount_BeneficiarySubType,
				NsdlOfflineAccount_ShortName,NsdlOfflineAccount_Occupation,NsdlOfflineAccount_CorrespondingBPID,NsdlOfflineAccount_FirstHolderName,NsdlOfflineAccount_FirstHolderFatherHusbandName,
                NsdlOfflineAccount_SecondHolderName,NsdlOfflineAccount_SecondHolderFatherHusbandName,NsdlOfflineAccount_ThirdHolderName,NsdlOfflineAccount_ThirdHolderFatherHusbandName,NsdlOfflineAccount_AddressPreference,
                NsdlOfflineAccount_FirstHolderPAN,NsdlOfflineAccount_SecondHolderPAN,NsdlOfflineAccount_ThirdHolderPAN,NsdlOfflineAccount_NomineeGaurdianIndicator,NsdlOfflineAccount_NomineeGaurdianName,
                NsdlOfflineAccount_NomineeMinorIndicator,NsdlOfflineAccount_MinorNomineeGaurdianName,NsdlOfflineAccount_DOBMinor,NsdlOfflineAccount_DOBMinorNominee,NsdlOfflineAccount_StandingInstruction,
                NsdlOfflineAccount_BankID,NsdlOfflineAccount_BankAccountType,NsdlOfflineAccount_BenBankAccountNumber,NsdlOfflineAccount_RBIReference,NsdlOfflineAccount_RBIApprovalDate,
                NsdlOfflineAccount_SEBIRegn,NsdlOfflineAccount_TaxDeductionStatus,NsdlOfflineAccount_LocalAddPresent,NsdlOfflineAccount_BankAddPresent,NsdlOfflineAccount_NomGaurdAddPresent,
                NsdlOfflineAccount_MinorNomGaurdAddPresent,NsdlOfflineAccount_FornCorrsAddPresent,NsdlOfflineAccount_FirstHolderAuthSignatoriesN,NsdlOfflineAccount_SecondHolderAuthSignatoriesN,
                NsdlOfflineAccount_ThirdHolderAuthSignatoriesN,
                NsdlOfflineAccount_SenderReference1,NsdlOfflineAccount_SenderReference2,NsdlOfflineAccount_FirstHolderPOAMappingN,NsdlOfflineAccount_FirstHolderEmail,NsdlOfflineAccount_FirstHolderMobile,
			    NsdlOfflineAccount_FirstHolderSMSFacility,NsdlOfflineAccount_FirstHolderAuthFlag,NsdlOfflineAccount_FirstHolderPANFlag,NsdlOfflineAccount_SecondHolderPOAMappingN,
                NsdlOfflineAccount_SecondHolderEmail,NsdlOfflineAccount_SecondHolderMobile,NsdlOfflineAccount_SecondHolderSMSFacility,NsdlOfflineAccount_SecondHolderAuthFlag,
                NsdlOfflineAccount_SecondHolderPANFlag,NsdlOfflineAccount_ThirdHolderPOAMappingN,NsdlOfflineAccount_ThirdHolderEmail,NsdlOfflineAccount_ThirdHolderMobile,NsdlOfflineAccount_ThirdHolderSMSFacility,
				NsdlOfflineAccount_ThirdHolderAuthFlag,NsdlOfflineAccount_ThirdHolderPANFlag,NsdlOfflineAccount_CommodityFlag,NsdlOfflineAccount_AuthFlag,NsdlOfflineAccount_FirstHolderNoNominationFlag
      					  };
            myDataRow.Add(parameters);
            // The renamed table is the one ds.Tables.Add() created last. In the edit case ds
            // starts empty and AddDataToXMLFile adds two tables, which get the default names
            // Table1 and Table2, so Table2 is OfflineAccountTable.
            if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
            {
                ds.Tables["Table2"].TableName = "NsdlOfflineAccountNew";
            }
            else
            {
                // On a new entry SaveDB has filled ds with the insert procedure's result sets,
                // which the adapter names Table, Table1, Table2 and so on. Table6 is the next
                // default name only when six result sets came back, so this lookup depends on that
                // count.
                ds.Tables["Table6"].TableName = "NsdlOfflineAccountNew";
            }
        }
        else
        {
            DataRowCollection myDataRow = OfflineAccountTable.Rows;
            object[] parameters = { NsdlOfflineAccount_FinYear, NsdlOfflineAccount_CompanyID, NsdlOfflineAccount_DPID,  NsdlOfflineAccount_BranchID, NsdlOfflineAccount_SendBranchAsRef1,
				NsdlOfflineAccount_GroupID, NsdlOfflineAccount_SendGroupAsRef2,NsdlOfflineAccount_AccountCategory,NsdlOfflineAccount_BeneficiaryType,NsdlOfflineAccount_BeneficiarySubType,
				NsdlOfflineAccount_ShortName,NsdlOfflineAccount_Occupation,NsdlOfflineAccount_CorrespondingBPID,NsdlOfflineAccount_FirstHolderName,NsdlOfflineAccount_FirstHolderFatherHusbandName,
                NsdlOfflineAccount_SecondHolderName,NsdlOfflineAccount_SecondHolderFatherHusbandName,NsdlOfflineAccount_ThirdHolderName,NsdlOfflineAccount_ThirdHolderFatherHusbandName,NsdlOfflineAccount_AddressPreference,
                NsdlOfflineAccount_FirstHolderPAN,NsdlOfflineAccount_SecondHolderPAN,NsdlOfflineAccount_ThirdHolderPAN,NsdlOfflineAccount_NomineeGaurdianIndicator,NsdlOfflineAccount_NomineeGaurdianName,
                NsdlOfflineAccount_NomineeMinorIndicator,NsdlOfflineAccount_MinorNomineeGaurdianName,NsdlOfflineAccount_DOBMinor,NsdlOfflineAccount_DOBMinorNominee,NsdlOfflineAccount_StandingInstruction,
                NsdlOfflineAccount_BankID,NsdlOfflineAccount_BankAccountType,NsdlOfflineAccount_BenBankAccountNumber,NsdlOfflineAccount_RBIReference,NsdlOfflineAccount_RBIApprovalDate,
                NsdlOfflineAccount_SEBIRegn,NsdlOfflineAccount_TaxDeductionStatus,NsdlOfflineAccount_LocalAddPresent,NsdlOfflineAccount_BankAddPresent,NsdlOfflineAccount_NomGaurdAddPresent,
                NsdlOfflineAccount_MinorNomGaurdAddPresent,NsdlOfflineAccount_FornCorrsAddPresent,NsdlOfflineAccount_FirstHolderAuthSignatoriesN,NsdlOfflineAccount_SecondHolderAuthSignatoriesN,
                NsdlOfflineAccount_ThirdHolderAuthSignatoriesN,
                NsdlOfflineAccount_SenderReference1,NsdlOfflineAccount_SenderReference2,NsdlOfflineAccount_FirstHolderPOAMappingN,NsdlOfflineAccount_FirstHolderEmail,NsdlOfflineAccount_FirstHolderMobile,
			    NsdlOfflineAccount_FirstHolderSMSFacility,NsdlOfflineAccount_FirstHolderAuthFlag,NsdlOfflineAccount_FirstHolderPANFlag,NsdlOfflineAccount_SecondHolderPOAMappingN,
                NsdlOfflineAccount_SecondHolderEmail,NsdlOfflineAccount_SecondHolderMobile,NsdlOfflineAccount_SecondHolderSMSFacility,NsdlOfflineAccount_SecondHolderAuthFlag,
                NsdlOfflineAccount_SecondHolderPANFlag,NsdlOfflineAccount_ThirdHolderPOAMappingN,NsdlOfflineAccount_ThirdHolderEmail,NsdlOfflineAccount_ThirdHolderMobile,NsdlOfflineAccount_ThirdHolderSMSFacility,
				NsdlOfflineAccount_ThirdHolderAuthFlag,NsdlOfflineAccount_ThirdHolderPANFlag,NsdlOfflineAccount_CommodityFlag,NsdlOfflineAccount_AuthFlag,NsdlOfflineAccount_FirstHolderNoNominationFlag
      					  };
            myDataRow.Add(parameters);
            // On a new entry's first save ds holds only OfflineAccountTable, so index 0 is that
            // table; the name becomes the row element name inside the staging file.
            ds.Tables[0].TableName = "NsdlOfflineAccount";
        }
    }
    #endregion

    #endregion

    #region Section : Control Operation

    #region Page Preinit
    /// <summary>
    /// On the first request for a new entry, the nine detail tabs are hidden before the page builds
    /// its controls, so only this tab is offered.
    /// </summary>
    protected override void OnPreInit(EventArgs e)
    {
        // Hide all tab on initial basis.    
        if (!this.IsPostBack && Request.QueryString["id"] == "ADD")
        {
            DisableTabPages();
            base.OnPreInit(e);
        }
    }
    #endregion

    #region Disable tabPages
    /// <summary>
    /// Hides the holder, nominee, bank, address, signatory, POA and signature tabs by name; each
    /// FindByName result is used without a null check, so every name must match a tab of
    /// ASPxPageControl1.
    /// </summary>
    public void DisableTabPages()
    {
        DevExpress.Web.ASPxTabControl.TabPage tab = this.ASPxPageControl1.TabPages.FindByName("FirstHolder");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("SecondHolder");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("ThirdHolder");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("Nominee");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("BankRelated");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("Address");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("AuthorizedSignatories");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("POADetail");
        tab.Visible = false;
        tab = this.ASPxPageControl1.TabPages.FindByName("Signature");
        tab.Visible = false;
    }
    #endregion


    #region Masters Related Controls

    //********************************************* [Function Edit offlineclient data] *********************************************//
    #region [Edit]

    public void EditOfflineClient(int ID)
    {
        // Loads the record's per-record XML into EditClientDataSet, puts it and its path in
        // session, and copies the general-tab columns of its first row into the controls. The
        // steps match ValueAllocationFromXML, but the hidden branch and group fields are left
        // alone and any exception is swallowed silently.
        string AccountCategory1;
        string[,] GroupValue, BranchValue, BeneficiaryType;
        int index = 0;
        int groupId = 0;
        int branchId = 0;
        int BeneficiaryTypeID = 0, BeneficiarySubTypeID = 0;

        #region Offline Client Entry Pannel

        OfflineClient_XMLPATH = "../Documents/NSDLOfflineClientXML/" + Session["userid"].ToString() + "offlineClientID" + ID.ToString() + ".xml";
        try
        {
            // When no file exists, nothing is loaded and the controls keep their current values.
            if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
            {
                EditClientDataSet.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
                EditClient = EditClientDataSet.Tables["NsdlOfflineAccountNew"];
                Session["DataInserted"] = null;
                Session["DataInserted"] = EditClientDataSet;
                Session["OfflineClient_XMLPATH"] = null;
                Session["OfflineClient_XMLPATH"] = OfflineClient_XMLPATH;
                ShortName.Text = EditClient.Rows[0]["NsdlOfflineAccount_ShortName"].ToString();
                // FindByValue returns null when no item has the stored value; IndexOf then gives
                // -1, which clears the selection instead of throwing.
                Occupation.SelectedIndex = Occupation.Items.IndexOf(Occupation.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_Occupation"].ToString()));
                // Only Y and N are mapped, to the first and second item; any other value leaves
                // the current selection unchanged.
                switch (EditClient.Rows[0]["NsdlOfflineAccount_AddressPreference"].ToString())
                {
                    case "Y":
                        AddressPreference.SelectedIndex = 0;
                        break;
                    case "N":
                        AddressPreference.SelectedIndex = 1;
                        break;
                }
                switch (EditClient.Rows[0]["NsdlOfflineAccount_LocalAddPresent"].ToString())
                {
                    case "Y":
                        LocalAddPresent.SelectedIndex = 0;
                        break;
                    case "N":
                        LocalAddPresent.SelectedIndex = 1;
                        break;
                }
                // The stored ID is parsed as a base-10 integer and used to read the group's type
                // and its 'description[code]' label, which fill GroupType and the GroupID box.
                groupId = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_GroupID"].ToString(), 10);
                GroupValue = oDBEngine.GetFieldValue("tbl_master_groupMaster", "gpm_Type, LTRIM(RTRIM(gpm_Description))+'['+LTRIM(RTRIM(gpm_code))+']' as gpm_Des", "gpm_id = " + groupId, 2);
                GroupType.Text = GroupValue[0, 0];
                GroupID.Text = GroupValue[0, 1];
                if (EditClient.Rows[0]["NsdlOfflineAccount_SendGroupAsRef2"].ToString() == "Y")
                {
                    SendGroupAsRef2.Checked = true;
                }
                else
                {
                    SendGroupAsRef2.Checked = false;
                }
                branchId = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_BranchID"].ToString(), 10);
                BranchValue = oDBEngine.GetFieldValue("tbl_master_branch", "LTRIM(RTRIM(branch_description))+'['+LTRIM(RTRIM(branch_code))+']' as brn_des ", "branch_id = " + branchId, 1);
                BranchID.Text = BranchValue[0, 0];
                if (EditClient.Rows[0]["NsdlOfflineAccount_SendBranchAsRef1"].ToString() == "Y")
                {
                    SendBranchAsRef1.Checked = true;
                }
                else
                {
                    SendBranchAsRef1.Checked = false;
                }
                BeneficiaryTypeID = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_BeneficiaryType"].ToString(), 10);
                BeneficiarySubTypeID = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_BeneficiarySubType"].ToString(), 10);
                BeneficiaryType = oDBEngine.GetFieldValue("master_nsdlstaticdatacode", "nsdlstaticdata_Description", "nsdlstaticdata_fieldName = 'Beneficiary Type / Sub type' and NsdlStaticData_TypeCode = " + BeneficiaryTypeID + " and NsdlStaticData_SubTypeCode = " + BeneficiarySubTypeID + "", 1);
                BeneficiaryTypeSubtype.SelectedIndex = BeneficiaryTypeSubtype.Items.IndexOf(BeneficiaryTypeSubtype.Items.FindByText(BeneficiaryType[0, 0]));
                SenderReference1.Text = EditClient.Rows[0]["NsdlOfflineAccount_SenderReference1"].ToString();
                SenderReference2.Text = EditClient.Rows[0]["NsdlOfflineAccount_SenderReference2"].ToString();
                AccountCategory1 = EditClient.Rows[0]["NsdlOfflineAccount_AccountCategory"].ToString();
                // Category codes 01, 02 and 03 select items 1 to 3 and register the client script
                // setBPID with the code written unquoted, so '02' reaches the script as the number
                // 2; any other code leaves index at 0 and registers no script.
                switch (AccountCategory1)
                {

                    case "01":
                        index = 1;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                    case "02":
                        index = 2;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                    case "03":
                        index = 3;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                }
                AccountCategory.SelectedIndex = index;
                CommodityFlag.SelectedIndex = CommodityFlag.Items.IndexOf(CommodityFlag.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_CommodityFlag"].ToString()));
                AuthFlag.SelectedIndex = AuthFlag.Items.IndexOf(AuthFlag.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_AuthFlag"].ToString()));
                StandingInstruction.SelectedIndex = StandingInstruction.Items.IndexOf(StandingInstruction.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_StandingInstruction"].ToString()));
                CorrespondingBPID.Text = EditClient.Rows[0]["NsdlOfflineAccount_CorrespondingBPID"].ToString();
                FornCorrsAddPresent.SelectedIndex = FornCorrsAddPresent.Items.IndexOf(FornCorrsAddPresent.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_FornCorrsAddPresent"].ToString()));
            }
        }
        catch (Exception a)
        {

        }
        #endregion
    }
    #endregion


    #endregion

    #region function : Pageland function in page Load event.

    /// <summary>
    /// On the first request it fills the lookup lists and attaches the client handlers, then works
    /// out the record key. An "ADD" id clears it on the first request, a numeric id replaces it on
    /// every request, and no id keeps whatever the session holds. A first request with a key then
    /// fills the controls from the per-record XML.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DDLBind();
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "heightL", "<script>height();</script>");
            if (HttpContext.Current.Session["userid"] == null)
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "SighOff", "<script>SignOff();</script>");
                oDBEngine.Call_CheckPageaccessebility(HttpContext.Current.Request.Url.ToString());
            }
            // Typing in the group and branch boxes runs the client lookup scripts, and the
            // checkboxes and lists call scripts that react to their current values.
            GroupID.Attributes.Add("onkeyup", "CallAjaxGroupID(this,'SearchGroupID',event)");
            BranchID.Attributes.Add("onkeyup", "CallAjaxBranchID(this,'SearchBranchID',event)");
            SendGroupAsRef2.Attributes.Add("onClick", "setGroupRef()");
            SendBranchAsRef1.Attributes.Add("onClick", "setBranchRef()");
            AccountCategory.Attributes.Add("onChange", "setBPID(this.value)");
            AddressPreference.Attributes.Add("onChange","AddrPref(this.value)");
            groupBind();
        }

        if (Request.QueryString["id"] == "ADD")
        {
            HttpContext.Current.Session["Edit"] = false;
            // Per-user staging file for new entries, e.g. '../Documents/7offlineClient.xml' for
            // user 7; it is set on every request because fields do not survive a postback.
            OfflineClient_XMLPATH = "../Documents/" + HttpContext.Current.Session["userid"].ToString() + "offlineClient.xml";
            if (!IsPostBack)
            {
                // Cleared only on the first request. After the first save stores the generated ID,
                // later postbacks of the same new entry find that key and take the edit path.
                HttpContext.Current.Session["KeyVal"] = null;
            }
        }
        else if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")//Edit Page
        {
            HttpContext.Current.Session["Edit"] = true;
            HttpContext.Current.Session["KeyVal"] = null;
            // A non-numeric id other than the exact, case-sensitive "ADD" makes Convert.ToInt32
            // throw a FormatException.
            AccountID = Convert.ToInt32(Request.QueryString["id"]);
            HttpContext.Current.Session["KeyVal"] = AccountID;
        }
        if (HttpContext.Current.Session["KeyVal"] != null)
        {
            AccountID = Convert.ToInt32(HttpContext.Current.Session["KeyVal"]);
            if (!this.Page.IsPostBack)
            {
                // Loading only on the first request keeps the user's changes across postbacks
                // instead of overwriting them from the file.
                ValueAllocationFromXML(AccountID);
            }
        }

    }
    #endregion

    #region function : perform call back for Client Type.
    protected void GroupType_Callback(object source, DevExpress.Web.ASPxClasses.CallbackEventArgsBase e)
    {

    }
    #endregion
    #region function : to Save data in the database.
    /// <summary>
    /// Runs the update procedure for an existing record or the insert procedure for a new entry. It
    /// passes the staged DataSet as XML plus the element path of its row table, and keeps the
    /// result sets in ds and ViewState. For a new entry it reads the generated ID from the second
    /// result set and deletes the per-user staging file, whose rows have now been sent.
    /// </summary>
    public void SaveDB()
    {
        // In the insert case AccountID is still 0 here, so Session["KeyVal"] holds 0 until
        // AddDataFromDBToXMLFile stores the generated ID.
        HttpContext.Current.Session["KeyVal"] = AccountID;
        using (SqlConnection myConnection = new SqlConnection(ConfigurationManager.AppSettings["DBConnectionDefault"]))
        {
            if (myConnection.State == System.Data.ConnectionState.Open)
            {
                myConnection.Close();
            }
            myConnection.Open();
            SqlCommand myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
            {
                myCommand.CommandText = "Update_Trans_NSDLOfflineAccount";
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@dp", Session["usersegid"].ToString());
                myCommand.Parameters.AddWithValue("@doc", EditClientDataSet.GetXml());
                myCommand.Parameters.AddWithValue("@userid", Session["userid"].ToString());
                myCommand.Parameters.AddWithValue("@DataTableName", "/NewDataSet/NsdlOfflineAccountNew");
            }
            else
            {
                myCommand.CommandText = "Insert_Trans_NSDLOfflineAccount";
                myCommand.CommandType = CommandType.StoredProcedure;
                myCommand.Parameters.AddWithValue("@dp", Session["usersegid"].ToString());
                // datatemp holds every row read from the staging file, so all entries staged there
                // are sent in this one call under the NsdlOfflineAccount element path.
                myCommand.Parameters.AddWithValue("@doc", datatemp.GetXml());
                myCommand.Parameters.AddWithValue("@userid", Session["userid"].ToString());
                myCommand.Parameters.AddWithValue("@DataTableName",  "/NewDataSet/NsdlOfflineAccount");
            }
            SqlDataAdapter myAdapter = new SqlDataAdapter();
            myAdapter.SelectCommand = myCommand;
            myCommand.CommandTimeout = 0;
            // Reset drops every table ds held before, including OfflineAccountTable, so ds ends up
            // with only the procedure's result sets.
            ds.Reset();
            myAdapter.Fill(ds);
            myAdapter.Dispose();
            this.ViewState["dataset"] = ds;
        }
        if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
        {
            return;
        }
        else
        {
            // The adapter names an unnamed result column Column1; the generated ID is expected in
            // the first row of the second result set.
            GeneratedAccID = Convert.ToInt32(ds.Tables[1].Rows[0]["Column1"]);
            NsdlOfflineAccount_ID = GeneratedAccID.ToString();
            try
            {
                if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
                {
                    // With the staging file gone, the next new entry starts a fresh file through
                    // the last branch of AddDataToXMLFile.
                    System.IO.File.Delete(Server.MapPath(OfflineClient_XMLPATH));
                }
            }
            catch (Exception Ex)
            {

            }
        }
    }
    #endregion

    #region function : cancel button's click.
    protected void btnCancel_Click(object sender, EventArgs e)
    {
    }
    #endregion
    #region DDL Bind function
    /// <summary>
    /// Loads the two lookup lists from the static code table. Beneficiary items carry 'TypeCode -
    /// SubTypeCode', e.g. '1 - 3', as their first column, which AddDataToXMLFile later splits on
    /// the hyphen. A '--Select--' item with value 0 is put at the top of each list.
    /// </summary>
    public void DDLBind()
    {
        string[,] Masterdata = oDBEngine.GetFieldValue("master_nsdlstaticdatacode", "CAST(nsdlstaticdata_TypeCode AS varchar) +' - '+ CAST(nsdlstaticdata_SubTypeCode AS varchar ) as a,nsdlstaticdata_Description", "nsdlstaticdata_fieldName = 'Beneficiary Type / Sub type'", 2, "nsdlstaticdata_Description");
        oDBEngine.AddDataToDropDownList(Masterdata, BeneficiaryTypeSubtype);
        BeneficiaryTypeSubtype.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
        Masterdata = oDBEngine.GetFieldValue("master_nsdlstaticdatacode", "NSDLStaticData_ID as a,nsdlstaticdata_Description", "nsdlstaticdata_fieldName = 'Occupation'", 2, "nsdlstaticdata_Description");
        oDBEngine.AddDataToDropDownList(Masterdata, Occupation);
        Occupation.Items.Insert(0, new System.Web.UI.WebControls.ListItem("--Select--", "0"));
    }
    #endregion

    /// <summary>
    /// Fills the general-tab controls from row 0 of a string grid whose 18 columns hold, in order:
    /// short name, occupation, address preference, local address flag, group ID, send-group flag,
    /// branch ID, send-branch flag, beneficiary type, subtype, sender references 1 and 2, account
    /// category, commodity flag, auth flag, standing instruction, CorrespondingBPID and the foreign
    /// correspondence flag. Any exception, such as an unparsable ID or a grid that is too short, is
    /// caught, and the controls not yet reached are left as they are.
    /// </summary>
    public void ValueAllocation(String[,] ContactData)
    {
        string AccountCategory1;
        string[,] GroupValue, BranchValue, BeneficiaryType;
        int index = 0;
        int groupId = 0;
        int branchId = 0;
        int BeneficiaryTypeID = 0;
        int BeneficiarySubTypeID = 0;

        try
        {
            ShortName.Text = ContactData[0, 0];
            Occupation.SelectedIndex = Occupation.Items.IndexOf(Occupation.Items.FindByValue(ContactData[0, 1].ToString()));
            switch (ContactData[0, 2])
            {
                case "Y":
                    AddressPreference.SelectedIndex = 0;
                    break;
                case "N":
                    AddressPreference.SelectedIndex = 1;
                    break;
            }
            switch (ContactData[0, 3])
            {
                case "Y":
                    LocalAddPresent.SelectedIndex = 0;
                    break;
                case "N":
                    LocalAddPresent.SelectedIndex = 1;
                    break;
            }
            groupId = Convert.ToInt32(ContactData[0, 4], 10);
            GroupValue = oDBEngine.GetFieldValue("tbl_master_groupMaster", "gpm_Type, LTRIM(RTRIM(gpm_Description))+'['+LTRIM(RTRIM(gpm_code))+']' as gpm_Des", "gpm_id = " + groupId, 2);
            GroupType.Text = GroupValue[0, 0];
            GroupID.Text = GroupValue[0, 1];
            if (ContactData[0, 5] == "Y")
            {
                SendGroupAsRef2.Checked = true;
            }
            else
            {
                SendGroupAsRef2.Checked = false;
            }
            branchId = Convert.ToInt32(ContactData[0, 6], 10);
            BranchValue = oDBEngine.GetFieldValue("tbl_master_branch", "LTRIM(RTRIM(branch_description))+'['+LTRIM(RTRIM(branch_code))+']' as brn_des ", "branch_id = " + branchId, 1);
            BranchID.Text = BranchValue[0, 0];
            if (ContactData[0, 7] == "Y")
            {
                SendBranchAsRef1.Checked = true;
            }
            else
            {
                SendBranchAsRef1.Checked = false;
            }
            BeneficiaryTypeID = Convert.ToInt32(ContactData[0, 8], 10);
            BeneficiarySubTypeID = Convert.ToInt32(ContactData[0, 9], 10);
            BeneficiaryType = oDBEngine.GetFieldValue("master_nsdlstaticdatacode", "nsdlstaticdata_Description", "nsdlstaticdata_fieldName = 'Beneficiary Type / Sub type' and NsdlStaticData_TypeCode = " + BeneficiaryTypeID + " and NsdlStaticData_SubTypeCode = " + BeneficiarySubTypeID + "", 1);
            // The description found for the type and subtype pair is matched against item text
            // rather than value, because the item values have the 'type - subtype' form.
            BeneficiaryTypeSubtype.SelectedIndex = BeneficiaryTypeSubtype.Items.IndexOf(BeneficiaryTypeSubtype.Items.FindByText(BeneficiaryType[0, 0]));

            SenderReference1.Text = ContactData[0, 10];
            SenderReference2.Text = ContactData[0, 11];
            AccountCategory1 = ContactData[0, 12].ToString();
            switch (AccountCategory1)
            {
                case "01":
                    index = 1;
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                    break;
                case "02":
                    index = 2;
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                    break;
                case "03":
                    index = 3;
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                    break;
            }
            AccountCategory.SelectedIndex = index;
            CommodityFlag.SelectedIndex = CommodityFlag.Items.IndexOf(CommodityFlag.Items.FindByValue(ContactData[0, 13]));
            AuthFlag.SelectedIndex = AuthFlag.Items.IndexOf(AuthFlag.Items.FindByValue(ContactData[0, 14]));
            StandingInstruction.SelectedIndex = StandingInstruction.Items.IndexOf(StandingInstruction.Items.FindByValue(ContactData[0, 15]));
            CorrespondingBPID.Text = ContactData[0, 16];
            FornCorrsAddPresent.SelectedIndex = FornCorrsAddPresent.Items.IndexOf(FornCorrsAddPresent.Items.FindByValue(ContactData[0, 17]));
        }
        catch
        {
        }
    }
    /// <summary>
    /// Binds GroupType to the distinct group types, with the same column for text and value; with
    /// no rows it binds a null source, so the list shows nothing.
    /// </summary>
    public void groupBind()
    {
        dtGroupFrom = Fetch_GroupType();
        // Clearing first keeps a repeated bind from appending to the old items.
        GroupType.Items.Clear();
        if (dtGroupFrom.Rows.Count > 0)
        {
            GroupType.DataSource = dtGroupFrom;
            GroupType.TextField = "d";
            GroupType.ValueField = "gpm_type";
            GroupType.DataBind();
        }
        else
        {
            GroupType.DataSource = null;
            GroupType.DataBind();
        }
    }
    private DataTable Fetch_GroupType()
    {
        // Both selected columns are gpm_type; the alias d serves as the text field.
        DataTable dtGroupType = oDBEngine.GetDataTable("tbl_master_groupMaster", "distinct gpm_type as d,  gpm_type ", null, "gpm_type");
        return dtGroupType;
    }

    /// <summary>
    /// Adds 68 string columns to OfflineAccountTable, plus NsdlOfflineAccount_ID at the front when
    /// id &gt; 0. This order is the order the row arrays in addRowsToDataTable and addRowsToDataSet
    /// follow and the order written to the XML files, so a new column must go in the same position
    /// in all of them.
    /// </summary>
    public void createXMLFileStructure(int id)
    {
        if (id > 0)
        {
            // Only the per-record layout has an ID column; the staging file for new entries has
            // none, because the ID is not known before the insert.
            OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ID", typeof(System.String)));
        }
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FinYear", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_CompanyID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_DPID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BranchID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SendBranchAsRef1", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_GroupID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SendGroupAsRef2", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_AccountCategory", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BeneficiaryType", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BeneficiarySubType", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ShortName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_Occupation", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_CorrespondingBPID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderFatherHusbandName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderFatherHusbandName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderFatherHusbandName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_AddressPreference", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderPAN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderPAN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderPAN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_NomineeGaurdianIndicator", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_NomineeGaurdianName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_NomineeMinorIndicator", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_MinorNomineeGaurdianName", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_DOBMinor", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_DOBMinorNominee", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_StandingInstruction", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BankID", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BankAccountType", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BenBankAccountNumber", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_RBIReference", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_RBIApprovalDate", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SEBIRegn", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_TaxDeductionStatus", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_LocalAddPresent", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_BankAddPresent", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_NomGaurdAddPresent", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_MinorNomGaurdAddPresent", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FornCorrsAddPresent", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderAuthSignatoriesN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderAuthSignatoriesN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderAuthSignatoriesN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SenderReference1", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SenderReference2", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderPOAMappingN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderEmail", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderMobile", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderSMSFacility", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderAuthFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderPANFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderPOAMappingN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderEmail", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderMobile", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderSMSFacility", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderAuthFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_SecondHolderPANFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderPOAMappingN", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderEmail", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderMobile", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderSMSFacility", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderAuthFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_ThirdHolderPANFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_CommodityFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_AuthFlag", typeof(System.String)));
        OfflineAccountTable.Columns.Add(new DataColumn("NsdlOfflineAccount_FirstHolderNoNominationFlag", typeof(System.String)));
    }
    /// <summary>
    /// Copies the general-tab controls and session context into the staging fields, then writes
    /// them to XML. For an existing record it rewrites the per-record file from one new row and
    /// puts the result in session. For a new entry it appends the row to the per-user staging file,
    /// or creates that file, and keeps its contents in datatemp for SaveDB.
    /// </summary>
    private void AddDataToXMLFile()
    {
        OfflineAccountTable = ds.Tables.Add();
        char[] splitter = { '-' };
        // ListControl.Text returns the selected item's value, expected as 'TypeCode -
        // SubTypeCode'; '4 - 12' splits into '4 ' and ' 12', which are trimmed to '4' and '12'. A
        // value with no hyphen yields one part, so reading index 1 throws
        // IndexOutOfRangeException.
        String BeneficiaryTypeData = BeneficiaryTypeSubtype.Text;
        string[] SplittedBeneficiaryTypeData = BeneficiaryTypeData.Split(splitter);
        string BeneficiaryType, BeneficiarySubType;
        BeneficiaryType = SplittedBeneficiaryTypeData[0].Trim();
        BeneficiarySubType = SplittedBeneficiaryTypeData[1].Trim();

        if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
        {
            NsdlOfflineAccount_ID = Request.QueryString["id"].ToString();
        }
        // Year, company and DPID come from the user's session rather than from controls, so those
        // session keys must be set before saving.
        NsdlOfflineAccount_FinYear = Session["LastFinYear"].ToString();
        NsdlOfflineAccount_CompanyID = Session["LastCompany"].ToString();
        NsdlOfflineAccount_DPID = Session["usersegid"].ToString();
        // Branch and group IDs come from the hidden fields; the visible search boxes hold the
        // 'description[code]' labels.
        NsdlOfflineAccount_BranchID = HiddenBranchID.Value;
        NsdlOfflineAccount_SendBranchAsRef1 = SendBranchAsRef1.Checked ? "Y" : "N";
        NsdlOfflineAccount_GroupID = HiddenGroupID.Value;
        NsdlOfflineAccount_SendGroupAsRef2 = SendGroupAsRef2.Checked ? "Y" : "N";
        NsdlOfflineAccount_AccountCategory = AccountCategory.SelectedValue.ToString();
        NsdlOfflineAccount_BeneficiaryType = BeneficiaryType;
        NsdlOfflineAccount_BeneficiarySubType = BeneficiarySubType;
        NsdlOfflineAccount_ShortName = ShortName.Text.Trim();
        NsdlOfflineAccount_Occupation = Occupation.SelectedValue;
        NsdlOfflineAccount_CorrespondingBPID = CorrespondingBPID.Text.Trim();
        NsdlOfflineAccount_AddressPreference = AddressPreference.SelectedValue.ToString();
        NsdlOfflineAccount_LocalAddPresent = LocalAddPresent.SelectedValue.ToString();
        NsdlOfflineAccount_CommodityFlag = CommodityFlag.SelectedValue.ToString();
        NsdlOfflineAccount_AuthFlag = AuthFlag.SelectedValue.ToString();
        NsdlOfflineAccount_FornCorrsAddPresent = FornCorrsAddPresent.SelectedValue.ToString();
        NsdlOfflineAccount_StandingInstruction = StandingInstruction.SelectedValue;
        // With the checkbox ticked, the branch label replaces the typed sender reference and is
        // echoed back into the box; otherwise the typed value is kept, trimmed.
        if (NsdlOfflineAccount_SendBranchAsRef1 == "Y")
        {
            NsdlOfflineAccount_SenderReference1 = BranchID.Text;
            SenderReference1.Text = NsdlOfflineAccount_SenderReference1;
        }
        else
        {
            NsdlOfflineAccount_SenderReference1 = SenderReference1.Text.Trim();
        }
        if (NsdlOfflineAccount_SendGroupAsRef2 == "Y")
        {
            NsdlOfflineAccount_SenderReference2 = GroupID.Text;
            SenderReference2.Text = NsdlOfflineAccount_SenderReference2;
        }
        else
        {
            NsdlOfflineAccount_SenderReference2 = SenderReference2.Text.Trim();
        }
        if (Request.QueryString["id"] != null && Request.QueryString["id"] != "ADD")
        {
            if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
            {
                try
                {
                    System.IO.File.Delete(Server.MapPath(OfflineClient_XMLPATH));
                }
                catch (Exception Ex)
                {

                }
            }
            // This second Tables.Add makes OfflineAccountTable the table ds names Table2, which
            // addRowsToDataTable(1) renames to NsdlOfflineAccountNew before it is written.
            OfflineAccountTable = ds.Tables.Add();
            createXMLFileStructure(1);
            addRowsToDataTable(1);
            ds.Tables["NsdlOfflineAccountNew"].WriteXml(Server.MapPath(OfflineClient_XMLPATH));
            // Reading the file back gives DataInserted the NewDataSet root and
            // NsdlOfflineAccountNew table that btnSave_Click and btnSaveDB_Click expect to find in
            // session.
            DataInserted.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
            Session["DataInserted"] = null;
            Session["DataInserted"] = DataInserted;
            Session["OfflineClient_XMLPATH"] = null;
            Session["OfflineClient_XMLPATH"] = OfflineClient_XMLPATH;
        }
        else
        {
            // An existing staging file already holds rows from earlier saves, so the new row is
            // appended to them rather than replacing them.
            if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
            {
                datatemp.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
                addRowsToDataSet(0);
                datatemp.WriteXml(Server.MapPath(OfflineClient_XMLPATH));
            }
            else
            {
                // Without a file, the layout has no ID column. ds.WriteXml writes the whole
                // DataSet, which at this point holds only the renamed NsdlOfflineAccount table,
                // and reading it back gives datatemp the same rows for SaveDB.
                createXMLFileStructure(0);
                addRowsToDataTable(0);
                ds.WriteXml(Server.MapPath(OfflineClient_XMLPATH));
                datatemp.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
            }
        }
    }
    /// <summary>
    /// Runs after SaveDB has inserted a new entry. It builds a one-row table with the ID column
    /// from the staging fields and the generated ID, writes it to the per-record file named after
    /// that ID, and puts the DataSet, path and ID into session so that later saves edit this
    /// record.
    /// </summary>
    private void AddDataFromDBToXMLFile()
    {
        OfflineAccountTable = ds.Tables.Add();
        createXMLFileStructure(1);
        addRowsToDataTable(1);
        // Example: user 7 and generated ID 15 give
        // '../Documents/NSDLOfflineClientXML/7offlineClientID15.xml', the same path Page_Load and
        // btnSaveDB_Click rebuild from those two parts.
        OfflineClient_XMLPATH = "../Documents/NSDLOfflineClientXML/" + HttpContext.Current.Session["userid"].ToString() + "offlineClientID" + GeneratedAccID.ToString() + ".xml";
        ds.Tables["NsdlOfflineAccountNew"].WriteXml(Server.MapPath(OfflineClient_XMLPATH));
        DataInserted.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
        Session["DataInserted"] = null;
        Session["DataInserted"] = DataInserted;
        Session["OfflineClient_XMLPATH"] = null;
        Session["OfflineClient_XMLPATH"] = OfflineClient_XMLPATH;
        // From here on Session["KeyVal"] is not null, so the next btnSave_Click takes its edit
        // branch.
        HttpContext.Current.Session["KeyVal"] = GeneratedAccID;

    }

    /// <summary>
    /// Loads the per-record XML for the given ID into EditClientDataSet, puts it and its path in
    /// session for later saves, and copies the first row's general-tab columns into the controls.
    /// Unlike EditOfflineClient, it also restores the hidden branch and group IDs that saves read
    /// back, and on any exception it shows an alert in the browser.
    /// </summary>
    public void ValueAllocationFromXML(int ID)
    {
        string AccountCategory1;
        string[,] GroupValue, BranchValue, BeneficiaryType;
        int index = 0;
        int groupId = 0;
        int branchId = 0;
        int BeneficiaryTypeID = 0, BeneficiarySubTypeID = 0;

        #region Offline Client Entry Pannel
        OfflineClient_XMLPATH = "../Documents/NSDLOfflineClientXML/" + Session["userid"].ToString() + "offlineClientID" + ID.ToString() + ".xml";
        try
        {
            if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
            {
                EditClientDataSet.ReadXml(Server.MapPath(OfflineClient_XMLPATH));
                EditClient = EditClientDataSet.Tables["NsdlOfflineAccountNew"];
                Session["DataInserted"] = null;
                Session["DataInserted"] = EditClientDataSet;
                Session["OfflineClient_XMLPATH"] = null;
                Session["OfflineClient_XMLPATH"] = OfflineClient_XMLPATH;

                // The hidden IDs are restored first and trimmed, because AddDataToXMLFile and
                // AddNewValuesToXML_General save these hidden values rather than the label text
                // shown in the boxes.
                HiddenBranchID.Value = EditClient.Rows[0]["NsdlOfflineAccount_BranchID"].ToString().Trim();
                branchId = Convert.ToInt32(HiddenBranchID.Value, 10);
                BranchValue = oDBEngine.GetFieldValue("tbl_master_branch", "LTRIM(RTRIM(branch_description))+'['+LTRIM(RTRIM(branch_code))+']' as brn_des ", "branch_id = " + branchId, 1);
                BranchID.Text = BranchValue[0, 0];

                HiddenGroupID.Value = EditClient.Rows[0]["NsdlOfflineAccount_GroupID"].ToString().Trim();
                groupId = Convert.ToInt32(HiddenGroupID.Value, 10);
                GroupValue = oDBEngine.GetFieldValue("tbl_master_groupMaster", "gpm_Type, LTRIM(RTRIM(gpm_Description))+'['+LTRIM(RTRIM(gpm_code))+']' as gpm_Des", "gpm_id = " + groupId, 2);
                GroupType.Text = GroupValue[0, 0];
                GroupID.Text = GroupValue[0, 1];

                ShortName.Text = EditClient.Rows[0]["NsdlOfflineAccount_ShortName"].ToString().Trim();
                Occupation.SelectedIndex = Occupation.Items.IndexOf(Occupation.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_Occupation"].ToString()));
                switch (EditClient.Rows[0]["NsdlOfflineAccount_AddressPreference"].ToString())
                {
                    case "Y":
                        AddressPreference.SelectedIndex = 0;
                        break;
                    case "N":
                        AddressPreference.SelectedIndex = 1;
                        break;
                }
                switch (EditClient.Rows[0]["NsdlOfflineAccount_LocalAddPresent"].ToString())
                {
                    case "Y":
                        LocalAddPresent.SelectedIndex = 0;
                        break;
                    case "N":
                        LocalAddPresent.SelectedIndex = 1;
                        break;
                }


                // "Y", after trimming, ticks the box; any other value, including an empty one,
                // clears it.
                if (EditClient.Rows[0]["NsdlOfflineAccount_SendGroupAsRef2"].ToString().Trim() == "Y")
                {
                    SendGroupAsRef2.Checked = true;
                }
                else
                {
                    SendGroupAsRef2.Checked = false;
                }


                if (EditClient.Rows[0]["NsdlOfflineAccount_SendBranchAsRef1"].ToString().Trim() == "Y")
                {
                    SendBranchAsRef1.Checked = true;
                }
                else
                {
                    SendBranchAsRef1.Checked = false;
                }
                // Both codes must parse as base-10 integers; a failure jumps to the catch and
                // leaves the later controls unset.
                BeneficiaryTypeID = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_BeneficiaryType"].ToString().Trim(), 10);
                BeneficiarySubTypeID = Convert.ToInt32(EditClient.Rows[0]["NsdlOfflineAccount_BeneficiarySubType"].ToString().Trim(), 10);
                BeneficiaryType = oDBEngine.GetFieldValue("master_nsdlstaticdatacode", "nsdlstaticdata_Description", "nsdlstaticdata_fieldName = 'Beneficiary Type / Sub type' and NsdlStaticData_TypeCode = " + BeneficiaryTypeID + " and NsdlStaticData_SubTypeCode = " + BeneficiarySubTypeID + "", 1);
                BeneficiaryTypeSubtype.SelectedIndex = BeneficiaryTypeSubtype.Items.IndexOf(BeneficiaryTypeSubtype.Items.FindByText(BeneficiaryType[0, 0]));

                SenderReference1.Text = EditClient.Rows[0]["NsdlOfflineAccount_SenderReference1"].ToString();
                SenderReference2.Text = EditClient.Rows[0]["NsdlOfflineAccount_SenderReference2"].ToString();
                AccountCategory1 = EditClient.Rows[0]["NsdlOfflineAccount_AccountCategory"].ToString();
                switch (AccountCategory1)
                {
                    case "01":
                        index = 1;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                    case "02":
                        index = 2;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                    case "03":
                        index = 3;
                        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "ShowHide", "<script>setBPID(" + AccountCategory1 + ")</script>");
                        break;
                }
                AccountCategory.SelectedIndex = index;
                // Commodity, auth, standing instruction and foreign correspondence values are
                // matched by item value, so a stored value missing from a list clears that list's
                // selection.
                CommodityFlag.SelectedIndex = CommodityFlag.Items.IndexOf(CommodityFlag.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_CommodityFlag"].ToString()));
                AuthFlag.SelectedIndex = AuthFlag.Items.IndexOf(AuthFlag.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_AuthFlag"].ToString()));
                StandingInstruction.SelectedIndex = StandingInstruction.Items.IndexOf(StandingInstruction.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_StandingInstruction"].ToString()));
                CorrespondingBPID.Text = EditClient.Rows[0]["NsdlOfflineAccount_CorrespondingBPID"].ToString().Trim();
                FornCorrsAddPresent.SelectedIndex = FornCorrsAddPresent.Items.IndexOf(FornCorrsAddPresent.Items.FindByValue(EditClient.Rows[0]["NsdlOfflineAccount_FornCorrsAddPresent"].ToString()));
            }
        }
        catch (Exception a)
        {
            // Any failure after the file is found, such as a missing column, an empty table or an
            // unparsable ID, ends here, with the controls filled only up to the failing step.
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "LoadError", "<script>alert('The client could not be loaded.');</script>");
        }
        #endregion
    }

    /// <summary>
    /// Used by btnSave_Click once a record key is in session. It overwrites the general-tab columns
    /// of the first row of NsdlOfflineAccountNew with the control values and rewrites the
    /// per-record file from that table. Columns this page does not edit, such as holder or nominee
    /// data, keep what the row already held.
    /// </summary>
    public void AddNewValuesToXML_General()
    {
        char[] splitter = { '-' };
        String BeneficiaryTypeData = BeneficiaryTypeSubtype.Text;
        string[] SplittedBeneficiaryTypeData = BeneficiaryTypeData.Split(splitter);
        string BeneficiaryType, BeneficiarySubType;
        BeneficiaryType = SplittedBeneficiaryTypeData[0].Trim();
        BeneficiarySubType = SplittedBeneficiaryTypeData[1].Trim();
        // NsdlOfflineAccountNew is a table of DataInserted, so these assignments change the
        // DataSet that is put back into session below.
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_BranchID"] = HiddenBranchID.Value;
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_SendBranchAsRef1"] = SendBranchAsRef1.Checked ? "Y" : "N";
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_GroupID"] = HiddenGroupID.Value;
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_SendGroupAsRef2"] = SendGroupAsRef2.Checked ? "Y" : "N";
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_AccountCategory"] = AccountCategory.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_BeneficiaryType"] = BeneficiaryType;
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_BeneficiarySubType"] = BeneficiarySubType;
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_ShortName"] = ShortName.Text.Trim();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_Occupation"] = Occupation.SelectedValue;
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_CorrespondingBPID"] = CorrespondingBPID.Text.Trim();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_AddressPreference"] = AddressPreference.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_LocalAddPresent"] = LocalAddPresent.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_CommodityFlag"] = CommodityFlag.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_AuthFlag"] = AuthFlag.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_FornCorrsAddPresent"] = FornCorrsAddPresent.SelectedValue.ToString();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_StandingInstruction"] = StandingInstruction.SelectedValue;
        // Unlike AddDataToXMLFile, the sender references are taken from the boxes as typed, with
        // no branch or group label substituted when the checkboxes are ticked.
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_SenderReference1"] = SenderReference1.Text.Trim();
        NsdlOfflineAccountNew.Rows[0]["NsdlOfflineAccount_SenderReference2"] = SenderReference2.Text.Trim();
        Session["DataInserted"] = null;
        Session["DataInserted"] = DataInserted;
        try
        {
            if (System.IO.File.Exists(Server.MapPath(OfflineClient_XMLPATH)))
            {
                System.IO.File.Delete(Server.MapPath(OfflineClient_XMLPATH));
            }
        }
        catch (Exception Ex)
        {

        }
        // Only the NsdlOfflineAccountNew table is written, under a root element named after its
        // DataSet, which is the layout ValueAllocationFromXML reads back.
        DataInserted.Tables["NsdlOfflineAccountNew"].WriteXml(Server.MapPath(OfflineClient_XMLPATH));
    }
    #endregion
}

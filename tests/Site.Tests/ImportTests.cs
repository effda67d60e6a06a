/*
 * Uploads sample files from tests/data through four import pages and checks each page's message,
 * the rows written and the files left on disk. Upload signs in, loads the page and posts the file
 * with the page's submit button, so each call starts a fresh session. Leftovers collects files
 * written in the upload folders since a moment just before an upload, which lets the failure tests
 * assert that no copy stays behind. The CDSL test shifts the sample's years into the current
 * financial year before uploading, and the INAX test turns the debug setting on only around its
 * own upload.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>The four imports: each takes a sample file of tests/data/ through its page.</summary>
public class ImportTests
{
    static byte[] Data(string name) => File.ReadAllBytes(Path.Combine(WebForm.Root(), "tests", "data", name));
    /// <summary>
    /// Broken is shared by three pages; Empty is a zero-length file.
    /// </summary>
    static readonly byte[] Broken = Data("broken.csv"), Empty = [];

    /// <summary>Files written since then to the folders the uploads are saved and copied to (SaveCSV, SaveCSVsql).</summary>
    static string[] Leftovers(DateTime since) => new[] { Path.Combine(WebForm.Root(), "src", "Upload"), "/tmp/backoffice/import" }
        .SelectMany(Directory.GetFiles).Where(f => File.GetLastWriteTime(f) >= since).ToArray();

    /// <summary>
    /// BtnSave is the submit button on every page these tests post to.
    /// </summary>
    static WebForm Upload(string page, string field, string name, byte[] file, string submit = "BtnSave") =>
        WebForm.SignIn().Get("management/" + page).Post(submit: submit, fileField: field, fileName: name, file: file);

    [Fact]
    public void CdslSettlementsOfTheFinancialYearAreLoaded()
    {
        var today = DateTime.Today;
        // The financial year starts on 1 April: on 31 March 2027 today is not later than the
        // cutoff, so fy is 2026; on 1 April 2027, fy is 2027.
        int fy = today > new DateTime(today.Year, 3, 31) ? today.Year : today.Year - 1;
        var page = WebForm.SignIn().Get("management/cdslImpSattlement.aspx");
        Assert.Equal($"01-04-{fy}", page.Fields["txtstartDate"]);
        Assert.Equal($"31-03-{fy + 1}", page.Fields["txtendDate"]);
        // The sample's dates moved into the current financial year (the sample is written for 2026-2027).
        string sample = Regex.Replace(Encoding.UTF8.GetString(Data("cdsl_settlement.csv")), @"\b(202[567])-", m => int.Parse(m.Groups[1].Value) - 2026 + fy + "-");
        page.Post(submit: "BtnSave", fileField: "OFDSelectFile", fileName: "cdsl_settlement.csv", file: Encoding.UTF8.GetBytes(sample));
        Assert.Contains("File cdsl_settlement.csv Successfully Updated", page.Html);
        // The shift maps 2025, 2026 and 2027 to fy-1, fy and fy+1, so with fy 2027 the trade date
        // 2026-12-17 becomes 2027-12-17; the pattern needs a hyphen after the year, so settlement
        // numbers such as 2026246 stay as they are.
        Assert.Equal($"11|NR|2026246|{fy}-12-17|{fy}-12-18|{fy}-12-21|1", WebForm.Sql("select concat_ws('|', CdslSettlement_CCID, CdslSettlement_MarketType, " +
            "CdslSettlement_Number, CdslSettlement_TradeDate, CdslSettlement_PayinDate, CdslSettlement_PayoutDate, CdslSettlement_ModifyUser) " +
            "from Master_CdslSettlement where CdslSettlement_Number = '2026246'"));
        Assert.Equal("2", WebForm.Sql("select count(*) from Master_CdslSettlement where CdslSettlement_Number in ('2026245', '2026950')"));
        Assert.Equal("0", WebForm.Sql("select count(*) from Master_CdslSettlement where CdslSettlement_Number = '2025001'"));
    }

    [Fact]
    public void CdslBrokenOrEmptyFileCanNotBeUpdated()
    {
        // Broken and empty files give the same refusal.
        Assert.Contains("File cdsl_broken.csv Can not be Updated", Upload("cdslImpSattlement.aspx", "OFDSelectFile", "cdsl_broken.csv", Broken).Html);
        Assert.Contains("File cdsl_empty.csv Can not be Updated", Upload("cdslImpSattlement.aspx", "OFDSelectFile", "cdsl_empty.csv", Empty).Html);
    }

    [Fact]
    public void NscclMarginsAreImportedForTheCompanyAndSegment()
    {
        var page = Upload("frm_NSCCLMarginFO.aspx", "MarketStatsSelectFile", "nsccl_margin_fo.csv", Data("nsccl_margin_fo.csv"));
        Assert.Contains("alert('File Imported Successfully!')", page.Html);
        // All three sample rows land under the signed-in company and segment 2, and the largest
        // total margin shows the amounts were read.
        Assert.Equal("3|156250.75", WebForm.Sql("select count(*) || '|' || max(NSCCLMarginFO_TotalMargin) from Trans_NSCCLMarginFO " +
            "where NSCCLMarginFO_CompanyID = 'COR0000001' and NSCCLMarginFO_SegmentID = 2 and NSCCLMarginFO_Date = '2026-12-17'"));
    }

    [Fact]
    public void NscclEmptyUploadIsRefusedAndBrokenFileImportsNothing()
    {
        // An empty file is refused before any import starts.
        Assert.Contains("alert('Selected File Cannot Be Blank!')", Upload("frm_NSCCLMarginFO.aspx", "MarketStatsSelectFile", "nsccl_empty.csv", Empty).Html);
        // The start time is set a second back so that files written during the upload are at or
        // after it.
        var start = DateTime.Now.AddSeconds(-1);
        Assert.Contains("alert('Error importing. Please try again')", Upload("frm_NSCCLMarginFO.aspx", "MarketStatsSelectFile", "nsccl_broken.csv", Broken).Html);
        Assert.Empty(Leftovers(start));
        Assert.Equal("0", WebForm.Sql("select count(*) from Trans_NSCCLMarginFO where NSCCLMarginFO_Date = '2026-12-18'"));
    }

    [Fact]
    public void InaxRatesOfKnownProductsAreStoredAndUnknownOnesListed()
    {
        var start = DateTime.Now.AddSeconds(-2);
        // The setting is turned on for segment 2 only, while the finally block sets it back to '0'
        // in every segment, even if the upload throws.
        WebForm.Sql("update tbl_master_globalSettings set GlobalSettings_Value = '1' where GlobalSettings_SegmentID = 2 and GlobalSettings_Name = 'GS_DEBUGSTATE'");
        WebForm page;
        try { page = Upload("frm_INAXClosingRates.aspx", "OFDSelectFile", "inax_closing_rates.csv", Data("inax_closing_rates.csv")); }
        finally { WebForm.Sql("update tbl_master_globalSettings set GlobalSettings_Value = '0' where GlobalSettings_Name = 'GS_DEBUGSTATE'"); }
        Assert.Contains("alert('2 closing rate(s) imported, 1 product(s) not found.')", page.Html);
        // HideShowGrid('1') makes the page show the grid of products that were not found.
        Assert.Contains("HideShowGrid('1')", page.Html);
        Assert.Matches(@"<td>PLATINUM</td><td>17-12-2026</td><td>987\.6500</td>", page.Html);
        // string_agg is ordered by product id, so the expected text is stable.
        Assert.Equal("GOLD 2345.6700|SILVER 29.1234", WebForm.Sql("select string_agg(Products_ShortName || ' ' || INAXClosingRates_Rate, '|' order by Products_ID) " +
            "from Trans_INAXClosingRates join Master_Products on Products_ID = INAXClosingRates_ProductID where INAXClosingRates_Date = '2026-12-17'"));
        // With GS_DEBUGSTATE at 1 the exec text goes to the debug folder.
        var debug = new DirectoryInfo(Path.Combine(WebForm.Root(), "src", "ExportFiles", "ServerDebugging"));
        // Only debug files written during this test count; one of them must begin with the exec
        // text and a path in the import folder.
        Assert.Contains(debug.GetFiles("Import_INAXClosingRates*.txt").Where(f => f.LastWriteTime >= start).Select(f => File.ReadAllText(f.FullName)),
            text => text.StartsWith("exec Import_INAXClosingRates @Module='INAXClosingRates', @FilePath='/tmp/backoffice/import/"));
    }

    [Fact]
    public void InaxBrokenFileAlertsAndLeavesNoCopy()
    {
        var start = DateTime.Now.AddSeconds(-1);
        // The data line has two fields under a three-field header.
        var page = Upload("frm_INAXClosingRates.aspx", "OFDSelectFile", "inax_broken.csv", Encoding.UTF8.GetBytes("RateDate,Product,ClosingRate\n2026-12-18,GOLD\n"));
        Assert.Contains("alert('Error importing. Please try again')", page.Html);
        Assert.Empty(Leftovers(start));
    }

    [Fact]
    public void NclPledgeRecoDownloadsTheComparisonAsAWorkbook()
    {
        var page = Upload("Reco_NCLPledgeSec.aspx", "OFDSelectFile", "ncl_pledge.csv", Data("ncl_pledge.csv"));
        string strings = page.WorkbookStrings();
        // Each text must occur among the workbook's strings: the heading lines, a column name and
        // every comparison outcome.
        foreach (var text in new[] { "File Selected : ncl_pledge.csv", "Download By: Demo User", "Demo Broking Ltd", "DiffQty", "Amit Shah", "HDFC Bank Ltd",
            "INE040A01034", "Matched", "Quantity mismatch", "Not in NCL file", "Not in pledges held", "Chandan K Das" })
            Assert.Contains(text, strings);
    }

    [Fact]
    public void NclPledgeRecoEmptyOrBrokenFileGivesTheMessage()
    {
        Assert.Contains("No records found!!", Upload("Reco_NCLPledgeSec.aspx", "OFDSelectFile", "ncl_empty.csv", Empty).Html);
        var page = Upload("Reco_NCLPledgeSec.aspx", "OFDSelectFile", "ncl_broken.csv", Broken);
        // The parser's message names the field counts, and the page adds its own error line.
        Assert.Contains("has 3 fields, 5 expected", page.Html);
        Assert.Contains("Error Generating. Please try again", page.Html);
    }
}

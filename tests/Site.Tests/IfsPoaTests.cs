/*
 * Tests the IFS trading entity add and edit form and the CDSL power of attorney page, signing in
 * straight to each page's path. The entity tests post the company dropdown, then the source
 * segment, because each post reloads the next list and clears the fields that depend on it. They
 * then submit Button1 and compare the stored row read by Row. Saved recognises the success script,
 * the only sign in the page that a save happened.
 */
namespace Site.Tests;

/// <summary>management/frmAddEditIFS_TradingEntities.aspx and frmCdslPoaDetails.aspx (seed in db/60_ifs_poa.sql).</summary>
public class IfsPoaTests
{
    /// <summary>
    /// AcType is completed by each test as Add or as Edit with a docid.
    /// </summary>
    const string Entity = "management/frmAddEditIFS_TradingEntities.aspx?id=frmIFS_TradingEntities.aspx&AcType=";

    /// <summary>
    /// Returns words instead of a bool, so a failed assertion shows which outcome occurred.
    /// </summary>
    static string Saved(WebForm page) => page.Html.Contains("alert('Save Successfully');window.parent.location.href='frmIFS_TradingEntities.aspx';") ? "saved" : "not saved";

    /// <summary>
    /// Dates go through to_char so the comparison does not depend on how the driver prints dates;
    /// an entity saved without an end date reads back as 1900-01-01.
    /// </summary>
    static string Row(string where) => WebForm.Sql("select ifsentity_company, ifsentity_segment, ifsentity_sourcecompany, ifsentity_sourcesegment, " +
        "ifsentity_customerid, to_char(ifsentity_datefrom, 'YYYY-MM-DD'), to_char(ifsentity_dateto, 'YYYY-MM-DD') from master_ifstradingentity where " + where);

    [Fact]
    public void AddSavesTheEntityFromTheCompanySegmentAndTrader()
    {
        var page = WebForm.SignIn(returnPath: Entity + "Add");
        // A new entity's start date defaults to today in dd-MM-yyyy.
        Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), page.Fields["txtDateFrom"]);
        Assert.Contains("<option value=\"COR0000002\">Second Broking Ltd</option>", page.Html);
        page.Post("cmbCompSeg", set: new() { ["cmbCompSeg"] = "COR0000001" });
        Assert.Contains("<option value=\"2\">NSE-FO</option>", page.Html);
        // The trader fields sent with the segment change must come back empty.
        page.Post("cmbSrcSeg", set: new() { ["cmbSrcSeg"] = "2", ["txtTrader"] = "Amit", ["txtTrader_hidden"] = "CLA0000001" });
        Assert.Equal("", page.Fields["txtTrader"]);               // a new segment clears the trader
        page.Post(set: new() { ["txtTrader"] = "Tarun Trader [TRD001]", ["txtTrader_hidden"] = "TRD0000001", ["txtDateFrom"] = "03-02-2027" }, submit: "Button1");
        Assert.Equal("saved", Saved(page));
        // The newest row with the posted start date is the one just saved.
        Assert.Equal("COR0000001|2|COR0000001|2|TRD0000001|2027-02-03|1900-01-01", Row("ifsentity_datefrom = '2027-02-03' order by ifsentity_id desc limit 1"));
    }

    [Fact]
    public void EditShowsTheEntityAndSavesTheChanges()
    {
        // Split('\n')[0] keeps the first line of the output, the returned id.
        string id = WebForm.Sql("insert into master_ifstradingentity (ifsentity_company, ifsentity_segment, ifsentity_sourcecompany, ifsentity_sourcesegment, " +
            "ifsentity_customerid, ifsentity_datefrom, ifsentity_dateto) values ('COR0000001', 2, 'COR0000001', 1, 'TRD0000001', '2027-03-01', '1900-01-01') returning ifsentity_id").Split('\n')[0];
        // The company list holds the first ten companies; the entity's company comes after them.
        WebForm.Sql("insert into tbl_master_company select 'AAA00000' || lpad(n::text, 2, '0'), 'Other Broking ' || n from generate_series(1, 10) n");
        WebForm page;
        // finally removes the extra companies even if sign-in throws; the page's HTML is already
        // held, so the assertions run after the cleanup.
        try { page = WebForm.SignIn(returnPath: Entity + "Edit&docid=" + id); }
        finally { WebForm.Sql("delete from tbl_master_company where cmp_internalid like 'AAA%'"); }
        // The entity's company is still selected although it lies past the first ten.
        Assert.Contains("<option selected=\"selected\" value=\"COR0000001\">Demo Broking Ltd</option>", page.Html);
        Assert.Contains("<option selected=\"selected\" value=\"1\">NSE-CM</option>", page.Html);
        Assert.Equal("Tarun Trader [TRD001]", page.Fields["txtTrader"]);
        Assert.Equal("TRD0000001", page.Fields["txtTrader_hidden"]);
        Assert.Equal("01-03-2027", page.Fields["txtDateFrom"]);
        // The 1900-01-01 end date stored at insert is shown as an empty box.
        Assert.Equal("", page.Fields["txtDateTo"]);                // open
        // Post returns the page, so the segment change and the save chain in order.
        page.Post("cmbSrcSeg", set: new() { ["cmbSrcSeg"] = "2" })
            .Post(set: new() { ["txtTrader"] = "Chandan Das [UCC003]", ["txtTrader_hidden"] = "CLC0000003", ["txtDateTo"] = "31-03-2027" }, submit: "Button1");
        Assert.Equal("saved", Saved(page));
        // The source segment moves from 1 to 2, the trader is replaced and the end date is stored.
        Assert.Equal("COR0000001|2|COR0000001|2|CLC0000003|2027-03-01|2027-03-31", Row("ifsentity_id = " + id));
    }

    [Fact]
    public void SaveWithoutCompanySegmentOrTraderAlertsAndSavesNothing()
    {
        string count = WebForm.Sql("select count(*) from master_ifstradingentity");
        // Each submit fails at the first missing choice, so the alerts come in company, segment,
        // trader order.
        var page = WebForm.SignIn(returnPath: Entity + "Add").Post(submit: "Button1");
        Assert.Contains("alert('Please Select valid Source Company.');", page.Html);
        page.Post("cmbCompSeg", set: new() { ["cmbCompSeg"] = "COR0000001" }).Post(submit: "Button1");
        Assert.Contains("alert('Please Select valid Source Segment.');", page.Html);
        page.Post(set: new() { ["cmbSrcSeg"] = "1" }, submit: "Button1");
        Assert.Contains("alert('Trader can not be left blank.');", page.Html);
        Assert.Equal("not saved", Saved(page));
        Assert.Equal(count, WebForm.Sql("select count(*) from master_ifstradingentity"));
    }

    [Fact]
    public void PoaDetailsListTheClientsCdslPowersOfAttorney()
    {
        var page = WebForm.SignIn(returnPath: "management/frmCdslPoaDetails.aspx?Id=1&type=CDSL");
        Assert.Contains("2201090000000101", page.Html);
        Assert.Contains("Margin Pledge", page.Html);
        Assert.Contains("2201090000000102", page.Html);

        var other = WebForm.SignIn(returnPath: "management/frmCdslPoaDetails.aspx?Id=2&type=CDSL");
        // The status shows the page renders for client 2 rather than failing.
        Assert.Equal(200, (int)other.Response.StatusCode);
        Assert.DoesNotContain("IN300123POA0001", other.Html);     // her NSDL power of attorney
    }
}

/*
 * These tests cover the General page of the offline client, driven through a signed-in WebForm
 * browser, and they check the rendered HTML, the database through WebForm.Sql and the XML file on
 * disk. Add fills the form the way a user would, posts btnSave and then finds the new row by its
 * short name. For this reason each test builds a short name made unique with a GUID fragment, and
 * later counts rows with a like on that prefix. The page must follow this flow: the first btnSave
 * inserts a row and writes that account's XML file, later btnSave posts change only the file, and
 * btnSaveDB moves the file's values into the row. The file path is built from the checkout root,
 * so the tests read the same Documents folder the site writes to.
 */
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>The NSDL offline client's General tab: add through the XML file and the insert
/// procedure, then edit the file and send it to the update procedure.</summary>
public class OfflineClientTests
{
    /// <summary>
    /// The path is relative to WebForm.BaseUrl, and the id query selects the mode: ADD for a new
    /// entry, or an account ID to edit that account.
    /// </summary>
    const string Page = "management/OfflineClient/General.aspx";

    // The page's "../Documents/" is src/management/Documents/; the demo user (userid 1) has one file per account.
    static string Documents => Path.Combine(WebForm.Root(), "src", "management", "Documents");
    /// <summary>
    /// For account 57 the path ends in NSDLOfflineClientXML/1offlineClientID57.xml.
    /// </summary>
    static string XmlFile(string id) => Path.Combine(Documents, "NSDLOfflineClientXML", "1offlineClientID" + id + ".xml");
    /// <summary>
    /// The field is appended to the NsdlOfflineAccount_ prefix, so "ShortName" reads
    /// NsdlOfflineAccount_ShortName; a null column comes back from psql as "".
    /// </summary>
    static string Column(string id, string field) => WebForm.Sql($"select NsdlOfflineAccount_{field} from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = {id}");
    /// <summary>
    /// A field missing from Fields gives null, and that is how an unchecked checkbox shows, because
    /// Read leaves unchecked boxes out.
    /// </summary>
    static string Value(WebForm b, string name) => b.Fields.TryGetValue(name, out var v) ? v : null;

    /// <summary>Adds a client as a user does, with the IDs that the group and branch type-ahead lists fill. Returns the browser and the new ID.</summary>
    static (WebForm, string) Add(string shortName)
    {
        var b = WebForm.SignIn().Get(Page + "?id=ADD");
        // The hidden IDs are set directly because a browser's type-ahead script would fill them,
        // while the visible fields keep the "Name[CODE]" display text.
        b.Post(set: new()
        {
            ["GroupType"] = "Desk", ["GroupID"] = "Corporate Desk[CORP01]", ["HiddenGroupID"] = "2",
            ["BranchID"] = "Kolkata Branch[KOL]", ["HiddenBranchID"] = "2", ["SendBranchAsRef1"] = "on",
            ["SenderReference2"] = "REF-" + shortName, ["AccountCategory"] = "03", ["BeneficiaryTypeSubtype"] = "1 - 2",
            ["ShortName"] = shortName, ["Occupation"] = "12", ["CommodityFlag"] = "Y", ["StandingInstruction"] = "N",
        }, submit: "btnSave");
        Assert.Equal(200, (int)b.Response.StatusCode);
        // string_agg joins every matching ID with commas, so the digits-only match that follows
        // fails both when the name matched two rows and when it matched none, since none gives "".
        string id = WebForm.Sql($"select string_agg(NsdlOfflineAccount_ID::text, ',') from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ShortName = '{shortName}'");
        Assert.Matches("^[0-9]+$", id);
        return (b, id);
    }

    [Fact]
    public void AddMakesOneRowAndAnXmlFileNamedWithItsId()
    {
        // Eight hex characters of a GUID make the name unique across runs, so lookups by short
        // name and like 'name%' counts see only this test's rows.
        string name = "ADD" + Guid.NewGuid().ToString("N")[..8];
        var add = WebForm.SignIn().Get(Page + "?id=ADD");
        // The add page has to show the General tab and not the FirstHolder tab.
        Assert.Contains("data-name=\"General\"", add.Html);
        Assert.DoesNotContain("data-name=\"FirstHolder\"", add.Html);
        Assert.Contains("<option value=\"1 - 2\">Resident HUF</option>", add.Html);
        Assert.Contains("<option value=\"12\">Service</option>", add.Html);
        Assert.Contains("<option value=\"Family\">Family</option>", add.Html);

        var (b, id) = Add(name);
        // The regex takes the whole btnSaveDB tag, so any attribute containing "disabled" fails
        // the check.
        Assert.DoesNotContain("disabled", Regex.Match(b.Html, "<input[^>]*name=\"btnSaveDB\"[^>]*>").Value);
        // Trace of the expected row: group and branch IDs 2 and 2; SendBranchAsRef1 "on" stored as
        // Y; the unposted SendGroupAsRef2 stored as N; "1 - 2" split into type 1 and subtype 2;
        // reference 1 taken from the branch text. Fin year, company and DP ID are not among the
        // posted fields.
        Assert.Equal("2|2|Y|N|03|1|2|Kolkata Branch[KOL]|REF-" + name + "|12|Y|N|2026-2027|COR0000001|2",
            WebForm.Sql($"select concat_ws('|', NsdlOfflineAccount_GroupID, NsdlOfflineAccount_BranchID, NsdlOfflineAccount_SendBranchAsRef1, " +
                "NsdlOfflineAccount_SendGroupAsRef2, NsdlOfflineAccount_AccountCategory, NsdlOfflineAccount_BeneficiaryType, NsdlOfflineAccount_BeneficiarySubType, " +
                "NsdlOfflineAccount_SenderReference1, NsdlOfflineAccount_SenderReference2, NsdlOfflineAccount_Occupation, NsdlOfflineAccount_CommodityFlag, " +
                "NsdlOfflineAccount_StandingInstruction, NsdlOfflineAccount_FinYear, NsdlOfflineAccount_CompanyID, NsdlOfflineAccount_DPID) " +
                $"from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ID = {id}"));
        string xml = File.ReadAllText(XmlFile(id));
        Assert.Contains("<NsdlOfflineAccountNew>", xml);
        Assert.Contains("<NsdlOfflineAccount_ID>" + id + "</NsdlOfflineAccount_ID>", xml);
        Assert.Contains("<NsdlOfflineAccount_ShortName>" + name + "</NsdlOfflineAccount_ShortName>", xml);
        // The file must be named per account, so no shared 1offlineClient.xml may appear in
        // Documents.
        Assert.False(File.Exists(Path.Combine(Documents, "1offlineClient.xml")));

        // A second Save changes that account's file, not a new row; Save and exit sends it to the update procedure.
        b.Post(set: new() { ["ShortName"] = name + "X" }, submit: "btnSave");
        Assert.Contains("<NsdlOfflineAccount_ShortName>" + name + "X</NsdlOfflineAccount_ShortName>", File.ReadAllText(XmlFile(id)));
        b.Post(submit: "btnSaveDB");
        // A count of 1 for the like 'name%' pattern shows that Save and exit updated the row in
        // place and added no second row with the X name.
        Assert.Equal(name + "X|1", Column(id, "ShortName") + "|" + WebForm.Sql($"select count(*) from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ShortName like '{name}%'"));
    }

    [Fact]
    public void SaveWithoutABeneficiaryTypeAsksForItAndSavesNothing()
    {
        string name = "NBT" + Guid.NewGuid().ToString("N")[..8];
        // BeneficiaryTypeSubtype is not set, so it posts whichever option Read picked (the
        // selected one or the first), and that value is expected to fail the required check.
        var b = WebForm.SignIn().Get(Page + "?id=ADD").Post(set: new() { ["ShortName"] = name }, submit: "btnSave");
        Assert.Equal(200, (int)b.Response.StatusCode);
        Assert.Matches("<span id=\"rfvBeneficiaryTypeSubtype\"[^>]*>Select the beneficiary type.</span>", b.Html);
        // The validator message counts as shown only when its span carries no display:none style.
        Assert.DoesNotContain("display:none", Regex.Match(b.Html, "<span id=\"rfvBeneficiaryTypeSubtype\"[^>]*>").Value);
        Assert.Equal("0", WebForm.Sql($"select count(*) from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ShortName = '{name}'"));
    }

    [Fact]
    public void EditShowsTheEntryAndSaveThenSaveAndExitChangesTheRow()
    {
        string name = "EDT" + Guid.NewGuid().ToString("N")[..8], renamed = name + "X";
        // The edit runs in a fresh signed-in browser, so every field checked below is read from
        // the stored entry and not carried over from the add post.
        var (_, id) = Add(name);

        var b = WebForm.SignIn().Get(Page + "?id=" + id);
        Assert.Equal(name, Value(b, "ShortName"));
        Assert.Equal("2", Value(b, "HiddenGroupID"));
        Assert.Equal("Corporate Desk[CORP01]", Value(b, "GroupID"));
        Assert.Equal("Desk", Value(b, "GroupType"));
        Assert.Equal("Kolkata Branch[KOL]", Value(b, "BranchID"));
        Assert.Equal("on", Value(b, "SendBranchAsRef1"));
        // SendGroupAsRef2 was never posted, so its box renders unchecked and Read leaves it out of
        // Fields.
        Assert.Null(Value(b, "SendGroupAsRef2"));
        Assert.Equal("1 - 2", Value(b, "BeneficiaryTypeSubtype"));
        Assert.Equal("03", Value(b, "AccountCategory"));
        Assert.Equal("12", Value(b, "Occupation"));
        Assert.Equal("Y", Value(b, "CommodityFlag"));
        Assert.Equal("N", Value(b, "StandingInstruction"));
        // SenderReference1 shows the branch text because SendBranchAsRef1 was on.
        Assert.Equal("Kolkata Branch[KOL]", Value(b, "SenderReference1"));
        Assert.Equal("REF-" + name, Value(b, "SenderReference2"));
        // The page script has to receive the stored account category 03.
        Assert.Contains("setBPID(03)", b.Html);

        // Save changes the file only; Save and exit sends it to the update procedure.
        b.Post(set: new() { ["ShortName"] = renamed, ["CommodityFlag"] = "N" }, submit: "btnSave");
        Assert.Contains("<NsdlOfflineAccount_ShortName>" + renamed + "</NsdlOfflineAccount_ShortName>", File.ReadAllText(XmlFile(id)));
        // Until Save and exit, the row still holds the old name and commodity flag Y.
        Assert.Equal(name + "|Y", Column(id, "ShortName") + "|" + Column(id, "CommodityFlag"));
        b.Post(submit: "btnSaveDB");
        Assert.Equal(200, (int)b.Response.StatusCode);
        // ModifyUser 1 records the demo user as the one who made the change.
        Assert.Equal(renamed + "|N|1", Column(id, "ShortName") + "|" + Column(id, "CommodityFlag") + "|" + Column(id, "ModifyUser"));
        Assert.Equal("1", WebForm.Sql($"select count(*) from Trans_NSDLOfflineAccount where NsdlOfflineAccount_ShortName like '{name}%'"));
    }
}

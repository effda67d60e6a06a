/*
 * These tests cover the pay-in page for the company's own account, using seeded accounts and
 * obligations and the demo user. Show picks a source account, sets the fixed target "4~[POOL]" and
 * posts BtnScreen. Row then finds the grid row whose cell holds exactly a client code. Generate
 * ticks checkboxes located by Box, posts btnGenerate1, and reads back only the instruction rows
 * with IDs above the highest one seen before the post. One test closes accounts 1 and 2 and
 * reopens them in a finally, so the shared data is restored even when that test fails.
 */
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>management/PayInOwnAccount.aspx: the lists, Show (type PIOWN) and Generate (seed in db/40_payin.sql).</summary>
public class PayInTests
{
    const string Page = "management/PayInOwnAccount.aspx";

    /// <summary>
    /// Signing in with returnPath makes the first response already this page; list values take the
    /// form "id~[label]".
    /// </summary>
    static WebForm Show(string sourceAccount) =>
        WebForm.SignIn(returnPath: Page).Post(set: new() { ["ddlSourceAc"] = sourceAccount, ["ddlTargetAc"] = "4~[POOL]" }, submit: "BtnScreen");

    /// <summary>
    /// Returns the inner HTML of the named select, or "" when no such select exists, because a
    /// failed match has empty groups.
    /// </summary>
    static string Options(WebForm page, string list) =>
        Regex.Match(page.Html, "<select[^>]*name=\"" + list + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;

    [Fact]
    public void OpensWithTodayThePayinDateAndTheCompanysAccounts()
    {
        var page = WebForm.SignIn(returnPath: Page);
        Assert.EndsWith("/" + Page, page.Url.AbsolutePath);
        Assert.Equal(DateTime.Today.ToString("dd-MM-yyyy"), page.Fields["DtTransferDate"]);
        // The seed data fixes the pay-in date, while the transfer date defaults to today.
        Assert.Equal("21-12-2026", page.Fields["DtPayinDate"]);
        string source = Options(page, "ddlSourceAc"), target = Options(page, "ddlTargetAc");
        Assert.Contains("value=\"1~[Own]\">Own HDFC DP", source);
        Assert.Contains("Own ICICI DP", source);
        Assert.DoesNotContain("Own Old DP", source);        // closed
        Assert.DoesNotContain("Second Own DP", source);     // another company's
        Assert.Contains("NSE-FO Pool", target);
        Assert.Contains("NSE-FO Payin", target);
        Assert.DoesNotContain("NSE-CM Pool", target);       // another segment's
    }

    [Fact]
    public void ShowListsWhatTheOwnAccountCanMoveForThePayinDate()
    {
        var page = Show("1~[Own]");
        // The page reports its outcome through the RecordDisplay argument: these tests expect '2'
        // when Show finds rows, '1' when it finds none and '4' after Generate.
        Assert.Contains("RecordDisplay('2')", page.Html);
        Assert.Contains("<b> Source Account : </b> Own HDFC DP<b> Target Account : </b> NSE-FO Pool", page.Html);
        string reliance = Row(page, "CLA0000001");
        // The angle brackets in ">104<" and ">7<" make the value match a whole cell's text, not
        // digits inside a longer number.
        foreach (var value in new[] { "INE002A01018", "RELIANCE EQ", ">60", "2026001N", ">104<", "RELIANCE BE", ">7<" })
            Assert.Contains(value, reliance);
        Assert.Contains(">50", Row(page, "CLB0000002"));      // the obligation, less than the holding
        Assert.Contains(">30", Row(page, "CLC0000003"));
        Assert.DoesNotContain("INE062A01020", page.Html);     // due on another pay-in date
    }

    [Fact]
    public void ShowOfAnAccountWithNothingToMoveSaysSo()
    {
        var page = Show("2~[Own]");
        Assert.Contains("RecordDisplay('1')", page.Html);
        Assert.DoesNotContain("RecordDisplay('2')", page.Html);

        // A company with no open own account: the list is empty and Show says so too.
        WebForm.Sql("update Master_DPAccounts set DPAccounts_IsClosed = 'C' where DPAccounts_ID in (1, 2)");
        // The page is opened inside try, so the accounts are reopened even if sign-in or loading
        // fails, and the asserts then only inspect the page already read.
        try { page = WebForm.Open(Page); }
        finally { WebForm.Sql("update Master_DPAccounts set DPAccounts_IsClosed = 'O' where DPAccounts_ID in (1, 2)"); }
        // An empty source list has no option to choose, so Read adds no ddlSourceAc field.
        Assert.False(page.Fields.ContainsKey("ddlSourceAc"));
        // This post reuses the form read while the accounts were closed, so Show receives no
        // source account.
        Assert.Contains("RecordDisplay('1')", page.Post(submit: "BtnScreen").Html);
    }

    [Fact]
    public void GenerateRecordsTheTickedRowsWithTheirReconstitution()
    {
        var page = Show("1~[Own]");
        // coalesce gives 0 on an empty table, so the filter below then returns every new row.
        string last = WebForm.Sql("select coalesce(max(instruction_id), 0) from trans_deliveryinstructions");
        // Box returns the checkbox's full posted name, so setting it to "on" ticks that row the
        // way a browser would.
        page.Post(set: new() { [Box(Row(page, "CLA0000001"))] = "on", [Box(Row(page, "CLB0000002"))] = "on" }, submit: "btnGenerate1");
        Assert.Contains("RecordDisplay('4')", page.Html);
        // psql returns one line per row with | between columns, which is why the result is split
        // on newlines.
        var rows = WebForm.Sql("select instruction_customerid, instruction_productid, instruction_quantity::int, instruction_sourceaccountid, " +
            "instruction_settnumbersource, instruction_targetaccountid, instruction_settnumber, instruction_type from trans_deliveryinstructions " +
            $"where instruction_id > {last} order by instruction_id").Split('\n');
        // One ticked row can produce several instructions: CLA0000001 gives an IA row from account
        // 1 to 4 plus two XE rows through account 7, while CLB0000002 gives only its IA row.
        Assert.Equal(new[] {
            "CLA0000001|104|60|1|Own|4|2026001|IA",
            "CLA0000001|101|60|7|SYSTM|4|2026001|XE",
            "CLA0000001|104|60|4|2026001|7|SYSTM|XE",
            "CLB0000002|102|50|1|Own|4|2026001|IA" }, rows);
        // The first new instruction's remarks join the accounts, product, owner, settlement and a
        // count with ~.
        Assert.Equal("Own HDFC DP To NSE-FO Pool~RELIANCE BE~Self~2026001N~1",
            WebForm.Sql($"select instruction_remarks from trans_deliveryinstructions where instruction_id = {last} + 1"));
    }

    /// <summary>
    /// Single throws when no row or more than one row holds the client's cell, so each client code
    /// must appear in exactly one grid row.
    /// </summary>
    static string Row(WebForm page, string client) =>
        Regex.Matches(page.Html, @"<tr\b[^>]*>.*?</tr>", RegexOptions.Singleline).Select(m => m.Value).Single(r => r.Contains(">" + client + "<"));

    /// <summary>
    /// Returns "" when the row has no checkbox named with chkSelected.
    /// </summary>
    static string Box(string row) => Regex.Match(row, "name=\"([^\"]*chkSelected)\"").Groups[1].Value;
}

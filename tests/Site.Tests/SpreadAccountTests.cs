/*
 * These tests cover the list, exports and popup callbacks of the spread account mapping page.
 * Callback posts to the popup's panel with the hidden customer and linked IDs and a status. It
 * returns the message the page sets as cpIsInsert on the cbpSpread client object, or "" when there
 * is none. Mapping reads a customer's rows as linked|status|segment lines in ID order. Tests that
 * write first delete or reset their own contacts' rows, so a rerun starts from the same state.
 */
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>SpreadAccountMapping, with the contacts and mappings of db/50_spread.sql. Each test
/// changes only the mappings of its own contacts.</summary>
public class SpreadAccountTests
{
    /// <summary>
    /// Panel is the event target for every popup callback.
    /// </summary>
    const string Page = "management/SpreadAccountMapping.aspx", Panel = "CbpAddSpreadAccounts";


    /// <summary>A callback of the popup's panel, with the hidden IDs that the type-ahead (or SetClientsEdit) filled.</summary>
    static string Callback(WebForm b, string argument, string customer = "", string linked = "", string status = "A")
    {
        // Post sends the panel as __EVENTTARGET and the argument as __EVENTARGUMENT; the defaults
        // are empty IDs and status A.
        b.Post(Panel, argument, new() { ["txtCustomer_hidden"] = customer, ["txtLinkedAccount_hidden"] = linked, ["drpStatus"] = status });
        Assert.Equal(200, (int)b.Response.StatusCode);
        // The regex finds the cbpSpread stub and reads "cpIsInsert" only when it is the first
        // property after the brace. For example {"cpIsInsert":"Successfully Saved" gives
        // Successfully Saved, and otherwise group 2 is "".
        return Regex.Match(b.Html, "dxStub.o\\('cbpSpread'[^{]*\\{(\"cpIsInsert\":\"([^\"]*)\")?").Groups[2].Value;
    }

    /// <summary>
    /// Several mappings come back as separate lines, and none gives "".
    /// </summary>
    static string Mapping(string customer) => WebForm.Sql("select SpreadAccount_LinkedAccount || '|' || SpreadAccount_Status || '|' || SpreadAccount_SegmentID " +
        $"from Master_SpreadAccounts where SpreadAccount_CustomerID = '{customer}' order by SpreadAccount_ID");

    [Fact]
    public void ListShowsTheSegmentsMappingsAndExports()
    {
        var b = WebForm.Open(Page);
        WebForm.AssertHas(b.Html, "<td>Deepa Iyer [SPR101]</td><td>Esha Nair [SPR102]</td><td>Active</td>",
            "<td>Farhan Ali [SPR103]</td><td>Gopal Menon [SPR104]</td><td>Inactive</td>", "SetValueforclient('NSE - FO','COR0000001')");
        WebForm.AssertHasNot(b.Html, "Jaya Pillai");     // segment 1

        // Each export value 1 to 4 is posted with cmbExport as the event target, and each body
        // must begin with its marker; CSV's empty prefix matches any body, so only its type is
        // checked.
        foreach (var (value, type, start) in new[] { ("1", "application/pdf", "%PDF"), ("2", "application/vnd.ms-excel", "\xD0\xCF"),
                     ("3", "application/rtf", "{\\rtf"), ("4", "text/csv", "") })
        {
            b.Post("cmbExport", "", new() { ["cmbExport"] = value });
            Assert.Equal(type, b.Response.Content.Headers.ContentType?.MediaType);
            // Latin1 maps each byte to one character, so a binary prefix can be compared as a
            // string.
            Assert.StartsWith(start, System.Text.Encoding.Latin1.GetString(b.Body));
        }
        // Read keeps the non-HTML body in Html, so these checks inspect the last export, the CSV.
        WebForm.AssertHas(b.Html, "Deepa Iyer [SPR101]", "Esha Nair [SPR102]");
        WebForm.AssertHasNot(b.Html, "Jaya Pillai");
    }

    [Fact]
    public void AddSavesAMappingOfTwoChosenAccounts()
    {
        WebForm.Sql("delete from Master_SpreadAccounts where SpreadAccount_CustomerID = 'CLS0000111'");
        var b = WebForm.Open(Page);
        // The popup starts hidden.
        WebForm.AssertHas(b.Html, "id=\"PopUpAddSpreadAccount\" style=\"display:none;\"");

        // The Add callback returns no message and shows the popup.
        Assert.Equal("", Callback(b, "Add"));
        WebForm.AssertHasNot(b.Html, "id=\"PopUpAddSpreadAccount\" style=\"display:none;\"");
        // Saving with no linked account returns a message and writes no row.
        Assert.Equal("Please Choose Product Properly", Callback(b, "Save", "CLS0000111", ""));
        Assert.Equal("", Mapping("CLS0000111"));

        Assert.Equal("Successfully Saved", Callback(b, "Save", "CLS0000111", "CLS0000112", "I"));
        Assert.Equal("CLS0000112|I|2", Mapping("CLS0000111"));
        WebForm.AssertHas(b.Html, "<td>Nisha Gupta [SPR111]</td><td>Omkar Patil [SPR112]</td><td>Inactive</td>");
    }

    [Fact]
    public void EditShowsTheMappingAndUpdateSavesIt()
    {
        // The mapping is reset to a known pair and status before the edit.
        WebForm.Sql("update Master_SpreadAccounts set SpreadAccount_LinkedAccount = 'CLS0000106', SpreadAccount_Status = 'A' where SpreadAccount_CustomerID = 'CLS0000105'");
        string id = WebForm.Sql("select SpreadAccount_ID from Master_SpreadAccounts where SpreadAccount_CustomerID = 'CLS0000105'");
        var b = WebForm.Open(Page);
        WebForm.AssertHas(b.Html, "EditRow('" + id + "')");

        // Edit fills the popup's text fields and status with the stored mapping.
        Assert.Equal("", Callback(b, "Edit~" + id));
        Assert.Equal("HemaJoshi [SPR105] [ Head Office ]", b.Fields["txtCustomer"]);
        Assert.Equal("IrfanKhan [SPR106] [ Kolkata Branch ]", b.Fields["txtLinkedAccount"]);
        Assert.Equal("A", b.Fields["drpStatus"]);
        // In a browser SetClientsEdit would fill the hidden IDs; here the test passes them itself.
        WebForm.AssertHas(b.Html, "SetClientsEdit('CLS0000105','CLS0000106')", "SaveOptions('update')");

        Assert.Equal("Successfully Updated", Callback(b, "SaveUpdate~" + id, "CLS0000105", "CLS0000106", "I"));
        Assert.Equal("CLS0000106|I|2", Mapping("CLS0000105"));
        WebForm.AssertHas(b.Html, "<td>Hema Joshi [SPR105]</td><td>Irfan Khan [SPR106]</td><td>Inactive</td>");
    }

    [Fact]
    public void SaveAndUpdateTellWhetherThePairExistsOrAnAccountIsAlreadyMapped()
    {
        WebForm.Sql("delete from Master_SpreadAccounts where SpreadAccount_CustomerID = 'CLS0000109'");
        // The pair under test is seeded in segment 2.
        WebForm.Sql("insert into Master_SpreadAccounts (SpreadAccount_CustomerID, SpreadAccount_LinkedAccount, SpreadAccount_Status, SpreadAccount_SegmentID) values ('CLS0000109', 'CLS0000110', 'A', 2)");
        var b = WebForm.Open(Page);
        // The same pair returns Already Exists; an account already used in another mapping returns
        // Account Is Already Mapped.
        Assert.Equal("Already Exists", Callback(b, "Save", "CLS0000109", "CLS0000110"));
        Assert.Equal("Account Is Already Mapped", Callback(b, "Save", "CLS0000107", "CLS0000110"));    // linked account taken
        Assert.Equal("Account Is Already Mapped", Callback(b, "Save", "CLS0000109", "CLS0000108"));    // customer taken
        Assert.Equal("CLS0000108|A|1", Mapping("CLS0000107"));                                        // only its segment 1 mapping

        string id = WebForm.Sql("select SpreadAccount_ID from Master_SpreadAccounts where SpreadAccount_CustomerID = 'CLS0000109'");
        // Updating to a pair another row already holds returns Already Exists.
        Assert.Equal("Already Exists", Callback(b, "SaveUpdate~" + id, "CLS0000101", "CLS0000102"));
        Assert.Equal("Account Is Already Mapped", Callback(b, "SaveUpdate~" + id, "CLS0000109", "CLS0000104"));
        // An unknown mapping ID returns Unable To Save!!!.
        Assert.Equal("Unable To Save!!!", Callback(b, "SaveUpdate~999999", "CLS0000107", "CLS0000108"));
        // None of the rejected updates changed the row.
        Assert.Equal("CLS0000110|A|2", Mapping("CLS0000109"));
    }
}

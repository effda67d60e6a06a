/*
 * Exercises four fee and rate list pages by opening each one, matching rendered grid rows with
 * regular expressions, and posting grid callbacks to filter, delete or export. Row cuts out one
 * data row and collapses its whitespace, so the cell patterns can only match text from the row
 * that holds the given value. Each deletion is checked twice: the value must leave the re-rendered
 * page, and the table must hold no row with that id. The theories then run the segment, closed-row
 * and export checks across the pages, with one seeded value per page standing for a known row.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>
/// The fee and rate master lists, signed in as the demo user (segment exch_internalId 2; db/10_fees.sql).
/// Rows deleted here are used by no other test: rate 3, exchange fee 13, trading fees 23 (TradingFee) and 24 (DGCX).
/// </summary>
public class FeePagesTests
{
    /// <summary>
    /// The paths are constants so that InlineData attributes can take them as arguments and the
    /// export test can compare path against Arb.
    /// </summary>
    const string Arb = "management/ArbitrageRatesMaster_Int.aspx", Exch = "management/ExchangeFee.aspx",
        Trd = "management/TradingFee.aspx", Dgcx = "management/TradingFee_DGCX.aspx";

    /// <summary>The grid's data row that shows this text, on one line ("" when none does).</summary>
    static string Row(string html, string text) => Regex.Replace(Regex.Match(html,
        @"<tr[^>]*dxgvDataRow[^>]*>(?:(?!</tr>).)*?" + Regex.Escape(text) + @"(?:(?!</tr>).)*</tr>", RegexOptions.Singleline).Value, @"\s+", " ");

    [Fact]
    public void ArbitrageRatesListNewestFirstWithNamesAndDeleteOne()
    {
        var page = WebForm.Open(Arb);
        // IndexOf returns -1 for missing text, so first > 0 also proves the newest rate is listed;
        // if 8.7654 rendered before 12.3456, first < second would fail.
        int first = page.Html.IndexOf("12.3456"), second = page.Html.IndexOf("8.7654"), last = page.Html.IndexOf("5.4321");
        Assert.True(first > 0 && first < second && second < last, "newest first");
        string row = Row(page.Html, "12.3456");
        Assert.Contains("Gold [ GOLD ]", row);
        // Row has already turned newlines into spaces, which lets '.' run across cells without the
        // Singleline option; the pattern fixes the order of exchange, exchange and the two dates.
        Assert.Matches(@">NSE<.*>DGCX<.*>01 Dec 2026<.*>31 Jan 2027<", row);
        Assert.Contains("title=\"Click here to Change !\"", row); // cells 8 and 9 decorated by HtmlRowCreated
        // The delete command holds the row id after the pipe, so this ties value 3.1415 to rate 3
        // before the post removes it.
        Assert.Contains("DELETEROW|3", Row(page.Html, "3.1415"));

        // After the post, page.Html is the callback's render; 12.3456 still being present shows
        // that only the one row went.
        page.Post("grid", "DELETEROW|3");
        Assert.DoesNotContain("3.1415", page.Html);
        Assert.Contains("12.3456", page.Html);
        Assert.Equal("0", WebForm.Sql("select count(*) from trans_intarbrates where intarbrates_id = 3"));
    }

    [Fact]
    public void ArbitrageCallbackShowsTheFilterRowAndAllClearsTheFilter()
    {
        var page = WebForm.Open(Arb);
        // The filter row is hidden on first load and appears only after the "s" callback.
        Assert.DoesNotContain("dxgvFilterRow", page.Html);
        page.Post("grid", "s");
        Assert.Contains("dxgvFilterRow", page.Html);
        // grid$FR2 is the filter row's editor field; filtering on Silver keeps the 8.7654 row and
        // drops the 12.3456 one.
        page.Post("grid", "APPLYFILTER", new() { ["grid$FR2"] = "Silver" });
        Assert.Contains("8.7654", page.Html);
        Assert.DoesNotContain("12.3456", page.Html);
        // The All callback clears the filter, so the row dropped above comes back.
        page.Post("grid", "All");
        Assert.Contains("12.3456", page.Html);
    }

    [Fact]
    public void ExchangeFeesListWithTheirNamesAndAnOpenOneIsDeleted()
    {
        var page = WebForm.Open(Exch);
        Assert.Matches(@"Demo Broking Ltd<.*>NSE_FO<.*>All<.*>National Stock Exchange<.*>Indian Rupee<.*>Standard Group<.*>0\.00003251<.*>01 Apr 2026<.*>Yes<",
            Row(page.Html, "0.00003251"));
        // A closed fee shows its end date and No in the last cell, unlike the open row above,
        // which shows Yes.
        Assert.Matches(@">Gold<.*>Premium Group<.*>0\.00002113<.*>01 Apr 2025<.*>31 Mar 2026<.*>No<", Row(page.Html, "0.00002113"));
        // On the fee pages the grid's id is ServiceTaxGrid, so callbacks target that name rather
        // than "grid".
        page.Post("ServiceTaxGrid", "s");
        Assert.Contains("dxgvFilterRow", page.Html);

        Assert.Contains("DELETEROW|13", Row(page.Html, "0.00004447"));
        // After an export the browser's list still shows PDF: the delete that follows does its own job.
        Assert.Equal("application/pdf", page.Post("cmbExport", set: new() { ["cmbExport"] = "1" }).Response.Content.Headers.ContentType?.MediaType);
        // The response must be the grid render, not a file, for the DoesNotContain check on
        // page.Html to mean anything.
        page.Post("ServiceTaxGrid", "DELETEROW|13", new() { ["cmbExport"] = "1" });
        Assert.DoesNotContain("0.00004447", page.Html);
        Assert.Equal("0", WebForm.Sql("select count(*) from config_exchangefee where exchangefee_id = 13"));
    }

    [Fact]
    public void TradingFeesListWithTheirNamesAndAnOpenOneIsDeleted()
    {
        var page = WebForm.Open(Trd);
        Assert.Matches(@">All<.*>National Stock Exchange<.*>Indian Rupee<.*>Standard Group<.*>0\.0325<.*>01 Apr 2026<.*>Yes<", Row(page.Html, "0.0325"));
        Assert.Matches(@">Gold<.*>Dubai Gold and Commodities Exchange<.*>US Dollar<.*>Premium Group<.*>31 Mar 2026<", Row(page.Html, "0.0211"));

        // Confirms that id 23 belongs to the 0.0447 row before deleting it.
        Assert.Contains("DELETEROW|23", Row(page.Html, "0.0447"));
        page.Post("ServiceTaxGrid", "DELETEROW|23");
        Assert.DoesNotContain("0.0447", page.Html);
        Assert.Equal("0", WebForm.Sql("select count(*) from config_tradingfee where tradingfee_id = 23"));
    }

    [Fact]
    public void DgcxTradingFeesShowAssetAndInstrumentTypeAndAnOpenOneIsDeleted()
    {
        var page = WebForm.Open(Dgcx);
        Assert.Matches(@">All<.*>Equity<.*>Any<.*>NSE<.*>INR<.*>0\.0325<", Row(page.Html, "0.0325"));
        Assert.Matches(@">Gold<.*>Metals<.*>Options<.*>DGCX<.*>USD<.*>Premium Group<", Row(page.Html, "0.0211"));
        Assert.Matches(@">Crude Oil<.*>Energy<.*>Futures<", Row(page.Html, "0.0583"));

        page.Post("ServiceTaxGrid", "DELETEROW|24");
        Assert.DoesNotContain("0.0583", page.Html);
        Assert.Equal("0", WebForm.Sql("select count(*) from config_tradingfee where tradingfee_id = 24"));
    }

    /// <summary>
    /// Each case passes the path, a value that must be listed and two values that must not appear
    /// anywhere in the page.
    /// </summary>
    [Theory]
    [InlineData(Arb, "12.3456", "99.1111", "98.2222")]
    [InlineData(Exch, "0.00003251", "0.00009991", "0.00009883")]
    [InlineData(Trd, "0.0325", "0.0999", "0.0988")]
    [InlineData(Dgcx, "0.0325", "0.0999", "0.0988")]
    public void OnlyTheUsersSegmentIsListed(string path, string own, string other1, string other2)
    {
        var page = WebForm.Open(path);
        Assert.Contains(own, page.Html);
        Assert.DoesNotContain(other1, page.Html);
        Assert.DoesNotContain(other2, page.Html);
    }

    /// <summary>
    /// A closed row must render its command as disabled and carry no DELETEROW argument at all; an
    /// open row must have the argument and no disabled class.
    /// </summary>
    [Theory]
    [InlineData(Exch, "0.00002113", "0.00003251")]
    [InlineData(Trd, "0.0211", "0.0325")]
    [InlineData(Dgcx, "0.0211", "0.0325")]
    public void ClosedRowsHaveDisabledButtons(string path, string closed, string open)
    {
        var page = WebForm.Open(path);
        Assert.Contains("dxgvCommandDisabled", Row(page.Html, closed));
        Assert.DoesNotContain("DELETEROW", Row(page.Html, closed));
        Assert.Contains("DELETEROW|", Row(page.Html, open));
        Assert.DoesNotContain("dxgvCommandDisabled", Row(page.Html, open));
    }

    [Theory]
    [InlineData(Arb, "1")] [InlineData(Arb, "2")] [InlineData(Arb, "3")] [InlineData(Arb, "4")]
    [InlineData(Exch, "4")] [InlineData(Trd, "4")] [InlineData(Dgcx, "1")]
    public void ExportDownloadsTheListedRows(string path, string format)
    {
        // Dates are text in every format (numbers are numeric cells in XLS): one of the segment's rows, one of the other's.
        var (own, other) = path == Arb ? ("15 Dec 2026", "16 Dec 2026") : ("31 Mar 2026", "30 Apr 2026");
        // Format codes 1 to 4 select pdf, xls, rtf and csv in that order; for example "3" gives
        // index 2, which is rtf.
        string extension = new[] { "pdf", "xls", "rtf", "csv" }[int.Parse(format) - 1];
        // Posting the export combo with its value set returns the file itself as the response
        // body.
        var file = WebForm.Open(path).Post("cmbExport", set: new() { ["cmbExport"] = format });
        // A missing Content-Disposition file name becomes "", which fails EndsWith.
        Assert.EndsWith("." + extension, file.Response.Content.Headers.ContentDisposition?.FileName ?? "");
        // Latin1 maps each byte to exactly one char, so binary headers compare byte for byte and
        // dates stay searchable in any format.
        string text = Encoding.Latin1.GetString(file.Body);
        // The CSV has no signature; its first header cell differs between the arbitrage page and
        // the fee pages.
        Assert.StartsWith(extension switch { "pdf" => "%PDF", "xls" => "\u00d0\u00cf\u0011\u00e0", "rtf" => "{\\rtf", _ => path == Arb ? "ID," : "Company," }, text);
        Assert.Contains(own, text);
        Assert.DoesNotContain(other, text);
    }
}


/*
 * Drives the FX rate entry page and the FX margin rate page through their forms and grid callbacks
 * against seeded rates. Search builds the form fields that both the Show button and the grid
 * callbacks read, so it is passed again whenever the server must rebuild the list. The tests show
 * rates by date or by period, check the alert for an incomplete currency pair, delete rates and
 * read the cpDelete and cpMessage callback properties, and read exported workbooks through
 * WorkbookStrings. The Excel export uses the list from the earlier Show post of the same page
 * object, so the order of posts matters.
 */
namespace Site.Tests;

/// <summary>FXRateEntry and FXCoversionMarginRateEntry, with the seed rows of db/20_fx.sql.</summary>
public class FxTests
{
    const string FxPage = "management/FXRateEntry.aspx", MarginPage = "management/FXCoversionMarginRateEntry.aspx";
    /// <summary>
    /// Hidden currency values as the currency pickers post them, passed as fromId and toId.
    /// </summary>
    const string Usd = "2~USD", Inr = "1~INR";


    /// <summary>The search fields: a date (dd-MM-yyyy) or a period, and all currencies or a pair of hidden IDs.</summary>
    static Dictionary<string, string> Search(string date = null, string from = null, string to = null, string fromId = null, string toId = null,
        string fromText = "x", string toText = "x")
    {
        // CmbDateType "0" means a single date and "1" a period; when date is given it wins, and
        // the period fields are left out.
        var f = new Dictionary<string, string> { ["CmbDateType"] = date != null ? "0" : "1" };
        if (date != null) f["dtentrydate"] = date;
        else { f["PeriodDateFrom"] = from; f["PeriodDateTo"] = to; }
        // With no fromId all currencies are listed, and toId and both texts are ignored.
        if (fromId == null) f["FxRateCurrency"] = "rdbFxRateCurrencyAll";
        else
        {
            f["FxRateCurrency"] = "rdbFxRateCurrencySelected";
            // Texts default to "x" so the boxes are filled; a test passes "" to make the page
            // refuse a blank currency.
            f["txtFromCurrency"] = fromText; f["txtFromCurrency_hidden"] = fromId;
            f["txtToCurrency"] = toText; f["txtToCurrency_hidden"] = toId;
        }
        return f;
    }

    [Fact]
    public void ShowListsTheRatesOfADateOrAPeriodForAllOrOnePair()
    {
        var b = WebForm.Open(FxPage);
        b.Post(set: Search(date: "15-12-2026"), submit: "btnShow");
        WebForm.AssertHas(b.Html, "15 Dec 2026", "84.35", "88.72", "0.9508");
        WebForm.AssertHasNot(b.Html, "14 Dec 2026", "84.3175");

        b.Post(set: Search(from: "14-12-2026", to: "15-12-2026", fromId: Usd, toId: Inr), submit: "btnShow");
        // After a period search for a chosen pair, the page's script restores period mode and the
        // Selected currency option.
        WebForm.AssertHas(b.Html, "84.35", "84.3175", "setDateTypeaftershow('1')", "fndCurrencyType('Selected')");
        WebForm.AssertHasNot(b.Html, "88.72", "0.9508", "alert('Please");

        // The grid's own callbacks (filter row, all records) list what the form asks for.
        b.Post("GridFXRate", "Show~s", Search(date: "14-12-2026"));
        WebForm.AssertHas(b.Html, "84.3175", "88.6", "0.9517");
        WebForm.AssertHasNot(b.Html, "84.35");
        // The period and the USD/INR pair together narrow the list to one rate, while other rates
        // of those dates stay out.
        b.Post("GridFXRate", "Show~All", Search(from: "10-12-2026", to: "11-12-2026", fromId: Usd, toId: Inr));
        WebForm.AssertHas(b.Html, "84.2", "11 Dec 2026");
        WebForm.AssertHasNot(b.Html, "84.11", "84.19", "88.4", "88.51");
    }

    [Theory]
    [InlineData("", Usd, "x", Inr, "Please Select From Currency.")]
    [InlineData("x", Usd, "", Inr, "Please Select To Currency.")]
    [InlineData("x", Usd, "x", Usd, "From Currency and To Currency can not be same.")]
    public void ShowRefusesAnIncompletePair(string fromText, string fromId, string toText, string toId, string message)
    {
        var b = WebForm.Open(FxPage);
        // Each case blanks one currency text or gives the same id for both, and the page must
        // answer with an alert and no rates.
        b.Post(set: Search(date: "15-12-2026", fromId: fromId, toId: toId, fromText: fromText, toText: toText), submit: "btnShow");
        WebForm.AssertHas(b.Html, "alert('" + message + "')");
        WebForm.AssertHasNot(b.Html, "84.35", "0.9508");
    }

    [Fact]
    public void DeleteRemovesTheRateAndTellsWhetherOneRemains()
    {
        var b = WebForm.Open(FxPage);
        // Both deletes send these trailing list parameters unchanged, so only the date and
        // currency ids vary.
        const string list = "1@@2026-12-10@2026-12-11@All@0@0";
        // The argument holds the date, the from-currency id 3 and the to-currency id 1, as the SQL
        // check below confirms.
        b.Post("GridFXRate", "Delete~11 Dec 2026~3~1~" + list, Search(from: "10-12-2026", to: "11-12-2026"));
        WebForm.AssertHas(b.Html, "\"cpDelete\":\"Y\"", "84.2", "88.4025");
        WebForm.AssertHasNot(b.Html, "88.51");
        Assert.Equal("0", WebForm.Sql("select count(*) from Trans_FXRate where FXRate_Date='2026-12-11' and FXRate_FromCurrency=3"));

        // Segment 1 holds a USD/INR rate of the same date: the demo segment's goes, that one stays.
        b.Post("GridFXRate", "Delete~10 Dec 2026~2~1~" + list, Search(from: "10-12-2026", to: "11-12-2026"));
        // The second delete answers cpDelete N while the rate in segment 1 stays, as the count
        // below shows.
        WebForm.AssertHas(b.Html, "\"cpDelete\":\"N\"", "84.2");
        WebForm.AssertHasNot(b.Html, "84.125");
        Assert.Equal("1", WebForm.Sql("select count(*) from Trans_FXRate where FXRate_Date='2026-12-10' and FXRate_FromCurrency=2 and FXRate_ToCurrency=1"));
    }

    [Fact]
    public void ExportDownloadsTheLastListAsExcel()
    {
        var b = WebForm.Open(FxPage);
        b.Post(set: Search(date: "14-12-2026"), submit: "btnShow");
        // The export has no date fields of its own; it writes the list of the previous Show, so 15
        // Dec is absent.
        b.Post(set: new() { ["ddlExport"] = "X" }, submit: "btnExport");
        var xml = b.WorkbookStrings();
        WebForm.AssertHas(xml, "FX Currency Rate", "Srl No", "Rate Date", "From Currency", "To Currency", "Fx Rate", "Type", "Status", "Create User",
            "14 Dec 2026", "USD", "EUR", "Imported", "Demo User");
        WebForm.AssertHasNot(xml, "CurrencyID", "15 Dec 2026");
        // A second export gives the same list.
        WebForm.AssertHas(b.Post(set: new() { ["ddlExport"] = "X" }, submit: "btnExport").WorkbookStrings(), "Srl No", "Rate Date", "14 Dec 2026");
    }

    [Fact]
    public void MarginPageListsFiltersAndExportsTheRates()
    {
        var b = WebForm.Open(MarginPage);
        // Each row renders a Changestatus( link, and that column is dropped again in the export.
        WebForm.AssertHas(b.Html, "01 Nov 2026", "30 Nov 2026", "0.275", "0.32", "Changestatus(");
        b.Post("GridFXMR", "s");
        WebForm.AssertHas(b.Html, "0.275", "30 Nov 2026");
        b.Post("GridFXMR", "All");
        WebForm.AssertHas(b.Html, "0.275", "30 Nov 2026");

        // The export posts the combo with an empty argument and value 1, and the page object then
        // holds the workbook.
        b.Post("cmbExport", "", new() { ["cmbExport"] = "1" });
        var xml = b.WorkbookStrings();
        WebForm.AssertHas(xml, "FX Coversion Margin Rate", "Srl No", "Rate Date", "Rate Till Date", "From Currency", "To Currency", "Fx Margin Rate",
            "Create User", "30 Nov 2026", "INR");
        WebForm.AssertHasNot(xml, "FxMargin_ID", "Change");
    }

    [Fact]
    public void MarginDeleteIsRefusedWhileTheRateHasATillDate()
    {
        var b = WebForm.Open(MarginPage);
        // The lowest-numbered rate that has a till date is the one chosen for the refused delete.
        string refused = WebForm.Sql("select FxMargin_ID from Trans_FxMargin where FxMargin_DateTo is not null order by FxMargin_ID limit 1");
        b.Post("GridFXMR", "DELETEROW|" + refused);
        WebForm.AssertHas(b.Html, "Record is not allow to Delete as there is Rate Till Date exists.");
        Assert.Equal("1", WebForm.Sql("select count(*) from Trans_FxMargin where FxMargin_ID=" + refused));

        string open = WebForm.Sql("select FxMargin_ID from Trans_FxMargin where FxMargin_Date='2026-12-05'");
        b.Post("GridFXMR", "DELETEROW|" + open);
        // An empty cpMessage marks a delete that was allowed.
        WebForm.AssertHas(b.Html, "\"cpMessage\":\"\"");
        Assert.Equal("0", WebForm.Sql("select count(*) from Trans_FxMargin where FxMargin_Date='2026-12-05'"));
        WebForm.AssertHasNot(b.Html, "05 Dec 2026");
    }
}

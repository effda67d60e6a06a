/*
 * These tests check that the Currency type-ahead returns matching currencies as JSON id and text
 * pairs, filtered by the query.
 */
namespace Site.Tests;

public class TypeAheadTests
{
    [Fact]
    public void CurrencyListOffersTheMatchingCurrencyWithItsId()
    {
        var list = WebForm.SignIn().Get("AjaxList.ashx?list=Currency&q=us");
        Assert.Contains("{\"id\":\"2~USD\",\"text\":\"USD - US Dollar\"}", list.Html);
        Assert.DoesNotContain("EUR", list.Html);
    }
}

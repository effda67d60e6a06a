/*
 * These tests check sign-in, return to the page that asked for it, expired sessions and page
 * rights. A fresh WebForm has no session cookie, so a protected page redirects, and the followed
 * redirect leaves Url on Login.aspx. Expire drops the cookies after a page has loaded, so the next
 * post carries the old form but no session.
 */
namespace Site.Tests;

public class SignInTests
{
    [Fact]
    public void RightPasswordReturnsToThePageThatAskedForSignIn()
    {
        var browser = new WebForm().Get("management/TradingFee.aspx");
        Assert.Contains("Login.aspx", browser.Url.AbsolutePath);
        // The post goes to the login URL, which still holds ReturnUrl, so a correct password lands
        // back on TradingFee.
        browser.Post(set: new() { ["txtUser"] = "demo", ["txtPassword"] = "demo123" }, submit: "btnLogin");
        Assert.EndsWith("/management/TradingFee.aspx", browser.Url.AbsolutePath);
    }

    [Fact]
    public void WrongPasswordStaysOnTheSignInPage()
    {
        var browser = WebForm.SignIn("demo", "wrong", "management/TradingFee.aspx");
        Assert.Contains("Login.aspx", browser.Url.AbsolutePath);
        Assert.Contains("Wrong user name or password.", browser.Html);
    }

    [Fact]
    public void AfterTheSessionExpiresAPageSignsOffAndDoesNothing()
    {
        foreach (var page in new[] { "FXRateEntry.aspx", "OfflineClient/General.aspx?id=ADD" })
            Assert.Contains("Login.aspx", new WebForm().Get("management/" + page).Url.AbsolutePath);
        // Row 90 gives the grids' DELETEROW something to delete, and the finally removes it
        // whatever happens.
        WebForm.Sql("insert into Config_ExchangeFee values (90, 'COR0000001', 99, null, 1, 1, 'G1', 0.0001, '2026-04-01', null, 'Y')");
        try
        {
            foreach (var page in new[] { "ExchangeFee.aspx", "TradingFee.aspx", "TradingFee_DGCX.aspx" })
                Assert.Contains("Login.aspx", WebForm.Open("management/" + page).Expire().Post("ServiceTaxGrid", "DELETEROW|90").Url.AbsolutePath);
            // A count of 1 shows that none of the expired posts deleted the row.
            Assert.Equal("1", WebForm.Sql("select count(*) from Config_ExchangeFee where ExchangeFee_ID = 90"));
            Assert.Contains("Login.aspx", WebForm.Open("management/PayInOwnAccount.aspx").Expire().Post(submit: "BtnScreen").Url.AbsolutePath);
        }
        finally { WebForm.Sql("delete from Config_ExchangeFee where ExchangeFee_ID = 90"); }
    }

    [Fact]
    public void UserWithoutTheRightToAPageIsSentToSignIn()
    {
        // The limited user has the right to TradingFee but not to ExchangeFee.
        var browser = WebForm.SignIn("limited", "limited123");
        Assert.EndsWith("/management/TradingFee.aspx", browser.Get("management/TradingFee.aspx").Url.AbsolutePath);
        Assert.Contains("Login.aspx", browser.Get("management/ExchangeFee.aspx").Url.AbsolutePath);
    }
}

namespace Site.Tests;

public class SignInTests
{
    [Fact]
    public void RightPasswordReturnsToThePageThatAskedForSignIn()
    {
        var browser = new WebForm().Get("management/TradingFee.aspx");
        Assert.Contains("Login.aspx", browser.Url.AbsolutePath);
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
    public void UserWithoutTheRightToAPageIsSentToSignIn()
    {
        var browser = WebForm.SignIn("limited", "limited123");
        Assert.EndsWith("/management/TradingFee.aspx", browser.Get("management/TradingFee.aspx").Url.AbsolutePath);
        Assert.Contains("Login.aspx", browser.Get("management/ExchangeFee.aspx").Url.AbsolutePath);
    }
}

/*
 * Each WebForm acts as one browser with its own cookie container and HttpClient, so separate
 * instances hold separate sessions. Get and Post both pass the response through Read. Read stores
 * the response, final URL, raw body and UTF-8 text, and for text/html only it rebuilds Fields from
 * inputs, selects and textareas. Post starts from those Fields, so a page must be read before
 * posting, and a non-HTML response leaves the last form's fields in place. Sql runs psql beside
 * the site for setup and checks.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace Site.Tests;

/// <summary>
/// Drives the running site as a browser does: GET a page, post its form back with the hidden
/// fields, the event target and argument, keeping the session cookie and following redirects.
/// </summary>
public class WebForm
{
    /// <summary>
    /// The trailing slash lets relative paths such as "management/X.aspx" resolve under the base.
    /// </summary>
    public static readonly string BaseUrl = Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/";
    readonly CookieContainer cookies = new();
    readonly HttpClient client;

    /// <summary>
    /// The handler keeps the session cookie from sign-in for later requests and, by default,
    /// follows redirects.
    /// </summary>
    public WebForm() => client = new HttpClient(new HttpClientHandler { CookieContainer = cookies }) { BaseAddress = new Uri(BaseUrl) };

    public string Html { get; private set; } = "";
    public byte[] Body { get; private set; } = [];
    public HttpResponseMessage Response { get; private set; }
    public Uri Url { get; private set; }
    /// <summary>The form's fields as a browser would post them (inputs, checked boxes, selected options).</summary>
    public Dictionary<string, string> Fields { get; } = new();

    /// <summary>A browser signed in as that user.</summary>
    public static WebForm SignIn(string user = "demo", string password = "demo123", string returnPath = null)
    {
        // The return path is escaped with a leading slash, so "management/X.aspx" becomes
        // ?ReturnUrl=%2Fmanagement%2FX.aspx.
        var form = new WebForm().Get("Login.aspx" + (returnPath == null ? "" : "?ReturnUrl=" + Uri.EscapeDataString("/" + returnPath)));
        return form.Post(set: new() { ["txtUser"] = user, ["txtPassword"] = password }, submit: "btnLogin");
    }

    /// <summary>Drops the session cookie, as when the session has expired; the form keeps its fields.</summary>
    public WebForm Expire()
    {
        // Expired cookies are no longer sent, while Fields stays as it was for the next post.
        foreach (Cookie cookie in cookies.GetAllCookies()) cookie.Expired = true;
        return this;
    }

    /// <summary>
    /// .Result blocks until the response arrives, so calls run in order.
    /// </summary>
    public WebForm Get(string path) => Read(client.GetAsync(path).Result);

    /// <summary>Posts the form back to the current page.</summary>
    public WebForm Post(string target = "", string argument = "", Dictionary<string, string> set = null, string submit = null,
        string fileField = null, string fileName = null, byte[] file = null)
    {
        // This copies Fields so the stored form is left unchanged; target and argument are always
        // sent, and they are empty for a plain button post.
        var fields = new Dictionary<string, string>(Fields) { ["__EVENTTARGET"] = target, ["__EVENTARGUMENT"] = argument };
        // Values in set override read fields or add new ones.
        foreach (var (k, v) in set ?? new()) fields[k] = v;
        // Read leaves submit inputs out, so the clicked button is added by name and the server
        // sees which one was pressed.
        if (submit != null) fields[submit] = "submit";
        HttpContent content;
        // Multipart is used only when a file field is named, and file must then be non-null.
        if (fileField == null)
            content = new FormUrlEncodedContent(fields);
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var (k, v) in fields) multipart.Add(new StringContent(v), k);
            var part = new ByteArrayContent(file);
            part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            multipart.Add(part, fileField, fileName);
            content = multipart;
        }
        // Posting to Url sends the form back to the current page with its query, for example
        // ?id=57.
        return Read(client.PostAsync(Url, content).Result);
    }

    WebForm Read(HttpResponseMessage response)
    {
        Response = response;
        // After redirects this is the final URL, which is how tests detect landing on Login.aspx.
        Url = response.RequestMessage.RequestUri;
        Body = response.Content.ReadAsByteArrayAsync().Result;
        Html = System.Text.Encoding.UTF8.GetString(Body);
        // Non-HTML bodies, such as exports and JSON, stop here and keep the previous Fields.
        if (response.Content.Headers.ContentType?.MediaType != "text/html") return this;
        Fields.Clear();
        foreach (Match m in Regex.Matches(Html, @"<input\b[^>]*>", RegexOptions.IgnoreCase))
        {
            // An input with no type attribute counts as text.
            string name = Attr(m.Value, "name"), type = Attr(m.Value, "type")?.ToLower() ?? "text";
            if (name == null || type is "submit" or "button" or "image" or "file") continue;
            // Unchecked boxes and radios are skipped, a checked box without a value posts "on",
            // and for radios the last checked one wins.
            if (type is "checkbox" or "radio" && !Regex.IsMatch(m.Value, @"\bchecked\b", RegexOptions.IgnoreCase)) continue;
            Fields[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : ""));
        }
        foreach (Match m in Regex.Matches(Html, @"<select\b([^>]*)>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
        {
            string name = Attr(m.Groups[1].Value, "name");
            var options = Regex.Matches(m.Groups[2].Value, @"<option\b[^>]*>", RegexOptions.IgnoreCase);
            // The first option marked selected is used, otherwise the first option; an option
            // without a value attribute posts "".
            var chosen = options.FirstOrDefault(o => Regex.IsMatch(o.Value, @"\bselected\b", RegexOptions.IgnoreCase)) ?? options.FirstOrDefault();
            // A select with no options adds nothing to Fields.
            if (name != null && chosen != null) Fields[name] = WebUtility.HtmlDecode(Attr(chosen.Value, "value") ?? "");
        }
        foreach (Match m in Regex.Matches(Html, @"<textarea\b([^>]*)>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            if (Attr(m.Groups[1].Value, "name") is string name) Fields[name] = WebUtility.HtmlDecode(m.Groups[2].Value);
        return this;
    }

    static string Attr(string tag, string name)
    {
        // Only double- or single-quoted values are read; an unquoted or missing attribute gives
        // null.
        var m = Regex.Match(tag, @"\b" + name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
        return m.Success ? (m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
    }

    /// <summary>A browser signed in as the demo user, on that page.</summary>
    public static WebForm Open(string page)
    {
        // The assert fails here when sign-in fails or the user may not open the page.
        var browser = SignIn(returnPath: page);
        Assert.EndsWith("/" + page, browser.Url.AbsolutePath);
        return browser;
    }

    /// <summary>The text of the .xlsx workbook this response downloaded (its shared strings).</summary>
    public string WorkbookStrings()
    {
        // The .xlsx body is opened as a zip, and the raw shared-strings XML is returned for text
        // checks.
        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Response.Content.Headers.ContentType?.MediaType);
        using var zip = new System.IO.Compression.ZipArchive(new MemoryStream(Body));
        using var reader = new StreamReader(zip.GetEntry("xl/sharedStrings.xml").Open());
        return reader.ReadToEnd();
    }

    /// <summary>The checkout's root folder (the site is served from its src/).</summary>
    public static string Root([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", ".."));

    /// <summary>
    /// Each assert stops at the first part that is missing or present.
    /// </summary>
    public static void AssertHas(string text, params string[] parts) { foreach (var p in parts) Assert.Contains(p, text); }
    public static void AssertHasNot(string text, params string[] parts) { foreach (var p in parts) Assert.DoesNotContain(p, text); }

    /// <summary>The value of a query against the test database (psql).</summary>
    public static string Sql(string query)
    {
        // -t drops headers and -A unaligns, so rows come back one per line with | between columns;
        // the port and database default when the variables are unset.
        var psi = new ProcessStartInfo("psql", ["-h", "127.0.0.1", "-p", Environment.GetEnvironmentVariable("PG_PORT") ?? "55432", "-U", "postgres",
            "-d", Environment.GetEnvironmentVariable("PG_DB") ?? "backoffice_test", "-tAc", query]) { RedirectStandardOutput = true };
        using var p = Process.Start(psi);
        // Standard output is read to the end before WaitForExit; errors are not redirected, so a
        // failing query returns "".
        string output = p.StandardOutput.ReadToEnd().Trim();
        p.WaitForExit();
        return output;
    }
}

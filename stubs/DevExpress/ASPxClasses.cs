// Stand-in for the DevExpress ASP.NET controls (the old DevExpress.Web.ASPx* namespaces), written for this
// project: only the types and members that the site's code-behind and markup use. Controls render plain
// HTML; what the real controls do through client callbacks arrives as an ordinary postback,
// __doPostBack('<UniqueID>', '<argument>'), raising the same server events.
// This file: the callback event arguments and the base of every control (client object, helpers).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxClasses;

public class CallbackEventArgsBase : EventArgs
{
    public CallbackEventArgsBase(string parameter) { Parameter = parameter; }
    public string Parameter { get; }
}

public delegate void CallbackEventHandlerBase(object sender, CallbackEventArgsBase e);

/// <summary>With a ClientInstanceName, writes after its HTML a script making window[ClientInstanceName]
/// a client object holding the JSProperties, with the methods of the helper below.</summary>
public abstract class ASPxWebControl : WebControl
{
    const string Helper =
        "var dxStub={o:function(n,id,uid,p){var o={};for(var k in p)o[k]=p[k];" +
        "o.PerformCallback=function(a){__doPostBack(uid,a==null?'':String(a))};" +
        "o.Hide=function(){document.getElementById(id).style.display='none'};" +
        "window[n]=o}};";

    Dictionary<string, object> jsProperties;

    protected ASPxWebControl(HtmlTextWriterTag tag) : base(tag) { }

    public string ClientInstanceName { get; set; } = "";
    public Dictionary<string, object> JSProperties => jsProperties ??= new Dictionary<string, object>();

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        if (Page == null) return;
        Page.ClientScript.GetPostBackEventReference(this, ""); // makes the page emit __doPostBack
        Page.ClientScript.RegisterClientScriptBlock(typeof(ASPxWebControl), "dxStub", Helper, true);
    }

    /// <summary>Called before the client object is written (the grid raises CustomJSProperties).</summary>
    protected virtual void OnClientObjectRendering() { }

    protected override void Render(HtmlTextWriter writer)
    {
        base.Render(writer);
        OnClientObjectRendering();
        if (string.IsNullOrEmpty(ClientInstanceName)) return;
        var props = new List<string>();
        foreach (var p in JSProperties) props.Add(Js(p.Key, '"') + ":" + JsValue(p.Value));
        writer.Write("<script type=\"text/javascript\">dxStub.o(" + Js(ClientInstanceName) + "," + Js(ClientID) + "," + Js(UniqueID) +
            ",{" + string.Join(",", props) + "});</script>");
    }

    /// <summary>A JavaScript string literal; quotes, &lt; &gt; &amp; escaped, so safe in scripts and attributes.</summary>
    internal static string Js(string s, char quote = '\'')
    {
        var sb = new StringBuilder().Append(quote);
        foreach (char c in s ?? "")
        {
            if (c < 32 || "'\"<>&\\\u2028\u2029".IndexOf(c) >= 0) sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.Append(quote).ToString();
    }

    static string JsValue(object v) =>
        v == null || v is DBNull ? "null" : v is bool b ? (b ? "true" : "false") : IsNumber(v) ? Convert.ToString(v, CultureInfo.InvariantCulture)
        : Js(Convert.ToString(v, CultureInfo.InvariantCulture), '"');

    internal static bool IsNumber(object v) => v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float;

    internal string PostBackScript(string argument) => "__doPostBack(" + Js(UniqueID) + "," + Js(argument) + ")";

    /// <summary>DataTable, DataView or DataSet (its first table) as a table.</summary>
    internal static DataTable ToTable(object data)
    {
        switch (data)
        {
            case null: return null;
            case DataTable t: return t;
            case DataView v: return v.ToTable();
            case DataSet s: return s.Tables.Count > 0 ? s.Tables[0] : new DataTable();
            default: throw new ArgumentException("Unsupported data source: " + data.GetType());
        }
    }
}

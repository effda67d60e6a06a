// Stand-in for the DevExpress ASP.NET controls (the old DevExpress.Web.ASPx* namespaces), written for this
// project: only the types and members that the site's code-behind and markup use. Controls render plain
// HTML; what the real controls do through client callbacks arrives as an ordinary postback,
// __doPostBack('<UniqueID>', '<argument>'), raising the same server events.
// This file: the callback event arguments and the base of every control (client object, helpers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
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
        "var dxStub={o:function(n,id,uid,p){var o={},e=function(){return document.getElementById(id)};for(var k in p)o[k]=p[k];" +
        "o.name=n;o.GetMainElement=e;o.PerformCallback=function(a){__doPostBack(uid,a==null?'':String(a))};" +
        "o.Refresh=function(){__doPostBack(uid,'REFRESH')};" +
        "o.GetValue=function(){var x=e();return 'value' in x?(x.value===''?null:x.value):x.textContent};" +
        "o.SetValue=function(v){var x=e();v=v==null?'':v;if('value' in x)x.value=v;else x.textContent=v};" +
        "o.GetText=function(){var x=e();return x.tagName=='SELECT'?(x.selectedIndex<0?'':x.options[x.selectedIndex].text):'value' in x?x.value:x.textContent};" +
        "o.SetText=function(t){var x=e(),i;if(x.tagName=='SELECT'){for(i=0;i<x.options.length;i++)if(x.options[i].text==t)x.selectedIndex=i}else if('value' in x)x.value=t;else x.textContent=t};" +
        "o.SetEnabled=function(b){e().disabled=!b};o.Show=function(){e().style.display=''};o.Hide=function(){e().style.display='none'};" +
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

    /// <summary>DataTable, DataView, DataSet (its first table) or any IEnumerable (one column per property) as a table.</summary>
    internal static DataTable ToTable(object data)
    {
        switch (data)
        {
            case null: return null;
            case DataTable t: return t;
            case DataView v: return v.ToTable();
            case DataSet s: return s.Tables.Count > 0 ? s.Tables[0] : new DataTable();
            case IEnumerable list:
                var table = new DataTable();
                PropertyDescriptorCollection props = null;
                foreach (object item in list)
                {
                    if (props == null)
                    {
                        props = TypeDescriptor.GetProperties(item);
                        foreach (PropertyDescriptor p in props)
                            table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
                    }
                    var row = table.NewRow();
                    foreach (PropertyDescriptor p in props) row[p.Name] = p.GetValue(item) ?? DBNull.Value;
                    table.Rows.Add(row);
                }
                return table;
            default: throw new ArgumentException("Unsupported data source: " + data.GetType());
        }
    }
}

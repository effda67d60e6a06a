// Stand-in for the DevExpress ASP.NET controls, written for this project: the editors (combo box, date
// edit, button, label). Each renders one plain HTML element named by its UniqueID.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxEditors;

public class ListEditItem
{
    object value;
    public ListEditItem() { }
    public ListEditItem(string text, object value) { Text = text; this.value = value; }
    public string Text { get; set; } = "";
    /// <summary>The value; the text when none was given.</summary>
    public object Value { get => value ?? Text; set => this.value = value; }
    public override string ToString() => Text;
}

public class ListEditItemCollection : Collection<ListEditItem>
{
    public ListEditItem Add(string text, object value) { var i = new ListEditItem(text, value); Add(i); return i; }
    public ListEditItem FindByText(string text) => this.FirstOrDefault(i => i.Text == text);
    internal int IndexOfValue(object value)
    {
        string v = Convert.ToString(value, CultureInfo.InvariantCulture);
        for (int i = 0; i < Count; i++) if (Convert.ToString(this[i].Value, CultureInfo.InvariantCulture) == v) return i;
        return -1;
    }
}

/// <summary>A select; items and selection persist in ViewState. A posted value selects its item; a change raises
/// SelectedIndexChanged, with AutoPostBack only when the postback is the combo's own (not another control's callback).</summary>
public class ASPxComboBox : ASPxWebControl, IPostBackDataHandler
{
    int selected = -1;

    public ASPxComboBox() : base(HtmlTextWriterTag.Select) { }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    public ListEditItemCollection Items { get; } = new ListEditItemCollection();
    public bool AutoPostBack { get; set; }
    public object DataSource { get; set; }
    public string TextField { get; set; } = "";
    public string ValueField { get; set; } = "";

    public event EventHandler SelectedIndexChanged;

    /// <summary>As a DropDownList's: the first item when none was chosen, -1 when there are no items.</summary>
    public int SelectedIndex
    {
        // When nothing has been chosen, this stub reports the first item (index 0) as selected and
        // renders it with selected="selected". The real ASPxComboBox gives -1 in that case and
        // shows no selection until one is made.
        get => selected >= 0 && selected < Items.Count ? selected : (Items.Count > 0 ? 0 : -1);
        set => selected = value;
    }
    public ListEditItem SelectedItem => SelectedIndex < 0 ? null : Items[SelectedIndex];
    /// <summary>Setting selects the item with that text (none when no item has it).</summary>
    public string Text
    {
        get => SelectedItem?.Text ?? "";
        set => selected = Items.IndexOf(Items.FindByText(value));
    }

    public override void DataBind()
    {
        base.DataBind();
        if (DataSource == null) return;
        Items.Clear();
        DataTable t = ToTable(DataSource);
        if (t.Columns.Count == 0) return;
        string tf = TextField != "" ? TextField : ValueField != "" ? ValueField : t.Columns[0].ColumnName;
        string vf = ValueField != "" ? ValueField : tf;
        foreach (DataRow r in t.Rows) Items.Add(Convert.ToString(r[tf]), r[vf]);
    }

    protected override object SaveViewState()
    {
        var texts = new string[Items.Count];
        var values = new object[Items.Count];
        for (int i = 0; i < Items.Count; i++)
        {
            texts[i] = Items[i].Text;
            object v = Items[i].Value;
            values[i] = v is string || v is DBNull || v is DateTime || IsNumber(v) || v is bool ? v : Convert.ToString(v, CultureInfo.InvariantCulture);
        }
        return new object[] { base.SaveViewState(), texts, values, selected };
    }

    protected override void LoadViewState(object state)
    {
        var s = (object[])state;
        base.LoadViewState(s[0]);
        var texts = (string[])s[1];
        var values = (object[])s[2];
        Items.Clear();
        for (int i = 0; i < texts.Length; i++) Items.Add(texts[i], values[i]);
        selected = (int)s[3];
    }

    public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
        int i = Items.IndexOfValue(postCollection[postDataKey]);
        if (postCollection[postDataKey] == null || i < 0) return false;
        bool changed = i != SelectedIndex;
        selected = i;
        return changed && (!AutoPostBack || postCollection["__EVENTTARGET"] == UniqueID);
    }

    public void RaisePostDataChangedEvent() => SelectedIndexChanged?.Invoke(this, EventArgs.Empty);

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        string onchange = Attributes["onchange"];
        if (AutoPostBack) Attributes["onchange"] = (onchange != null ? onchange.TrimEnd(';') + ";" : "") + PostBackScript("");
        base.AddAttributesToRender(writer);
        if (onchange == null) Attributes.Remove("onchange"); else Attributes["onchange"] = onchange;
        writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
    }

    protected override void RenderContents(HtmlTextWriter writer)
    {
        for (int i = 0; i < Items.Count; i++)
            writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(Convert.ToString(Items[i].Value, CultureInfo.InvariantCulture)) + "\"" +
                (i == SelectedIndex ? " selected=\"selected\"" : "") + ">" + HttpUtility.HtmlEncode(Items[i].Text) + "</option>");
    }
}

public enum EditFormat { Date, DateTime, Time, Custom }

/// <summary>A text input holding a date written with EditFormatString (default dd-MM-yyyy).</summary>
public class ASPxDateEdit : ASPxWebControl, IPostBackDataHandler
{
    public ASPxDateEdit() : base(HtmlTextWriterTag.Input) { }

    public EditFormat EditFormat
    {
        get => (EditFormat)(ViewState["EditFormat"] ?? EditFormat.Date);
        set => ViewState["EditFormat"] = value;
    }
    public string EditFormatString
    {
        // This stub reads and writes every date with EditFormatString, default dd-MM-yyyy,
        // whatever EditFormat says. In the real ASPxDateEdit, EditFormatString applies only when
        // EditFormat is Custom, and the Date format follows the culture's short date pattern.
        get => (string)ViewState["EditFormatString"] ?? "dd-MM-yyyy";
        set => ViewState["EditFormatString"] = value;
    }
    /// <summary>A DateTime or null; takes a DateTime, a string (read as Text) or null.</summary>
    public object Value
    {
        get => ViewState["Value"];
        set => ViewState["Value"] = value == null || value is DBNull ? null : value is string s ? Parse(s)
            : (object)Convert.ToDateTime(value, CultureInfo.InvariantCulture);
    }
    public DateTime Date
    {
        get => Value is DateTime d ? d : DateTime.MinValue;
        set => Value = value;
    }
    /// <summary>The value written with EditFormatString; read with it, else as an invariant-culture date.</summary>
    public string Text
    {
        get => Value is DateTime d ? d.ToString(EditFormatString, CultureInfo.InvariantCulture) : "";
        set => Value = Parse(value);
    }

    object Parse(string s)
    {
        s = (s ?? "").Trim();
        if (DateTime.TryParseExact(s, EditFormatString, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d;
        if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
        return null;
    }

    public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
        if (postCollection[postDataKey] == null) return false;
        object old = Value;
        Text = postCollection[postDataKey];
        return !Equals(old, Value);
    }

    /// <summary>
    /// Nothing is raised. This stub has no DateChanged event, which the real ASPxDateEdit raises
    /// when a posted date differs from the previous one.
    /// </summary>
    public void RaisePostDataChangedEvent() { }

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
        writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
        writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
    }
}

/// <summary>A submit input (a plain button when AutoPostBack is false) raising Click when posted.</summary>
public class ASPxButton : ASPxWebControl, IPostBackEventHandler
{
    public ASPxButton() : base(HtmlTextWriterTag.Input) { }

    public string Text { get => (string)ViewState["Text"] ?? ""; set => ViewState["Text"] = value; }
    public bool AutoPostBack { get; set; } = true;
    public event EventHandler Click;

    public void RaisePostBackEvent(string eventArgument) => Click?.Invoke(this, EventArgs.Empty);

    protected override void AddAttributesToRender(HtmlTextWriter writer)
    {
        base.AddAttributesToRender(writer);
        writer.AddAttribute(HtmlTextWriterAttribute.Type, AutoPostBack ? "submit" : "button");
        writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
        writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
    }
}

public class ASPxLabel : ASPxWebControl
{
    public ASPxLabel() : base(HtmlTextWriterTag.Span) { }
    public string Text { get => (string)ViewState["Text"] ?? ""; set => ViewState["Text"] = value; }
    protected override void RenderContents(HtmlTextWriter writer) => writer.Write(HttpUtility.HtmlEncode(Text));
}

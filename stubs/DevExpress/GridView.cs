// Stand-in for the DevExpress ASP.NET controls, written for this project: the grid (ASPxGridView) and
// its columns, settings and event arguments.
// The grid renders a plain table of all its rows (no paging, no sorting); its client callbacks are
// postbacks of the grid: argument "DELETEROW|<key>" deletes a row, "APPLYFILTER" only posts, any other
// argument raises CustomCallback.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView;

public enum GridViewRowType { Header, Filter, Data, EmptyDataRow }

public abstract class GridViewColumn
{
    public string Caption { get; set; } = "";
    /// <summary>Columns show in VisibleIndex order; a negative index hides the column.</summary>
    public int VisibleIndex { get; set; }
    public bool Visible { get; set; } = true;
    internal virtual string HeaderText => Caption;
}

public class GridViewDataColumn : GridViewColumn
{
    public string FieldName { get; set; } = "";
    /// <summary>Rendered in each data cell instead of the value; &lt;%# Eval("Field") %&gt; binds to the row.</summary>
    [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(GridViewDataItemTemplateContainer))]
    public ITemplate DataItemTemplate { get; set; }
    internal override string HeaderText => Caption != "" ? Caption : FieldName;
}

public class GridViewDataTextColumn : GridViewDataColumn { }

public class GridViewDataItemTemplateContainer : Control, IDataItemContainer, INamingContainer
{
    internal GridViewDataItemTemplateContainer(DataRowView row, int visibleIndex) { DataItem = row; VisibleIndex = visibleIndex; }
    public object DataItem { get; }
    public int VisibleIndex { get; }
    public int DataItemIndex => VisibleIndex;
    public int DisplayIndex => VisibleIndex;
}

public class GridViewCommandColumnButton
{
    public bool Visible { get; set; }
    public string Text { get; set; } = "";
}

[ParseChildren(true)]
public class GridViewCommandColumn : GridViewColumn
{
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public GridViewCommandColumnButton DeleteButton { get; } = new GridViewCommandColumnButton { Text = "Delete" };
}

public class GridViewColumnCollection : Collection<GridViewColumn> { }

public class ASPxGridViewSettings
{
    readonly ASPxGridView grid;
    internal ASPxGridViewSettings(ASPxGridView grid) { this.grid = grid; }
    /// <summary>Persisted in the grid's ViewState.</summary>
    public bool ShowFilterRow
    {
        get => (bool)(grid.State["ShowFilterRow"] ?? false);
        set => grid.State["ShowFilterRow"] = value;
    }
}

public class ASPxGridViewCustomCallbackEventArgs : EventArgs
{
    public ASPxGridViewCustomCallbackEventArgs(string parameters) { Parameters = parameters; }
    public string Parameters { get; }
}

public class ASPxGridViewClientJSPropertiesEventArgs : EventArgs
{
    public ASPxGridViewClientJSPropertiesEventArgs(Dictionary<string, object> properties) { Properties = properties; }
    public Dictionary<string, object> Properties { get; }
}

public class ASPxGridViewCommandButtonEventArgs : EventArgs
{
    public ASPxGridViewCommandButtonEventArgs(int visibleIndex) { VisibleIndex = visibleIndex; }
    public int VisibleIndex { get; }
    public bool Enabled { get; set; } = true;
}

public class ASPxGridViewTableRowEventArgs : EventArgs
{
    readonly DataRowView data;
    internal ASPxGridViewTableRowEventArgs(GridViewRowType type, DataRowView data, TableRow row)
    { RowType = type; this.data = data; Row = row; }
    public GridViewRowType RowType { get; }
    public TableRow Row { get; }
    public object GetValue(string fieldName) => ASPxGridView.Field(data, fieldName);
}

public class ASPxGridViewTableDataCellEventArgs : EventArgs { }

public delegate void ASPxGridViewCustomCallbackEventHandler(object sender, ASPxGridViewCustomCallbackEventArgs e);
public delegate void ASPxGridViewClientJSPropertiesEventHandler(object sender, ASPxGridViewClientJSPropertiesEventArgs e);
public delegate void ASPxGridViewCommandButtonEventHandler(object sender, ASPxGridViewCommandButtonEventArgs e);
public delegate void ASPxGridViewTableRowEventHandler(object sender, ASPxGridViewTableRowEventArgs e);
public delegate void ASPxGridViewTableDataCellEventHandler(object sender, ASPxGridViewTableDataCellEventArgs e);

public class ASPxGridView : ASPxWebControl, IPostBackEventHandler, IPostBackDataHandler
{
    DataTable table;
    bool bound;
    DataView view;
    string viewFilter;

    public ASPxGridView() : base(HtmlTextWriterTag.Table) { Settings = new ASPxGridViewSettings(this); }

    [PersistenceMode(PersistenceMode.InnerProperty)]
    public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
    [PersistenceMode(PersistenceMode.InnerProperty)]
    public ASPxGridViewSettings Settings { get; }
    public string KeyFieldName { get; set; } = "";
    public object DataSource { get; set; }
    public string DataSourceID { get; set; } = "";

    /// <summary>A DataView RowFilter over the bound rows; persisted in ViewState.</summary>
    public string FilterExpression
    {
        // This stub reads the expression as DataView RowFilter syntax, while the real grid reads
        // it in the DevExpress criteria language. If the DataView rejects an expression, Rows
        // drops it and shows all rows.
        get => (string)ViewState["FilterExpression"] ?? "";
        set
        {
            if (value == FilterExpression) return;
            ViewState["FilterExpression"] = value ?? "";
            ViewState["FilterTexts"] = null;
        }
    }

    internal StateBag State => ViewState;

    public event ASPxGridViewCustomCallbackEventHandler CustomCallback;
    public event ASPxDataDeletingEventHandler RowDeleting;
    public event ASPxGridViewTableRowEventHandler HtmlRowCreated;
    public event ASPxGridViewTableDataCellEventHandler HtmlDataCellPrepared;
    public event ASPxGridViewCommandButtonEventHandler CommandButtonInitialize;
    public event ASPxGridViewClientJSPropertiesEventHandler CustomJSProperties;

    /// <summary>
    /// The body is empty because this stub never sorts, whereas the real ClearSort removes the
    /// sorting of every column.
    /// </summary>
    public void ClearSort() { }

    public override void DataBind()
    {
        base.DataBind();
        if (DataSourceID != "") DataSourceView().Select(DataSourceSelectArguments.Empty, data => table = ToTable(data));
        else table = ToTable(DataSource);
        bound = true;
        view = null;
    }

    DataSourceView DataSourceView()
    {
        var ds = (NamingContainer?.FindControl(DataSourceID) ?? Page?.FindControl(DataSourceID)) as IDataSource;
        if (ds == null) throw new HttpException("DataSourceID '" + DataSourceID + "' of grid '" + ID + "' names no data source control.");
        return ds.GetView("");
    }

    internal void EnsureData() { if (!bound) DataBind(); }

    /// <summary>The bound rows after FilterExpression, in data order.</summary>
    internal DataView Rows
    {
        get
        {
            if (table == null) return null;
            string filter = FilterExpression;
            if (view == null || viewFilter != filter)
            {
                view = new DataView(table);
                try { view.RowFilter = filter; } catch (Exception) { view.RowFilter = ""; }
                viewFilter = filter;
            }
            return view;
        }
    }

    internal static object Field(DataRowView row, string field) =>
        row != null && row.DataView.Table.Columns.Contains(field) ? row[field] : null;

    /// <summary>The value of one field (the pages pass one name) of the row at visibleIndex.</summary>
    public object GetRowValues(int visibleIndex, params string[] fieldNames)
    {
        EnsureData();
        var rows = Rows;
        if (rows == null || visibleIndex < 0 || visibleIndex >= rows.Count) return null;
        // Only the first field name is read, and its single value is returned. The real
        // GetRowValues returns an object array when given several names. The index counts filtered
        // rows over the whole table, since this stub has no paging or grouping.
        return Field(rows[visibleIndex], fieldNames[0]);
    }

    /// <summary>Visible columns in VisibleIndex order.</summary>
    internal List<GridViewColumn> VisibleColumns() =>
        Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList();

    /// <summary>The visible columns that show a field: those with a filter box, and those exported.</summary>
    internal List<GridViewDataColumn> FieldColumns() => VisibleColumns().OfType<GridViewDataColumn>().Where(c => c.FieldName != "").ToList();

    string KeyText(DataRowView row) =>
        Convert.ToString(KeyFieldName != "" ? Field(row, KeyFieldName) : null, CultureInfo.InvariantCulture);

    public void RaisePostBackEvent(string eventArgument)
    {
        string arg = eventArgument ?? "";
        if (arg.StartsWith("DELETEROW|", StringComparison.Ordinal)) DeleteRow(arg.Substring(10));
        else if (arg == "APPLYFILTER") { }
        else CustomCallback?.Invoke(this, new ASPxGridViewCustomCallbackEventArgs(arg));
    }

    void DeleteRow(string key)
    {
        EnsureData();
        var keys = new OrderedDictionary();
        var values = new OrderedDictionary();
        DataRowView row = KeyFieldName == "" ? null : Rows?.Cast<DataRowView>().FirstOrDefault(r => KeyText(r) == key);
        if (row != null)
            foreach (DataColumn c in row.DataView.Table.Columns) values[c.ColumnName] = row[c.ColumnName];
        if (KeyFieldName != "") keys[KeyFieldName] = row != null ? row[KeyFieldName] : key;
        var e = new ASPxDataDeletingEventArgs(keys, values);
        RowDeleting?.Invoke(this, e);
        // Without a DataSourceID, nothing is deleted and nothing fails. The real grid throws when
        // a delete is neither cancelled nor backed by a data source control. No RowDeleted event
        // follows a delete in this stub.
        if (e.Cancel || DataSourceID == "") return;
        DataSourceView().Delete(keys, values, (affected, ex) => ex == null);
        DataBind();
    }

    /// <summary>Inputs named UniqueID$FR&lt;n&gt; of the filter row set FilterExpression.</summary>
    public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
    {
        var fields = ViewState["FilterFields"] as string[];
        if (fields == null || !Settings.ShowFilterRow) return false;
        var texts = new string[fields.Length];
        var parts = new List<string>();
        bool posted = false;
        for (int i = 0; i < fields.Length; i++)
        {
            string v = postCollection[UniqueID + "$FR" + i];
            if (v == null) continue;
            posted = true;
            texts[i] = v;
            if (v.Trim() == "") continue;
            var like = new StringBuilder();
            foreach (char c in v.Trim())
                like.Append(c == '\'' ? "''" : c == '*' || c == '%' || c == '[' || c == ']' ? "[" + c + "]" : c.ToString());
            // Each filter box matches values that contain its text anywhere (LIKE '%text%'). The
            // real filter row matches text columns by their beginning by default.
            parts.Add("Convert([" + fields[i].Replace("\\", "\\\\").Replace("]", "\\]") + "], 'System.String') LIKE '%" + like + "%'");
        }
        if (!posted) return false;
        FilterExpression = string.Join(" AND ", parts);
        ViewState["FilterTexts"] = texts;
        return false;
    }

    public void RaisePostDataChangedEvent() { }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        if (!bound && DataSourceID != "") DataBind();
        Page?.RegisterRequiresPostBack(this);
        if (Settings.ShowFilterRow)
            ViewState["FilterFields"] = FieldColumns().Select(c => c.FieldName).ToArray();
    }

    protected override void OnClientObjectRendering() =>
        CustomJSProperties?.Invoke(this, new ASPxGridViewClientJSPropertiesEventArgs(JSProperties));

    protected override void RenderContents(HtmlTextWriter writer)
    {
        var columns = VisibleColumns();
        var header = new TableRow { CssClass = "dxgvHeader" };
        foreach (var c in columns)
            header.Cells.Add(new TableHeaderCell { Text = HttpUtility.HtmlEncode(c.HeaderText) });
        HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs(GridViewRowType.Header, null, header));
        header.RenderControl(writer);

        if (Settings.ShowFilterRow)
        {
            var texts = ViewState["FilterTexts"] as string[];
            var filter = new TableRow { CssClass = "dxgvFilterRow" };
            int n = 0;
            foreach (var c in columns)
            {
                string text = texts != null && n < texts.Length ? texts[n] : "";
                filter.Cells.Add(new TableCell { Text = !(c is GridViewDataColumn dc) || dc.FieldName == "" ? "" : "<input type=\"text\" name=\"" + UniqueID + "$FR" + n++ +
                    "\" value=\"" + HttpUtility.HtmlAttributeEncode(text) + "\" onchange=\"" + HttpUtility.HtmlAttributeEncode(PostBackScript("APPLYFILTER")) + "\" />" });
            }
            HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs(GridViewRowType.Filter, null, filter));
            filter.RenderControl(writer);
        }

        var rows = Rows;
        if (rows == null || rows.Count == 0)
        {
            writer.Write("<tr class=\"dxgvEmptyDataRow\"><td colspan=\"" + Math.Max(1, columns.Count) + "\">No data to display</td></tr>");
            return;
        }
        for (int i = 0; i < rows.Count; i++)
        {
            DataRowView data = rows[i];
            var row = new TableRow { CssClass = "dxgvDataRow" };
            row.Attributes["id"] = ClientID + "_DXDataRow" + i;
            foreach (var c in columns)
            {
                var cell = new TableCell();
                row.Cells.Add(cell);
                if (c is GridViewCommandColumn cc)
                {
                    cell.Text = "&nbsp;";
                    if (!cc.DeleteButton.Visible) continue;
                    var args = new ASPxGridViewCommandButtonEventArgs(i);
                    // This is raised only for a shown Delete button, and its arguments carry no
                    // button type or column. The real event also covers the grid's other command
                    // buttons and lets handlers hide them.
                    CommandButtonInitialize?.Invoke(this, args);
                    string text = HttpUtility.HtmlEncode(cc.DeleteButton.Text);
                    cell.Text = args.Enabled
                        ? "<a class=\"dxgvCommand\" href=\"" + HttpUtility.HtmlAttributeEncode("javascript:" + PostBackScript("DELETEROW|" + KeyText(data))) + "\">" + text + "</a>"
                        : "<span class=\"dxgvCommandDisabled\" disabled=\"disabled\">" + text + "</span>";
                }
                else if (c is GridViewDataColumn dc)
                {
                    string text = Convert.ToString(Field(data, dc.FieldName));
                    cell.Text = text == "" ? "&nbsp;" : HttpUtility.HtmlEncode(text);
                    if (dc.DataItemTemplate != null)
                    {
                        var container = new GridViewDataItemTemplateContainer(data, i) { Page = Page };
                        dc.DataItemTemplate.InstantiateIn(container);
                        container.DataBind();
                        cell.Controls.Add(container);
                    }
                    // These arguments are empty: they carry no cell, column, value or visible
                    // index, all of which the real ASPxGridViewTableDataCellEventArgs provides.
                    HtmlDataCellPrepared?.Invoke(this, new ASPxGridViewTableDataCellEventArgs());
                }
            }
            HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs(GridViewRowType.Data, data, row));
            row.RenderControl(writer);
        }
    }
}

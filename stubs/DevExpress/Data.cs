// Stand-in for the DevExpress ASP.NET controls, written for this project: the arguments of the grid's
// RowDeleting event.
using System.Collections.Specialized;
using System.ComponentModel;

namespace DevExpress.Web.Data;

public class ASPxDataDeletingEventArgs : CancelEventArgs
{
    public ASPxDataDeletingEventArgs(OrderedDictionary keys, OrderedDictionary values) { Keys = keys; Values = values; }
    public OrderedDictionary Keys { get; }
    public OrderedDictionary Values { get; }
}

public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);

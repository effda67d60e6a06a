// Stand-in for the DevExpress ASP.NET controls, written for this project: the containers (callback panel,
// popup and its content control) and the page control's tab headers. The containers hold the controls
// written inside their tags and are not naming containers, so a child's posted name is its ID.
using System.Collections.ObjectModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.ASPxClasses;

namespace DevExpress.Web.ASPxCallbackPanel
{
    /// <summary>A div around the controls written inside its tag; its postback (client PerformCallback) raises Callback.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxCallbackPanel : ASPxWebControl, IPostBackEventHandler
    {
        public ASPxCallbackPanel() : base(HtmlTextWriterTag.Div) { }
        public event CallbackEventHandlerBase Callback;
        public void RaisePostBackEvent(string eventArgument) => Callback?.Invoke(this, new CallbackEventArgsBase(eventArgument ?? ""));
    }
}

namespace DevExpress.Web.ASPxPopupControl
{
    /// <summary>A div, hidden unless the current postback came from a control inside it.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ASPxPopupControl : ASPxWebControl
    {
        public ASPxPopupControl() : base(HtmlTextWriterTag.Div) { }
        public string HeaderText { get; set; } = "";

        bool IsOpen()
        {
            string target = Page?.Request.Form["__EVENTTARGET"];
            for (Control c = string.IsNullOrEmpty(target) ? null : Page.FindControl(target); c != null; c = c.Parent)
                if (c == this) return true;
            return false;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!IsOpen()) writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (HeaderText != "") writer.Write("<div class=\"dxpcHeader\">" + HttpUtility.HtmlEncode(HeaderText) + "</div>");
            base.RenderContents(writer);
        }
    }

    [ParseChildren(false), PersistChildren(true)]
    public class PopupControlContentControl : WebControl
    {
        public PopupControlContentControl() : base(HtmlTextWriterTag.Div) { }
    }
}

namespace DevExpress.Web.ASPxTabControl
{
    public class TabPage
    {
        public string Name { get; set; } = "";
        public string Text { get; set; } = "";
        public bool Visible { get; set; } = true;
    }

    public class TabPageCollection : Collection<TabPage>
    {
        public TabPage FindByName(string name) => this.FirstOrDefault(p => p.Name == name);
    }

    /// <summary>Renders the visible tab headers as a list; the tabs hold no content. Their visibility persists in ViewState.</summary>
    public class ASPxPageControl : ASPxWebControl
    {
        public ASPxPageControl() : base(HtmlTextWriterTag.Ul) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TabPageCollection TabPages { get; } = new TabPageCollection();

        protected override object SaveViewState() => new object[] { base.SaveViewState(), TabPages.Select(p => p.Visible).ToArray() };

        protected override void LoadViewState(object state)
        {
            var s = (object[])state;
            base.LoadViewState(s[0]);
            var visible = (bool[])s[1];
            for (int i = 0; i < visible.Length; i++) TabPages[i].Visible = visible[i];
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (var p in TabPages)
                if (p.Visible)
                    writer.Write("<li data-name=\"" + HttpUtility.HtmlAttributeEncode(p.Name) + "\">" + HttpUtility.HtmlEncode(p.Text != "" ? p.Text : p.Name) + "</li>");
        }
    }
}

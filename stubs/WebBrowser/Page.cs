// Stand-in for the document object model of the Mono.WebKit engine (Mono.WebBrowser.DOM.IDocument and IElement):
// one object is the document, its root element and its body. Setting OuterHTML loads a new page (what the
// WebBrowser control's DocumentText setter does), reading it gives the page's HTML; the scroll sizes are those
// of the page as wkhtmltoimage drew it. Members nothing calls throw NotImplementedException.
using System;
using System.IO;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    internal class Page : IDocument, IElement
    {
        private readonly WebBrowser browser;

        public Page(WebBrowser browser)
        {
            this.browser = browser;
        }

        public string OuterHTML
        {
            get => browser.Html;
            set => browser.LoadHtml(value, "");
        }

        public IElement DocumentElement => this;
        public IElement Body => this;
        public int ScrollWidth => browser.PageSize.Width;
        public int ScrollHeight => browser.PageSize.Height;
        /// <summary>
        /// Setting either only stores the number and scrolls nothing, unlike a DOM element, whose
        /// content moves.
        /// </summary>
        public int ScrollLeft { get; set; }
        public int ScrollTop { get; set; }
        public string Url => "about:blank";
        public IDocument Owner => this;

        // IDocument
        public IAttribute CreateAttribute(string name) => throw new NotImplementedException();
        public IElement CreateElement(string tagName) => throw new NotImplementedException();
        public IElement GetElement(int x, int y) => throw new NotImplementedException();
        public IElement GetElementById(string id) => throw new NotImplementedException();
        public IElementCollection GetElementsByTagName(string id) => throw new NotImplementedException();
        public string InvokeScript(string script) => throw new NotImplementedException();
        public void Write(string text) => throw new NotImplementedException();
        public IElement Active => throw new NotImplementedException();
        public string ActiveLinkColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IElementCollection Anchors => throw new NotImplementedException();
        public IElementCollection Applets => throw new NotImplementedException();
        public string BackColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Background { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Charset { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Cookie { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IDocumentType DocType => throw new NotImplementedException();
        public string Domain => throw new NotImplementedException();
        public string ForeColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IElementCollection Forms => throw new NotImplementedException();
        public IElementCollection Images => throw new NotImplementedException();
        public IDOMImplementation Implementation => throw new NotImplementedException();
        public string LinkColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IElementCollection Links => throw new NotImplementedException();
        public IStylesheetList Stylesheets => throw new NotImplementedException();
        public string Title { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string VisitedLinkColor { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IWindow Window => throw new NotImplementedException();
        public event EventHandler LoadStopped;

        // IElement
        public IElement AppendChild(IElement child) => throw new NotImplementedException();
        public void Blur() => throw new NotImplementedException();
        void IElement.Focus() => throw new NotImplementedException();
        public string GetAttribute(string name) => throw new NotImplementedException();
        public bool HasAttribute(string name) => throw new NotImplementedException();
        public void ScrollIntoView(bool alignWithTop) => throw new NotImplementedException();
        public void SetAttribute(string name, string value) => throw new NotImplementedException();
        public IElementCollection All => throw new NotImplementedException();
        public IElementCollection Children => throw new NotImplementedException();
        public int ClientHeight => throw new NotImplementedException();
        public int ClientWidth => throw new NotImplementedException();
        public Stream ContentStream => throw new NotImplementedException();
        public bool Disabled { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string InnerHTML { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string InnerText { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int OffsetHeight => throw new NotImplementedException();
        public int OffsetLeft => throw new NotImplementedException();
        public IElement OffsetParent => throw new NotImplementedException();
        public int OffsetTop => throw new NotImplementedException();
        public int OffsetWidth => throw new NotImplementedException();
        public string OuterText { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string Style { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int TabIndex { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string TagName => throw new NotImplementedException();

        // INode
        public INode AppendChild(INode child) => throw new NotImplementedException();
        public void AttachEventHandler(string eventName, Delegate handler) => throw new NotImplementedException();
        public void AttachEventHandler(string eventName, EventHandler handler) => throw new NotImplementedException();
        public void DetachEventHandler(string eventName, Delegate handler) => throw new NotImplementedException();
        public void DetachEventHandler(string eventName, EventHandler handler) => throw new NotImplementedException();
        public void FireEvent(string eventName) => throw new NotImplementedException();
        public INode InsertBefore(INode newChild, INode refChild) => throw new NotImplementedException();
        public INode RemoveChild(INode child) => throw new NotImplementedException();
        public INode ReplaceChild(INode newChild, INode oldChild) => throw new NotImplementedException();
        public IntPtr AccessibleObject => throw new NotImplementedException();
        public IAttributeCollection Attributes => throw new NotImplementedException();
        public INodeList ChildNodes => throw new NotImplementedException();
        public INode FirstChild => throw new NotImplementedException();
        public INode LastChild => throw new NotImplementedException();
        public string LocalName => throw new NotImplementedException();
        public INode Next => throw new NotImplementedException();
        public INode Parent => throw new NotImplementedException();
        public INode Previous => throw new NotImplementedException();
        public NodeType Type => throw new NotImplementedException();
        public string Value { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        /// <summary>
        /// None of these is raised here, while on a real element they fire on user input and focus
        /// changes.
        /// </summary>
        public event NodeEventHandler Click, DoubleClick, KeyDown, KeyPress, KeyUp, MouseDown, MouseEnter, MouseLeave,
            MouseMove, MouseOver, MouseUp, OnBlur, OnFocus;
    }
}

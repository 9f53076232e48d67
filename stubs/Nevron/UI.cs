// Stand-in for the Nevron UI library (namespaces Nevron, Nevron.UI, Nevron.Serialization,
// Nevron.UI.WinForm.Controls): licence holder, commands, menus, toolbars, combo boxes, status bar
// and simple controls, written from the calls in parts 001 and 003 on plain Windows Forms bases.
// Commands materialise as ToolStrip items; the licence classes hold no check.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nevron
{
    public class NLicense
    {
        public NLicense(string key) { Key = key; }
        public string Key { get; private set; }
    }

    public class NLicenseManager
    {
        public static NLicenseManager Instance { get; } = new NLicenseManager();
        public bool LockLicense { get; set; }
        public NLicense License { get; private set; }
        public void SetLicense(NLicense license) { License = license; }
    }
}

namespace Nevron.UI
{
    public struct NPadding
    {
        public NPadding(int all) { Left = Top = Right = Bottom = all; }
        public int Left, Top, Right, Bottom;
    }
}

namespace Nevron.Serialization
{
    public enum PersistencyFormat { XML }
}

namespace Nevron.UI.WinForm.Controls
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
    public class CommandEventArgs : EventArgs { }
    public enum ShowArrowStyle { Bitmap, DropDownPart }
    public enum CommandStyle { Image, Dropdown }
    public enum ColorScheme { Default }
    public enum BackgroundType { None }
    [Flags] public enum PaletteInheritance { Fonts = 1, Colors = 2, Buttons = 4 }

    public class NMenuOptions { public bool DisplayTooltips { get; set; } }

    /// <summary>Texts, image and grouping of a command; every change is shown at once on its items.</summary>
    public class NCommandProperties
    {
        readonly NCommand owner;
        string text, tooltipText;
        bool beginGroup, visible = true;
        int imageIndex = -1;
        ImageList imageList;
        internal NCommandProperties(NCommand owner) { this.owner = owner; }
        public string Text { get { return text; } set { text = value; owner.Sync(); } }
        public string TooltipText { get { return tooltipText; } set { tooltipText = value; owner.Sync(); } }
        public bool BeginGroup { get { return beginGroup; } set { beginGroup = value; owner.Sync(); } }
        public bool Visible { get { return visible; } set { visible = value; owner.Sync(); } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; owner.Sync(); } }
        public ImageList ImageList { get { return imageList; } set { imageList = value; owner.Sync(); } }
        /// <summary>
        /// SelectedImageIndex, ShowArrowStyle, Style and the tooltip flags below are stored but
        /// never applied to the items, so they change nothing on screen, unlike the library's
        /// commands.
        /// </summary>
        public int SelectedImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public ShowArrowStyle ShowArrowStyle { get; set; }
        public CommandStyle Style { get; set; }
        public bool TooltipHeading { get; set; }
        public bool TooltipImage { get; set; }
        public bool TooltipShortcut { get; set; }
        public NMenuOptions MenuOptions { get; } = new NMenuOptions();
    }

    /// <summary>Ordered command list; the owner rebuilds its items whenever it changes.</summary>
    public class NCommandCollection : CollectionBase
    {
        readonly Action changed;
        internal NCommandCollection(Action changed) { this.changed = changed; }
        public NCommand this[int index] { get { return (NCommand)List[index]; } }
        /// <summary>A command stands once in a collection: adding it again gives its index.</summary>
        public int Add(NCommand command) { return List.Contains(command) ? List.IndexOf(command) : List.Add(command); }
        public void AddRange(NCommand[] commands) { foreach (NCommand c in commands) Add(c); }
        public void Remove(NCommand command) { List.Remove(command); }
        protected override void OnInsertComplete(int index, object value) { changed(); }
        protected override void OnRemoveComplete(int index, object value) { changed(); }
        protected override void OnClearComplete() { changed(); }
    }

    /// <summary>
    /// A menu, context-menu or toolbar command. Each place that shows it gets a separator (shown
    /// for BeginGroup) and an item; sub-commands become the item's drop-down entries.
    /// </summary>
    public class NCommand : Component
    {
        readonly List<ToolStripItem> items = new List<ToolStripItem>(); // pairs: separator, item
        bool enabled = true, isChecked;

        public NCommand()
        {
            Properties = new NCommandProperties(this);
            Commands = new NCommandCollection(RebuildSubItems);
        }

        public NCommandProperties Properties { get; private set; }
        public NCommandCollection Commands { get; private set; }
        public bool Enabled { get { return enabled; } set { enabled = value; Sync(); } }
        public bool Checked { get { return isChecked; } set { isChecked = value; Sync(); } }
        public event CommandEventHandler Click;
        /// <summary>Raised for a click on any command; NCommandBarsManager passes it on as CommandClicked.</summary>
        internal static event CommandEventHandler AnyClick;

        protected void OnClick()
        {
            CommandEventArgs e = new CommandEventArgs();
            if (Click != null) Click(this, e);
            if (AnyClick != null) AnyClick(this, e);
        }

        protected virtual ToolStripItem CreateItem(bool menu)
        {
            ToolStripItem item = menu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
            item.Click += delegate { OnClick(); };
            return item;
        }

        /// <summary>Replaces the items of a menu or toolbar by those of the given commands.</summary>
        internal static void Fill(ToolStripItemCollection target, NCommandCollection commands, bool menu)
        {
            Forget(target);
            target.Clear();
            foreach (NCommand c in commands)
            {
                ToolStripItem sep = new ToolStripSeparator { Tag = c }, item = c.CreateItem(menu);
                item.Tag = c;
                c.items.Add(sep);
                c.items.Add(item);
                target.Add(sep);
                target.Add(item);
                c.Sync();
                c.RebuildSubItems();
            }
        }

        static void Forget(ToolStripItemCollection target)
        {
            foreach (ToolStripItem old in target)
            {
                NCommand c = old.Tag as NCommand;
                if (c != null) c.items.Remove(old);
                if (old is ToolStripMenuItem) Forget(((ToolStripMenuItem)old).DropDownItems);
            }
        }

        void RebuildSubItems()
        {
            for (int i = 1; i < items.Count; i += 2)
                if (items[i] is ToolStripMenuItem) Fill(((ToolStripMenuItem)items[i]).DropDownItems, Commands, true);
        }

        internal void Sync()
        {
            if (Properties == null) return;
            for (int i = 0; i + 1 < items.Count; i += 2)
            {
                ToolStripItem item = items[i + 1];
                items[i].Visible = Properties.BeginGroup && Properties.Visible;
                item.Visible = Properties.Visible;
                item.Enabled = enabled;
                item.ToolTipText = Properties.TooltipText;
                if (item is ToolStripControlHost) continue;
                item.Text = Properties.Text;
                if (item is ToolStripMenuItem) ((ToolStripMenuItem)item).Checked = isChecked;
                if (item is ToolStripButton) ((ToolStripButton)item).Checked = isChecked;
                int index = Properties.ImageIndex;
                if (Properties.ImageList != null)
                    item.Image = index >= 0 && index < Properties.ImageList.Images.Count ? Properties.ImageList.Images[index] : null;
                else if (index >= 0)
                    item.ImageIndex = index;
            }
        }
    }

    public class NListBoxItem
    {
        /// <summary>
        /// Only the text is kept; the image index, check state, indent and size are dropped, so the
        /// combo box lists plain text where the library's list items show an image, check mark and
        /// indent.
        /// </summary>
        public NListBoxItem(string text, int imageIndex, bool isChecked, int indent, Size size) { Text = text; }
        public string Text { get; set; }
        public override string ToString() { return Text ?? ""; }
    }

    /// <summary>Item list of a combo box; values that are not NListBoxItems are wrapped in one.</summary>
    public class NListBoxItemCollection : IEnumerable
    {
        readonly ComboBox.ObjectCollection items;
        internal NListBoxItemCollection(ComboBox.ObjectCollection items) { this.items = items; }
        public int Add(object item)
        {
            return items.Add(item as NListBoxItem ?? new NListBoxItem(item == null ? null : item.ToString(), -1, false, 0, Size.Empty));
        }
        public void AddRange(object[] values) { foreach (object v in values) Add(v); }
        public void Clear() { items.Clear(); }
        public int Count { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class NCommandComboBox : ComboBox
    {
        public NCommandComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items = new NListBoxItemCollection(base.Items);
        }
        public new NListBoxItemCollection Items { get; private set; }
        public event EventHandler BeforeDrop;
        protected override void OnDropDown(EventArgs e)
        {
            if (BeforeDrop != null) BeforeDrop(this, e);
            base.OnDropDown(e);
        }
    }

    public class NListProperties { public bool ColumnOnLeft { get; set; } }

    /// <summary>A combo box on a toolbar; Click is raised when the selection changes.</summary>
    public class NComboBoxCommand : NCommand
    {
        public NComboBoxCommand() { HostedControl.SelectedIndexChanged += delegate { OnClick(); }; }
        public NCommandComboBox HostedControl { get; } = new NCommandComboBox();
        public NListBoxItemCollection Items { get { return HostedControl.Items; } }
        public string ControlText { get; set; }
        public NListProperties ListProperties { get; } = new NListProperties();
        public int PrefferedWidth { get { return HostedControl.Width; } set { HostedControl.Width = value; } }
        protected override ToolStripItem CreateItem(bool menu) { return new ToolStripControlHost(HostedControl); }
    }

    public class NContextMenu : ContextMenuStrip
    {
        public NContextMenu() { Commands = new NCommandCollection(() => NCommand.Fill(Items, Commands, true)); }
        public NCommandCollection Commands { get; private set; }
        public PaletteInheritance PaletteInheritance { get; set; }
        /// <summary>The callers pass Control.MousePosition, so the point is taken as screen coordinates.</summary>
        public new void Show(Control control, Point screenPosition) { Show(screenPosition); }
    }

    public class NPalette { public ColorScheme Scheme { get; set; } }
    public class NEditorConfig { public bool HasMenuOptionsButton { get; set; } }

    /// <summary>Toolbars of a manager; an added toolbar is placed on the manager's ParentControl.</summary>
    public class NToolbarCollection : CollectionBase
    {
        readonly NCommandBarsManager manager;
        internal NToolbarCollection(NCommandBarsManager manager) { this.manager = manager; }
        public int Add(NDockingToolbar toolbar)
        {
            if (manager.ParentControl != null) manager.ParentControl.Controls.Add(toolbar);
            return List.Add(toolbar);
        }
    }

    public class NCommandBarsManager : Component, ISupportInitialize
    {
        public NCommandBarsManager(IContainer container)
        {
            if (container != null) container.Add(this);
            Toolbars = new NToolbarCollection(this);
            NCommand.AnyClick += OnAnyClick;
        }
        public bool AllowCustomize { get; set; }
        public NEditorConfig EditorConfig { get; } = new NEditorConfig();
        public Control ParentControl { get; set; }
        public NPalette Palette { get; } = new NPalette();
        public NToolbarCollection Toolbars { get; private set; }
        public event CommandEventHandler CommandClicked;
        void OnAnyClick(object sender, CommandEventArgs e) { if (CommandClicked != null) CommandClicked(sender, e); }
        public void BeginInit() { }
        public void EndInit() { }
        protected override void Dispose(bool disposing)
        {
            NCommand.AnyClick -= OnAnyClick;
            base.Dispose(disposing);
        }
    }

    public class NDockingToolbar : ToolStrip
    {
        public NDockingToolbar() { Commands = new NCommandCollection(() => NCommand.Fill(Items, Commands, false)); }
        public NCommandCollection Commands { get; private set; }
        public bool HasGripper
        {
            get { return GripStyle == ToolStripGripStyle.Visible; }
            set { GripStyle = value ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden; }
        }
        /// <summary>
        /// DefaultLocation and the docking, floating, customising and look settings below are only
        /// stored; the toolbar stays where Windows Forms lays it out and cannot be floated,
        /// redocked, renamed, reset or deleted by the user as the library's toolbars can.
        /// </summary>
        public Point DefaultLocation { get; set; }
        public bool HasPendantCommand { get; set; }
        public int PrefferedRowIndex { get; set; }
        public int RowIndex { get; set; }
        public bool CanFloat { get; set; }
        public bool CanDock { get; set; }
        public bool CanDockBottom { get; set; }
        public bool CanDockLeft { get; set; }
        public bool CanDockRight { get; set; }
        public bool CanDockTop { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowHide { get; set; }
        public bool AllowRename { get; set; }
        public bool AllowReset { get; set; }
        public bool AutoDropDownDelay { get; set; }
        public BackgroundType BackgroundType { get; set; }
        public CommandStyle DefaultCommandStyle { get; set; }
        public bool MdiEnabled { get; set; }
        public bool Moveable { get; set; }
        public NPalette Palette { get; } = new NPalette();
        public bool ShowTooltips { get; set; }
    }

    public class NMenuBar : NDockingToolbar { }
    public class NForm : Form { }
    public class NTreeView : TreeView { }
    public class NListView : ListView { public Color AlternateRowColorBackColor { get; set; } }
    public class NButton : Button { }
    public class NButtonProperties { public int BorderOffset { get; set; } }
    public class NCheckBox : CheckBox { public NButtonProperties ButtonProperties { get; } = new NButtonProperties(); }
    public class NTextBox : TextBox { }

    /// <summary>
    /// Text is only stored and the marquee bar draws no caption, unlike the library's waiting bar,
    /// which shows it.
    /// </summary>
    public class NWaitingBarProperties { public string Text { get; set; } }

    /// <summary>Busy indicator: a marquee progress bar while waiting.</summary>
    public class NWaitingBar : ProgressBar
    {
        public NWaitingBarProperties Properties { get; } = new NWaitingBarProperties();
        public void BeginWait() { Style = ProgressBarStyle.Marquee; }
        public void EndWait() { Style = ProgressBarStyle.Blocks; Value = Minimum; }
    }

    public class NProgressBarProperties
    {
        readonly ProgressBar bar;
        internal NProgressBarProperties(ProgressBar bar) { this.bar = bar; }
        /// <summary>
        /// ShowText and Text are only stored; the bar draws its value and never the text, whereas
        /// the library's progress bar can show text over the bar.
        /// </summary>
        public bool ShowText { get; set; }
        public string Text { get; set; }
        public int Value { get { return bar.Value; } set { bar.Value = value; } }
    }

    public class NProgressBar : ProgressBar
    {
        public NProgressBar() { Properties = new NProgressBarProperties(this); }
        public NProgressBarProperties Properties { get; private set; }
    }

    /// <summary>Status bar whose panels are owner-drawn: back colour, text and a hosted control.</summary>
    public class NStatusBar : StatusBar
    {
        public bool Separators { get; set; }
        protected override void OnDrawItem(StatusBarDrawItemEventArgs e)
        {
            NStatusBarPanel p = e.Panel as NStatusBarPanel;
            if (p != null)
            {
                if (!p.BackColor.IsEmpty)
                    using (SolidBrush b = new SolidBrush(p.BackColor)) e.Graphics.FillRectangle(b, e.Bounds);
                TextRenderer.DrawText(e.Graphics, p.Text, Font, e.Bounds, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                if (p.Control != null)
                {
                    if (p.Control.Parent != this) Controls.Add(p.Control);
                    Rectangle r = e.Bounds;
                    r.Inflate(-p.Padding.Left, -p.Padding.Top);
                    p.Control.Bounds = r;
                }
            }
            base.OnDrawItem(e);
        }
    }

    public class NStatusBarPanel : StatusBarPanel
    {
        public NStatusBarPanel() { Style = StatusBarPanelStyle.OwnerDraw; }
        public NStatusBarPanel(string text) : this() { Text = text; }
        public Color BackColor { get; set; }
        public Nevron.UI.NPadding Padding { get; set; }
        public Control Control { get; set; }
        /// <summary>
        /// Visible is never read, so a hidden panel is still laid out and drawn, unlike the
        /// library, where a hidden panel is left out of the bar.
        /// </summary>
        public bool Visible { get; set; } = true;
    }
}

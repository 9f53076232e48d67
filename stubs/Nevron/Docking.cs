// Stand-in for the Nevron docking framework (namespace Nevron.UI.WinForm.Docking), written from the
// calls in part 001: a tree of zones laid out in the manager's form as split containers, panel
// hosts shown as tab controls, an auto-hide panel collapsed to a tab on the form's right edge,
// look-ups by ID and a layout file (panels and splitter positions) that can be saved and loaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Nevron.UI.WinForm.Docking
{
    /// <summary>
    /// DockAreaMask defines only None in this stub, so no dock area can be named; Nevron's mask has
    /// a flag for each dock side.
    /// </summary>
    [Flags] public enum DockAreaMask { None = 0 }
    public enum SizeLogic { AutoDetect, FillRemainingSpace, UsePreferredSize, RegisterWidthFirst, UseMinSize, FixedSize, Fill, PrefferedSize, FillRestAndStretch }
    /// <summary>
    /// Only Docked and AutoHideRight exist here. Nevron's DockState also covers floating and
    /// auto-hide on the other sides, and no floating window is ever made in this stub.
    /// </summary>
    public enum DockState { Docked, AutoHideRight }
    public delegate void PanelEventHandler(object sender, PanelEventArgs e);
    public class PanelEventArgs : EventArgs { }
    public interface INDockZoneChild { }
    public interface INDockAreaProvider { }

    /// <summary>
    /// These permission flags are only stored and nothing in this stub reads them. In Nevron they
    /// decide whether the user may drag, float, hide, auto-hide or maximize a panel.
    /// </summary>
    public class NDockingPanelPermissions
    {
        public bool AllowAutoHide { get; set; }
        public bool AllowDock { get; set; }
        public bool AllowDrag { get; set; }
        public DockAreaMask AllowedDockAreas { get; set; }
        public bool AllowFloat { get; set; }
        public bool AllowHide { get; set; }
        public bool AllowMaximize { get; set; }
        public bool Editable { get; set; }
    }

    public class NSizeInfo
    {
        public Size PrefferedSize { get; set; }
        public SizeLogic SizeLogic { get; set; }
        public SizeF AutoSizePercent { get; set; }
    }

    /// <summary>A dockable panel; shown as a tab page of the host zone it belongs to.</summary>
    public class NDockingPanel : Panel, INDockZoneChild
    {
        internal NDockingPanelHost Host, LastHost;
        TabPage page;
        public NDockingPanelPermissions Permissions { get; } = new NDockingPanelPermissions();
        public NSizeInfo SizeInfo { get; } = new NSizeInfo();
        /// <summary>
        /// Ignored in this stub, which builds no context menu for a panel; Nevron adds its own
        /// docking commands to the panel's menu when this is set.
        /// </summary>
        public bool UseEmbeddedContextMenuCommands { get; set; }
        public string Key { get; set; }
        public DockState PrefferedState { get; set; }
        public Guid ID { get; set; }
        /// <summary>
        /// FloatingSize is stored but never used, because panels in this stub cannot float.
        /// </summary>
        public Size FloatingSize { get; set; }
        public event PanelEventHandler Closed;

        internal TabPage Page
        {
            get
            {
                if (page == null)
                {
                    page = new TabPage(Text);
                    Dock = DockStyle.Fill;
                    page.Controls.Add(this);
                }
                return page;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (page != null) page.Text = Text;
            if (Host != null && Host.EdgeTab != null) Host.EdgeTab.Text = Text;
            base.OnTextChanged(e);
        }

        /// <summary>Shows the panel again in the zone it was closed from and selects it.</summary>
        public void Display()
        {
            if (Host == null && LastHost != null) LastHost.AddChild(this);
            if (Host != null && Host.EdgeTab != null) Host.Hidden = false;
            Visible = true;
            Activate();
        }

        /// <summary>Takes the panel out of its zone; it stays known to the manager for Display and FindPanel.</summary>
        public void Close()
        {
            if (Host != null) Host.RemoveChild(this);
            Visible = false;
            if (Closed != null) Closed(this, new PanelEventArgs());
        }

        public void Activate()
        {
            if (Host != null && page != null) Host.Tabs.SelectedTab = page;
        }
    }

    public class NDockZoneChildCollection : CollectionBase
    {
        public INDockZoneChild this[int index] { get { return (INDockZoneChild)List[index]; } }
        public bool Contains(INDockZoneChild child) { return List.Contains(child); }
        internal void Insert(int index, INDockZoneChild child) { List.Insert(index, child); }
        internal void Remove(INDockZoneChild child) { if (List.Contains(child)) List.Remove(child); }
    }

    /// <summary>A zone that splits its area among its children (side by side for Horizontal).</summary>
    public class NDockZone : INDockZoneChild
    {
        public NDockZoneChildCollection Children { get; } = new NDockZoneChildCollection();
        public Guid ID { get; set; }
        public string Name { get; set; }
        public int Index { get; set; }
        public Orientation Orientation { get; set; }
        public NSizeInfo SizeInfo { get; } = new NSizeInfo();
        internal readonly List<SplitContainer> Splits = new List<SplitContainer>();

        public void AddChild(INDockZoneChild child) { AddChild(child, int.MaxValue); }

        public void AddChild(INDockZoneChild child, int index)
        {
            NDockingPanel panel = child as NDockingPanel;
            if (panel != null && panel.Host != null) panel.Host.RemoveChild(panel);
            Children.Remove(child);
            Children.Insert(Math.Min(index, Children.Count), child);
            if (panel != null)
            {
                // A panel added to a zone is docked there and shown, also one that was closed before.
                panel.Host = panel.LastHost = this as NDockingPanelHost;
                panel.Visible = true;
            }
            Changed();
        }

        public void RemoveChild(INDockZoneChild child)
        {
            Children.Remove(child);
            NDockingPanel panel = child as NDockingPanel;
            if (panel != null && panel.Host == this) panel.Host = null;
            Changed();
        }

        internal virtual void Changed() { }

        /// <summary>This zone and all zones below it.</summary>
        internal IEnumerable<NDockZone> Zones()
        {
            yield return this;
            foreach (object c in Children)
                if (c is NDockZone)
                    foreach (NDockZone z in ((NDockZone)c).Zones()) yield return z;
        }

        internal virtual Control Realize()
        {
            List<Control> parts = new List<Control>();
            foreach (object c in Children)
                parts.Add(c is NDockZone ? ((NDockZone)c).Realize() : (Control)c);
            return Split(parts, 0);
        }

        Control Split(List<Control> parts, int first)
        {
            if (parts.Count == 0) return new Panel();
            if (first == parts.Count - 1) return parts[first];
            bool sideBySide = Orientation == Orientation.Horizontal;
            SplitContainer sc = new SplitContainer { Orientation = sideBySide ? Orientation.Vertical : Orientation.Horizontal };
            Splits.Add(sc);
            Control a = parts[first], b = Split(parts, first + 1);
            a.Dock = b.Dock = DockStyle.Fill;
            sc.Panel1.Controls.Add(a);
            sc.Panel2.Controls.Add(b);
            // The preferred sizes give the splitter position once the container has its size: the first child's,
            // shared in their ratio with the last one's, or the last one's kept with the rest for the first.
            NSizeInfo info = Children[first] is NDockZone ? ((NDockZone)Children[first]).SizeInfo : null;
            NSizeInfo last = first == parts.Count - 2 && Children[first + 1] is NDockZone ? ((NDockZone)Children[first + 1]).SizeInfo : null;
            EventHandler place = null;
            place = delegate
            {
                int total = sideBySide ? sc.Width : sc.Height;
                if (total <= 0) return;
                int want = info == null ? 0 : (sideBySide ? info.PrefferedSize.Width : info.PrefferedSize.Height);
                int keep = last == null ? 0 : (sideBySide ? last.PrefferedSize.Width : last.PrefferedSize.Height);
                if (want > 0 && keep > 0) want = (total - sc.SplitterWidth) * want / (want + keep);
                else if (want <= 0 && keep > 0) want = total - keep - sc.SplitterWidth;
                if (want <= 0) want = total / (parts.Count - first);
                if (want <= sc.Panel1MinSize || want >= total - sc.Panel2MinSize - sc.SplitterWidth) return;
                sc.SplitterDistance = want;
                sc.SizeChanged -= place;
            };
            sc.SizeChanged += place;
            return sc;
        }
    }

    /// <summary>A zone that hosts docking panels, one tab page each.</summary>
    public class NDockingPanelHost : NDockZone, INDockAreaProvider
    {
        internal readonly TabControl Tabs = new TabControl();
        internal readonly List<NDockingPanel> Known = new List<NDockingPanel>();
        internal Control EdgeTab;
        public DockAreaMask DockAreaMask { get; set; }

        /// <summary>Whether the zone is collapsed out of the split it closes (an auto-hide zone at the right or bottom).</summary>
        internal bool Hidden
        {
            get { return Tabs.Parent != null && Tabs.Parent.Parent is SplitContainer && ((SplitContainer)Tabs.Parent.Parent).Panel2Collapsed; }
            set { if (Tabs.Parent != null && Tabs.Parent.Parent is SplitContainer) ((SplitContainer)Tabs.Parent.Parent).Panel2Collapsed = value; }
        }

        internal override void Changed()
        {
            TabPage selected = Tabs.SelectedTab;
            Tabs.TabPages.Clear();
            foreach (object c in Children)
            {
                NDockingPanel p = c as NDockingPanel;
                if (p == null) continue;
                if (!Known.Contains(p)) Known.Add(p);
                Tabs.TabPages.Add(p.Page);
            }
            if (selected != null && Tabs.TabPages.Contains(selected)) Tabs.SelectedTab = selected;
        }

        internal override Control Realize() { return Tabs; }
    }

    public class NRootContainer
    {
        public NDockZone RootZone { get; } = new NDockZone();
        public List<INDockAreaProvider> DockAreaProviders
        {
            get { return RootZone.Zones().OfType<INDockAreaProvider>().ToList(); }
        }
    }

    /// <summary>
    /// DocumentViewEnabled is never read here, so no document area is laid out whatever its value;
    /// in Nevron it switches the document view on or off.
    /// </summary>
    public class NDocumentStyle { public bool DocumentViewEnabled { get; set; } }

    /// <summary>Owns the zone tree; on EndInit it lays the tree out to fill the rest of Form.</summary>
    public class NDockManager : Component, ISupportInitialize
    {
        public NDockManager(IContainer container) { if (container != null) container.Add(this); }
        public NDocumentStyle DocumentStyle { get; } = new NDocumentStyle();
        public Form Form { get; set; }
        public NRootContainer RootContainer { get; } = new NRootContainer();
        public int RootContainerZIndex { get; set; }

        internal IEnumerable<NDockingPanel> Panels()
        {
            return RootContainer.RootZone.Zones().OfType<NDockingPanelHost>().SelectMany(h => h.Known).Distinct();
        }

        public NDockingPanel FindPanel(Guid id) { return Panels().FirstOrDefault(p => p.ID == id); }
        public NDockZone FindZone(Guid id) { return RootContainer.RootZone.Zones().FirstOrDefault(z => z.ID == id); }

        public void BeginInit() { }

        public void EndInit()
        {
            if (Form == null) return;
            Control root = RootContainer.RootZone.Realize();
            root.Dock = DockStyle.Fill;
            foreach (NDockingPanelHost host in RootContainer.RootZone.Zones().OfType<NDockingPanelHost>())
            {
                // A zone with an auto-hide panel starts collapsed; the tab on the form's edge calls it up and back.
                NDockingPanel panel = host.Children.OfType<NDockingPanel>().FirstOrDefault(p => p.PrefferedState == DockState.AutoHideRight);
                if (panel == null) continue;
                Control edge = host.EdgeTab = new Control(panel.Text) { Dock = DockStyle.Right, Width = 22 };
                edge.Paint += (s, e) =>
                {
                    SizeF text = e.Graphics.MeasureString(edge.Text, edge.Font);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, 2, 2, edge.Width - 5, text.Width + 10);
                    e.Graphics.TranslateTransform(edge.Width - 4, 7);
                    e.Graphics.RotateTransform(90);
                    e.Graphics.DrawString(edge.Text, edge.Font, SystemBrushes.ControlText, 0, 0);
                };
                edge.Click += delegate { host.Hidden = !host.Hidden; };
                Form.Controls.Add(edge);
                edge.BringToFront();
                host.Hidden = true;
            }
            Form.Controls.Add(root);
            root.BringToFront();
        }
    }

    /// <summary>Saves and restores which panels each host zone shows, in which order, and each zone's splitter positions.</summary>
    public class NDockingFrameworkState
    {
        readonly NDockManager manager;
        public NDockingFrameworkState(NDockManager manager) { this.manager = manager; }
        /// <summary>
        /// Format is never read: Save always writes XML and Load always reads XML here, whereas
        /// Nevron's state object writes and reads the persistency format chosen in this property.
        /// </summary>
        public Nevron.Serialization.PersistencyFormat Format { get; set; }

        public bool Save(string file)
        {
            XElement layout = new XElement("Layout",
                manager.RootContainer.RootZone.Zones().Select(h =>
                    new XElement("Zone", new XAttribute("ID", h.ID), new XAttribute("Name", h.Name ?? ""),
                        h.Splits.Select(s => new XElement("Splitter", new XAttribute("Distance", s.SplitterDistance), new XAttribute("Collapsed", s.Panel2Collapsed))),
                        h.Children.OfType<NDockingPanel>().Select(p =>
                            new XElement("Panel", new XAttribute("ID", p.ID), new XAttribute("Key", p.Key ?? ""))))));
            try { layout.Save(file); return true; }
            catch (Exception) { return false; }
        }

        public bool Load(string file)
        {
            XElement layout;
            try { layout = XElement.Load(file); }
            catch (Exception) { return false; }
            List<NDockingPanel> all = manager.Panels().ToList();
            foreach (XElement zone in layout.Elements("Zone"))
            {
                NDockZone found = manager.RootContainer.RootZone.Zones().FirstOrDefault(z =>
                    z.ID == new Guid((string)zone.Attribute("ID")) && (z.Name ?? "") == (string)zone.Attribute("Name"));
                if (found == null) continue;
                foreach (var split in found.Splits.Zip(zone.Elements("Splitter"), (s, e) => new { s, e }))
                {
                    split.s.Panel2Collapsed = (bool)split.e.Attribute("Collapsed");
                    split.s.SplitterDistance = (int)split.e.Attribute("Distance");
                }
                NDockingPanelHost host = found as NDockingPanelHost;
                if (host == null) continue;
                List<NDockingPanel> shown = zone.Elements("Panel").Select(e => all.FirstOrDefault(p =>
                    p.ID == new Guid((string)e.Attribute("ID")) && (p.Key ?? "") == (string)e.Attribute("Key"))).Where(p => p != null).ToList();
                foreach (NDockingPanel p in host.Children.OfType<NDockingPanel>().ToList())
                    if (!shown.Contains(p)) p.Close();
                foreach (NDockingPanel p in shown) { host.AddChild(p); p.Visible = true; }
            }
            return true;
        }
    }
}

// Stands in for the third-party toolbars manager: a ribbon of real buttons, an application menu and dock areas.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Left, Right, Top, Bottom }
    public enum RibbonToolSize { Default, Large }
    public enum ToolDisplayStyle { Default, ImageAndText }
    public enum ToolbarStyle { Default, Office2013 }
    public enum ToolOrientation { Default, Horizontal }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; }
    }

    public class SharedProps
    {
        string caption;
        bool enabled = true, visible = true;

        public string Caption { get => caption; set => Changes.Set(ref caption, value); }
        public string CustomizerCaption { get; set; }
        public bool Enabled { get => enabled; set => Changes.Set(ref enabled, value); }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
        public AppearanceHolder AppearancesLarge { get; } = new AppearanceHolder();
        public ToolDisplayStyle DisplayStyle { get; set; }
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public RibbonToolSize PreferredSizeOnRibbon { get; set; }
    }

    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public SharedProps SharedPropsInternal { get; } = new SharedProps();
        public SharedProps SharedProps => SharedPropsInternal;
        public InstanceProps InstanceProps { get; } = new InstanceProps();
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }
    }

    public class RibbonGroup
    {
        string caption;
        bool visible = true;

        public RibbonGroup(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public string Caption { get => caption; set => Changes.Set(ref caption, value); }
        public int MergeOrder { get; set; }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public KeyedList<ToolBase> Tools { get; } = new KeyedList<ToolBase>(t => t.Key);
    }

    public class RibbonTab
    {
        string caption;

        public RibbonTab(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public string Caption { get => caption; set => Changes.Set(ref caption, value); }
        public KeyedList<RibbonGroup> Groups { get; } = new KeyedList<RibbonGroup>(g => g.Key);
    }

    public class ApplicationMenuArea
    {
        public KeyedList<ToolBase> NonInheritedTools { get; } = new KeyedList<ToolBase>(t => t.Key);
    }

    public class ApplicationMenu
    {
        public ApplicationMenuArea ToolAreaLeft { get; } = new ApplicationMenuArea();
        public ApplicationMenuArea FooterToolbar { get; } = new ApplicationMenuArea();
    }

    public class Ribbon
    {
        bool visible;

        public KeyedList<RibbonTab> Tabs { get; } = new KeyedList<RibbonTab>(t => t.Key);
        public KeyedList<RibbonTab> NonInheritedRibbonTabs => Tabs;
        public ApplicationMenu ApplicationMenu { get; } = new ApplicationMenu();
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
    }

    public class ToolbarSettings
    {
        public ToolOrientation ToolOrientation { get; set; }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        int updating;

        public UltraToolbarsManager(IContainer container)
        {
            container.Add(this);
        }

        public event ToolClickEventHandler ToolClick;

        public KeyedList<ToolBase> Tools { get; } = new KeyedList<ToolBase>(t => t.Key);
        public Ribbon Ribbon { get; } = new Ribbon();
        public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings();
        // Child forms here carry no toolbars manager of their own, so there is none to merge.
        public UltraToolbarsManager ActiveMdiChildManager => null;
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public int DesignerFlags { get; set; }
        public bool Office2007UICompatibility { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public ToolbarStyle Style { get; set; }
        internal bool Updating => updating > 0;

        public void BeginUpdate() => updating++;

        public void EndUpdate()
        {
            if (--updating == 0)
                Changes.Raise();
        }

        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();

        // Every instance of a key shows the props of the tool of that key in Tools.
        internal SharedProps Shared(ToolBase tool) => (Tools.Find(tool.Key) ?? tool).SharedProps;

        internal void OnToolClick(ToolBase tool)
        {
            if (Shared(tool).Enabled)
                ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        }
    }

    // The Top area draws the ribbon: tab strip with the application menu button, then the groups of the selected tab.
    public class UltraToolbarsDockArea : Control
    {
        static readonly DockStyle[] docks = { DockStyle.Left, DockStyle.Right, DockStyle.Top, DockStyle.Bottom };
        static readonly Color ribbonBack = Color.FromArgb(248, 249, 250);
        readonly ContextMenuStrip menu = new ContextMenuStrip();
        readonly List<object> views = new List<object>();
        List<object> built = new List<object>();
        DockedPosition position;
        UltraToolbarsManager manager;
        int selectedTab;

        public UltraToolbarsDockArea()
        {
            Changes.Any += OnModelChanged;
        }

        public DockedPosition DockedPosition
        {
            get => position;
            set
            {
                position = value;
                Dock = docks[(int)value];
                OnModelChanged();
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get => manager;
            set
            {
                manager = value;
                OnModelChanged();
            }
        }

        public int InitialResizeAreaExtent { get; set; }

        protected override void Dispose(bool disposing)
        {
            Changes.Any -= OnModelChanged;
            base.Dispose(disposing);
        }

        void OnModelChanged()
        {
            if (manager == null || manager.Updating || position != DockedPosition.Top)
                return;
            Ribbon ribbon = manager.Ribbon;
            RibbonTab tab = ribbon.Tabs.ElementAtOrDefault(selectedTab);
            List<object> model = ribbon.Tabs.Concat<object>(ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools)
                .Concat(ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools).ToList();
            model.Add(tab);
            if (tab != null)
                foreach (RibbonGroup group in tab.Groups)
                {
                    model.Add(group);
                    model.AddRange(group.Tools);
                }
            if (!model.SequenceEqual(built))
                Build(model, tab);
            Sync();
        }

        void Build(List<object> model, RibbonTab selected)
        {
            built = model;
            views.Clear();
            menu.Items.Clear();
            while (Controls.Count > 0)
                Controls[0].Dispose();
            Height = 118;
            FlowLayoutPanel strip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 26, WrapContents = false };
            FlowLayoutPanel body = new FlowLayoutPanel { Dock = DockStyle.Fill, BackColor = ribbonBack, WrapContents = false };
            Button file = new Button { Name = "ApplicationMenu", Text = "File", FlatStyle = FlatStyle.Flat, Size = new Size(56, 26), Margin = Padding.Empty, BackColor = Color.FromArgb(43, 87, 154), ForeColor = Color.White, ContextMenuStrip = menu };
            file.Click += (s, e) => menu.Show(file, 0, file.Height);
            strip.Controls.Add(file);
            int index = 0;
            foreach (RibbonTab tab in manager.Ribbon.Tabs)
            {
                int tabIndex = index++;
                Label caption = new Label { Tag = tab, AutoSize = true, Padding = new Padding(10, 6, 10, 5), Margin = Padding.Empty, BackColor = tab == selected ? ribbonBack : BackColor };
                caption.Click += (s, e) =>
                {
                    selectedTab = tabIndex;
                    OnModelChanged();
                };
                strip.Controls.Add(caption);
                views.Add(caption);
            }
            if (selected != null)
                foreach (RibbonGroup group in selected.Groups)
                {
                    FlowLayoutPanel panel = new FlowLayoutPanel { Tag = group, AutoSize = true, WrapContents = false, Padding = new Padding(2, 2, 6, 2) };
                    panel.Paint += (s, e) => e.Graphics.DrawLine(Pens.Silver, panel.Width - 1, 6, panel.Width - 1, panel.Height - 6);
                    foreach (ToolBase tool in group.Tools)
                    {
                        bool large = tool.InstanceProps.PreferredSizeOnRibbon == RibbonToolSize.Large;
                        Button button = new Button { Name = tool.Key, Tag = tool, FlatStyle = FlatStyle.Flat, Height = large ? 80 : 28, TextImageRelation = large ? TextImageRelation.ImageAboveText : TextImageRelation.ImageBeforeText };
                        button.FlatAppearance.BorderSize = 0;
                        button.Click += (s, e) => manager.OnToolClick(tool);
                        panel.Controls.Add(button);
                        views.Add(button);
                    }
                    body.Controls.Add(panel);
                    views.Add(panel);
                }
            ApplicationMenu appMenu = manager.Ribbon.ApplicationMenu;
            foreach (ToolBase tool in appMenu.ToolAreaLeft.NonInheritedTools.Concat(appMenu.FooterToolbar.NonInheritedTools))
            {
                if (tool.InstanceProps.IsFirstInGroup && menu.Items.Count > 0)
                    menu.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem item = new ToolStripMenuItem { Name = tool.Key, Tag = tool };
                item.Click += (s, e) => manager.OnToolClick(tool);
                menu.Items.Add(item);
                views.Add(item);
            }
            Controls.Add(body);
            Controls.Add(strip);
        }

        void Sync()
        {
            Visible = manager.Ribbon.Visible;
            foreach (object view in views)
            {
                if (view is ToolStripMenuItem item)
                {
                    SharedProps props = manager.Shared((ToolBase)item.Tag);
                    item.Text = props.Caption;
                    item.Enabled = props.Enabled;
                    item.Available = props.Visible;
                    item.Image = props.AppearancesSmall.Image ?? props.AppearancesLarge.Image;
                }
                else if (view is Button button)
                {
                    ToolBase tool = (ToolBase)button.Tag;
                    SharedProps props = manager.Shared(tool);
                    bool large = tool.InstanceProps.PreferredSizeOnRibbon == RibbonToolSize.Large;
                    button.Text = props.Caption;
                    button.Enabled = props.Enabled;
                    button.Visible = props.Visible;
                    button.Image = large ? props.AppearancesLarge.Image ?? props.AppearancesSmall.Image : props.AppearancesSmall.Image ?? props.AppearancesLarge.Image;
                    int textWidth = TextRenderer.MeasureText(button.Text ?? "", button.Font).Width;
                    button.Width = large ? Math.Max(56, textWidth + 14) : textWidth + (button.Image?.Width ?? 0) + 20;
                }
                else if (view is Label caption)
                    caption.Text = ((RibbonTab)caption.Tag).Caption;
                else
                    ((Control)view).Visible = ((RibbonGroup)((Control)view).Tag).Visible;
            }
        }
    }
}

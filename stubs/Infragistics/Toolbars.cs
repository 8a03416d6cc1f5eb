// Stands in for the third-party toolbars manager: a ribbon of real buttons, an application menu and dock areas.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top = 1, Bottom, Left, Right }
    public enum RibbonToolSize { Default, Large }
    public enum ToolDisplayStyle { Default, ImageAndText }
    public enum ToolbarStyle { Default, Office2013 }
    public enum ToolOrientation { Default, Horizontal }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool) => Tool = tool;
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
        public AppearanceHolder AppearancesSmall { get; } = new();
        public AppearanceHolder AppearancesLarge { get; } = new();
        public ToolDisplayStyle DisplayStyle { get; set; }
    }

    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public RibbonToolSize PreferredSizeOnRibbon { get; set; }
    }

    public abstract class ToolBase
    {
        protected ToolBase(string key) => Key = key;
        public string Key { get; }
        public SharedProps SharedPropsInternal { get; } = new();
        public SharedProps SharedProps => SharedPropsInternal;
        public InstanceProps InstanceProps { get; } = new();
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
    }

    public class RibbonGroup
    {
        bool visible = true;

        public RibbonGroup(string key) => Key = key;
        public string Key { get; }
        public string Caption { get; set; }
        public int MergeOrder { get; set; }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public KeyedList<ToolBase> Tools { get; } = new(t => t.Key);
    }

    public class RibbonTab
    {
        string caption;

        public RibbonTab(string key) => Key = key;
        public string Key { get; }
        public string Caption { get => caption; set => Changes.Set(ref caption, value); }
        public KeyedList<RibbonGroup> Groups { get; } = new(g => g.Key);
    }

    public class ApplicationMenuArea
    {
        public KeyedList<ToolBase> NonInheritedTools { get; } = new(t => t.Key);
    }

    public class ApplicationMenu
    {
        public ApplicationMenuArea ToolAreaLeft { get; } = new();
        public ApplicationMenuArea FooterToolbar { get; } = new();
    }

    public class Ribbon
    {
        public KeyedList<RibbonTab> Tabs { get; } = new(t => t.Key);
        /// <summary>
        /// Both tab collections are the same list in this stub, while in Infragistics Tabs also
        /// holds tabs merged in from an MDI child's toolbars manager and NonInheritedRibbonTabs
        /// holds only this manager's own.
        /// </summary>
        public KeyedList<RibbonTab> NonInheritedRibbonTabs => Tabs;
        public ApplicationMenu ApplicationMenu { get; } = new();
        /// <summary>
        /// The dock area draws the ribbon whatever this is set to, unlike Infragistics, which hides
        /// the ribbon when it is false.
        /// </summary>
        public bool Visible { get; set; }
    }

    public class ToolbarSettings
    {
        public ToolOrientation ToolOrientation { get; set; }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        int updating;

        public UltraToolbarsManager(IContainer container) => container.Add(this);

        public event ToolClickEventHandler ToolClick;

        public KeyedList<ToolBase> Tools { get; } = new(t => t.Key);
        public Ribbon Ribbon { get; } = new();
        public ToolbarSettings ToolbarSettings { get; } = new();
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

    // The Top area draws the ribbon: a tab strip led by the application menu button, then the first tab's
    // groups with every tool as a large button.
    public class UltraToolbarsDockArea : Control
    {
        static readonly Color ribbonBack = Color.FromArgb(248, 249, 250);
        readonly ContextMenuStrip menu = new();
        readonly Views views;
        DockedPosition position;
        UltraToolbarsManager manager;

        public UltraToolbarsDockArea() => views = new(this, Model, Build);

        public DockedPosition DockedPosition
        {
            get => position;
            set
            {
                position = value;
                Dock = (DockStyle)value;
                views.Refresh();
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get => manager;
            set
            {
                manager = value;
                views.Refresh();
            }
        }

        public int InitialResizeAreaExtent { get; set; }
        /// <summary>
        /// Only the first tab's groups are drawn and the tab captions take no clicks, so tools on
        /// later tabs are never shown, unlike Infragistics, where selecting a tab shows its groups.
        /// </summary>
        IEnumerable<RibbonGroup> Groups => manager.Ribbon.Tabs.Take(1).SelectMany(t => t.Groups);
        IEnumerable<ToolBase> MenuTools => manager.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.Concat(manager.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools);

        IEnumerable<object> Model()
        {
            if (manager == null || manager.Updating || position != DockedPosition.Top)
                return null;
            return manager.Ribbon.Tabs.Concat(Groups.SelectMany(g => new object[] { g }.Concat(g.Tools))).Concat(MenuTools);
        }

        void Build()
        {
            menu.Items.Clear();
            while (Controls.Count > 0)
                Controls[0].Dispose();
            Height = 120;
            FlowLayoutPanel strip = new() { Dock = DockStyle.Top, Height = 26 };
            FlowLayoutPanel body = new() { Dock = DockStyle.Fill, BackColor = ribbonBack, WrapContents = false };
            Button file = new() { Name = "ApplicationMenu", Text = "File", FlatStyle = FlatStyle.Flat, Size = new Size(56, 26), Margin = Padding.Empty, BackColor = Color.FromArgb(43, 87, 154), ForeColor = Color.White, ContextMenuStrip = menu };
            file.Click += (s, e) => menu.Show(file, 0, file.Height);
            strip.Controls.Add(file);
            foreach (RibbonTab tab in manager.Ribbon.Tabs)
            {
                Label caption = new() { AutoSize = true, Padding = new Padding(10, 6, 10, 5), Margin = Padding.Empty, BackColor = strip.Controls.Count == 1 ? ribbonBack : BackColor };
                strip.Controls.Add(caption);
                views.Add(() => caption.Text = tab.Caption);
            }
            foreach (RibbonGroup group in Groups)
            {
                FlowLayoutPanel panel = new() { AutoSize = true, WrapContents = false, Padding = new Padding(2, 2, 6, 2) };
                panel.Paint += (s, e) => e.Graphics.DrawLine(Pens.Silver, panel.Width - 1, 6, panel.Width - 1, panel.Height - 6);
                body.Controls.Add(panel);
                views.Add(() => panel.Visible = group.Visible);
                foreach (ToolBase tool in group.Tools)
                {
                    Button button = Views.FlatButton(tool.Key);
                    button.Height = 80;
                    button.TextImageRelation = TextImageRelation.ImageAboveText;
                    button.Click += (s, e) => manager.OnToolClick(tool);
                    panel.Controls.Add(button);
                    views.Add(() =>
                    {
                        SharedProps props = manager.Shared(tool);
                        button.Text = props.Caption;
                        button.Enabled = props.Enabled;
                        button.Visible = props.Visible;
                        button.Image = props.AppearancesLarge.Image ?? props.AppearancesSmall.Image;
                        button.Width = Math.Max(56, TextRenderer.MeasureText(button.Text, button.Font).Width + 14);
                    });
                }
            }
            ToolBase footer = manager.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.FirstOrDefault();
            foreach (ToolBase tool in MenuTools)
            {
                ToolStripSeparator separator = new();
                ToolStripMenuItem item = new() { Name = tool.Key };
                item.Click += (s, e) => manager.OnToolClick(tool);
                menu.Items.AddRange(new ToolStripItem[] { separator, item });
                views.Add(() =>
                {
                    SharedProps props = manager.Shared(tool);
                    item.Text = props.Caption;
                    item.Enabled = props.Enabled;
                    item.Available = props.Visible;
                    item.Image = props.AppearancesSmall.Image ?? props.AppearancesLarge.Image;
                    separator.Available = props.Visible && (tool.InstanceProps.IsFirstInGroup || tool == footer) && menu.Items.IndexOf(separator) > 0;
                });
            }
            Controls.Add(body);
            Controls.Add(strip);
        }
    }
}

// Stands in for the third-party explorer bar: group headers over clickable item buttons.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum ItemHotTrackStyle { Default, UnderlineOnHotTrack }
    public enum ItemStyle { Default, Separator }
    public enum NavigationPaneExpansionMode { Default, OnButtonClick }
    public enum UltraExplorerBarStyle { Default, OutlookNavigationPane }
    public enum UltraExplorerBarViewStyle { Default, Office2007 }

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item)
        {
            Item = item;
        }

        public UltraExplorerBarItem Item { get; }
    }

    public class ItemSettings
    {
        DefaultableBoolean enabled;

        public DefaultableBoolean Enabled { get => enabled; set => Changes.Set(ref enabled, value); }
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
        public ItemHotTrackStyle HotTrackStyle { get; set; }
        public ItemStyle Style { get; set; }
    }

    public class GroupSettings
    {
        public AppearanceHolder AppearancesSmall { get; } = new AppearanceHolder();
        public AppearanceHolder AppearancesLarge { get; } = new AppearanceHolder();
    }

    public class UltraExplorerBarItem
    {
        string text;
        bool visible = true;

        public string Key { get; set; }
        public string Text { get => text; set => Changes.Set(ref text, value); }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public object Tag { get; set; }
        public ItemSettings Settings { get; } = new ItemSettings();
    }

    public class UltraExplorerBarGroup
    {
        string text;
        bool enabled = true, visible = true;

        public string Key { get; set; }
        public string Text { get => text; set => Changes.Set(ref text, value); }
        public bool Enabled { get => enabled; set => Changes.Set(ref enabled, value); }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public KeyedList<UltraExplorerBarItem> Items { get; } = new KeyedList<UltraExplorerBarItem>(i => i.Key);
        public ItemSettings ItemSettings { get; } = new ItemSettings();
        public GroupSettings Settings { get; } = new GroupSettings();
    }

    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        readonly Dictionary<object, Control> views = new Dictionary<object, Control>();
        List<object> built = new List<object>();

        public UltraExplorerBar()
        {
            AutoScroll = true;
            BackColor = Color.White;
            Changes.Any += OnModelChanged;
        }

        public event ItemClickEventHandler ItemClick;

        public Appearance Appearance { get; set; }
        public KeyedList<UltraExplorerBarGroup> Groups { get; } = new KeyedList<UltraExplorerBarGroup>(g => g.Key);
        public NavigationPaneExpansionMode NavigationPaneExpansionMode { get; set; }
        public Size NavigationPaneFlyoutSize { get; set; }
        public UltraExplorerBarStyle Style { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit() => OnModelChanged();

        protected override void Dispose(bool disposing)
        {
            Changes.Any -= OnModelChanged;
            base.Dispose(disposing);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Sync();
        }

        static bool IsEnabled(UltraExplorerBarGroup group, UltraExplorerBarItem item) => group.Enabled && item.Settings.Enabled != DefaultableBoolean.False;

        void OnModelChanged()
        {
            List<object> model = Groups.SelectMany(g => new object[] { g }.Concat(g.Items)).ToList();
            if (!model.SequenceEqual(built))
                Build(model);
            Sync();
        }

        void Build(List<object> model)
        {
            built = model;
            views.Clear();
            while (Controls.Count > 0)
                Controls[0].Dispose();
            Font underline = new Font(Font, FontStyle.Underline);
            foreach (UltraExplorerBarGroup group in Groups)
            {
                views[group] = new Label { Height = 26, Font = new Font(Font, FontStyle.Bold), BackColor = Color.FromArgb(191, 219, 255), TextAlign = ContentAlignment.MiddleLeft };
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    if (item.Settings.Style == ItemStyle.Separator)
                    {
                        views[item] = new Label { Height = 2, BorderStyle = BorderStyle.Fixed3D };
                        continue;
                    }
                    Button button = new Button { Name = item.Key, Tag = item, FlatStyle = FlatStyle.Flat, TextImageRelation = TextImageRelation.ImageBeforeText, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleLeft, Cursor = Appearance?.Cursor ?? Cursors.Default };
                    button.FlatAppearance.BorderSize = 0;
                    button.Click += (s, e) =>
                    {
                        if (IsEnabled(group, item))
                            ItemClick?.Invoke(this, new ItemEventArgs(item));
                    };
                    if (item.Settings.HotTrackStyle == ItemHotTrackStyle.UnderlineOnHotTrack || group.ItemSettings.HotTrackStyle == ItemHotTrackStyle.UnderlineOnHotTrack)
                    {
                        button.MouseEnter += (s, e) => button.Font = underline;
                        button.MouseLeave += (s, e) => button.Font = Font;
                    }
                    views[item] = button;
                }
            }
            Controls.AddRange(views.Values.ToArray());
        }

        void Sync()
        {
            int y = AutoScrollPosition.Y;
            foreach (UltraExplorerBarGroup group in Groups)
            {
                Control header = views[group];
                Color fore = group.Settings.AppearancesSmall.Appearance.ForeColor;
                header.Text = group.Text;
                header.ForeColor = fore.IsEmpty ? ForeColor : fore;
                header.Enabled = group.Enabled;
                Place(header, group.Visible, 0, ref y);
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    Control view = views[item];
                    if (view is Button button)
                    {
                        button.Text = item.Text;
                        button.Image = item.Settings.AppearancesSmall.Image;
                        button.Height = Math.Max(26, (button.Image?.Height ?? 0) + 6);
                    }
                    view.Enabled = IsEnabled(group, item);
                    Place(view, group.Visible && item.Visible, 8, ref y);
                }
            }
        }

        void Place(Control view, bool visible, int indent, ref int y)
        {
            view.Visible = visible;
            if (!visible)
                return;
            view.SetBounds(indent, y, ClientSize.Width - indent, view.Height);
            y += view.Height + 2;
        }
    }
}

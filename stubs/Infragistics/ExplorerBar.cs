// Stands in for the third-party explorer bar: group headers over clickable item buttons.
using System;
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
        public ItemEventArgs(UltraExplorerBarItem item) => Item = item;
        public UltraExplorerBarItem Item { get; }
    }

    public class ItemSettings
    {
        DefaultableBoolean enabled;

        public DefaultableBoolean Enabled { get => enabled; set => Changes.Set(ref enabled, value); }
        public AppearanceHolder AppearancesSmall { get; } = new();
        public ItemHotTrackStyle HotTrackStyle { get; set; }
        public ItemStyle Style { get; set; }
    }

    public class GroupSettings
    {
        public AppearanceHolder AppearancesSmall { get; } = new();
        public AppearanceHolder AppearancesLarge { get; } = new();
    }

    public class UltraExplorerBarItem
    {
        string text;
        bool visible = true;

        public string Key { get; set; }
        public string Text { get => text; set => Changes.Set(ref text, value); }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public object Tag { get; set; }
        public ItemSettings Settings { get; } = new();
    }

    public class UltraExplorerBarGroup
    {
        string text;
        bool enabled = true, visible = true;

        public string Key { get; set; }
        public string Text { get => text; set => Changes.Set(ref text, value); }
        public bool Enabled { get => enabled; set => Changes.Set(ref enabled, value); }
        public bool Visible { get => visible; set => Changes.Set(ref visible, value); }
        public KeyedList<UltraExplorerBarItem> Items { get; } = new(i => i.Key);
        public ItemSettings ItemSettings { get; } = new();
        public GroupSettings Settings { get; } = new();
    }

    // Headers and items are docked to the top in order; hidden ones and separators take no room.
    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        readonly Views views;

        public UltraExplorerBar()
        {
            AutoScroll = true;
            BackColor = Color.White;
            views = new(this, () => Groups.SelectMany(g => new object[] { g }.Concat(g.Items)), Build);
        }

        public event ItemClickEventHandler ItemClick;

        public Appearance Appearance { get; set; }
        public KeyedList<UltraExplorerBarGroup> Groups { get; } = new(g => g.Key);
        public NavigationPaneExpansionMode NavigationPaneExpansionMode { get; set; }
        public Size NavigationPaneFlyoutSize { get; set; }
        /// <summary>
        /// In this stub, Style, ViewStyle and the navigation pane settings are only stored and
        /// change nothing on screen. In the real control, Style switches between the explorer bar
        /// layout and the Outlook-style navigation pane.
        /// </summary>
        public UltraExplorerBarStyle Style { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() => views.Refresh();

        static bool IsEnabled(UltraExplorerBarGroup group, UltraExplorerBarItem item) => group.Enabled && item.Settings.Enabled != DefaultableBoolean.False;

        void Build()
        {
            while (Controls.Count > 0)
                Controls[0].Dispose();
            foreach (UltraExplorerBarGroup group in Groups)
            {
                Label header = new() { Dock = DockStyle.Top, Height = 26, Font = new Font(Font, FontStyle.Bold), BackColor = Color.FromArgb(191, 219, 255), TextAlign = ContentAlignment.MiddleLeft };
                Controls.Add(header);
                header.BringToFront();
                views.Add(() =>
                {
                    Color fore = group.Settings.AppearancesSmall.Appearance.ForeColor;
                    header.Text = group.Text;
                    header.ForeColor = fore.IsEmpty ? ForeColor : fore;
                    header.Enabled = group.Enabled;
                    header.Visible = group.Visible;
                });
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    Button button = Views.FlatButton(item.Key ?? "");
                    button.Dock = DockStyle.Top;
                    button.Height = 28;
                    button.TextImageRelation = TextImageRelation.ImageBeforeText;
                    button.ImageAlign = button.TextAlign = ContentAlignment.MiddleLeft;
                    button.Cursor = Appearance?.Cursor ?? Cursors.Default;
                    button.Click += (s, e) =>
                    {
                        if (IsEnabled(group, item))
                            ItemClick?.Invoke(this, new ItemEventArgs(item));
                    };
                    Controls.Add(button);
                    button.BringToFront();
                    views.Add(() =>
                    {
                        button.Text = item.Text;
                        button.Image = item.Settings.AppearancesSmall.Image;
                        button.Enabled = IsEnabled(group, item);
                        button.Visible = group.Visible && item.Visible && item.Settings.Style != ItemStyle.Separator;
                    });
                }
            }
        }
    }
}

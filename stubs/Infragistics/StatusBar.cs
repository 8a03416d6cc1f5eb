// Stands in for the third-party status bar: a StatusStrip with one label per panel.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelStyle { Text, Date }
    public enum PanelSizingMode { Fixed, Spring }

    public class UltraStatusPanel
    {
        string text;

        public string Key { get; set; }
        public string Text { get => text; set => Changes.Set(ref text, value); }
        public int Width { get; set; } = 100;
        public PanelStyle Style { get; set; }
        public PanelSizingMode SizingMode { get; set; }
        public Appearance Appearance { get; set; }
    }

    public class UltraStatusBar : StatusStrip, ISupportInitialize
    {
        readonly Views views;

        public UltraStatusBar()
        {
            Font = DefaultFont;
            views = new(this, () => Panels, Build);
        }

        public KeyedList<UltraStatusPanel> Panels { get; } = new(p => p.Key);

        public void BeginInit() { }
        public void EndInit() => views.Refresh();

        void Build()
        {
            Items.Clear();
            foreach (UltraStatusPanel panel in Panels)
            {
                ToolStripStatusLabel label = new() { Name = panel.Key, AutoSize = false, Spring = panel.SizingMode == PanelSizingMode.Spring, TextAlign = ContentAlignment.MiddleLeft };
                Items.Add(label);
                views.Add(() =>
                {
                    label.Text = panel.Style == PanelStyle.Date ? DateTime.Today.ToShortDateString() : panel.Text;
                    // An Appearance image given as an image-list index or key shows no image in
                    // this stub, unlike Infragistics, which looks it up in the control's image
                    // list.
                    label.Image = panel.Appearance?.Image as Image;
                    if (!label.Spring)
                        label.Width = panel.Width;
                });
            }
        }
    }
}

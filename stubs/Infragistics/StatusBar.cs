// Stands in for the third-party status bar: a StatusStrip with one label per panel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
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
        List<UltraStatusPanel> built = new List<UltraStatusPanel>();

        public UltraStatusBar()
        {
            Changes.Any += OnModelChanged;
        }

        public KeyedList<UltraStatusPanel> Panels { get; } = new KeyedList<UltraStatusPanel>(p => p.Key);

        public void BeginInit()
        {
        }

        public void EndInit() => OnModelChanged();

        protected override void Dispose(bool disposing)
        {
            Changes.Any -= OnModelChanged;
            base.Dispose(disposing);
        }

        void OnModelChanged()
        {
            if (!Panels.SequenceEqual(built))
            {
                built = Panels.ToList();
                Items.Clear();
                foreach (UltraStatusPanel panel in built)
                    Items.Add(new ToolStripStatusLabel { Name = panel.Key, Tag = panel, AutoSize = false, Spring = panel.SizingMode == PanelSizingMode.Spring, TextAlign = ContentAlignment.MiddleLeft, BorderSides = ToolStripStatusLabelBorderSides.Right });
            }
            foreach (ToolStripItem label in Items)
            {
                UltraStatusPanel panel = (UltraStatusPanel)label.Tag;
                label.Text = panel.Style == PanelStyle.Date ? DateTime.Today.ToShortDateString() : panel.Text;
                label.Image = panel.Appearance?.Image as Image;
                label.Width = panel.Width;
            }
        }
    }
}

// Stands in for the third-party tabbed MDI manager: a strip of tabs, one per MDI child, above the MDI area.
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        readonly ToolStrip tabs = new() { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
        Form parent;

        public UltraTabbedMdiManager(IContainer container) => container.Add(this);

        public Form MdiParent
        {
            get => parent;
            set
            {
                if (value == parent || value == null)
                    return;
                parent = value;
                // The strip docks after the other docked controls, at the top of the MDI area.
                parent.Load += (s, e) =>
                {
                    parent.Controls.Add(tabs);
                    parent.Controls.SetChildIndex(tabs, 0);
                };
                parent.MdiChildActivate += (s, e) => Sync();
            }
        }

        public void BeginInit() { }
        public void EndInit() { }

        // Shows the active child maximized under a tab of its own; the tab goes when the child closes.
        void Sync()
        {
            Form active = parent.ActiveMdiChild;
            if (active != null && !active.IsDisposed && !tabs.Items.Cast<ToolStripItem>().Any(t => t.Tag == active))
            {
                ToolStripButton tab = new(active.Text) { Tag = active };
                tab.Click += (s, e) => active.Activate();
                active.TextChanged += (s, e) => tab.Text = active.Text;
                active.FormClosed += (s, e) =>
                {
                    tabs.Items.Remove(tab);
                    tabs.Visible = tabs.Items.Count > 0;
                };
                active.WindowState = FormWindowState.Maximized;
                tabs.Items.Add(tab);
            }
            foreach (ToolStripButton tab in tabs.Items)
                tab.Checked = tab.Tag == active;
            tabs.Visible = tabs.Items.Count > 0;
        }
    }
}

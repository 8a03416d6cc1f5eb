// Stands in for the third-party tabbed MDI manager: a strip of tabs, one per MDI child, above the MDI area.
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        readonly ToolStrip tabs = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, Visible = false };
        Form parent;

        public UltraTabbedMdiManager(IContainer container)
        {
            container.Add(this);
        }

        public Form MdiParent
        {
            get => parent;
            set
            {
                if (value == parent || value == null)
                    return;
                parent = value;
                parent.Load += (s, e) => Place();
                parent.MdiChildActivate += (s, e) => Sync();
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        // The strip docks after every other docked control, and the MDI area fills what is left.
        void Place()
        {
            parent.Controls.Add(tabs);
            parent.Controls.SetChildIndex(tabs, 0);
            MdiClient client = parent.Controls.OfType<MdiClient>().FirstOrDefault();
            if (client != null)
                parent.Controls.SetChildIndex(client, 0);
        }

        void Sync()
        {
            Form active = parent.ActiveMdiChild;
            if (active != null && !active.IsDisposed && !tabs.Items.Cast<ToolStripItem>().Any(t => t.Tag == active))
            {
                ToolStripButton tab = new ToolStripButton(active.Text) { Tag = active };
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

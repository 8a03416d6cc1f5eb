/*
 * Loads a .resx file, shows its inline string entries in a grid for editing, and writes the file
 * back. LoadFile reads every entry as a ResXDataNode. It lists the string entries with their names
 * locked and keeps all other entries in _others. SaveFile writes the grid rows first and then the
 * _others nodes as they were read. Open loads the chosen file and remembers its path, and Save
 * overwrites that same path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms;
using MELDADEX.APP.Common;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.ResMgr
{
    /// <summary>
    /// Edits the strings of a .resx file; its other entries are saved as they were.
    /// </summary>
    public class frmResEditor : Form
    {
        private DataGridView grdEntries = new DataGridView();
        private List<ResXDataNode> _others = new List<ResXDataNode>();
        private string _path;

        public frmResEditor()
        {
            this.Text = AppResource.FRM_RESOURCE_EDITOR;
            grdEntries.Name = "grdEntries";
            grdEntries.Dock = DockStyle.Fill;
            grdEntries.Columns.Add("colName", "Name");
            grdEntries.Columns.Add("colValue", "Value");
            grdEntries.Columns.Add("colComment", "Comment");
            ToolStrip tool = new ToolStrip();
            tool.Items.Add("Open", null, btnOpen_Click).Name = "btnOpen";
            tool.Items.Add("Save", null, btnSave_Click).Name = "btnSave";
            this.Controls.Add(grdEntries);
            this.Controls.Add(tool);
        }

        /// <summary>
        /// Lists the file's strings; a file that cannot be read is only reported.
        /// </summary>
        public void LoadFile(string path)
        {
            List<ResXDataNode> nodes = new List<ResXDataNode>();
            try
            {
                using (ResXResourceReader reader = new ResXResourceReader(path) { UseResXDataNodes = true })
                    foreach (DictionaryEntry entry in reader)
                        nodes.Add((ResXDataNode)entry.Value);
            }
            catch (Exception ex)
            {
                GlobalRMS.HandleError(ex.Message);
                // Returning here, before any state changes, leaves the grid, _others and _path as
                // they were when the read fails.
                return;
            }
            _path = path;
            _others.Clear();
            grdEntries.Rows.Clear();
            ITypeResolutionService types = null;
            // A node goes to the grid only when it is inline (no FileRef) and its type name starts
            // with "System.String," followed by the assembly part. File references and values of
            // any other type go to _others, so they are saved back untouched.
            foreach (ResXDataNode node in nodes)
                if (node.FileRef == null && node.GetValueTypeName(types).StartsWith("System.String,"))
                    grdEntries.Rows[grdEntries.Rows.Add(node.Name, node.GetValue(types), node.Comment)].Cells[0].ReadOnly = true;
                else
                    _others.Add(node);
        }

        public void SaveFile(string path)
        {
            // EndEdit commits a cell that is still being edited, so its text is included in the
            // save.
            grdEntries.EndEdit();
            using (ResXResourceWriter writer = new ResXResourceWriter(path))
            {
                // Rows whose name cell is empty or not a string are skipped. A null value is
                // written as an empty string by Convert.ToString.
                foreach (DataGridViewRow row in grdEntries.Rows)
                    if (row.Cells[0].Value is string name && name.Length > 0)
                        writer.AddResource(new ResXDataNode(name, Convert.ToString(row.Cells[1].Value)) { Comment = row.Cells[2].Value as string });
                foreach (ResXDataNode node in _others)
                    writer.AddResource(node);
            }
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "*.resx|*.resx";
                if (dlg.ShowDialog() == DialogResult.OK)
                    LoadFile(dlg.FileName);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (_path != null)
                SaveFile(_path);
        }
    }
}

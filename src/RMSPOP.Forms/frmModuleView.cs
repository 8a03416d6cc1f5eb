/*
 * Shows the ModuleNumber, ModuleName and LicenseKey columns of the ModuleLicense table, ordered by
 * module number, in a read-only grid. The constructor only builds the grid. Rows appear once
 * LoadLicenses is called; it fills a new table through a SqlDataAdapter, which opens and closes
 * the connection by itself.
 */
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.RMSPOP.Forms
{
    /// <summary>
    /// Shows the modules' licence rows of the store database.
    /// </summary>
    public class frmModuleView : Form
    {
        private string _connectionString;
        private DataGridView grdModules = new DataGridView();

        public frmModuleView(string connectionString)
        {
            _connectionString = connectionString;
            this.Text = AppResource.TOOL_LICENSE;
            grdModules.Name = "grdModules";
            grdModules.ReadOnly = true;
            grdModules.Dock = DockStyle.Fill;
            this.Controls.Add(grdModules);
        }

        public void LoadLicenses()
        {
            DataTable table = new DataTable();
            using (SqlDataAdapter adapter = new SqlDataAdapter("SELECT [ModuleNumber], [ModuleName], [LicenseKey] FROM [ModuleLicense] ORDER BY [ModuleNumber]", _connectionString))
                adapter.Fill(table);
            grdModules.DataSource = table;
        }
    }
}

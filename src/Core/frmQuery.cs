/*
 * Runs whatever SQL the user types against the connection string it holds, and shows the result
 * set in a read-only grid or, for a statement that returns no columns, the count of rows affected.
 * Each run opens a new connection and closes it when done. Status text goes both to the bottom
 * label and to the main window through the controller, and ActivateChild sends the last text
 * again. FormMessage replaces the connection string and enables Run only while that string is not
 * empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Admin.Core
{
    /// <summary>
    /// A query window: the SQL typed in it runs on the current database, and the rows show in the
    /// grid, or else the count of rows affected or the server's error.
    /// </summary>
    public class frmQuery : Form, IMDIChild
    {
        private IMDIController _controller;
        private string _connectionString;
        private TextBox txtSql;
        private Button btnRun;
        private DataGridView grdResult;
        private Label lblStatus;

        public frmQuery(IMDIController controller, string connectionString)
        {
            _controller = controller;
            _connectionString = connectionString;
            this.Text = AppResource.FRM_TITLE_NEW_QUERY;
            txtSql = new TextBox();
            txtSql.Name = "txtSql";
            txtSql.Multiline = true;
            txtSql.ScrollBars = ScrollBars.Both;
            txtSql.Font = new Font(FontFamily.GenericMonospace, 10);
            txtSql.Dock = DockStyle.Top;
            txtSql.Height = 120;
            btnRun = new Button();
            btnRun.Name = "btnRun";
            btnRun.Text = "Run";
            btnRun.Dock = DockStyle.Top;
            btnRun.Click += new EventHandler(btnRun_Click);
            grdResult = new DataGridView();
            grdResult.Name = "grdResult";
            grdResult.ReadOnly = true;
            grdResult.AllowUserToAddRows = false;
            grdResult.Dock = DockStyle.Fill;
            lblStatus = new Label();
            lblStatus.Name = "lblStatus";
            lblStatus.Dock = DockStyle.Bottom;
            // The Fill grid is added first, so it is docked last and takes only the room left
            // over. txtSql is added after btnRun, so it docks first and sits above the button.
            this.Controls.AddRange(new Control[] { grdResult, btnRun, txtSql, lblStatus });
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(_connectionString))
                {
                    connection.Open();
                    using (SqlDataReader reader = new SqlCommand(txtSql.Text, connection).ExecuteReader())
                    {
                        DataTable table = new DataTable();
                        // FieldCount is 0 when the command returns no result set, as with an
                        // UPDATE. Then no rows are loaded, and the empty table still replaces what
                        // the grid showed before.
                        bool rows = reader.FieldCount > 0;
                        if (rows)
                            table.Load(reader);
                        grdResult.DataSource = table;
                        // For an INSERT of 3 rows, FieldCount is 0, so the status shows
                        // MSG_ROWS_AFFECTED formatted with 3. A SELECT of 12 rows shows
                        // MSG_ROWS_RETURNED with 12.
                        SetStatus(rows ? string.Format(AppResource.MSG_ROWS_RETURNED, table.Rows.Count) : string.Format(AppResource.MSG_ROWS_AFFECTED, reader.RecordsAffected));
                    }
                }
            }
            catch (SqlException ex)
            {
                // Server errors, including those from Open and from bad SQL, become the status
                // text. They are thrown before DataSource is set, so the grid keeps its previous
                // contents.
                SetStatus(ex.Message);
            }
        }

        private void SetStatus(string text)
        {
            lblStatus.Text = text;
            _controller.ChildStatusChanged(this, new StatusChangeEventArgs(StatusChangeReason.Ready, text));
        }

        public void ActivateChild()
        {
            _controller.ChildStatusChanged(this, new StatusChangeEventArgs(StatusChangeReason.Ready, lblStatus.Text));
        }

        /// <summary>
        /// Follows the main window's connection; without one the query cannot run.
        /// </summary>
        public void FormMessage(object sender, FormMessageEventArgs e)
        {
            _connectionString = e.ConnectionString;
            btnRun.Enabled = !string.IsNullOrEmpty(e.ConnectionString);
        }
    }
}

/*
 * Runs against the shared database server and drives the main window through Ui. One test connects
 * to shopstore and opens a query window. It runs a select, an insert and a failing select, then
 * checks the result grid and the first status panel, whose text follows the active query window
 * and is empty for a new one. The other test writes a .resx file with a string entry and a Size
 * entry, edits the string in the resource editor, saves it and reads the file back.
 */
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinStatusBar;
using MELDADEX.APP.ResMgr;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    /// <summary>
    /// Joining the collection passes the one SqlServerFixture shared with the other server tests
    /// into the constructor, so the server and its databases outlive a single test.
    /// </summary>
    [Collection("server")]
    public class QueryTests
    {
        private readonly SqlServerFixture _server;

        public QueryTests(SqlServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void QueryWindowRunsSqlAndFollowsTheConnection()
        {
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopstore");
                Ui.Click(form, "DB_NEW_QUERY");
                // The new query window is read as the active MDI child right after the click.
                Form query = form.ActiveMdiChild;
                UltraStatusPanel status = Ui.Field<UltraStatusBar>(form, "ultraSB").Panels[0];
                Control sql = query.Controls.Find("txtSql", true)[0];
                Button run = (Button)query.Controls.Find("btnRun", true)[0];

                sql.Text = "SELECT name FROM sys.databases";
                run.PerformClick();
                DataGridView grid = (DataGridView)query.Controls.Find("grdResult", true)[0];
                // Cells[0] holds the name column, and the database created by the fixture must be
                // among the rows.
                Assert.Contains("shopstore", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                sql.Text = "INSERT INTO [AuditLog] ([LogDate]) VALUES ('2021-01-01')";
                run.PerformClick();
                // A statement with no result set reports its row count in the status panel.
                Assert.Equal("1 rows affected.", status.Text);
                sql.Text = "SELECT * FROM [AuditLogs]";
                run.PerformClick();
                // The table name differs from the insert's by one letter, so the server's error
                // text must reach the status panel.
                Assert.Contains("Invalid object name", status.Text);

                // A second query window starts with an empty status, and reactivating the first
                // brings its last message back, so each window keeps its own status text.
                Ui.Click(form, "DB_NEW_QUERY");
                Assert.Equal("", status.Text);
                query.Activate();
                Assert.Contains("Invalid object name", status.Text);

                // Disconnecting must also disable Run in the query window that is already open.
                Ui.Click(form, "DB_DIS_CONN");
                Assert.False(run.Enabled);
            });
        }

        [Fact]
        public void ResourceEditorEditsStringsAndOpensOnce()
        {
            string file = Path.Combine(Path.GetTempPath(), "edit-test.resx");
            using (ResXResourceWriter writer = new ResXResourceWriter(file))
            {
                writer.AddResource("Greeting", "Hello");
                // A non-string entry must come back after the save as the same Size value.
                writer.AddResource("Size", new System.Drawing.Size(3, 4));
            }
            Ui.RunMain(new string[0], form =>
            {
                Ui.Click(form, "Resource");
                // After two clicks, Single throws unless exactly one editor window is open.
                Ui.Click(form, "Resource");
                frmResEditor editor = (frmResEditor)form.MdiChildren.Single();
                editor.LoadFile(file);
                DataGridView grid = (DataGridView)editor.Controls.Find("grdEntries", true)[0];
                // This expects Greeting to load as row 0, with its value in the second column.
                grid.Rows[0].Cells[1].Value = "Bonjour";
                editor.SaveFile(file);
            });
            // The file is read after RunMain returns, so only what SaveFile wrote is checked.
            using (ResXResourceReader reader = new ResXResourceReader(file))
            {
                var entries = reader.Cast<System.Collections.DictionaryEntry>().ToDictionary(e => (string)e.Key, e => e.Value);
                Assert.Equal("Bonjour", entries["Greeting"]);
                Assert.Equal(new System.Drawing.Size(3, 4), entries["Size"]);
            }
        }
    }
}

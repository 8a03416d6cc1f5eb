/*
 * Tests the main window's database tools against the shared server: changing a collation, forcing
 * the table install, listing licences and deleting a database. Each test sets up data with
 * _server.Run, clicks a command with Ui.Click and answers the dialogs in the order they open with
 * Ui.Answer. It then checks the returned dialog texts and the resulting server state with more
 * SQL. The fixture is shared, so changes to shopstore and shopother stay in place for the tests
 * that follow.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinStatusBar;
using MELDADEX.APP.Common;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    [Collection("server")]
    public class ToolTests
    {
        private readonly SqlServerFixture _server;

        public ToolTests(SqlServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ChangeCollationShowsTheCurrentOneAndAppliesTheChosen()
        {
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopother");
                string shown = null;
                // The current collation label is read first, and the first listed collation that
                // differs is chosen so the change can be seen.
                Ui.Answer(() => Ui.Click(form, "CHANGE_COLL"), f =>
                {
                    shown = f.Controls.Find("lblCurrent", true)[0].Text;
                    ListBox list = (ListBox)f.Controls.Find("lstCollations", true)[0];
                    list.SelectedItem = list.Items.Cast<string>().First(c => c != shown);
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                });
                // The new collation is read two ways, through DATABASEPROPERTYEX and through
                // sys.databases, and both must match.
                string changed = (string)_server.Run("master", "SELECT DATABASEPROPERTYEX('shopother', 'Collation')");
                Assert.NotEqual(shown, changed);
                Assert.Equal(changed, _server.Run("master", "SELECT collation_name FROM sys.databases WHERE name = 'shopother'"));
            });
        }

        [Fact]
        public void ForceInstallReportsTheToolsSuccessAndFailure()
        {
            // Dropping AuditLog and leaving exactly one Transactions row sets up a database where
            // the forced install must recreate the table and keep existing rows.
            _server.Run("shopstore", "DROP TABLE [AuditLog]; DELETE FROM [Transactions]; INSERT INTO [Transactions] ([TransactionDate]) VALUES ('2021-03-04')");
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopstore");
                // Two dialogs are expected, a confirmation answered Yes and a result message
                // answered OK. Answer returns their texts in opening order, so texts[1] is the
                // message.
                var texts = Ui.Answer(() => Ui.Click(form, "FORCEINSTALL"), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.OK));
                Assert.Equal("The tables were updated successfully.", texts[1]);
                // AuditLog exists again and is empty, and the single transaction row is still
                // there.
                Assert.Equal(0, _server.Run("shopstore", "SELECT COUNT(*) FROM [AuditLog]"));
                Assert.Equal(1, _server.Run("shopstore", "SELECT COUNT(*) FROM [Transactions]"));
                // The private connection object is pointed at port 1 with a one-second timeout, so
                // the same command fails quickly and the failure message appears.
                Ui.Field<rrConfigDatabase>(form, "_dbConnected").ConnectionString = "Data Source=127.0.0.1,1;User ID=sa;Password=x;Connect Timeout=1";
                texts = Ui.Answer(() => Ui.Click(form, "FORCEINSTALL"), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.OK));
                Assert.Equal("The tables could not be updated. Please check the log.", texts[1]);
            });
        }

        [Fact]
        public void LicenseListsTheLicenceRowsOrAsksForADatabase()
        {
            _server.Run("shopstore", "DELETE FROM [ModuleLicense]; INSERT INTO [ModuleLicense] ([ModuleNumber], [ModuleName]) VALUES (100, 'Administration')");
            // With the store connection string in the configuration file, License opens a grid
            // whose row 0, cell 1 holds the module name.
            Ui.WithConfig(c => c.Database.ConnectionString = _server.ConnectionString("shopstore"), () => Ui.RunMain(new string[0], form =>
            {
                object name = null;
                Ui.Answer(() => Ui.Click(form, "License"), f => { name = ((DataGridView)f.Controls.Find("grdModules", true)[0]).Rows[0].Cells[1].Value; f.Close(); });
                Assert.Equal("Administration", name);
            }));
            // Without that setting only a message box opens, and Single fails if any other dialog
            // appears.
            Ui.RunMain(new string[0], form =>
                Assert.Equal("No store database is configured.", Ui.Answer(() => Ui.Click(form, "License"), Ui.Press(DialogResult.OK)).Single()));
        }

        [Fact]
        public void DeleteRefusesADatabaseInUseAndDropsAFreeOne()
        {
            // A separate database is created so dropping it leaves the databases other tests use
            // untouched.
            _server.Run("master", "CREATE DATABASE [shopdrop]");
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopdrop");
                // The csharp process opens a connection to shopdrop and keeps it until its
                // standard input closes. Its printed empty line shows the connection is open
                // before Delete runs.
                Process holder = Process.Start(new ProcessStartInfo("csharp", "-r:System.Data -e 'new System.Data.SqlClient.SqlConnection(\"" + _server.ConnectionString("shopdrop") + "\").Open(); System.Console.WriteLine(); System.Console.ReadLine();'")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true
                });
                holder.StandardOutput.ReadLine();
                // Two confirmations come before the result message box, so texts[2] holds the
                // message.
                var texts = Ui.Answer(() => Ui.Click(form, "DELETE"), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.OK));
                Assert.Equal("Database 'shopdrop' is in use by other connections and cannot be deleted.", texts[2]);
                // Closing standard input ends the holder's ReadLine, so it exits and releases its
                // connection.
                holder.StandardInput.Close();
                holder.WaitForExit();

                texts = Ui.Answer(() => Ui.Click(form, "DELETE"), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.Yes), Ui.Press(DialogResult.OK));
                Assert.Equal("Database 'shopdrop' was deleted from server '" + _server.Server + "'.", texts[2]);
                // After the drop the window switches to master, shown in the DATABASE panel.
                Assert.Equal("Database:master", Ui.Field<UltraStatusBar>(form, "ultraSB").Panels["DATABASE"].Text);
                // db_id gives NULL for a database that no longer exists, and Run returns that as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, _server.Run("master", "SELECT db_id('shopdrop')"));
            });
        }
    }
}

/*
 * Drives the main admin window through connecting, a failed login, disconnecting, saving the
 * configuration, choosing a database and forcing system-database names, then checks status-bar
 * panels and which tools are enabled. Each test does its work inside the callback that Ui.RunMain
 * passes the main form to. Tests use the shared SqlServerFixture to connect the form and to query
 * the server directly. Tool state is read by searching the form's controls recursively by key, and
 * private form members are reached through Ui.Field or reflection.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using MELDADEX.APP.Common;
using MELDADEX.APP.Forms;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    /// <summary>
    /// The xUnit collection gives every test class in "server" the same fixture instance and keeps
    /// those classes from running in parallel with each other.
    /// </summary>
    [Collection("server")]
    public class ConnectionTests
    {
        private readonly SqlServerFixture _server;

        public ConnectionTests(SqlServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// A minimal MDI child that keeps the connection string from the last FormMessage it
        /// receives, so the disconnect test can see what the parent sent it.
        /// </summary>
        private class Child : Form, IMDIChild
        {
            public string ConnectionString;

            public void ActivateChild()
            {
            }

            public void FormMessage(object sender, FormMessageEventArgs e)
            {
                ConnectionString = e.ConnectionString;
            }
        }

        /// <summary>
        /// Uses the first match of a recursive Controls.Find, so an unknown key throws
        /// IndexOutOfRangeException instead of returning false.
        /// </summary>
        private static bool Enabled(Form form, string key)
        {
            return form.Controls.Find(key, true)[0].Enabled;
        }

        [Fact]
        public void ConnectShowsTheDatabaseAndEnablesItsTools()
        {
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopconn");
                UltraStatusBar status = Ui.Field<UltraStatusBar>(form, "ultraSB");
                Assert.Equal("Server:" + _server.Server, status.Panels["SERVER"].Text);
                Assert.Equal("Database:shopconn", status.Panels["DATABASE"].Text);
                Assert.True(Enabled(form, "DB_DIS_CONN"));
                Assert.True(Enabled(form, "DB_BACKUP"));
                Assert.True(Enabled(form, "DB_NEW_QUERY"));

                // Reconnecting to master changes which tools are enabled: creating a database is
                // allowed, while backup and new query are turned off.
                _server.Connect(form, "master");
                Assert.True(Enabled(form, "DB_CREATE"));
                Assert.False(Enabled(form, "DB_BACKUP"));
                Assert.False(Enabled(form, "DB_NEW_QUERY"));
            });
        }

        [Fact]
        public void WrongPasswordIsReportedAndTheDialogStays()
        {
            Ui.RunMain(new string[0], form =>
            {
                Form dialog = null;
                bool stayed = false;
                // The first step fills the connect dialog with a bad password. The second answers
                // the error box with OK. It then posts a check to the connect dialog's message
                // queue, which records whether that dialog is still visible and cancels it so the
                // test can end.
                var texts = Ui.Answer(() => Ui.Click(form, "DB_CONNECT"),
                    f => { dialog = f; Ui.Fill("txtServer", _server.Server, "txtLogin", SqlServerFixture.Login, "txtPassword", "wrong", "txtDatabase", "shopconn")(f); },
                    f => { f.DialogResult = DialogResult.OK; dialog.BeginInvoke((MethodInvoker)(() => { stayed = dialog.Visible; dialog.DialogResult = DialogResult.Cancel; })); });
                // Index 1 holds the error box's text, which carries the server's login failure
                // message.
                Assert.Contains("Login failed", texts[1]);
                Assert.True(stayed);
                Assert.False(Enabled(form, "DB_DIS_CONN"));
            });
        }

        [Fact]
        public void DisconnectGreysTheToolsAndTellsTheChildForms()
        {
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopconn");
                Child child = new Child { MdiParent = form };
                child.Show();
                Ui.Click(form, "DB_DIS_CONN");
                // After disconnecting, the open MDI child has received an empty connection string.
                Assert.Equal("", child.ConnectionString);
                Assert.Equal("Server:", Ui.Field<UltraStatusBar>(form, "ultraSB").Panels["SERVER"].Text);
                Assert.False(Enabled(form, "DB_DIS_CONN"));
                // The whole DB group of the explorer bar is disabled, not only the disconnect
                // item.
                Assert.False(Ui.Field<UltraExplorerBar>(form, "ultrEBAdmin").Groups["DB"].Enabled);
            });
        }

        [Fact]
        public void ConfigurationIsSavedAndBecomesTheCurrentDatabase()
        {
            Ui.WithConfig(c => { }, () => Ui.RunMain(new string[0], form =>
            {
                Ui.Answer(() => Ui.Click(form, "DB_CONFIG"), Ui.Fill("txtServer", _server.Server, "txtLogin", SqlServerFixture.Login,
                    "txtPassword", SqlServerFixture.Password, "txtDatabase", "shopconn", "txtLanguage", "fr", "txtPicture", "/tmp/none.png"));
                // The configuration is read back from storage to prove the dialog's values were
                // saved, not just shown on the form.
                rrappConfiguration config = ConfigurationManagement.Read(null, rrappConfigurationType.StoreInfo);
                Assert.Equal("shopconn", config.Database.Name);
                Assert.Equal("fr", config.Register.Language);
                // The private _dbConnected field shows that the saved database became the current
                // one. A non-null APP shows that an ApplicationManager was created for it.
                Assert.Equal("shopconn", Ui.Field<rrConfigDatabase>(form, "_dbConnected").Name);
                Assert.NotNull(Ui.Field<ApplicationManager>(form, "APP"));
                string language = null;
                // The dialog is opened again and closed without saving, to check that it is
                // prefilled from the stored language.
                Ui.Answer(() => Ui.Click(form, "DB_CONFIG"), f => { language = f.Controls.Find("txtLanguage", true)[0].Text; f.Close(); });
                Assert.Equal("fr", language);
            }));
        }

        [Fact]
        public void SelectListsTheServersDatabasesAndSwitches()
        {
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, "shopconn");
                // The select dialog lists the server's databases, master included. Selecting
                // shopother and clicking OK switches the form to it.
                Ui.Answer(() => Ui.Click(form, "DB_Select"), f =>
                {
                    ListBox list = (ListBox)f.Controls.Find("lstDatabases", true)[0];
                    Assert.Contains("master", list.Items.Cast<string>());
                    list.SelectedItem = "shopother";
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                });
                Assert.Equal("Database:shopother", Ui.Field<UltraStatusBar>(form, "ultraSB").Panels["DATABASE"].Text);
                Assert.Equal("shopother", _server.Run("shopother", "SELECT db_name()"));
            });
        }

        [Fact]
        public void SystemDatabasesAndAnEmptyNameKeepTheStoreToolsOff()
        {
            Ui.RunMain(new string[0], form =>
            {
                foreach (string name in new[] { "master", "model", "msdb", "tempdb", "" })
                {
                    // Each name is written straight into the private _dbConnected field, and
                    // EnableDisableTools is invoked by reflection. This recomputes the tools
                    // without a real connection. For all five names, selecting stays enabled while
                    // delete and new query stay disabled.
                    form.GetType().GetField("_dbConnected", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, new rrConfigDatabase { Name = name });
                    form.GetType().GetMethod("EnableDisableTools", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                    Assert.True(Enabled(form, "DB_Select"));
                    Assert.False(Enabled(form, "DELETE"));
                    Assert.False(Enabled(form, "DB_NEW_QUERY"));
                }
            });
        }
    }
}

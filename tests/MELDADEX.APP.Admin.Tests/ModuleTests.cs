/*
 * Exercises the admin store functions through the main window, and loads and runs the admin
 * modules through ApplicationManager directly. Item connects the form to a database, clicks one
 * tool key and hands the dialogs that follow to the given steps in order. It returns the texts
 * that Ui.Answer collects. Tests then check those texts and query the fixture's databases to
 * confirm that the function took effect.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MELDADEX.APP.Common;
using MELDADEX.APP.Forms;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    [Collection("server")]
    public class ModuleTests
    {
        private readonly SqlServerFixture _server;

        public ModuleTests(SqlServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Connects the main window to the database, clicks the item and answers its dialogs.
        /// </summary>
        private System.Collections.Generic.List<string> Item(string database, string key, params Action<Form>[] steps)
        {
            // Assigned inside the RunMain callback, so it stays null if that callback never runs.
            System.Collections.Generic.List<string> texts = null;
            Ui.RunMain(new string[0], form =>
            {
                _server.Connect(form, database);
                texts = Ui.Answer(() => Ui.Click(form, key), steps);
            });
            return texts;
        }

        [Fact]
        public void CreateRefusesAnEmptyNameAndMakesAStoreDatabase()
        {
            // A name of a single space is treated as empty, and the second text is the validation
            // message. Creating shopnew then seeds a Configuration table whose next transaction
            // number starts at 1.
            Assert.Equal("A name is required.", Item("master", "DB_CREATE", Ui.Fill("txtInput", " "), Ui.Press(DialogResult.OK))[1]);
            Assert.Equal("Database 'shopnew' was created.", Item("master", "DB_CREATE", Ui.Fill("txtInput", "shopnew"), Ui.Press(DialogResult.OK))[1]);
            Assert.Equal(1, _server.Run("shopnew", "SELECT [NextTransactionNumber] FROM [Configuration]"));
        }

        [Fact]
        public void BackupWritesTheDatabaseToTheFile()
        {
            // A GUID file name in the temp folder keeps runs from colliding, and a non-empty file
            // shows the backup wrote data.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bak");
            Item("shopstore", "DB_BACKUP", Ui.Fill("txtInput", file), Ui.Press(DialogResult.OK));
            Assert.True(new FileInfo(file).Length > 0);
        }

        [Fact]
        public void ReindexRebuildsEveryTable()
        {
            // The message counts the tables in shopstore's schema, which is four here.
            Assert.Equal("The indexes of 4 tables were rebuilt.", Item("shopstore", "REIDX", Ui.Press(DialogResult.OK))[0]);
        }

        [Fact]
        public void NextTransactionNumberIsShownAndStored()
        {
            // Storing 41 first shows that the dialog reads the stored value. The 500 entered in
            // the dialog must then be written back.
            _server.Run("shopstore", "UPDATE [Configuration] SET [NextTransactionNumber] = 41");
            decimal shown = 0;
            Item("shopstore", "DB_SETNTN", f =>
            {
                NumericUpDown number = (NumericUpDown)f.Controls.Find("txtInput", true)[0];
                shown = number.Value;
                number.Value = 500;
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            });
            Assert.Equal(41, shown);
            Assert.Equal(500, _server.Run("shopstore", "SELECT [NextTransactionNumber] FROM [Configuration]"));
        }

        [Fact]
        public void StoreFunctionsOnADatabaseWithoutTheSchemaAreCancelled()
        {
            // shopconn lacks the store schema, so no input dialog appears. Two message boxes
            // follow instead, each answered with OK, and they are the only texts.
            var texts = Item("shopconn", "DB_SETNTN", Ui.Press(DialogResult.OK), Ui.Press(DialogResult.OK));
            Assert.Equal(new[] { "The database 'shopconn' is not a valid store database.", "Operation cancelled." }, texts);
        }

        [Theory]
        [InlineData("DEL_TRANLOGS", "Transactions", "TransactionDate")]
        [InlineData("DEL_AUDITLOGS", "AuditLog", "LogDate")]
        public void DeleteRemovesTheRowsUpToTheDateAndCountsThem(string key, string table, string column)
        {
            // Three rows are dated 2020-01-01, 2020-06-01 18:30 and 2020-06-02. With the cutoff
            // set to 1 June, the first two are deleted, including 18:30 on the cutoff day, so only
            // the 2 June row remains.
            _server.Run("shopstore", string.Format("DELETE FROM [{0}]; INSERT INTO [{0}] ([{1}]) VALUES ('2020-01-01'); INSERT INTO [{0}] ([{1}]) VALUES ('2020-06-01 18:30'); INSERT INTO [{0}] ([{1}]) VALUES ('2020-06-02')", table, column));
            var texts = Item("shopstore", key, f =>
            {
                ((DateTimePicker)f.Controls.Find("txtInput", true)[0]).Value = new DateTime(2020, 6, 1);
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            }, Ui.Press(DialogResult.OK));
            Assert.Equal("2 rows were deleted.", texts[1]);
            Assert.Equal(1, _server.Run("shopstore", "SELECT COUNT(*) FROM [" + table + "]"));
        }

        [Fact]
        public void ApplicationManagerLoadsValidatesExecutesAndSavesSettings()
        {
            rrappApplication application = ApplicationBuilder.Build(Path.Combine(Ui.Bin, "MELDADEX.APP.Admin.exe"));
            IModuleBuilderCore core = (IModuleBuilderCore)ObjectFactory.GetObject(application.Type);
            // A server that cannot be reached within the one-second timeout makes GetContext
            // return null instead of throwing.
            Assert.Null(core.GetContext(new[] { "Data Source=127.0.0.1,1;User ID=sa;Password=x;Connect Timeout=1", "1" }));
            string cs = _server.ConnectionString("shopstore");
            ApplicationManager manager = new ApplicationManager(core.GetContext(new[] { cs, "1" }), null);
            manager.AddCore(core);
            foreach (rrappModule module in application)
                manager.Add((IModuleBuilder)ObjectFactory.GetObject(module.Type));
            // Adding modules leaves the manager empty until Validate runs. After that it holds a
            // single module context numbered 100.
            Assert.Empty(manager);
            Assert.True(manager.Validate());
            Assert.Equal(new[] { 100 }, manager.Cast<ModuleContextBase>().Select(m => m.Descriptor.Number));
            // The key routes to function F_REIDX of module 100, and the connection string follows
            // /CN: in the argument.
            Assert.Equal("The indexes of 4 tables were rebuilt.", Ui.Answer(() => manager.Execute("100:F_REIDX", "ST_ADMIN!/CN:" + cs), Ui.Press(DialogResult.OK)).Single());
            manager.Build();
            // Deleting the ini after Build and finding it again after Close shows that Close
            // writes the settings file.
            File.Delete(Path.Combine(Ui.Bin, "APP_Admin.ini"));
            manager.Close();
            Assert.True(File.Exists(Path.Combine(Ui.Bin, "APP_Admin.ini")));
        }
    }
}

/*
 * Tests start-up and simple commands of the main window without a database connection. Each test
 * runs Program.Main through Ui.RunMain or builds the form directly, then reads private controls by
 * field name. Together they cover the initial enabled state, the version and configuration panels,
 * and the -c option with an existing and a missing file. They also cover language and picture from
 * a configuration edited by Ui.WithConfig, the single-instance handling of a second start, the
 * About dialog and Exit. Static ConfigurationManagement fields changed by a test are reset in
 * finally, so later tests start from the default name.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolbars;
using MELDADEX.APP.Common;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    /// <summary>
    /// With no [Collection] attribute this class gets no server fixture, and the assembly-wide
    /// setting in Ui.cs still runs its tests one at a time.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void MainOpensTheAdministratorWindow()
        {
            Ui.RunMain(new string[0], form =>
            {
                UltraToolbarsManager toolbars = Ui.Field<UltraToolbarsManager>(form, "ultraTBAdmin");
                UltraExplorerBar explorer = Ui.Field<UltraExplorerBar>(form, "ultrEBAdmin");
                UltraStatusBar status = Ui.Field<UltraStatusBar>(form, "ultraSB");
                Assert.Equal("Store Administrator", form.Text);
                Assert.Equal("Database", toolbars.Ribbon.Tabs["DB"].Caption);
                Assert.Equal("Connect", form.Controls.Find("DB_CONNECT", true)[0].Text.Trim());
                // Before a connection, configuration and the resource editor are usable, while
                // disconnect, new query and the DB explorer group are disabled and License is
                // hidden.
                Assert.True(form.Controls.Find("DB_CONFIG", true)[0].Enabled);
                Assert.False(form.Controls.Find("DB_DIS_CONN", true)[0].Enabled);
                Assert.False(toolbars.Tools["License"].SharedProps.Visible);
                Assert.False(explorer.Groups["DB"].Enabled);
                Assert.False(form.Controls.Find("DB_NEW_QUERY", true)[0].Enabled);
                Assert.True(form.Controls.Find("Resource", true)[0].Enabled);
                Assert.Equal("V: " + ApplicationData.Version, status.Panels["VER"].Text);
                // Started without -c, the configuration panel stays empty.
                Assert.Equal("", status.Panels["CURRENTCONFIG"].Text);
            });
        }

        [Fact]
        public void CommandLineChoosesAnExistingConfigurationAndIgnoresAMissingOne()
        {
            string file = Path.Combine(Path.GetTempPath(), "shop-east.xml");
            // The copy gets its own name so the panel can be checked for the bare file name:
            // shop-east.xml shows as shop-east.
            File.Copy(Ui.ConfigFile, file, true);
            try
            {
                Ui.RunMain(new[] { "-c", file }, form =>
                    Assert.Equal("shop-east", Ui.Field<UltraStatusBar>(form, "ultraSB").Panels["CURRENTCONFIG"].Text));
                // The statics are reset between the two runs so the second starts from the
                // default. A missing file must leave that name unchanged.
                ConfigurationManagement.currentConfigFileName = "sysania";
                ConfigurationManagement.loadedWithCustomCommandLineArgs = false;
                Ui.RunMain(new[] { "-c", file + ".missing" }, form =>
                    Assert.Equal("", Ui.Field<UltraStatusBar>(form, "ultraSB").Panels["CURRENTCONFIG"].Text));
                Assert.Equal("sysania", ConfigurationManagement.currentConfigFileName);
            }
            finally
            {
                ConfigurationManagement.currentConfigFileName = "sysania";
                ConfigurationManagement.loadedWithCustomCommandLineArgs = false;
            }
        }

        [Fact]
        public void ConfiguredLanguageAndPictureShow()
        {
            string picture = Path.Combine(Path.GetTempPath(), "store.png");
            // A 4 by 4 bitmap is enough to check that the configured picture becomes the
            // background.
            using (Bitmap bitmap = new Bitmap(4, 4))
                bitmap.Save(picture);
            Ui.WithConfig(c => { c.Register.Language = "fr"; c.Register.StorePicture = picture; }, () =>
            {
                // The form is built directly, not through Main, so its constructor alone must
                // apply language and picture.
                using (frmStoreAdmin form = new frmStoreAdmin())
                {
                    Assert.Equal("Connexion", Ui.Field<UltraToolbarsManager>(form, "ultraTBAdmin").Tools["DB_CONNECT"].SharedProps.Caption);
                    Assert.NotNull(form.BackgroundImage);
                }
            });
            // An unknown culture name and a missing picture must fall back to English captions and
            // no background instead of throwing.
            Ui.WithConfig(c => { c.Register.Language = "xx-unknown-zz"; c.Register.StorePicture = picture + ".missing"; }, () =>
            {
                using (frmStoreAdmin form = new frmStoreAdmin())
                {
                    Assert.Equal("Connect", Ui.Field<UltraToolbarsManager>(form, "ultraTBAdmin").Tools["DB_CONNECT"].SharedProps.Caption);
                    Assert.Null(form.BackgroundImage);
                }
            });
        }

        [Fact]
        public void SecondStartBringsTheRunningWindowForwardAndExits()
        {
            Ui.RunMain(new string[0], form =>
            {
                bool activated = false;
                // Another form is activated first, so the main window's Activated event can only
                // fire if the second start brings it forward.
                Form other = new Form();
                other.Show();
                other.Activate();
                Stopwatch watch = Stopwatch.StartNew();
                // The test runs on the UI thread, so DoEvents keeps messages flowing while it
                // waits. Each wait has a time limit so a failure ends the loop.
                while (Form.ActiveForm != other && watch.Elapsed.TotalSeconds < 10)
                    Application.DoEvents();
                form.Activated += (s, e) => activated = true;
                // The second copy runs as a separate mono process and must find the running window
                // and exit on its own.
                Process second = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Ui.Bin, "MELDADEX.APP.Admin.exe") + "\"") { UseShellExecute = false });
                watch.Restart();
                while ((!second.HasExited || !activated) && watch.Elapsed.TotalSeconds < 30)
                    Application.DoEvents();
                Assert.True(second.HasExited);
                // The helper form is closed before the activation assert, so a failure there does
                // not leave it open.
                other.Close();
                Assert.True(activated);
            });
        }

        [Fact]
        public void AboutShowsVersionServerAndDatabase()
        {
            Ui.WithConfig(c => { c.Database.Server = "srv-east"; c.Database.Name = "shop7"; }, () =>
                Ui.RunMain(new string[0], form =>
                {
                    string info = null;
                    // The label text is copied before Close ends the modal loop and lets the About
                    // click return.
                    Ui.Answer(() => Ui.Click(form, "HelpAbout"), f => { info = f.Controls.Find("lblInfo", true)[0].Text; f.Close(); });
                    Assert.Contains(ApplicationData.Version, info);
                    Assert.Contains("srv-east", info);
                    Assert.Contains("shop7", info);
                }));
        }

        [Fact]
        public void ExitClosesTheWindowAndEndsTheProgram()
        {
            bool closed = false;
            Ui.RunMain(new string[0], form =>
            {
                form.FormClosed += (s, e) => closed = true;
                Ui.Click(form, "EXIT");
            });
            // This is checked after RunMain returns, once Main has ended.
            Assert.True(closed);
        }
    }
}

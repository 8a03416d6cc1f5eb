/*
 * Hosts the store administration window, an MDI shell. Its ribbon connects to, configures and
 * disconnects from a database, and its navigation pane runs maintenance commands against that
 * database. The connected database is held in one field, and every connect, select, configure,
 * disconnect or delete path changes that field and then calls the tool-enabling routine. That
 * routine repaints the status bar, broadcasts the connection string and enables pane items by
 * database name. Module commands go through an application manager that is built lazily from the
 * entry assembly's application description. Dropping a database and reinstalling tables are done
 * here directly, through SQL commands and an external program.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Diagnostics;
using System.Linq;

using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinStatusBar;
using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.BO;
using MELDADEX.APP.Common;
using MELDADEX.APP.Forms;
using MELDADEX.RMSPOP.Forms;

using Application = System.Windows.Forms.Application;
using MELDADEX.APP.Core.Shared;
using MELDADEX.APP.ResMgr;
using MELDADEX.APP.Resources;
using AppResource = MELDADEX.APP.Resources.AppResource;

namespace MELDADEX.APP.Admin
{
    /// <summary>
    /// Derives from the shared MDI base form, whose SendFormMessage and ChildStatusChanged members
    /// are used and overridden below.
    /// </summary>
    public class frmStoreAdmin : frmBaseMDI
    {
        #region Variables
        /// <summary>
        /// Module manager; stays null until LoadAppManager succeeds, so pane commands load it on
        /// demand before executing anything.
        /// </summary>
        ApplicationManager APP = null;

        /// <summary>
        /// Database currently connected, or null when disconnected; its server and name fill the
        /// status bar and its name decides which pane items are usable.
        /// </summary>
        rrConfigDatabase _dbConnected = null;

        private System.ComponentModel.IContainer components = null;

        private UltraExplorerBar ultrEBAdmin;
        private Infragistics.Win.Misc.UltraPanel ClientArea_Fill_Panel;
        private UltraStatusBar ultraSB;
        private UltraTabbedMdiManager ultraTabbedMdiManager1;
        private UltraToolbarsDockArea _frmBase_Toolbars_Dock_Area_Left;
        private UltraToolbarsManager ultraTBAdmin;
        private UltraToolbarsDockArea _frmBase_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _frmBase_Toolbars_Dock_Area_Bottom;
        private UltraToolbarsDockArea _frmBase_Toolbars_Dock_Area_Top;

        #endregion Variables
        public frmStoreAdmin()
        {
            InitializeComponent();

            //InitializeComponent must be called before calling functions
            ServicePointManager.ServerCertificateValidationCallback
                   = ((sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);

            // The language comes from the ASAInfo configuration. An unknown culture name, or a
            // null configuration, falls back to the application's current culture, and in those
            // cases only AppResource's culture is set, not ResAppText's.
            rrappConfiguration config = ConfigurationManagement.Read(null, rrappConfigurationType.ASAInfo);

            if (config != null && config.Register.Language != null)
            {
                try
                {
                    CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo(config.Register.Language);
                    if (culture != null)
                    {
                        AppResource.Culture = culture;
                        MELDADEX.APP.Resources.ResAppText.Culture = culture;
                    }
                }
                catch (CultureNotFoundException)
                {
                    AppResource.Culture = System.Windows.Forms.Application.CurrentCulture;
                }

            }
            else
                AppResource.Culture = System.Windows.Forms.Application.CurrentCulture;
            // Images and captions are assigned after the culture is chosen, so the resource
            // strings are read in the selected language.
            this.ultraTBAdmin.Tools["DB_CONNECT"].SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.Select_All_2_24;
            this.ultraTBAdmin.Tools["DB_DIS_CONN"].SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.Disonnect_3_48;
            this.ultraTBAdmin.Tools["DB_CONFIG"].SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.SETTING_2_24;
            this.ultraTBAdmin.Tools["DB_CONFIG"].SharedProps.AppearancesLarge.Appearance.Image = Properties.Resources.SETTING_2_48;
            this.ultraTBAdmin.Tools["HelpAbout"].SharedProps.AppearancesSmall.Appearance.Image = Properties.Resources.about_3_16;

            this.ultraTBAdmin.Ribbon.Tabs["DB"].Caption = AppResource.LBL_DATABASE;
            this.ultraTBAdmin.Tools["DB_CONNECT"].SharedProps.Caption = AppResource.TOOL_CONNECT;
            this.ultraTBAdmin.Tools["DB_DIS_CONN"].SharedProps.Caption = AppResource.TOOL_DISCONNECT;
            this.ultraTBAdmin.Tools["DB_CONFIG"].SharedProps.Caption = AppResource.TOOL_CONFIGURATION;
            this.ultraTBAdmin.Tools["EXIT"].SharedProps.Caption = AppResource.TOOL_EXIT;
            this.ultraTBAdmin.Tools["HelpAbout"].SharedProps.Caption = AppResource.LBL_ABOUT;

            this.ultrEBAdmin.Groups["DB"].Items["DB_CREATE"].Text = AppResource.MNU_CREATE;
            this.ultrEBAdmin.Groups["DB"].Items["DB_BACKUP"].Text = AppResource.LBL_BACKUP;
            this.ultrEBAdmin.Groups["DB"].Items["DB_Select"].Text = AppResource.MNU_SELECT;
            this.ultrEBAdmin.Groups["DB"].Items["REIDX"].Text = AppResource.MNU_REINDEX;
            this.ultrEBAdmin.Groups["DB"].Items["DB_SETNTN"].Text = AppResource.MNU_SET_TRANS_NO;
            this.ultrEBAdmin.Groups["DB"].Items["DEL_TRANLOGS"].Text = AppResource.MNU_DEL_TRANS;
            this.ultrEBAdmin.Groups["DB"].Items["DEL_AUDITLOGS"].Text = AppResource.MNU_DELETE_AUDIT_LOG;
            this.ultrEBAdmin.Groups["DB"].Items["CHANGE_COLL"].Text = AppResource.MNU_CHANGE_COLL;
            this.ultrEBAdmin.Groups["DB"].Items["DELETE"].Text = AppResource.ATN_Delete;
            this.ultrEBAdmin.Groups["QRY"].Items["DB_NEW_QUERY"].Text = AppResource.FRM_TITLE_NEW_QUERY;
            this.ultrEBAdmin.Groups["TOOLS"].Items["Resource"].Text = AppResource.FRM_TITLE_RESOURCE;

            this.ultrEBAdmin.Groups["DB"].Text = AppResource.LBL_DATABASE;
            this.ultrEBAdmin.Groups["QRY"].Text = AppResource.GRP_QRY;
            this.ultrEBAdmin.Groups["Tools"].Text = AppResource.MENU_TOOLS;

            // Both command groups start disabled; EnableDisableTools turns them on once a
            // connection exists.
            this.ultrEBAdmin.Groups["DB"].Enabled = false;
            this.ultrEBAdmin.Groups["QRY"].Enabled = false;


            this.ultraTBAdmin.Tools["DB_DIS_CONN"].SharedProps.Enabled = false;
            this.ultraSB.Panels["VER"].Text = string.Format("V: {0}", ApplicationData.Version);

            // ToolClick is wired here rather than in InitializeComponent, so ribbon tools have no
            // handler until the constructor reaches this line.
            this.ultraTBAdmin.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraTBAdmin_ToolClick);

            this.ultrEBAdmin.Groups["Tools"].Visible = true;

            this.ultraTabbedMdiManager1.MdiParent = this;
            // Uses the same ASAInfo configuration read above; a null configuration or a bad path
            // leaves the form without a background.
            DisplayBackgroundPicture(config);

            this.Text = AppResource.MSG_TITLE_STORE_ADMIN;

            // The configuration name is written once the window is first shown, and again after
            // each configuration edit.
            this.Shown += (s, e) =>
            {
                UpdateCurrentConfigInStatusBar();
            };
        }
        private void UpdateCurrentConfigInStatusBar()
        {
            // The configuration name is shown only when the command line chose it or it differs
            // from "sysania", compared without case; otherwise the panel is cleared.
            if (ConfigurationManagement.loadedWithCustomCommandLineArgs || (ConfigurationManagement.currentConfigFileName != null && ConfigurationManagement.currentConfigFileName.ToLower() != "sysania"))
                ultraSB.Panels["CURRENTCONFIG"].Text = Path.GetFileNameWithoutExtension(ConfigurationManagement.currentConfigFileName);
            else
                ultraSB.Panels["CURRENTCONFIG"].Text = string.Empty;
        }

        /// <summary>
        /// Sets the picture without checking that the file exists and without disposing a previous
        /// image; any exception, including one from a null configuration, is swallowed.
        /// </summary>
        private void DisplayBackgroundPicture(rrappConfiguration config)
        {
            try
            {
                if (!string.IsNullOrEmpty(config.Register.StorePicture))
                {
                    this.BackgroundImage = new Bitmap(config.Register.StorePicture);
                }
            }
            catch { }
        }

        /// <summary>
        /// Reads the application description from the entry assembly's location, creates its core
        /// object by type name, asks the core for a business context and then registers each
        /// enabled module builder. With a connection, the context gets two arguments: the
        /// connection string and the flag as "1" or "0", so the default true gives "1". Without a
        /// connection, it gets null.
        /// </summary>
        private void LoadAppManager(bool skipTableCheck = true)
        {
            string appPath = Assembly.GetEntryAssembly().Location;

            rrappApplication application = ApplicationBuilder.Build(appPath);
            // A missing description or type stops loading with a localised error, which the
            // calling handler reports.
            if (application == null || string.IsNullOrEmpty(application.Type))
                throw new Exception(MELDADEX.APP.Common.ResAppText.Text("ERR_CONFIG_FILE"));

            IModuleBuilderCore core = ObjectFactory.GetObject(application.Type) as IModuleBuilderCore;
            if (core == null)
                throw new Exception(MELDADEX.APP.Common.ResAppText.Text("ERR_CREATE_OBJECT", application.Type));
            // DoEvents lets the window process pending messages between creating the core and
            // building its context.
            Application.DoEvents();

            IBusinessContext context = null;
            if (_dbConnected == null)
                context = core.GetContext(null);
            else
                context = core.GetContext(new string[] { _dbConnected.ConnectionString, Convert.ToInt16(skipTableCheck).ToString() });

            // A null context leaves APP null, so the next pane click tries to load it again.
            if (context == null)
            {
                MessageBox.Show(AppResource.VAL_APP_NOT_INITIALISED, AppResource.STORE_OPR_ADMIN);
            }
            else
            {
                this.APP = new ApplicationManager(context, this);
                this.APP.AddCore(core);

                // A module needs a type, the enabled flag and a builder whose descriptor number
                // equals the configured number; a module numbered 3 whose builder reports 4 is
                // skipped without a message.
                foreach (rrappModule module in application)
                {
                    if (!string.IsNullOrEmpty(module.Type) && module.Enabled)
                    {
                        try
                        {
                            IModuleBuilder builder = ObjectFactory.GetObject(module.Type) as IModuleBuilder;
                            if (builder != null)
                            {
                                ModuleDescriptor descriptor = builder.Descriptor;
                                if (descriptor != null && descriptor.Number == module.Number)
                                    this.APP.Add(builder);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failing module is reported and the loop goes on, so one bad module
                            // does not stop the rest from loading. The plain message box appears
                            // only when HandleErrorCancel returns false.
                            if (!MELDADEX.APP.Forms.Dialog.HandleErrorCancel(ex.Message))
                                MessageBox.Show(ex.Message);
                        }
                    }
                }

                AppSettings settings = new AppSettings(_dbConnected.ConnectionString);
            }
        }
        /// <summary>
        /// Ribbon dispatcher; an exception from any case is reported through GlobalRMS.HandleError
        /// and the form stays open.
        /// </summary>
        private void ultraTBAdmin_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
        {
            try
            {
                rrappConfiguration config = null;
                switch (e.Tool.Key)
                {
                    case "DB_CONNECT":
                        // When a database is already connected, the server and database panels are
                        // blanked before the dialog opens.
                        if (_dbConnected != null)
                        {
                            ultraSB.Panels["SERVER"].Text = string.Format("Server:{0}", "Not Connected");
                            ultraSB.Panels["DATABASE"].Text = string.Format("Database:{0}", "");
                        }

                        // The dialog mode must be set before EditConnect, which replaces
                        // _dbConnected through the ref argument; EnableDisableTools then repaints
                        // from whatever came back.
                        ConfigurationManagement.configParam = rrConnectConfigureParam.OnlyConnectStore;

                        ConfigurationManagement.EditConnect(
                        null,
                        rrappConfigurationType.StoreInfo,
                        ref _dbConnected);

                        EnableDisableTools();
                        break;
                    case "DB_CONFIG":
                        // Full configuration mode; Edit reports whether anything was saved.
                        ConfigurationManagement.configParam = rrConnectConfigureParam.FullConfigure;

                        bool updated = ConfigurationManagement.Edit(
                        null,
                        rrappConfigurationType.StoreInfo);

                        // The background and configuration name are refreshed even when Edit
                        // reports no change.
                        DisplayBackgroundPicture();
                        UpdateCurrentConfigInStatusBar();

                        if (updated)
                        {
                            // The configuration is reread only when the dialog reports a change. A
                            // non-empty connection string becomes the current database, the tools
                            // and the status bar follow it, and the module manager is rebuilt.
                            config = ConfigurationManagement.Read(null, rrappConfigurationType.StoreInfo);
                            if (!string.IsNullOrEmpty(config.Database.ConnectionString))
                            {
                                _dbConnected = config.Database;
                                EnableDisableTools();
                                LoadAppManager();
                            }
                        }
                        break;
                    case "DB_DIS_CONN":
                        // Only the database is cleared; APP keeps its context, while
                        // EnableDisableTools disables both pane groups.
                        _dbConnected = null;
                        EnableDisableTools();
                        break;
                    case "EXIT":
                        this.Close();
                        break;
                    case "HelpAbout":
                        // Only the database section is read; a null result leaves server and
                        // database empty in the About box.
                        config = ConfigurationManagement.Read("", rrappConfigurationType.StoreInfo, rrappConfigurationParam.Database);

                        string server = string.Empty;
                        string database = string.Empty;

                        if (config != null)
                        {
                            server = config.Database.Server;
                            database = config.Database.Name;
                        }

                        ApplicationHelper.HelpAbout(server, database, AppResource.LBL_STOREADMINISTRATOR);
                        break;
                    case "License":
                        // The licence view opens only when a connection string is configured;
                        // otherwise a validation message asks for a database.
                        rrappConfiguration rrConfig = ConfigurationManagement.Read(null, rrappConfigurationType.StoreInfo);

                        if (!string.IsNullOrEmpty(rrConfig.Database.ConnectionString))
                        {
                            using (frmModuleView d = new frmModuleView(rrConfig.Database.ConnectionString))
                            {
                                d.LoadLicenses();
                                d.ShowDialog();
                            }
                        }
                        else
                        {
                            GlobalRMS.HandleValidation(AppResource.MSG_CHECK_BLANK_DATABASE);
                        }
                        break;
                }
            }
            catch (Exception ex) { GlobalRMS.HandleError(ex.Message); }
        }

        /// <summary>
        /// Reloads the picture from the ASAInfo configuration. The old image is disposed only when
        /// a new file exists and loads, so a missing file keeps the current background.
        /// </summary>
        private void DisplayBackgroundPicture()
        {
            try
            {
                rrappConfiguration config = ConfigurationManagement.Read(null, rrappConfigurationType.ASAInfo);
                if (config != null)
                {
                    if (File.Exists(config.Register.StorePicture))
                    {
                        System.Drawing.Image image = new Bitmap(config.Register.StorePicture);
                        if (this.BackgroundImage != null)
                            this.BackgroundImage.Dispose();
                        this.BackgroundImage = image;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Recomputes all connection-dependent UI from _dbConnected. The panels first get bare
        /// labels and both groups are disabled, so a disconnected state ends there. SendFormMessage
        /// passes the connection string, or an empty string when disconnected, to the base form.
        /// </summary>
        private void EnableDisableTools()
        {
            ultraSB.Panels["SERVER"].Text = AppResource.TAB_SERVER + ":";
            ultraSB.Panels["DATABASE"].Text = AppResource.TAB_DATABASE + ":";
            this.ultraTBAdmin.Tools["DB_DIS_CONN"].SharedProps.Enabled = (this._dbConnected != null);
            SendFormMessage(this, new FormMessageEventArgs(_dbConnected == null ? string.Empty : _dbConnected.ConnectionString));

            this.ultrEBAdmin.Groups["DB"].Enabled = false;
            this.ultrEBAdmin.Groups["QRY"].Enabled = false;

            if (this._dbConnected != null)
            {
                ultraSB.Panels["SERVER"].Text = string.Format(AppResource.LBL_SERVER, _dbConnected.Server);
                ultraSB.Panels["DATABASE"].Text = string.Format(AppResource.LBL_DB, _dbConnected.Name);

                ultrEBAdmin.Groups["DB"].Items["DB_CREATE"].Settings.Enabled = DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["DB_Select"].Settings.Enabled = DefaultableBoolean.True;

                this.ultrEBAdmin.Groups["DB"].Enabled = true;

                // An empty name or a SQL Server system database (master, model, msdb, tempdb)
                // counts as a server-level connection: Create and Select remain, while queries and
                // the per-database items below are disabled. The comparison is case-sensitive, so
                // "Master" is treated as a user database.
                bool enDisExeptDB = string.IsNullOrEmpty(_dbConnected.Name) ||
                    _dbConnected.Name == "master" ||
                    _dbConnected.Name == "model" ||
                    _dbConnected.Name == "msdb" ||
                    _dbConnected.Name == "tempdb";

                ultrEBAdmin.Groups["QRY"].Enabled = !enDisExeptDB;

                ultrEBAdmin.Groups["DB"].Items["DB_BACKUP"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["REIDX"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["DB_SETNTN"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["DEL_TRANLOGS"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["DEL_AUDITLOGS"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["CHANGE_COLL"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["DELETE"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;
                ultrEBAdmin.Groups["DB"].Items["FORCEINSTALL"].Settings.Enabled = enDisExeptDB ? DefaultableBoolean.False : DefaultableBoolean.True;

            }
        }

        /// <summary>
        /// Navigation pane dispatcher. Every item except Resource first makes sure APP exists and
        /// appends the connection string to the entity; for a connection string "S" the entity
        /// becomes "ST_ADMIN!/CN:S".
        /// </summary>
        private void ultrEBAdmin_ItemClick(object sender, ItemEventArgs e)
        {
            try
            {
                string entity = "ST_ADMIN!";

                if (e.Item.Key != "Resource")
                {
                    if (this.APP == null)
                        LoadAppManager();

                    // The wait cursor is shown only for items without a Tag; the finally block
                    // restores the default cursor in every case.
                    if (e.Item.Tag == null)
                        this.Cursor = Cursors.WaitCursor; //get hourglass

                    entity += "/CN:" + _dbConnected.ConnectionString;
                }

                switch (e.Item.Key)
                {
                    case "FORCEINSTALL":
                        ExecuteForceInstall(_dbConnected.ConnectionString);
                        break;
                    case "DB_CREATE":
                        // Module commands are addressed by a formatted key: DB_CREATE becomes
                        // "100:F_DB_CREATE" and DB_BACKUP becomes "100:F_DB_BACKUP", and the
                        // entity carries the connection.
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "DB_Select":
                        rrConfigDatabase database = null;
                        // The selection dialog fills database by ref; a null result keeps the
                        // current connection, and the tools are repainted either way.
                        ConfigurationManagement.SelectDB(ref database, _dbConnected);
                        if (database != null)
                            this._dbConnected = database;

                        EnableDisableTools();
                        break;
                    case "DB_BACKUP":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "REIDX":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "DB_SETNTN":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "DEL_TRANLOGS":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "DEL_AUDITLOGS":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "DB_NEW_QUERY":
                        this.APP.Execute(string.Format("{0}:{1}_{2}", 100, "F", e.Item.Key), entity);
                        break;
                    case "Resource":
                        ShowResourceEditor();
                        break;
                    case "CHANGE_COLL":
                        // Collation changes run in full configuration mode, which must be set
                        // before the call.
                        ConfigurationManagement.configParam = rrConnectConfigureParam.FullConfigure;
                        ConfigurationManagement.CollationCall(_dbConnected.ConnectionString, rrappConfigurationType.StoreInfo, rrappConfigurationParam.Database);
                        break;
                    case "DELETE":
                        // Deletion needs two Yes answers. The in-use check then runs on the
                        // current connection, before anything is changed.
                        if (MessageBox.Show(string.Format(AppResource.MSG_DELETE_DATABASE, _dbConnected.Name, _dbConnected.Server),
                                            string.Format(AppResource.MSG_DELETE_DB_HEADER, _dbConnected.Name),
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            if (MessageBox.Show(AppResource.MSG_DELETE_CONFIRMATION,
                                                string.Format(AppResource.MSG_DELETE_DB_HEADER, _dbConnected.Name),
                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)

                            {
                                if (IsDatabaseInUse(_dbConnected.Name))
                                {
                                    MessageBox.Show(string.Format(AppResource.MSG_CANNOT_DROPDB, _dbConnected.Name), AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return;
                                }
                                // A database cannot be dropped from a connection that is using it,
                                // so the stored connection string is replaced by a
                                // Windows-authentication string to master on the same server. It
                                // stays that way after the drop.
                                _dbConnected.ConnectionString = GetMasterConnectionString(_dbConnected);

                                using (SqlConnection dbConnection = new SqlConnection(_dbConnected.ConnectionString))
                                {
                                    dbConnection.Open();
                                    // Closing brackets are doubled for the bracketed identifier; a
                                    // name a]b becomes [a]]b].
                                    string quotedName = (_dbConnected.Name ?? string.Empty).Replace("]", "]]");
                                    // SINGLE_USER WITH ROLLBACK IMMEDIATE ends other sessions and
                                    // rolls back their open transactions, so DROP DATABASE can run
                                    // in the same batch.
                                    string strSql = @"ALTER DATABASE [" + quotedName + @"] SET SINGLE_USER WITH ROLLBACK IMMEDIATE;
                                                DROP DATABASE [" + quotedName + @"]";
                                    SqlCommand dbCommand = new SqlCommand(strSql, dbConnection);
                                    dbCommand.ExecuteNonQuery();
                                    dbConnection.Close();
                                }

                                MessageBox.Show(string.Format(AppResource.MSG_DB_REMOVE, _dbConnected.Name, _dbConnected.Server),
                                                    string.Format(AppResource.MSG_DELETE_DB_HEADER, _dbConnected.Name), MessageBoxButtons.OK, MessageBoxIcon.Question);

                                // After the drop, the record points at master, so
                                // EnableDisableTools treats it as a server-level connection and
                                // disables the per-database items.
                                _dbConnected.Name = "master";
                                EnableDisableTools();
                            }
                        }
                        break;
                }

            }
            catch (InvalidDatabaseException)
            {
                // The invalid-database error names the current database; for the transaction
                // number item, a cancellation notice follows.
                MELDADEX.APP.Forms.Dialog.HandleError(AppResource.VAL_INVALID_DB1 + " '" + _dbConnected.Name +
                        "' " + AppResource.VAL_INVALID_DB2, AppResource.STORE_OPR_ADMIN);
                if (e.Item.Key == "DB_SETNTN")
                    MessageBox.Show(AppResource.MSG_OPRT_CANCELLED, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MELDADEX.APP.Forms.Dialog.HandleError(ex.Message, AppResource.STORE_OPR_ADMIN);
            }
            finally
            {
                this.Cursor = Cursors.Default; //return to default
            }
        }
        #region Force Install - Custom Table Creation

        /// <summary>
        /// After a Yes answer, runs ForceInstallTables.exe from the application folder without a
        /// window and waits for it, so the form blocks until the program exits.
        /// </summary>
        private void ExecuteForceInstall(string strConn)
        {
            try
            {
                DialogResult dlgResult = MessageBox.Show(AppResource.MSG_EXECUTE_SCRIPTS_TO_RECREATE_CUSTOM_TABLES, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.YesNo);
                if (dlgResult == DialogResult.No)
                    return;

                this.Cursor = Cursors.WaitCursor;
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ForceInstallTables.exe");
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                // The connection string is passed as one quoted argument with inner quotes
                // escaped; Password="x" becomes Password=\"x\" inside the outer quotes.
                startInfo.Arguments = "\"" + (strConn ?? string.Empty).Replace("\"", "\\\"") + "\"";
                Process proc = Process.Start(startInfo);
                proc.WaitForExit();
                // A nonzero exit code becomes an exception, so the failure message, which points
                // to the log, goes through the catch below.
                if (proc.ExitCode != 0)
                {
                    throw new Exception(string.Format("{0} {1}", AppResource.MSG_TABLES_UPDATED_FAILED, AppResource.MSG_REQUEST_CHECK_LOG));
                }
                this.Cursor = Cursors.Default;
                MessageBox.Show(AppResource.MSG_TABLES_UPDATED_SUCCESSFULLY, AppResource.STORE_OPR_ADMIN);
            }
            catch (Exception ex)
            {
                GlobalRMS.HandleError(ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default; //return to default
            }
        }

        #endregion

        /// <summary>
        /// Counts sysprocesses rows for the named database whose host process differs from this
        /// program's process id; any count above zero means another client is using it. The name is
        /// passed as a parameter, while the id is formatted into the text.
        /// </summary>
        private bool IsDatabaseInUse(string dbname)
        {
            using (SqlConnection con = new SqlConnection(_dbConnected.ConnectionString))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand(string.Format(@"select COUNT(hostprocess) from
                        master..sysprocesses where dbid=db_id(@dbname) and hostprocess<>{0}", Process.GetCurrentProcess().Id), con);
                cmd.Parameters.AddWithValue("@dbname", dbname ?? string.Empty);
                bool found = Convert.ToInt32(cmd.ExecuteScalar()) > 0;
                con.Close();
                con.Dispose();
                return found;
            }
        }

        /// <summary>
        /// Builds a master connection string on the given server with Windows authentication;
        /// server SRV1 gives "Data Source=SRV1;Initial Catalog=master;Integrated Security=True".
        /// Since the catalog is always set, only an empty server gives null.
        /// </summary>
        private string GetMasterConnectionString(rrConfigDatabase dbDetails)
        {
            SqlConnectionStringBuilder connBuilder = new SqlConnectionStringBuilder();
            connBuilder.DataSource = dbDetails.Server;
            connBuilder.InitialCatalog = "master";
            var emptyParams = string.IsNullOrEmpty(connBuilder.DataSource) ||
                                            string.IsNullOrEmpty(connBuilder.InitialCatalog);

            connBuilder.IntegratedSecurity = true;

            return emptyParams ? null : connBuilder.ConnectionString;
        }
        /// <summary>
        /// Keeps a single resource editor: a child tagged "ResEditor" is activated instead of
        /// opening another.
        /// </summary>
        private void ShowResourceEditor()
        {
            foreach (Form frm in this.MdiChildren)
                if (frm.Tag != null && frm.Tag.ToString() == "ResEditor")
                {
                    frm.Activate();
                    return;
                }

            frmResEditor frmResEditor = new frmResEditor();
            frmResEditor.MdiParent = this;
            frmResEditor.Text = AppResource.FRM_RESOURCE_EDITOR;
            frmResEditor.Tag = "ResEditor";
            frmResEditor.Show();
            return;
        }
        /// <summary>
        /// Child forms report status here. A sender other than the active child is ignored, and
        /// when no child is active any sender is accepted.
        /// </summary>
        public override void ChildStatusChanged(object sender, StatusChangeEventArgs e)
        {
            //same page trigger(1)
            if (this.ActiveMdiChild != null && this.ActiveMdiChild != sender)
                return;

            try
            {
                switch (e.Reason)
                {
                    case StatusChangeReason.Ready:
                        // Panels are addressed by index here: the first three, ahead of the keyed
                        // ones, hold the child's status, and the Print case writes into all three.
                        ultraSB.Panels[0].Text = e.Text;
                        break;
                    case StatusChangeReason.Print:
                        ultraSB.Panels[0].Text = e.Text;
                        ultraSB.Panels[1].Text = e.Text2;
                        ultraSB.Panels[2].Text = e.Text3;
                        break;
                    default:
                        // Any other reason clears the three child panels.
                        ultraSB.Panels[0].Text = null;
                        ultraSB.Panels[1].Text = null;
                        ultraSB.Panels[2].Text = null;
                        break;
                }
            }
            catch { }
        }
        /// <summary>
        /// On activation, a child implementing IMDIChild is asked to refresh itself; otherwise the
        /// form reports an empty status as sender. Because the form is the sender, that report only
        /// takes effect when no child is active.
        /// </summary>
        private void frmStoreAdmin_MdiChildActivate(object sender, EventArgs e)
        {
            try
            {
                IMDIChild mdi = this.ActiveMdiChild as IMDIChild;
                if (mdi != null)
                    mdi.ActivateChild();
                else
                    ChildStatusChanged(this, new StatusChangeEventArgs());
            }
            catch { }
        }
        /// <summary>
        /// BeginUpdate and EndUpdate batch the changes so the ribbon redraws once. Each group of
        /// the form's first ribbon tab takes the visibility of the group with the same key in the
        /// active child's ribbon; a group the child lacks throws and keeps its visibility.
        /// </summary>
        protected override void OnMdiChildActivate(EventArgs e)
        {
            this.ultraTBAdmin.BeginUpdate();

            base.OnMdiChildActivate(e);

            if (ultraTBAdmin.ActiveMdiChildManager != null)
            {
                // synchronize the ribbon tab group visibility
                foreach (RibbonGroup groupActiveMDI in this.ultraTBAdmin.Ribbon.Tabs[0].Groups)
                {
                    try
                    {
                        this.ultraTBAdmin.Ribbon.Tabs[0].Groups[groupActiveMDI.Key].Visible =
                            this.ultraTBAdmin.ActiveMdiChildManager.Ribbon.Tabs[0].Groups[groupActiveMDI.Key].Visible;
                    }
                    catch { }
                }
            }

            this.ultraTBAdmin.EndUpdate();
        }
        /// <summary>
        /// Disposes the designer container, which owns the tabbed MDI manager and the toolbars
        /// manager.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The rest of the form relies on the keys created here: the tools
        /// DB_CONNECT, DB_DIS_CONN, DB_CONFIG, EXIT, HelpAbout and License (hidden), the pane
        /// groups DB, QRY and TOOLS, and the status panels, added as three unkeyed panels followed
        /// by SERVER, DATABASE, VER, DT and CURRENTCONFIG.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem1 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStoreAdmin));
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem4 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem5 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem6 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem7 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem8 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem9 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem10 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem11 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup2 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem12 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup ultraExplorerBarGroup3 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup();
            Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem ultraExplorerBarItem13 = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel2 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel3 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel4 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel5 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel6 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel7 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel8 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("HelpAbout");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("License");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EXIT");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONFIG");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONNECT");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_DIS_CONN");
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab1 = new Infragistics.Win.UltraWinToolbars.RibbonTab("DB");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup1 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Configuration");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONFIG");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONNECT");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_DIS_CONN");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup2");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EXIT");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONNECT");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_DIS_CONN");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool("EXIT");
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool("DB_CONFIG");
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool("HelpAbout");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool("License");
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.ClientArea_Fill_Panel = new Infragistics.Win.Misc.UltraPanel();
            this.ultrEBAdmin = new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar();
            this.ultraSB = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
            this.ultraTabbedMdiManager1 = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
            this.ultraTBAdmin = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._frmBase_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmBase_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmBase_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._frmBase_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ClientArea_Fill_Panel.ClientArea.SuspendLayout();
            this.ClientArea_Fill_Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultrEBAdmin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraSB)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabbedMdiManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTBAdmin)).BeginInit();
            this.SuspendLayout();
            // 
            // ClientArea_Fill_Panel
            // 
            // 
            // ClientArea_Fill_Panel.ClientArea
            // 
            this.ClientArea_Fill_Panel.ClientArea.Controls.Add(this.ultrEBAdmin);
            this.ClientArea_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            this.ClientArea_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Left;
            this.ClientArea_Fill_Panel.Location = new System.Drawing.Point(8, 151);
            this.ClientArea_Fill_Panel.Name = "ClientArea_Fill_Panel";
            this.ClientArea_Fill_Panel.Size = new System.Drawing.Size(223, 402);
            this.ClientArea_Fill_Panel.TabIndex = 0;
            // 
            // ultrEBAdmin
            // 
            appearance1.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance1.FontData.UnderlineAsString = "False";
            this.ultrEBAdmin.Appearance = appearance1;
            this.ultrEBAdmin.Dock = System.Windows.Forms.DockStyle.Fill;
            ultraExplorerBarItem1.Key = "DB_CREATE";
            appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
            ultraExplorerBarItem1.Settings.AppearancesSmall.Appearance = appearance2;
            ultraExplorerBarItem1.Settings.Enabled = Infragistics.Win.DefaultableBoolean.True;
            ultraExplorerBarItem1.Settings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.UnderlineOnHotTrack;
            ultraExplorerBarItem1.Text = "Create";
            ultraExplorerBarItem2.Key = "DB_Select";
            appearance3.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.Select_All_2_24));
            ultraExplorerBarItem2.Settings.AppearancesSmall.Appearance = appearance3;
            ultraExplorerBarItem2.Text = "Select";
            ultraExplorerBarItem3.Key = "DB_BACKUP";
            appearance4.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.import_file_1_24));
            ultraExplorerBarItem3.Settings.AppearancesSmall.Appearance = appearance4;
            ultraExplorerBarItem3.Text = "Backup";
            ultraExplorerBarItem4.Key = "REIDX";
            appearance5.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.Number_Series_6_24));
            ultraExplorerBarItem4.Settings.AppearancesSmall.Appearance = appearance5;
            ultraExplorerBarItem4.Text = "Reindex";
            ultraExplorerBarItem5.Key = "DB_SETNTN";
            appearance6.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.Number_Series_7_24));
            ultraExplorerBarItem5.Settings.AppearancesSmall.Appearance = appearance6;
            ultraExplorerBarItem5.Text = "Set Next Transaction Number";
            ultraExplorerBarItem6.Key = "DEL_TRANLOGS";
            appearance7.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.delete__record_4_24));
            ultraExplorerBarItem6.Settings.AppearancesSmall.Appearance = appearance7;
            ultraExplorerBarItem6.Text = "Delete Transactions";
            ultraExplorerBarItem7.Key = "DEL_AUDITLOGS";
            appearance8.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.delete__record_2_24));
            ultraExplorerBarItem7.Settings.AppearancesSmall.Appearance = appearance8;
            ultraExplorerBarItem7.Text = "Delete Audit Logs";
            ultraExplorerBarItem8.Key = "CHANGE_COLL";
            appearance9.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.Add_new_record_3_16));
            ultraExplorerBarItem8.Settings.AppearancesSmall.Appearance = appearance9;
            ultraExplorerBarItem8.Text = "Change Collation";
            ultraExplorerBarItem9.Key = "DELETE";
            appearance10.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.delete__record_6_24));
            ultraExplorerBarItem9.Settings.AppearancesSmall.Appearance = appearance10;
            ultraExplorerBarItem9.Text = "Delete";
            ultraExplorerBarItem10.Settings.Style = Infragistics.Win.UltraWinExplorerBar.ItemStyle.Separator;
            ultraExplorerBarItem10.Text = "New Item";
            ultraExplorerBarItem10.Visible = false;
            ultraExplorerBarItem11.Key = "FORCEINSTALL";
            appearance11.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.commit_1_24));
            ultraExplorerBarItem11.Settings.AppearancesSmall.Appearance = appearance11;
            ultraExplorerBarItem11.Text = "Force Install Tables";
            ultraExplorerBarGroup1.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem1,
            ultraExplorerBarItem2,
            ultraExplorerBarItem3,
            ultraExplorerBarItem4,
            ultraExplorerBarItem5,
            ultraExplorerBarItem6,
            ultraExplorerBarItem7,
            ultraExplorerBarItem8,
            ultraExplorerBarItem9,
            ultraExplorerBarItem10,
            ultraExplorerBarItem11});
            ultraExplorerBarGroup1.ItemSettings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.UnderlineOnHotTrack;
            ultraExplorerBarGroup1.Key = "DB";
            ultraExplorerBarGroup1.Text = "Database";
            ultraExplorerBarItem12.Key = "DB_NEW_QUERY";
            appearance12.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.SETTING_2_24));
            ultraExplorerBarItem12.Settings.AppearancesSmall.Appearance = appearance12;
            ultraExplorerBarItem12.Text = "New";
            ultraExplorerBarGroup2.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem12});
            ultraExplorerBarGroup2.ItemSettings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.UnderlineOnHotTrack;
            ultraExplorerBarGroup2.Key = "QRY";
            appearance13.ForeColor = System.Drawing.Color.Red;
            ultraExplorerBarGroup2.Settings.AppearancesLarge.Appearance = appearance13;
            appearance14.ForeColor = System.Drawing.Color.Red;
            ultraExplorerBarGroup2.Settings.AppearancesSmall.Appearance = appearance14;
            ultraExplorerBarGroup2.Text = "Query";
            ultraExplorerBarItem13.Key = "Resource";
            appearance15.Image = ((object)(resources.GetObject("appearance15.Image")));
            appearance15.TextHAlignAsString = "Right";
            ultraExplorerBarItem13.Settings.AppearancesSmall.Appearance = appearance15;
            ultraExplorerBarItem13.Text = "Resource";
            ultraExplorerBarGroup3.Items.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarItem[] {
            ultraExplorerBarItem13});
            ultraExplorerBarGroup3.ItemSettings.HotTrackStyle = Infragistics.Win.UltraWinExplorerBar.ItemHotTrackStyle.UnderlineOnHotTrack;
            ultraExplorerBarGroup3.Key = "TOOLS";
            ultraExplorerBarGroup3.Text = "Tools";
            ultraExplorerBarGroup3.Visible = false;
            this.ultrEBAdmin.Groups.AddRange(new Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarGroup[] {
            ultraExplorerBarGroup1,
            ultraExplorerBarGroup2,
            ultraExplorerBarGroup3});
            this.ultrEBAdmin.Location = new System.Drawing.Point(0, 0);
            this.ultrEBAdmin.Name = "ultrEBAdmin";
            this.ultrEBAdmin.NavigationPaneExpansionMode = Infragistics.Win.UltraWinExplorerBar.NavigationPaneExpansionMode.OnButtonClick;
            this.ultrEBAdmin.NavigationPaneFlyoutSize = new System.Drawing.Size(175, 0);
            this.ultrEBAdmin.Size = new System.Drawing.Size(223, 402);
            this.ultrEBAdmin.Style = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarStyle.OutlookNavigationPane;
            this.ultrEBAdmin.TabIndex = 0;
            this.ultrEBAdmin.ViewStyle = Infragistics.Win.UltraWinExplorerBar.UltraExplorerBarViewStyle.Office2007;
            this.ultrEBAdmin.ItemClick += new Infragistics.Win.UltraWinExplorerBar.ItemClickEventHandler(this.ultrEBAdmin_ItemClick);
            // 
            // ultraSB
            // 
            this.ultraSB.Location = new System.Drawing.Point(0, 553);
            this.ultraSB.Name = "ultraSB";
            ultraStatusPanel6.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
            ultraStatusPanel1.Key = "SERVER";
            ultraStatusPanel1.Width = 150;
            ultraStatusPanel2.Key = "DATABASE";
            ultraStatusPanel2.Width = 150;
            ultraStatusPanel3.Key = "VER";
            ultraStatusPanel3.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
            ultraStatusPanel4.Key = "DT";
            ultraStatusPanel4.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.Date;
            ultraStatusPanel4.Width = 80;
            ultraStatusPanel5.Appearance = appearance15;
            ultraStatusPanel5.Key = "CURRENTCONFIG";
            ultraStatusPanel5.Width = 200;
            this.ultraSB.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel6,
            ultraStatusPanel7,
            ultraStatusPanel8,
            ultraStatusPanel1,
            ultraStatusPanel2,
            ultraStatusPanel3,
            ultraStatusPanel4,
            ultraStatusPanel5});
            this.ultraSB.Size = new System.Drawing.Size(896, 23);
            this.ultraSB.TabIndex = 2;
            // 
            // ultraTabbedMdiManager1
            // 
            this.ultraTabbedMdiManager1.MdiParent = this;
            // 
            // ultraTBAdmin
            // 
            this.ultraTBAdmin.DesignerFlags = 1;
            this.ultraTBAdmin.DockWithinContainer = this;
            this.ultraTBAdmin.DockWithinContainerBaseType = typeof(MELDADEX.APP.Forms.frmBaseMDI);
            this.ultraTBAdmin.Office2007UICompatibility = false;
            buttonTool2.InstanceProps.IsFirstInGroup = true;
            buttonTool3.InstanceProps.IsFirstInGroup = true;
            this.ultraTBAdmin.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3});
            buttonTool4.InstanceProps.IsFirstInGroup = true;
            buttonTool5.InstanceProps.IsFirstInGroup = true;
            this.ultraTBAdmin.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool4,
            buttonTool5,
            buttonTool6});
            ribbonTab1.Caption = "Database";
            ribbonGroup1.Caption = "";
            buttonTool7.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool8.InstanceProps.IsFirstInGroup = true;
            buttonTool8.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool9.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool7,
            buttonTool8,
            buttonTool9});
            ribbonGroup2.Caption = "";
            ribbonGroup2.MergeOrder = 1;
            buttonTool10.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool10});
            ribbonTab1.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup1,
            ribbonGroup2});
            this.ultraTBAdmin.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab1});
            this.ultraTBAdmin.Ribbon.Visible = true;
            this.ultraTBAdmin.ShowFullMenusDelay = 500;
            this.ultraTBAdmin.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2013;
            this.ultraTBAdmin.ToolbarSettings.ToolOrientation = Infragistics.Win.UltraWinToolbars.ToolOrientation.Horizontal;
            appearance16.Image = ((object)(resources.GetObject("appearance16.Image")));
            buttonTool11.SharedPropsInternal.AppearancesLarge.Appearance = appearance16;
            appearance17.Image = ((object)(resources.GetObject("appearance17.Image")));
            buttonTool11.SharedPropsInternal.AppearancesSmall.Appearance = appearance17;
            buttonTool11.SharedPropsInternal.Caption = "Connect";
            appearance18.Image = ((object)(resources.GetObject("appearance18.Image")));
            buttonTool12.SharedPropsInternal.AppearancesSmall.Appearance = appearance18;
            buttonTool12.SharedPropsInternal.Caption = "Disconnect";
            appearance19.Image = ((object)(resources.GetObject("appearance19.Image")));
            buttonTool13.SharedPropsInternal.AppearancesLarge.Appearance = appearance19;
            appearance20.Image = ((object)(resources.GetObject("appearance20.Image")));
            buttonTool13.SharedPropsInternal.AppearancesSmall.Appearance = appearance20;
            buttonTool13.SharedPropsInternal.Caption = "Exit";
            buttonTool13.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance21.Image = ((object)(resources.GetObject("appearance21.Image")));
            buttonTool14.SharedPropsInternal.AppearancesLarge.Appearance = appearance21;
            appearance22.Image = ((object)(resources.GetObject("appearance22.Image")));
            buttonTool14.SharedPropsInternal.AppearancesSmall.Appearance = appearance22;
            buttonTool14.SharedPropsInternal.Caption = "Configuration";
            buttonTool14.SharedPropsInternal.CustomizerCaption = "Configuration";
            buttonTool15.SharedPropsInternal.AppearancesLarge.Appearance = appearance22;
            buttonTool15.SharedPropsInternal.Caption = "About";
            buttonTool15.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance23.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.licensing_4_16));
            buttonTool16.SharedPropsInternal.AppearancesLarge.Appearance = appearance23;
            appearance24.Image = ((object)(MELDADEX.APP.Admin.Properties.Resources.licensing_4_16));
            buttonTool16.SharedPropsInternal.AppearancesSmall.Appearance = appearance24;
            buttonTool16.SharedPropsInternal.Caption = "License";
            buttonTool16.SharedPropsInternal.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            buttonTool16.SharedPropsInternal.Visible = false;
            this.ultraTBAdmin.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool11,
            buttonTool12,
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool16});
            // 
            // _frmBase_Toolbars_Dock_Area_Left
            // 
            this._frmBase_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmBase_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._frmBase_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._frmBase_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmBase_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 8;
            this._frmBase_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 151);
            this._frmBase_Toolbars_Dock_Area_Left.Name = "_frmBase_Toolbars_Dock_Area_Left";
            this._frmBase_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(8, 402);
            this._frmBase_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraTBAdmin;
            // 
            // _frmBase_Toolbars_Dock_Area_Right
            // 
            this._frmBase_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmBase_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._frmBase_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._frmBase_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmBase_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 8;
            this._frmBase_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(888, 151);
            this._frmBase_Toolbars_Dock_Area_Right.Name = "_frmBase_Toolbars_Dock_Area_Right";
            this._frmBase_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(8, 402);
            this._frmBase_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraTBAdmin;
            // 
            // _frmBase_Toolbars_Dock_Area_Top
            // 
            this._frmBase_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmBase_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._frmBase_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._frmBase_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmBase_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._frmBase_Toolbars_Dock_Area_Top.Name = "_frmBase_Toolbars_Dock_Area_Top";
            this._frmBase_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(896, 151);
            this._frmBase_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraTBAdmin;
            // 
            // _frmBase_Toolbars_Dock_Area_Bottom
            // 
            this._frmBase_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._frmBase_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._frmBase_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._frmBase_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._frmBase_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 553);
            this._frmBase_Toolbars_Dock_Area_Bottom.Name = "_frmBase_Toolbars_Dock_Area_Bottom";
            this._frmBase_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(896, 0);
            this._frmBase_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraTBAdmin;
            // 
            // frmStoreAdmin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(896, 576);
            this.Controls.Add(this.ClientArea_Fill_Panel);
            this.Controls.Add(this._frmBase_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._frmBase_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._frmBase_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.ultraSB);
            this.Controls.Add(this._frmBase_Toolbars_Dock_Area_Top);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmStoreAdmin";
            this.Text = "Retail Management Hero Store Administrator";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.MdiChildActivate += new System.EventHandler(this.frmStoreAdmin_MdiChildActivate);
            this.Controls.SetChildIndex(this._frmBase_Toolbars_Dock_Area_Top, 0);
            this.Controls.SetChildIndex(this.ultraSB, 0);
            this.Controls.SetChildIndex(this._frmBase_Toolbars_Dock_Area_Bottom, 0);
            this.Controls.SetChildIndex(this._frmBase_Toolbars_Dock_Area_Right, 0);
            this.Controls.SetChildIndex(this._frmBase_Toolbars_Dock_Area_Left, 0);
            this.Controls.SetChildIndex(this.ClientArea_Fill_Panel, 0);
            this.ClientArea_Fill_Panel.ClientArea.ResumeLayout(false);
            this.ClientArea_Fill_Panel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultrEBAdmin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraSB)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabbedMdiManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTBAdmin)).EndInit();
            this.ResumeLayout(false);

        }
    }
}

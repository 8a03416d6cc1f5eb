using System;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Common
{
    public static partial class ConfigurationManagement
    {
        /// <summary>
        /// Asks for a connection; on success the database is replaced by the one connected to, and
        /// on cancel it stays as it was.
        /// </summary>
        public static void EditConnect(string name, rrappConfigurationType type, ref rrConfigDatabase database)
        {
            rrappConfiguration config = Read(name, type) ?? new rrappConfiguration();
            if (database != null)
                config.Database = database;
            using (frmConnect frm = new frmConnect(config, configParam == rrConnectConfigureParam.FullConfigure))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                    database = config.Database;
            }
        }

        /// <summary>
        /// Edits the configuration file in use; returns whether it was saved.
        /// </summary>
        public static bool Edit(string name, rrappConfigurationType type)
        {
            rrappConfiguration config = Read(name, type) ?? new rrappConfiguration();
            using (frmConnect frm = new frmConnect(config, configParam == rrConnectConfigureParam.FullConfigure))
            {
                if (frm.ShowDialog() != DialogResult.OK)
                    return false;
            }
            Write(name, config);
            return true;
        }

        /// <summary>
        /// Lists the databases of the current connection's server; the chosen one is handed back
        /// with its connection string.
        /// </summary>
        public static void SelectDB(ref rrConfigDatabase database, rrConfigDatabase current)
        {
            using (SqlConnection connection = new SqlConnection(current.ConnectionString))
            {
                connection.Open();
                string name = Choose(AppResource.MNU_SELECT, connection, "SELECT name FROM sys.databases ORDER BY name", current.Name, "lstDatabases");
                if (name == null)
                    return;
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(current.ConnectionString);
                builder.InitialCatalog = name;
                database = new rrConfigDatabase { Server = current.Server, Name = name, ConnectionString = builder.ConnectionString };
            }
        }

        /// <summary>
        /// Shows the collation of the connection's database and the server's collations; the chosen
        /// one is applied to the database.
        /// </summary>
        public static void CollationCall(string connectionString, rrappConfigurationType type, rrappConfigurationParam param)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                string database = connection.Database;
                SqlCommand command = new SqlCommand("SELECT DATABASEPROPERTYEX(@db, 'Collation')", connection);
                command.Parameters.AddWithValue("@db", database);
                string collation = Choose(AppResource.MNU_CHANGE_COLL, connection, "SELECT name FROM sys.fn_helpcollations()", Convert.ToString(command.ExecuteScalar()), "lstCollations");
                if (collation == null)
                    return;
                connection.ChangeDatabase("master");
                // A collation cannot be a parameter; the name comes from the server's own list.
                new SqlCommand("ALTER DATABASE [" + database.Replace("]", "]]") + "] COLLATE " + collation, connection).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A dialog that shows the current value and lists the first column of a query; returns the
        /// chosen value, or null on cancel.
        /// </summary>
        private static string Choose(string caption, SqlConnection connection, string sql, string current, string name)
        {
            using (Form frm = new Form())
            {
                ListBox list = new ListBox();
                list.Name = name;
                list.Dock = DockStyle.Fill;
                using (SqlDataReader reader = new SqlCommand(sql, connection).ExecuteReader())
                    while (reader.Read())
                        list.Items.Add(reader.GetString(0));
                list.SelectedItem = current;
                Label label = new Label();
                label.Name = "lblCurrent";
                label.Text = current;
                label.Dock = DockStyle.Top;
                frm.Text = caption;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.Controls.AddRange(new Control[] { list, label, Dialog.Buttons(frm) });
                return frm.ShowDialog() == DialogResult.OK ? (string)list.SelectedItem : null;
            }
        }
    }

    /// <summary>
    /// The connection dialog: server, SQL login, password and database, and in the full form the
    /// language and the store picture. OK keeps the dialog open until the connection works.
    /// </summary>
    internal class frmConnect : Form
    {
        private rrappConfiguration _config;
        private TextBox txtServer, txtLogin, txtPassword, txtDatabase, txtLanguage, txtPicture;

        public frmConnect(rrappConfiguration config, bool full)
        {
            _config = config;
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(config.Database.ConnectionString ?? string.Empty);
            this.Text = full ? AppResource.TOOL_CONFIGURATION : AppResource.TOOL_CONNECT;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(360, full ? 230 : 170);
            txtServer = AddField("txtServer", AppResource.TAB_SERVER, config.Database.Server);
            txtLogin = AddField("txtLogin", AppResource.LBL_LOGIN, builder.UserID);
            txtPassword = AddField("txtPassword", AppResource.LBL_PASSWORD, builder.Password);
            txtPassword.UseSystemPasswordChar = true;
            txtDatabase = AddField("txtDatabase", AppResource.TAB_DATABASE, config.Database.Name);
            if (full)
            {
                txtLanguage = AddField("txtLanguage", AppResource.LBL_LANGUAGE, config.Register.Language);
                txtPicture = AddField("txtPicture", AppResource.LBL_STORE_PICTURE, config.Register.StorePicture);
            }
            this.Controls.Add(Dialog.Buttons(this));
            ((Button)this.AcceptButton).DialogResult = DialogResult.None;
            ((Button)this.AcceptButton).Click += new EventHandler(btnOK_Click);
        }

        private TextBox AddField(string name, string caption, string value)
        {
            int y = 12 + 30 * (this.Controls.Count / 2);
            Label label = new Label();
            label.Text = caption;
            label.SetBounds(12, y + 3, 110, 20);
            TextBox box = new TextBox();
            box.Name = name;
            box.Text = value;
            box.SetBounds(125, y, 220, 20);
            this.Controls.Add(label);
            this.Controls.Add(box);
            return box;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            rrConfigDatabase database = new rrConfigDatabase { Server = txtServer.Text, Name = txtDatabase.Text, ConnectionString = string.Empty };
            // The full form may be saved without a connection; otherwise the connection must work.
            if (txtLanguage == null || database.Server.Length > 0)
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.DataSource = database.Server;
                builder.UserID = txtLogin.Text;
                builder.Password = txtPassword.Text;
                builder.InitialCatalog = database.Name;
                database.ConnectionString = builder.ConnectionString;
                try
                {
                    using (SqlConnection connection = new SqlConnection(database.ConnectionString))
                        connection.Open();
                }
                catch (Exception ex)
                {
                    GlobalRMS.HandleError(ex.Message);
                    return;
                }
            }
            _config.Database = database;
            if (txtLanguage != null)
            {
                _config.Register.Language = txtLanguage.Text;
                _config.Register.StorePicture = txtPicture.Text;
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}

/*
 * Adds the administration commands to the module system. AdminModuleBuilder hands out an
 * AdminModule, and its Execute gets a command code and a parameter string, takes the connection
 * string from that string and dispatches to the database work. Each command gets its input through
 * Ask, a modal dialog that holds one control, runs its SQL through Run, which opens a new
 * connection for each statement, and reports through Message. When the user cancels a dialog, the
 * command ends and nothing is changed.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MELDADEX.APP.BO;
using MELDADEX.APP.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Admin.Core
{
    public class AdminModuleBuilder : IModuleBuilder
    {
        private static ModuleDescriptor _descriptor = new ModuleDescriptor(100, 100, "Administration");

        public ModuleDescriptor Descriptor
        {
            get { return _descriptor; }
        }

        /// <summary>
        /// Each call makes a new AdminModule that shares the one static descriptor; param is not
        /// used.
        /// </summary>
        public ModuleContextBase GetModule(IModuleManager manager, object param)
        {
            return new AdminModule(manager, _descriptor);
        }
    }

    /// <summary>
    /// The administration module: the database functions of the main window. Its commands take
    /// the connection string from the entity "ST_ADMIN!/CN:&lt;connection string&gt;".
    /// </summary>
    public class AdminModule : ModuleContextBase
    {
        public AdminModule(IModuleManager manager, ModuleDescriptor descriptor) : base(manager, descriptor)
        {
        }

        public override void Execute(string command, string param, object owner)
        {
            // Everything after the first "/CN:" is the connection string; for example,
            // "ST_ADMIN!/CN:Server=s;Database=d" gives "Server=s;Database=d".
            string connectionString = param.Substring(param.IndexOf("/CN:") + 4);
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            switch (command)
            {
                case "F_DB_CREATE":
                    CreateDatabase(builder);
                    break;
                case "F_DB_BACKUP":
                    // The file is written by the server, so its path is asked as text.
                    TextBox file = new TextBox();
                    file.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), builder.InitialCatalog + ".bak");
                    if (!Ask(AppResource.LBL_BACKUP, file))
                        return;
                    // The database name cannot be a parameter, so it goes inside brackets with any
                    // ] doubled; the path is passed as the @path parameter.
                    Run(connectionString, "BACKUP DATABASE [" + builder.InitialCatalog.Replace("]", "]]") + "] TO DISK = @path", "@path", file.Text);
                    Message(AppResource.MSG_BACKUP_DONE, builder.InitialCatalog, file.Text);
                    break;
                case "F_REIDX":
                    // All table names are read, and the reader is closed, before any rebuild
                    // starts, because a connection cannot run another command while a data reader
                    // is open on it.
                    List<string> tables = new List<string>();
                    using (SqlConnection connection = Open(connectionString))
                    {
                        using (SqlDataReader reader = new SqlCommand("SELECT name FROM sys.tables", connection).ExecuteReader())
                            while (reader.Read())
                                tables.Add(reader.GetString(0));
                        foreach (string table in tables)
                            new SqlCommand("ALTER INDEX ALL ON [" + table.Replace("]", "]]") + "] REBUILD", connection).ExecuteNonQuery();
                    }
                    // The count shown is the number of tables rebuilt.
                    Message(AppResource.MSG_REINDEX_DONE, tables.Count);
                    break;
                case "F_DB_SETNTN":
                    NumericUpDown number = new NumericUpDown();
                    // NumericUpDown has a default Maximum of 100, and assigning a larger stored
                    // number to Value would throw, so the limit is raised first.
                    number.Maximum = int.MaxValue;
                    // The query begins with SELECT, so Run returns the first value of the first
                    // row.
                    number.Value = Convert.ToInt32(Run(connectionString, "SELECT [NextTransactionNumber] FROM [Configuration]"));
                    if (Ask(AppResource.LBL_NEXT_TRANS_NO, number))
                        Run(connectionString, "UPDATE [Configuration] SET [NextTransactionNumber] = @next", "@next", (int)number.Value);
                    break;
                case "F_DB_NEW_QUERY":
                    // The query window becomes an MDI child of the controller; when the controller
                    // is not a Form, the cast gives null and the window opens on its own.
                    frmQuery query = new frmQuery(this.Manager.Controller, connectionString);
                    query.MdiParent = this.Manager.Controller as Form;
                    query.Show();
                    break;
                case "F_DEL_TRANLOGS":
                    DeleteUpTo(connectionString, "DELETE FROM [Transactions] WHERE [TransactionDate] < @date");
                    break;
                case "F_DEL_AUDITLOGS":
                    DeleteUpTo(connectionString, "DELETE FROM [AuditLog] WHERE [LogDate] < @date");
                    break;
            }
        }

        /// <summary>
        /// Asks a name, creates the database on the server and the store schema in it.
        /// </summary>
        private void CreateDatabase(SqlConnectionStringBuilder builder)
        {
            TextBox name = new TextBox();
            if (!Ask(AppResource.LBL_DB_NAME, name))
                return;
            if (name.Text.Trim().Length == 0)
            {
                MessageBox.Show(AppResource.MSG_NAME_REQUIRED, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The database is created through the connection as it was given; only after that does
            // InitialCatalog change, so the schema script runs inside the new database.
            Run(builder.ConnectionString, "CREATE DATABASE [" + name.Text.Trim().Replace("]", "]]") + "]");
            builder.InitialCatalog = name.Text.Trim();
            // The whole script runs as one command, with @next bound to 1.
            Run(builder.ConnectionString, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StoreSchema.sql")), "@next", 1);
            Message(AppResource.MSG_DB_CREATED, builder.InitialCatalog);
        }

        private void DeleteUpTo(string connectionString, string sql)
        {
            DateTimePicker date = new DateTimePicker();
            // The limit is the midnight after the chosen day, so picking a day deletes every row
            // up to the end of that day, and the message shows how many rows were removed.
            if (Ask(AppResource.LBL_DELETE_UP_TO, date))
                Message(AppResource.MSG_ROWS_DELETED, Run(connectionString, sql, "@date", date.Value.Date.AddDays(1)));
        }

        /// <summary>
        /// Returns a connection that is already open, and the caller must dispose it; Run and
        /// F_REIDX do this with using.
        /// </summary>
        private static SqlConnection Open(string connectionString)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Runs a statement with at most one parameter: a query gives its first value, any other
        /// statement the count of rows it changed. A store table that is missing (error 208) means
        /// the database does not hold the store schema.
        /// </summary>
        private static object Run(string connectionString, string sql, string name = null, object value = null)
        {
            using (SqlConnection connection = Open(connectionString))
            {
                SqlCommand command = new SqlCommand(sql, connection);
                if (name != null)
                    command.Parameters.AddWithValue(name, value);
                try
                {
                    // The choice depends on the text alone: SQL that starts with SELECT in
                    // capitals gets ExecuteScalar, and any other SQL gets ExecuteNonQuery's count
                    // of rows affected.
                    return sql.StartsWith("SELECT") ? command.ExecuteScalar() : command.ExecuteNonQuery();
                }
                catch (SqlException ex)
                {
                    if (ex.Number == 208)
                        throw new InvalidDatabaseException();
                    // Other SQL errors are thrown again as they are, with their stack trace kept.
                    throw;
                }
            }
        }

        private static void Message(string format, params object[] args)
        {
            MessageBox.Show(string.Format(format, args), AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// A small dialog around one input control; true when the user pressed OK.
        /// </summary>
        private static bool Ask(string caption, Control input)
        {
            using (Form frm = new Form())
            {
                frm.Text = caption;
                frm.FormBorderStyle = FormBorderStyle.FixedDialog;
                frm.StartPosition = FormStartPosition.CenterParent;
                frm.ClientSize = new Size(300, 70);
                // The caller creates the control, sets its starting value and reads it back after
                // Ask returns; the dialog only hosts it above the OK and Cancel buttons.
                input.Name = "txtInput";
                input.SetBounds(12, 8, 276, 20);
                frm.Controls.Add(input);
                frm.Controls.Add(Dialog.Buttons(frm));
                return frm.ShowDialog() == DialogResult.OK;
            }
        }
    }
}

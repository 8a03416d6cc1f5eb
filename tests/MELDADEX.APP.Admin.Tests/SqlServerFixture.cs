/*
 * Starts one database server process for a test collection and prepares its databases. The
 * constructor picks a free loopback port and runs a Kerberos realm script. It copies the script's
 * printed export line into this process's environment, then launches the server with that port, a
 * new temp data folder and the fixed login. After the server's first output line it creates
 * shopconn, shopother and shopstore and loads StoreSchema.sql into shopstore. Tests use
 * ConnectionString and Run for SQL and Connect to fill the main window's Connect dialog. Dispose
 * stops the server and the realm's process.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

namespace MELDADEX.APP.Admin.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free port with an empty data folder, for the tests of one collection.
    /// </summary>
    public sealed class SqlServerFixture : IDisposable
    {
        /// <summary>
        /// The same credentials go on the server's command line and into every connection string,
        /// so both sides agree.
        /// </summary>
        public const string Login = "sa", Password = "Test.Pass1";
        public readonly string Server;
        private readonly Process _process;
        private readonly string _realm;

        public SqlServerFixture()
        {
            // Port 0 makes the OS choose an unused port, and the listener stops at once so the
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = "localhost," + port;
            // A new GUID folder for each fixture gives the server an empty data folder and the
            // realm its own subfolder.
            string data = Path.Combine(Path.GetTempPath(), "store-admin-tests", Guid.NewGuid().ToString("N"));
            // The Kerberos realm that stands in for Windows sign-in, for the integrated logins.
            _realm = Path.Combine(data, "krb");
            Process realm = Process.Start(new ProcessStartInfo("bash", string.Format("\"{0}\" \"{1}\" {2}", Path.GetFullPath(Path.Combine(Ui.Bin, "../../../../../stubs/Kerberos/realm.sh")), _realm, port))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // The script output is expected as one line such as "export A=x B=y=z". Each
            // space-separated pair is split at its first '=', so B gets "y=z"; a value with a
            // space would break the split.
            foreach (string pair in realm.StandardOutput.ReadToEnd().Trim().Substring("export ".Length).Split(' '))
                Environment.SetEnvironmentVariable(pair.Split('=')[0], pair.Substring(pair.IndexOf('=') + 1));
            string dll = Path.GetFullPath(Path.Combine(Ui.Bin, "../../../../../stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll"));
            _process = Process.Start(new ProcessStartInfo("dotnet", string.Format("\"{0}\" --port {1} --data \"{2}\" --login {3} --password {4}", dll, port, data, Login, Password))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocking on the server's first line keeps CREATE DATABASE from running before the
            // server prints it.
            _process.StandardOutput.ReadLine();
            Run("master", "CREATE DATABASE [shopconn]; CREATE DATABASE [shopother]; CREATE DATABASE [shopstore]");
            using (SqlConnection connection = new SqlConnection(ConnectionString("shopstore")))
            {
                connection.Open();
                SqlCommand command = new SqlCommand(File.ReadAllText(Path.Combine(Ui.Bin, "StoreSchema.sql")), connection);
                // The schema script uses the @next parameter, bound here to 1.
                command.Parameters.AddWithValue("@next", 1);
                command.ExecuteNonQuery();
            }
        }

        public string ConnectionString(string database)
        {
            return new SqlConnectionStringBuilder { DataSource = Server, UserID = Login, Password = Password, InitialCatalog = database }.ConnectionString;
        }

        public object Run(string database, string sql)
        {
            using (SqlConnection connection = new SqlConnection(ConnectionString(database)))
            {
                connection.Open();
                // ExecuteScalar returns the first column of the first row, DBNull.Value for SQL
                // NULL and null when no row comes back.
                return new SqlCommand(sql, connection).ExecuteScalar();
            }
        }

        /// <summary>
        /// Clicks Connect on the main window and answers the dialog with this server and database.
        /// </summary>
        public void Connect(Form form, string database)
        {
            Ui.Answer(() => Ui.Click(form, "DB_CONNECT"), Ui.Fill("txtServer", Server, "txtLogin", Login, "txtPassword", Password, "txtDatabase", database));
        }

        public void Dispose()
        {
            // Pooled connections are cleared first, so none are left open on the server that is
            // about to be killed.
            SqlConnection.ClearAllPools();
            _process.Kill();
            // The realm's process id is read from kdc.pid, and the wait ensures the kill has run
            // before Dispose returns.
            Process.Start("kill", File.ReadAllText(Path.Combine(_realm, "kdc.pid")).Trim()).WaitForExit();
        }
    }

    /// <summary>
    /// xUnit creates SqlServerFixture once for every class marked [Collection("server")] and
    /// disposes it after the last of them.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<SqlServerFixture>
    {
    }
}

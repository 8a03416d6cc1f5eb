// Stands in for ForceInstallTables.exe, the separate program that recreates the store's custom
// tables: it only opens a connection with the connection string it is given.
using System;
using System.Data.SqlClient;

namespace ForceInstallTables
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(args.Length > 0 ? args[0] : string.Empty))
                    connection.Open();
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}

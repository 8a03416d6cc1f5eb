// Stands in for ForceInstallTables.exe, the separate program that recreates the store's custom
// tables: with the connection string it is given, it creates each table of StoreSchema.sql (which
// lies beside it) that the database lacks, with that table's initial rows. Tables that exist stay.
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ForceInstallTables
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(args.Length > 0 ? args[0] : string.Empty))
                {
                    connection.Open();
                    // Each statement of the schema names its table first; those of the tables that exist are left out.
                    string batch = string.Join(";", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StoreSchema.sql")).Split(';')
                        .Where(statement => Missing(connection, Regex.Match(statement, @"\[([^\]]+)\]").Groups[1].Value)).ToArray());
                    if (batch.Length > 0)
                    {
                        SqlCommand command = new SqlCommand(batch, connection);
                        command.Parameters.AddWithValue("@next", 1);
                        command.ExecuteNonQuery();
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }

        private static bool Missing(SqlConnection connection, string table)
        {
            if (table.Length == 0)
                return false;
            SqlCommand command = new SqlCommand("SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @table", connection);
            command.Parameters.AddWithValue("@table", table);
            return (int)command.ExecuteScalar() == 0;
        }
    }
}

using System.Data.SqlClient;
using MELDADEX.APP.BO;
using MELDADEX.APP.Forms;

namespace MELDADEX.APP.Admin.Core
{
    /// <summary>
    /// The business context of the administrator: the store database it works on.
    /// </summary>
    public class AdminContext : IBusinessContext
    {
        private static ModuleDescriptor _descriptor = new ModuleDescriptor(0, 0, "Admin");

        public AdminContext(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }

        public ModuleDescriptor Descriptor
        {
            get { return _descriptor; }
        }
    }

    /// <summary>
    /// Builds the administrator's core: its context, and no module of its own.
    /// </summary>
    public class AdminCoreBuilder : IModuleBuilderCore
    {
        public ModuleDescriptor Descriptor
        {
            get { return null; }
        }

        /// <summary>
        /// args holds the connection string; null when the database cannot be reached.
        /// </summary>
        public IBusinessContext GetContext(string[] args)
        {
            if (args == null || args.Length == 0)
                return new AdminContext(null);
            try
            {
                using (SqlConnection connection = new SqlConnection(args[0]))
                    connection.Open();
            }
            catch (SqlException)
            {
                return null;
            }
            return new AdminContext(args[0]);
        }

        public ModuleContextBase GetModule(IModuleManager manager, object param)
        {
            return null;
        }
    }
}

using System;
using MELDADEX.APP.Forms;

namespace MELDADEX.APP.BO
{
    /// <summary>
    /// The business context that the core builder makes for the modules.
    /// </summary>
    public interface IBusinessContext
    {
        ModuleDescriptor Descriptor { get; }
    }

    public interface IContextManager
    {
        void Clear();
    }

    public interface IRemoteContextManager
    {
        void Close();
    }

    /// <summary>
    /// Thrown by a store function on a database that does not hold the store schema.
    /// </summary>
    public class InvalidDatabaseException : Exception
    {
    }
}

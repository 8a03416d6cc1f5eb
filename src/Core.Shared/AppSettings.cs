namespace MELDADEX.APP.Core.Shared
{
    /// <summary>
    /// The settings of the store database that the modules work on.
    /// </summary>
    public class AppSettings
    {
        public AppSettings(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; private set; }
    }
}

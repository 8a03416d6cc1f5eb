using System.IO;
using System.Xml.Serialization;

namespace MELDADEX.APP.Common
{
    public enum rrappConfigurationType
    {
        ASAInfo,
        StoreInfo
    }

    public enum rrappConfigurationParam
    {
        All,
        Database
    }

    /// <summary>
    /// Which configuration dialog Edit and EditConnect show: the connection alone, or the connection
    /// with language and store picture.
    /// </summary>
    public enum rrConnectConfigureParam
    {
        OnlyConnectStore,
        FullConfigure
    }

    public class rrConfigDatabase
    {
        public string Server { get; set; }
        public string Name { get; set; }
        public string ConnectionString { get; set; }
    }

    public class rrappRegister
    {
        public string Language { get; set; }
        public string StorePicture { get; set; }
    }

    /// <summary>
    /// The configuration file: the store database and the register settings.
    /// </summary>
    public class rrappConfiguration
    {
        public rrappConfiguration()
        {
            Register = new rrappRegister();
            Database = new rrConfigDatabase();
        }

        public rrappRegister Register { get; set; }
        public rrConfigDatabase Database { get; set; }
    }

    public static partial class ConfigurationManagement
    {
        public static string currentConfigFileName = "sysania";
        public static bool loadedWithCustomCommandLineArgs = false;
        public static rrConnectConfigureParam configParam = rrConnectConfigureParam.FullConfigure;

        private static XmlSerializer serializer = new XmlSerializer(typeof(rrappConfiguration));

        /// <summary>
        /// A name without extension is an .xml file, and a relative one lies in the data folder.
        /// </summary>
        private static string FilePath(string name)
        {
            if (string.IsNullOrEmpty(name))
                name = currentConfigFileName;
            return Path.Combine(ApplicationData.DataPath, Path.HasExtension(name) ? name : name + ".xml");
        }

        public static bool ConfigFileExists(string name)
        {
            return File.Exists(FilePath(name));
        }

        public static rrappConfiguration Read(string name, rrappConfigurationType type)
        {
            return Read(name, type, rrappConfigurationParam.All);
        }

        /// <summary>
        /// Reads the named configuration file, or the one in use when the name is empty; null when
        /// the file does not exist.
        /// </summary>
        public static rrappConfiguration Read(string name, rrappConfigurationType type, rrappConfigurationParam param)
        {
            string path = FilePath(name);
            if (!File.Exists(path))
                return null;
            using (FileStream stream = File.OpenRead(path))
                return (rrappConfiguration)serializer.Deserialize(stream);
        }

        private static void Write(string name, rrappConfiguration config)
        {
            using (FileStream stream = File.Create(FilePath(name)))
                serializer.Serialize(stream, config);
        }
    }
}

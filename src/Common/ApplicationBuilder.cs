using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace MELDADEX.APP.Common
{
    public class rrappModule
    {
        public string Type { get; set; }
        public bool Enabled { get; set; }
        public int Number { get; set; }
    }

    /// <summary>
    /// The application definition: the type of its core builder and its modules.
    /// </summary>
    public class rrappApplication : IEnumerable<rrappModule>
    {
        private List<rrappModule> _modules = new List<rrappModule>();

        public string Type { get; set; }

        public IEnumerator<rrappModule> GetEnumerator()
        {
            return _modules.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Add(rrappModule module)
        {
            _modules.Add(module);
        }
    }

    public static class ApplicationBuilder
    {
        /// <summary>
        /// Reads the application definition file that lies beside the program (the program's name
        /// with the extension .app); null when there is none.
        /// </summary>
        public static rrappApplication Build(string appPath)
        {
            string path = Path.ChangeExtension(appPath, ".app");
            if (!File.Exists(path))
                return null;
            XElement root = XElement.Load(path);
            rrappApplication application = new rrappApplication();
            application.Type = (string)root.Attribute("type");
            foreach (XElement module in root.Elements("module"))
                application.Add(new rrappModule
                {
                    Type = (string)module.Attribute("type"),
                    Enabled = (bool?)module.Attribute("enabled") ?? true,
                    Number = (int?)module.Attribute("number") ?? 0
                });
            return application;
        }
    }

    public static class ObjectFactory
    {
        /// <summary>
        /// Creates an object of the named type (a full name, with the assembly name when the type
        /// lies outside this program); null when there is no such type.
        /// </summary>
        public static object GetObject(string typeName)
        {
            Type type = Type.GetType(typeName);
            return type == null ? null : Activator.CreateInstance(type);
        }
    }

    /// <summary>
    /// A settings file of "key=value" lines.
    /// </summary>
    public class SettingsFile
    {
        private string _path;
        private Dictionary<string, string> _values = new Dictionary<string, string>();

        public SettingsFile(string path)
        {
            _path = path;
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    if (i > 0) _values[line.Substring(0, i)] = line.Substring(i + 1);
                }
        }

        /// <summary>
        /// Writes the settings back to the file.
        /// </summary>
        public void Update()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kvp in _values)
                lines.Add(kvp.Key + "=" + kvp.Value);
            File.WriteAllLines(_path, lines);
        }
    }

    public static class FormIniFile
    {
        public const string APPNAME = "APP_";

        public static SettingsFile LoadSettings(string path, string name)
        {
            return new SettingsFile(Path.Combine(path, name + ".ini"));
        }
    }
}

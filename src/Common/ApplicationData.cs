using System;
using System.Reflection;

namespace MELDADEX.APP.Common
{
    public static class ApplicationData
    {
        /// <summary>
        /// The program's version, as the status bar and the About box show it.
        /// </summary>
        public static string Version
        {
            get { return typeof(ApplicationData).Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// The folder of the configuration and settings files: the program's own folder.
        /// </summary>
        public static string DataPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}

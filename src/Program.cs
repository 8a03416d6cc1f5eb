using System;
using System.Windows.Forms;
using MELDADEX.APP.Admin.Core;
using MELDADEX.APP.Common;


namespace MELDADEX.APP.Admin
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length >= 2)
            {
                // Optional "-c" parameter to choose another config file
                if (args[0].ToLower() == "-c")
                {
                    // If the file is not found, nothing is set and startup continues with the
                    // current config file name.
                    if(ConfigurationManagement.ConfigFileExists(args[1]))
                    {
                        ConfigurationManagement.loadedWithCustomCommandLineArgs = true;
                        ConfigurationManagement.currentConfigFileName = args[1];
                    }
                }
            }
            //SingleInstance test
            if (SingleInstance.Start(false, ""))
            {
                Application.Run(new frmStoreAdmin());
                // Runs only after Application.Run returns, once the main form has closed.
                SingleInstance.Stop();
            }
            else
            {         
                SingleInstance.Show();
            }
        }
    }
}

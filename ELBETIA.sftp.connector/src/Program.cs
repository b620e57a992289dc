/*
 * Loads settings from an .ini file beside the executable, stores them and a logger in the app
 * domain's named data slots, ensures the log folders exist, then shows the wizard form. The static
 * constructor does this setup before Main runs, and ReloadConfig later re-reads the file and
 * replaces the shared configuration without rebuilding the logger.
 */
using Common.sftp.connector;
using Serilog;
using Serilog.Core;
using System;
using System.IO;
using System.Windows.Forms;

namespace ELBETIA.sftp.connector
{
    static class Program
    {
        public static Configuration Config => fConfig;
        private static Configuration fConfig;
        private static Logger fLogger;

        static Program()
        {
            // The .ini path is the executable path with its extension swapped, so app.exe becomes
            // app.ini.
            fConfig = new ConfigurationService(Path.ChangeExtension(Application.ExecutablePath, ".ini")).Load();
            AppDomain.CurrentDomain.SetData("Configuration", fConfig);

            if (!Directory.Exists(Configuration.Ini.LogsPath))
            {
                Directory.CreateDirectory(Configuration.Ini.LogsPath);
            }

            if (fConfig.LogsSyncEnabled && !Directory.Exists(fConfig.LogsSyncTempFolder))
            {
                Directory.CreateDirectory(Configuration.Ini.LogsSyncTempFolder);
            }

            // The logger is built only after the log folders have been created.
            fLogger = Logs.CreateLogger(fConfig);

            AppDomain.CurrentDomain.SetData("Logger", fLogger);
        }

        public static void ReloadConfig()
        {
            fConfig = new ConfigurationService(Path.ChangeExtension(Application.ExecutablePath, ".ini")).Load();
            AppDomain.CurrentDomain.SetData("Configuration", fConfig);
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run blocks until the wizard form is closed.
            Application.Run(new WizardForm());
        }
    }
}

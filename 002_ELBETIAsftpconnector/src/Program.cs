using Common.sftp.connector;
using Serilog;
using Serilog.Core;
using System;
using System.IO;
using System.Windows.Forms;

namespace ELBETIA.sftp.connector
{
    /// <summary>
    /// Loads settings and builds the shared logger once, in the static constructor, so both exist
    /// before Main opens the wizard.
    /// </summary>
    static class Program
    {
        public static Configuration Config => fConfig;
        private static Configuration fConfig;
        private static Logger fLogger;

        static Program()
        {
            fConfig = new ConfigurationService(Path.ChangeExtension(Application.ExecutablePath, ".ini")).Load();
            // Publishes the settings under the "Configuration" key so other code can read them
            // from the AppDomain without referring to Program.
            AppDomain.CurrentDomain.SetData("Configuration", fConfig);

            if (!Directory.Exists(Configuration.Ini.LogsPath))
            {
                Directory.CreateDirectory(Configuration.Ini.LogsPath);
            }

            // The temp folder is only needed when the hourly transfer log is on, so it is created
            // only then.
            if (fConfig.LogsSyncEnabled && !Directory.Exists(fConfig.LogsSyncTempFolder))
            {
                Directory.CreateDirectory(Configuration.Ini.LogsSyncTempFolder);
            }

            // Debug is the floor for every sink; the error and event-log sinks raise their own
            // minimum level.
            var logConfiguration = new LoggerConfiguration().MinimumLevel.Debug().Enrich.FromLogContext();

            if (fConfig.LogsEnabled)
            {
                if (fConfig.LogsAppEnabled)
                {
                    // Rolls daily and also when a file reaches 104857600 bytes (100 MB); retention
                    // counts files, so size rollovers use up the day count.
                    logConfiguration.WriteTo.File(
                        path: Path.Combine(Configuration.Ini.LogsPath, "app-.log"),
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                        fileSizeLimitBytes: 104857600L,
                        retainedFileCountLimit: Configuration.Ini.LogsAppRetainedFileDays,
                        rollingInterval: RollingInterval.Day,
                        shared: true,
                        flushToDiskInterval: TimeSpan.FromSeconds(1)
                    );
                }

                if (fConfig.LogsErrorsEnabled)
                {
                    // Has no size limit, so an error log file only rolls over by day.
                    logConfiguration.WriteTo.File(
                        path: Path.Combine(Configuration.Ini.LogsPath, "errors-.log"),
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Error,
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                        retainedFileCountLimit: Configuration.Ini.LogsErrorsRetainedFileDays,
                        rollingInterval: RollingInterval.Day,
                        shared: true,
                        flushToDiskInterval: TimeSpan.FromSeconds(1)
                    );
                }

                if (fConfig.LogsEventLogEnabled)
                {
                    logConfiguration.WriteTo.CustomEventLog(
                        source: "Contoso SFTP Connector",
                        logName: "Application",
                        autoCreateSource: true,
                        outputTemplate: "{Message:lj}{NewLine}{Properties}{NewLine}{Exception}",
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Information);
                }

                if (fConfig.LogsSyncEnabled)
                {
                    // Rolls every hour and keeps 24 files, about one day of transfer logs unless
                    // size rollovers add files.
                    logConfiguration.WriteTo.File(
                        path: Path.Combine(Configuration.Ini.LogsSyncTempFolder, "sftp-.log"),
                        outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj} [EventID:{EventID}] {Properties}{NewLine}{Exception}",
                        fileSizeLimitBytes: 104857600L,
                        retainedFileCountLimit: 24,
                        rollingInterval: RollingInterval.Hour,
                        shared: true,
                        flushToDiskInterval: TimeSpan.FromSeconds(1)
                    );
                }
            }

            fLogger = logConfiguration.CreateLogger();

            // Published under the "Logger" key the same way as the configuration.
            AppDomain.CurrentDomain.SetData("Logger", fLogger);
        }

        /// <summary>
        /// Replaces only the settings; the logger keeps the sinks and paths read at start-up.
        /// </summary>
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
            Application.Run(new WizardForm());
        }
    }
}

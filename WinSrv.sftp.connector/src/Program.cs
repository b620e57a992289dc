/*
 * Topshelf hosts WinService, created by the factory and sent every start, stop, pause, continue
 * and shutdown call. The static constructor reads ELBETIA.sftp.connector.ini from the base
 * directory and builds the logger from it, publishing both under the AppDomain keys
 * "Configuration" and "Logger". Unlike the wizard's start-up, it creates no log or temp folders.
 */
using Common.sftp.connector;
using Serilog.Core;
using System;
using System.IO;
using Topshelf;

namespace WinSrv.sftp.connector.Service
{
    /// <summary>
    /// Loads the wizard's settings and builds the shared logger once, in the static constructor,
    /// so both exist before Main runs the service.
    /// </summary>
    static class Program
    {
        public static Configuration Config => fConfig;
        private static Configuration fConfig;
        private static Logger fLogger;

        static Program()
        {
            fConfig = new ConfigurationService(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELBETIA.sftp.connector.ini")).Load();
            AppDomain.CurrentDomain.SetData("Configuration", fConfig);

            fLogger = Logs.CreateLogger(fConfig);
            AppDomain.CurrentDomain.SetData("Logger", fLogger);
        }

        static void Main()
        {
            HostFactory.Run(x =>
            {
                x.Service<WinService>(s =>
                {
                    s.ConstructUsing(name => new WinService());
                    s.WhenStarted((service, hostControl) => service.Start(hostControl));
                    s.WhenStopped((service, hostControl) => service.Stop(hostControl));
                    s.WhenPaused((service, hostControl) => service.Pause(hostControl));
                    s.WhenContinued((service, hostControl) => service.Continue(hostControl));
                    s.WhenShutdown((service, hostControl) => service.Shutdown(hostControl));
                });
                x.SetServiceName("WinSrv.sftp.connector");
                // Topshelf delivers the pause, continue and shutdown callbacks registered above
                // only when these two options are set.
                x.EnablePauseAndContinue();
                x.EnableShutdown();
            });
            // Runs only after HostFactory.Run returns, so the logger stays open for the service's
            // whole life. Disposing it then flushes the Serilog sinks.
            fLogger.Dispose();
        }
    }
}

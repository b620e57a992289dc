// Stand-in for Topshelf, which no registry serves: only what the upload service uses. It runs the
// service in the console and takes the service manager's commands from standard input.
using System;
using System.Linq;

namespace Topshelf
{
    /// <summary>
    /// What the service is handed with each command.
    /// </summary>
    public interface HostControl
    {
    }

    /// <summary>
    /// Run returns nothing in this stub, unlike Topshelf's HostFactory.Run, which returns an exit
    /// code.
    /// </summary>
    public static class HostFactory
    {
        /// <summary>
        /// Creates and starts the service, then reads one command a line from standard input:
        /// stop, pause, continue or shutdown. End of input or Ctrl+C stops it. The verbs install
        /// and uninstall need the Windows service manager, which is not here.
        /// </summary>
        public static void Run(Action<HostConfigurator> aConfigure)
        {
            var host = new HostConfigurator();
            aConfigure(host);

            // In this stub, install or uninstall anywhere in the arguments only prints a message
            // and ends the run. Topshelf would register or remove the Windows service.
            string verb = Environment.GetCommandLineArgs().Skip(1).FirstOrDefault(a => a == "install" || a == "uninstall");
            if (verb != null)
            {
                Console.WriteLine($"{host.ServiceName}: '{verb}' needs the Windows service manager, which is not here.");
                return;
            }
            host.Run();
        }
    }

    public class HostConfigurator : HostControl
    {
        private Func<HostControl, bool> fStart, fStop, fPause, fContinue;
        private Action<HostControl> fShutdown;
        private bool fPauseAndContinue, fShutdownEnabled;

        internal string ServiceName { get; private set; } = "service";

        public void SetServiceName(string aName) => ServiceName = aName;

        public void EnablePauseAndContinue() => fPauseAndContinue = true;

        public void EnableShutdown() => fShutdownEnabled = true;

        public void Service<T>(Action<ServiceConfigurator<T>> aConfigure) where T : class
        {
            var service = new ServiceConfigurator<T>();
            aConfigure(service);
            T instance = null;
            fStart = host => service.Started(instance = service.Factory(ServiceName), host);
            fStop = host => service.Stopped(instance, host);
            fPause = host => service.Paused(instance, host);
            fContinue = host => service.Continued(instance, host);
            fShutdown = host => service.Shutdown(instance, host);
        }

        internal void Run()
        {
            // A start that returns false only prints a line here and returns, with no exit code.
            if (!fStart(this))
            {
                Console.WriteLine($"{ServiceName}: did not start.");
                return;
            }
            Console.WriteLine($"{ServiceName}: started; commands: stop, pause, continue, shutdown.");

            void Stop()
            {
                fStop(this);
                Console.WriteLine($"{ServiceName}: stopped.");
            }
            Console.CancelKeyPress += (sender, e) => Stop();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                switch (line.Trim().ToLowerInvariant())
                {
                    case "stop":
                        Stop();
                        return;
                    case "shutdown" when fShutdownEnabled:
                        fShutdown(this);
                        Console.WriteLine($"{ServiceName}: shut down.");
                        return;
                    case "pause" when fPauseAndContinue:
                        Console.WriteLine($"{ServiceName}: {(fPause(this) ? "paused" : "not paused")}.");
                        break;
                    case "continue" when fPauseAndContinue:
                        Console.WriteLine($"{ServiceName}: {(fContinue(this) ? "continued" : "not continued")}.");
                        break;
                    default:
                        Console.WriteLine($"{ServiceName}: '{line}' is not a command it takes.");
                        break;
                }
            }
            Stop();
        }
    }

    public class ServiceConfigurator<T> where T : class
    {
        internal Func<string, T> Factory { get; private set; }
        internal Func<T, HostControl, bool> Started { get; private set; }
        internal Func<T, HostControl, bool> Stopped { get; private set; }
        internal Func<T, HostControl, bool> Paused { get; private set; }
        internal Func<T, HostControl, bool> Continued { get; private set; }
        internal Action<T, HostControl> Shutdown { get; private set; }

        public void ConstructUsing(Func<string, T> aFactory) => Factory = aFactory;

        public void WhenStarted(Func<T, HostControl, bool> aStart) => Started = aStart;

        public void WhenStopped(Func<T, HostControl, bool> aStop) => Stopped = aStop;

        public void WhenPaused(Func<T, HostControl, bool> aPause) => Paused = aPause;

        public void WhenContinued(Func<T, HostControl, bool> aContinue) => Continued = aContinue;

        public void WhenShutdown(Action<T, HostControl> aShutdown) => Shutdown = aShutdown;
    }
}

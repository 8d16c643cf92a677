// Stand-in for the Windows service manager behind System.ServiceProcess.ServiceController, which
// Mono does not implement. The services are the lines of the file that the "services_file"
// application setting names (relative to the program's folder): a service name, then the command
// line that runs it, started in that file's folder, so that a relative path in it is taken from
// there. A service is Running while the process it started lives; the process id is
// kept in "<name>.pid" beside that file, so that another program sees it too.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public class ServiceController
    {
        private readonly string _command;
        private readonly string _pidFile;
        private readonly string _folder;

        private ServiceController(string serviceName, string command, string folder)
        {
            ServiceName = serviceName;
            _command = command;
            _folder = folder;
            _pidFile = Path.Combine(folder, serviceName + ".pid");
            Refresh();
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status { get; private set; }

        public static ServiceController[] GetServices()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["services_file"] ?? "services.list");
            if (!File.Exists(file))
                return new ServiceController[0];
            var folder = Path.GetDirectoryName(Path.GetFullPath(file));
            return File.ReadAllLines(file)
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split(new[] { ' ', '\t' }, 2))
                .Select(p => new ServiceController(p[0], p.Length > 1 ? p[1].Trim() : string.Empty, folder))
                .ToArray();
        }

        public void Start()
        {
            var parts = _command.Split(new[] { ' ' }, 2);
            var process = Process.Start(new ProcessStartInfo(parts[0], parts.Length > 1 ? parts[1] : string.Empty) { UseShellExecute = false, WorkingDirectory = _folder });
            File.WriteAllText(_pidFile, process.Id.ToString());
            Refresh();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            var end = DateTime.Now + timeout;
            Refresh();
            while (Status != desiredStatus)
            {
                if (DateTime.Now > end)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(250);
                Refresh();
            }
        }

        public void Refresh()
        {
            Status = IsAlive() ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
        }

        private bool IsAlive()
        {
            int pid;
            if (!File.Exists(_pidFile) || !int.TryParse(File.ReadAllText(_pidFile).Trim(), out pid))
                return false;
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}

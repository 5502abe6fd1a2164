// Stand-in for the Windows Service Control Manager behind System.ServiceProcess.ServiceController,
// used only by the tests. The services are the files of the folder named by SERVICES, one per
// service and named after it: the first line is the state, the second the command line.
using System.IO;
using System.Linq;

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

    public class ServiceController : IDisposable
    {
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status
        {
            get
            {
                var file = Path.Combine(Environment.GetEnvironmentVariable("SERVICES"), ServiceName);
                if (!File.Exists(file))
                    throw new InvalidOperationException("Service " + ServiceName + " was not found.");
                return (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadLines(file).First());
            }
        }

        // A file holds no handle, so there is nothing to release.
        public void Dispose()
        {
        }

        public static ServiceController[] GetServices()
        {
            return Directory.GetFiles(Environment.GetEnvironmentVariable("SERVICES"))
                .Select(f => new ServiceController(Path.GetFileName(f))).ToArray();
        }
    }
}

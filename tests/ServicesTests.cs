using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace installer
{
    /// <summary>
    /// Runs Services on the stand-ins of stubs/. One class, since every test points the
    /// process-wide SERVICES variable at a folder of its own.
    /// </summary>
    public class ServicesTests : IDisposable
    {
        /// <summary>
        /// Resolved from the test build's output folder, four levels up into stubs; the tests use
        /// it as the command line of the services they create.
        /// </summary>
        static readonly string Platform = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/platform.exe"));
        /// <summary>
        /// A random name per instance, and xUnit builds a new instance for each test, so no two
        /// tests share a folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly Services services = new Services();

        public ServicesTests()
        {
            Directory.CreateDirectory(folder);
            // Set before any Services call, because the stubs read SERVICES again on every access.
            Environment.SetEnvironmentVariable("SERVICES", folder);
        }

        public void Dispose()
        {
            // Recursive, so the service files a test wrote go with the folder.
            Directory.Delete(folder, true);
        }

        Service Find(string name)
        {
            // Returns null when no service has the name, and throws if two do.
            return services.GetServices().SingleOrDefault(s => s.Name == name);
        }

        string WaitForState(string name, string state)
        {
            // Polls up to 50 times at 100 ms, about five seconds, then returns the current state
            // even if it differs, so the assert shows the actual value.
            for (int i = 0; i < 50 && services.GetServiceState(name) != state; i++)
                Thread.Sleep(100);
            return services.GetServiceState(name);
        }

        [Fact]
        public void ListsOnlyPlatformServicesWithPathAndState()
        {
            File.WriteAllLines(Path.Combine(folder, "Prod"), new[] { "Running", @"C:\p\platform.exe -service" });
            File.WriteAllLines(Path.Combine(folder, "Docs"), new[] { "Paused", "/opt/manuscript/run" });
            File.WriteAllLines(Path.Combine(folder, "Spooler"), new[] { "Running", @"C:\Windows\spoolsv.exe" });
            var list = services.GetServices().OrderBy(s => s.Name).ToArray();
            Assert.Equal(new[] { "Docs", "Prod" }, list.Select(s => s.Name));
            // The list is ordered by name, so index 0 is Docs, written as Paused, and index 1 is
            // Prod, written as Running.
            Assert.Equal("Приостановлено", list[0].Status);
            Assert.Equal("Выполняется", list[1].Status);
            Assert.Equal(@"C:\p\platform.exe -service", list[1].Path);
        }

        [Fact]
        public void ConnectedServiceIsListedStopped()
        {
            services.CreateService("Prod", Platform);
            var s = Find("Prod");
            Assert.Equal(Platform, s.Path);
            Assert.Equal("Остановлено", s.Status);
            // Double quotes are dropped; the single quotes must survive the WMI path's escapes.
            services.CreateService("A \"b\" 'c'", Platform);
            Assert.NotNull(Find("A b 'c'"));
        }

        [Fact]
        public void StartAndStopChangeTheState()
        {
            services.CreateService("Prod", Platform + " -service");
            var s = Find("Prod");
            services.StartService(s);
            Assert.Equal("Выполняется", WaitForState("Prod", "Выполняется"));
            services.StopService(s);
            Assert.Equal("Остановлено", WaitForState("Prod", "Остановлено"));
            // A command line is quoted when its folder holds spaces.
            File.WriteAllLines(Path.Combine(folder, "Docs"), new[] { "Stopped", "\"" + Platform + "\" -service" });
            services.StartService(Find("Docs"));
            Assert.Equal("Выполняется", WaitForState("Docs", "Выполняется"));
        }

        [Fact]
        public void DisconnectedServiceIsGone()
        {
            services.CreateService("Prod", Platform);
            services.DeleteService(Find("Prod"));
            Assert.Null(Find("Prod"));
            // A service that no longer exists reads as an empty state rather than throwing.
            Assert.Equal("", services.GetServiceState("Prod"));
        }

        [Fact]
        public void FailedPlatformCallThrows()
        {
            services.CreateService("Prod", Platform);
            var e = Assert.Throws<Exception>(() => services.CreateService("Prod", Platform));
            Assert.StartsWith("Ошибка выполнения install", e.Message);
        }
    }
}

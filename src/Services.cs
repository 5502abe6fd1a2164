/*
 * Finds the Windows services whose command line mentions platform.exe or manuscript and manages
 * them through that executable. GetServices reads each service's command line from WMI, and
 * GetServiceState turns a ServiceController status into display text. The create, delete, start
 * and stop calls each run the executable elevated with an install, uninstall, start or stop
 * argument naming the service.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace installer
{
    /// <summary>
    /// Status raises a change notification only when its text differs; writing StatusValue directly
    /// skips it.
    /// </summary>
    public class Service : ViewModel
    {
        public String Name { get; set; }
        public String Path { get; set; }
        public String StatusValue;
        public String Status
        {
            get { return StatusValue; }
            set { if (StatusValue != value) { StatusValue = value; OnPropertyChanged("Status"); } }
        }
    }
    
    public class Services
    {
        public Service[] GetServices()
        {
            var list = new List<Service>();
            foreach (var s in ServiceController.GetServices())
            {
                // If the WMI lookup fails, the path stays empty and the service is not listed.
                var path = "";

                try
                {
                    // Backslashes and single quotes are escaped for the WMI object path, so a
                    // service named a'b is looked up as 'a\'b'.
                    var service = new ManagementObject("Win32_Service.Name='" + s.ServiceName.Replace("\\", "\\\\").Replace("'", "\\'") + "'");
                    service.Get();
                    path = service["PathName"].ToString();
                }
                catch
                {
                }

                // Both tests are case-sensitive substring matches anywhere in the command line.
                if (path.Contains("platform.exe") || path.Contains("manuscript"))
                    list.Add(new Service { Name = s.ServiceName, Path = path, Status = GetServiceState(s.ServiceName) });
            }
            return list.ToArray();
        }

        public string GetServiceState(string name)
        {
            try
            {
                using (var s = new ServiceController(name))
                {
                    switch (s.Status)
                    {
                        case ServiceControllerStatus.Stopped: return "Остановлено";                        
                        case ServiceControllerStatus.StartPending: return "Запуск";
                        case ServiceControllerStatus.StopPending: return "Останавливается";
                        case ServiceControllerStatus.Running: return "Выполняется";
                        case ServiceControllerStatus.ContinuePending: return "Ожидается возобновление работы";
                        case ServiceControllerStatus.PausePending: return "Ожидается приостановка";
                        case ServiceControllerStatus.Paused: return "Приостановлено";
                        default: return s.Status.ToString();
                    }
                }
            }
            catch
            {
                // Any failure, such as a service that no longer exists, yields an empty status.
                return "";
            }
        }

        public void CreateService(string name, string path)
        {
            // The given path is both an argument and the source of the executable, so the chosen
            // executable is the one run with install.
            PlatformCall("install name=\"" + Clean(name) + "\" path=\"" + Clean(path) + "\"", path, true);
        }

        public void DeleteService(Service service)
        {
            PlatformCall("uninstall name=\"" + Clean(service.Name) + "\"", service.Path, true);                
        }

        public void StartService(Service service)
        {
            PlatformCall("start name=\"" + Clean(service.Name) + "\"", service.Path, false); 
        }
    
        public void StopService(Service service)
        {            
            PlatformCall("stop name=\"" + Clean(service.Name) + "\"", service.Path, false);            
        }

        static string Clean(string value)
        {
            // Double quotes are removed so a value cannot end its quoted argument early; a"b
            // becomes ab, and null becomes empty.
            return value == null ? "" : value.Replace("\"", "");
        }

        void PlatformCall(string arguments, string path, bool wait = true)
        {
            int i = path.IndexOf(".exe");
            // The executable is the text up to and including the first ".exe", without the quote
            // of a quoted command line, so "C:\p\platform.exe -x" gives "C:\p\platform.exe".
            var fileName = path.Substring(0, i + 4).TrimStart('"');
            using (var process = new Process())
            {
                process.StartInfo.FileName = fileName;
                process.StartInfo.Arguments = arguments;
                // The runas verb asks Windows to run the process elevated, which works only with
                // shell execution.
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.Verb = "runas";
                process.Start();
                if (!wait)
                    return;
                process.WaitForExit();
                // A nonzero exit code becomes an exception naming the arguments, which the
                // application's dispatcher handler shows.
                if (process.ExitCode != 0)
                    throw new Exception("Ошибка выполнения " + arguments);
            }
        }
    }
}

// Stand-in for WMI's Win32_Service class behind System.Management.ManagementObject, used only by
// the tests. It reads the service's file in the folder named by SERVICES, whose second line is the
// command line (PathName).
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        readonly string name;
        string[] lines;

        /// <summary>
        /// Takes the path Win32_Service.Name='...' and undoes the \\ and \' escapes of its key.
        /// </summary>
        public ManagementObject(string path)
        {
            var m = Regex.Match(path, @"^Win32_Service\.Name='((?:[^'\\]|\\.)*)'$");
            if (!m.Success)
                throw new ArgumentException("Invalid object path: " + path);
            name = Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1");
        }

        public void Get()
        {
            lines = File.ReadAllLines(Path.Combine(Environment.GetEnvironmentVariable("SERVICES"), name));
        }

        public object this[string property]
        {
            get
            {
                if (property != "PathName")
                    throw new ArgumentException("Not found: " + property);
                return lines[1];
            }
        }
    }
}

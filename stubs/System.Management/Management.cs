// Stands in for Windows' WMI (System.Management) on Mono, whose ManagementObjectSearcher.Get()
// throws NotImplementedException. It holds only what StopnGo calls and answers the one query it
// makes, "SELECT CommandLine, ProcessId FROM Win32_Process", from /proc.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ObjectQuery Query { get; set; }

        // Nothing is held between queries, so there is nothing to release.
        public void Dispose()
        {
        }

        public ManagementObjectCollection Get()
        {
            Match m = Regex.Match(Query.QueryString, @"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            // This stub accepts only "SELECT <CommandLine and/or ProcessId> FROM Win32_Process",
            // with no WHERE clause, and throws ArgumentException for anything else; WMI answers
            // any class and WQL clause and reports bad queries with a ManagementException.
            if (!m.Success || !m.Groups[2].Value.Equals("Win32_Process", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid class: " + Query.QueryString);

            List<string> properties = new List<string>();
            foreach (string property in m.Groups[1].Value.Split(','))
            {
                string name = property.Trim();
                if (!name.Equals("CommandLine", StringComparison.OrdinalIgnoreCase) && !name.Equals("ProcessId", StringComparison.OrdinalIgnoreCase))
                    throw new ArgumentException("Invalid query: " + Query.QueryString);
                properties.Add(name);
            }

            List<ManagementObject> processes = new List<ManagementObject>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                uint pid;
                if (!uint.TryParse(Path.GetFileName(dir), out pid))
                    continue;

                ManagementObject mo = new ManagementObject();
                foreach (string name in properties)
                    mo.values[name] = name.Equals("ProcessId", StringComparison.OrdinalIgnoreCase) ? (object)pid : ReadCommandLine(dir);
                processes.Add(mo);
            }
            return new ManagementObjectCollection(processes);
        }

        // WMI answers null where the command line is empty or can't be read.
        static string ReadCommandLine(string dir)
        {
            try
            {
                string text = Encoding.UTF8.GetString(File.ReadAllBytes(Path.Combine(dir, "cmdline"))).TrimEnd('\0');
                return text == "" ? null : text.Replace('\0', ' ');
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject : IDisposable
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        // The values are plain managed objects, so there is nothing to release.
        public void Dispose()
        {
        }

        public object GetPropertyValue(string propertyName)
        {
            object value;
            // An unknown property throws ArgumentException in this stub; WMI throws a
            // ManagementException instead.
            if (!values.TryGetValue(propertyName, out value))
                throw new ArgumentException("Not found: " + propertyName);
            return value;
        }
    }
}

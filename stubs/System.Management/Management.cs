// Stands in for WMI (Mono's System.Management throws NotImplementedException): only the members
// HardwareId calls, reading this machine. Win32_Processor's ProcessorId comes from the first
// processor in /proc/cpuinfo, Win32_PhysicalMedia's SerialNumber from /etc/machine-id.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    public class ManagementClass
    {
        private readonly string name;

        public ManagementClass(string path)
        {
            name = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(name);
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string name;

        // "SELECT * FROM <class>"
        public ManagementObjectSearcher(string query)
        {
            // Only the query's last word is used as the class, so a WHERE clause is ignored,
            // unlike WMI, which evaluates the whole query.
            name = query.Split(' ').Last();
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(name);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items = new List<ManagementObject>();

        internal ManagementObjectCollection(string name)
        {
            var o = new ManagementObject();
            // Other classes give an empty collection here, while WMI throws for an invalid class.
            if (name == "Win32_Processor") o.Properties.values["ProcessorId"] = processorId();
            else if (name == "Win32_PhysicalMedia") o.Properties.values["SerialNumber"] = File.ReadAllText("/etc/machine-id").Trim();
            else return;
            items.Add(o);
        }

        // The first processor's vendor, family, model and stepping (x86), or implementer,
        // part, variant and revision (Arm).
        private static string processorId()
        {
            var f = new Dictionary<string, string>();
            foreach (string line in File.ReadLines("/proc/cpuinfo").TakeWhile(l => l.Trim() != ""))
            {
                int c = line.IndexOf(':');
                if (c != -1) f[line.Substring(0, c).Trim()] = line.Substring(c + 1).Trim();
            }
            string[] keys = f.ContainsKey("vendor_id")
                ? new[] { "vendor_id", "cpu family", "model", "stepping" }
                : new[] { "CPU implementer", "CPU part", "CPU variant", "CPU revision" };
            return string.Join("-", keys.Where(f.ContainsKey).Select(k => f[k]));
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        public PropertyDataCollection Properties = new PropertyDataCollection();

        public object this[string name]
        {
            get { return Properties[name].Value; }
        }
    }

    public class PropertyDataCollection
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public PropertyData this[string name]
        {
            // An unknown name throws KeyNotFoundException here, where WMI throws
            // ManagementException.
            get { return new PropertyData { Value = values[name] }; }
        }
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}

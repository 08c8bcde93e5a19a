// Stand-in for WMI's System.Management, which runs only on Windows: answers the query for
// Win32_SerialPort with the ports listed in the file named by SERIAL_PORTS, one a line as
// DeviceID;Description. No variable or no file means no ports.
using System;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        internal ManagementBaseObject(string deviceId, string description)
        {
            properties["DeviceID"] = deviceId;
            properties["Description"] = description;
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }

    public class ManagementObjectCollection : List<ManagementBaseObject>
    {
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection ports = new ManagementObjectCollection();
            string path = Environment.GetEnvironmentVariable("SERIAL_PORTS");
            if (!query.EndsWith("Win32_SerialPort") || path == null || !File.Exists(path))
            {
                return ports;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                // A line without ';' is a port without a Description.
                string[] parts = line.Split(';', 2);
                ports.Add(new ManagementBaseObject(parts[0], parts.Length > 1 ? parts[1] : null));
            }
            return ports;
        }

        public void Dispose()
        {
        }
    }
}

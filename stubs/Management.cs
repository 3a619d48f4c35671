// Stand-in for WMI (System.Management), which Mono does not implement: only the members that
// MyLicenseProvider calls. It lists this machine's network adapters as WIN32_NetworkAdapterConfiguration does.
namespace System.Management
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Net.NetworkInformation;

    public class ManagementClass
    {
        /// <summary>
        /// The path is ignored here, so every instance lists this machine's non-loopback network
        /// adapters. A real ManagementClass lists the instances of whichever WMI class the path
        /// names.
        /// </summary>
        public ManagementClass(string path)
        {
        }

        public ManagementObjectCollection GetInstances()
        {
            List<ManagementObject> adapters = new List<ManagementObject>();
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                properties["IPEnabled"] = nic.GetIPProperties().UnicastAddresses.Count > 0;
                properties["MacAddress"] = BitConverter.ToString(nic.GetPhysicalAddress().GetAddressBytes()).Replace("-", ":");
                adapters.Add(new ManagementObject(properties));
            }
            return new ManagementObjectCollection(adapters);
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> mObjects = null;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            mObjects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return mObjects.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private Dictionary<string, object> mProperties = null;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            mProperties = properties;
        }

        public object this[string propertyName]
        {
            get
            {
                return mProperties[propertyName];
            }
        }
    }
}

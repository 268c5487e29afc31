using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace MPGenerationTool
{
    /// <summary>
    /// Data Model for the aggregation of Device within a manifest
    /// for the Management Pack.
    /// </summary>
    [XmlRoot("Root")]
    public class Devices
    {
        /// <summary>
        /// Manifest Information defining the overall information of the SNMP Management Pack.
        /// </summary>
        [XmlElement("Manifest")]
        public ManifestInfo Manifest { get; set; }

        /// <summary>
        /// List of devices supported in the SNMP Management Pack.
        /// </summary>
        [XmlElement("Device")]
        public List<Device> DeviceList { get; set; }

        /// <summary>
        /// Constructor to instantiate the devices.
        /// </summary>
        public Devices()
        {
            Manifest = new ManifestInfo();
            DeviceList = new List<Device>();
        }

        /// <summary>
        /// Fetches the device based on the index.
        /// </summary>
        /// <param name="deviceIndex">Index of the device</param>
        /// <returns>Returns Device in case of success. Null otherwise</returns>
        public Device GetDevice(int deviceIndex)
        {
            // A negative index makes ElementAt throw, and an index past the end returns null.
            if (deviceIndex < DeviceList.Count)
            {
                return DeviceList.ElementAt(deviceIndex);
            }
            
            return null;
        }

        /// <summary>
        /// Removes a device from the device list.
        /// </summary>
        /// <param name="device">Device to be removed</param>
        public void RemoveDevice(Device device)
        {
            DeviceList.Remove(device);
        }

        /// <summary>
        /// Adds a device to the device list.
        /// </summary>
        /// <param name="device">Device to be added.</param>
        public void AddDevice(Device device)
        {
            DeviceList.Add(device);
        }

        /// <summary>
        /// Validates the contents of the device list.
        /// </summary>
        /// <returns>Returns true in case of validation success. False otherwise.</returns>
        public bool Validate()
        {
            // A manifest with a blank Id, Name or Version fails the whole pack before any device
            // is checked.
            if (!Manifest.ValidateProperties())
            {
                return false;
            }

            for (int i = 0; i < DeviceList.Count; i++)
            {
                // Each device gets its list position, which the later index-based lookups use.
                if (!DeviceList[i].Validate(i))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the name received with all the devices and components names
        /// </summary>
        /// <param name="name">Name to be compared with</param>
        /// <returns>Returns true on success in comparison, false otherwise</returns>
        public bool VerifyDeviceorComponentName(string name)
        {
            foreach (var device in DeviceList)
            {
                // A null device or component name makes Equals throw here.
                if (device.Name.Equals(name))
                {
                    return false;
                }
                foreach (var component in device.Components)
                {
                    if (component.Name.Equals(name))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the devices and components rules and monitors names received with the 
        /// name received.
        /// </summary>
        /// <param name="name">Name to be compared with</param>
        /// <returns>Returns true on success in comparison, false otherwise</returns>
        public bool VerifyRuleorMonitorNameValidity(string name)
        {
            foreach (var device in DeviceList)
            {
                if (CompareNameWithRulesAndMonitors(device.MonitoringInfo.GetRules(), device.MonitoringInfo.GetMonitors(), name))
                {
                    return false;
                }
                foreach (var component in device.Components)
                {
                    if (CompareNameWithRulesAndMonitors(component.MonitoringInfo.GetRules(), component.MonitoringInfo.GetMonitors(), name))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the rules and monitors name received with the name received.
        /// </summary>
        /// <param name="rules">Rules collection</param>
        /// <param name="monitors">Monitors collection</param>
        /// <param name="name">Name to be compared with.</param>
        /// <returns>Returns true on success in comparison, false otherwise</returns>
        private bool CompareNameWithRulesAndMonitors(System.Collections.ObjectModel.ObservableCollection<Rule> rules,
            System.Collections.ObjectModel.ObservableCollection<UnitMonitor> monitors,
            string name
            )
        {
            foreach (var rule in rules)
            {
                // Exact, case-sensitive match; returns true on the first rule or monitor found.
                if (rule.Name.Equals(name))
                {
                    return true;
                }
            }

            foreach (var monitor in monitors)
            {
                if (monitor.Name.Equals(name))
                {
                    return true;
                }
            }

            return false;
        }
    }
}

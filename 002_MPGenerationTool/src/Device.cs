using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace MPGenerationTool
{
    /// <summary>
    /// Device data.
    /// </summary>
    [XmlRoot("Device")]
    public class Device
    {
        /// <summary>
        /// Name of the Device.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Information to disocver the device.
        /// </summary>
        [XmlElement("DeviceDiscovery")]
        public DeviceDiscovery DeviceInfo { get; set; }

        /// <summary>
        /// Monitoring information for the device.
        /// </summary>
        [XmlElement("Monitoring")]
        public Monitoring MonitoringInfo { get; set; }

        /// <summary>
        /// List of child components for the device.
        /// </summary>
        [XmlArray("Components")]
        [XmlArrayItem("Component")]
        public List<Component> Components { get; set; }

        /// <summary>
        /// Constructor to instantiate the device object with initial values.
        /// </summary>
        public Device()
        {
            Name = string.Empty;
            DeviceInfo = new DeviceDiscovery();
            MonitoringInfo = new Monitoring();
            Components = new List<Component>();
        }

        /// <summary>
        /// Parameterize constructor for instantiating the device with the type.
        /// When the constructor is called from with in the application code.
        /// </summary>
        /// <param name="type">Type of the device - Device, Network Device, Load Balancer.</param>
        public Device(DeviceTypeEnum type) 
        {
            Name = string.Empty;
            DeviceInfo = new DeviceDiscovery();
            MonitoringInfo = new Monitoring();
            Components = new List<Component>();
            DeviceInfo.Type = type.ToString();
        }

        /// <summary>
        /// Constructor to instantiate the model with another model.
        /// </summary>
        /// <param name="device">Device to copy the reference values.</param>
        public Device(Device device)
        {
            // Shares the stored discovery, monitoring and component objects rather than copying
            // them, so changes through these references reach the stored device.
            Name = device.Name;
            this.MonitoringInfo = device.MonitoringInfo;
            this.DeviceInfo = device.DeviceInfo;
            this.Components = device.Components;
        }

        /// <summary>
        /// Validates the Device contents.
        /// </summary>
        /// <returns>true in case of validation success, false otherwise.</returns>
        public bool Validate(int deviceIndex)
        {
            if (!ValidateDeviceInfo())
            {
                return false;
            }

            // -1 as the component index marks device-level monitoring.
            if (!MonitoringInfo.Validate(deviceIndex, -1))
            {
                return false;
            }

            for (int i = 0; i < Components.Count; i++)
            {
                if (!Components[i].Validate(deviceIndex, i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the device information.
        /// </summary>
        /// <returns>true for valid information, false otherwise.</returns>
        public bool ValidateDeviceInfo()
        {
            // A name that is empty or only whitespace fails.
            if (string.IsNullOrWhiteSpace(Name))
            {
                return false;
            }

            if (!DeviceInfo.ValidateProperties())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes a component from the device.
        /// </summary>
        /// <param name="component">Component to be removed.</param>
        public void RemoveComponent(Component component)
        {
            Components.Remove(component);
        }

        /// <summary>
        /// Fetch the component based on the index.
        /// </summary>
        /// <param name="componentIndex">Index of the component.</param>
        /// <returns>Component pointer in case of success, null otherwise.</returns>
        public Component GetComponent(int componentIndex)
        {
            // A negative index is not caught here and makes ElementAt throw; an index past the end
            // returns null.
            if (componentIndex < Components.Count)
            {
                return Components.ElementAt(componentIndex);
            }

            return null;
        }
    }
}

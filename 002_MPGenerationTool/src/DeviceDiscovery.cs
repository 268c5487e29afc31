using System.Xml.Serialization;

namespace MPGenerationTool
{
    /// <summary>
    /// Device Discovery Information.
    /// </summary>
    [XmlRoot("DeviceDiscovery")]
    public class DeviceDiscovery
    {        
        /// <summary>
        /// Identification of the device
        /// mostly a unique string for identifying the device.
        /// </summary>
        [XmlElement("SysObjId")]
        public string SysObjId { get; set; }
        
        /// <summary>
        /// Type of the device.
        /// Example switch, router, printer, etc.
        /// </summary>
        [XmlElement("Type")]
        public string Type { get; set; }

        /// <summary>
        /// Vendor of the device.
        /// </summary>
        [XmlElement("Vendor")]
        public string Vendor { get; set; }

        /// <summary>
        /// Device Model.
        /// Example - Extreme 100 Wifi switch.
        /// </summary>
        [XmlElement("Model")]
        public string Model { get; set; }

        /// <summary>
        /// Constructor to instantiate the values with empty values.
        /// </summary>
        public DeviceDiscovery()
        {
            // Fields start empty instead of null, so validation and string handling don't see null
            // before the first save.
            SysObjId = string.Empty;
            Type = string.Empty;
            Vendor = string.Empty;
            Model = string.Empty;
        }

        /// <summary>
        /// Populate the device discovery information.
        /// Details are received from the snmp walk perform on the device.
        /// </summary>
        /// <param name="sysObjId">System Object Identifier.</param>
        /// <param name="type">Device Type.</param>
        /// <param name="vendor">Device Vendor.</param>
        /// <param name="model">Device Model.</param>
        public void PopulateDeviceInfo(string sysObjId, string type, string vendor, string model)
        {
            SysObjId = sysObjId;
            Type = type;
            Vendor = vendor;
            Model = model;
        }

        /// <summary>
        /// Validates this properties.
        /// </summary>
        /// <returns>False in case of an error. True otherwise.</returns>
        public bool ValidateProperties()
        {
            // Only SysObjId and Type are required; Vendor and Model may be blank.
            if (string.IsNullOrWhiteSpace(SysObjId) ||
                string.IsNullOrWhiteSpace(Type))
            {
                return false;
            }
            return true;
        }
    }
}

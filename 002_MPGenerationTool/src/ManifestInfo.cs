using System.Xml.Serialization;

namespace MPGenerationTool
{
    /// <summary>
    /// Manifest information data.
    /// </summary>
    [XmlRoot("Manifest")]
    public class ManifestInfo
    {
        /// <summary>
        /// Identification of the device
        /// mostly a unique name related to the device.
        /// </summary>
        [XmlElement("Id")]
        public string Id { get; set; }

        /// <summary>
        /// Name of the device.
        /// </summary>
        [XmlElement("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Version of the Management Pack.
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// Contructor to initiate with empty values.
        /// </summary>
        public ManifestInfo()
        {
            Id = string.Empty;
            Name = string.Empty;
            Version = string.Empty;
        }

        /// <summary>
        /// Validate the manifest infomation.
        /// </summary>
        /// <returns>Returns false in case of an error. True otherwise.</returns>
        public bool ValidateProperties()
        {
            // Each of Id, Name and Version must contain something other than whitespace.
            if (string.IsNullOrWhiteSpace(Id) ||
                string.IsNullOrWhiteSpace(Name) ||
                string.IsNullOrWhiteSpace(Version))
            {
                return false;
            }

            return true;
        }
    }
}

using System;
using System.Xml.Serialization;

namespace MPGenerationTool
{
    /// <summary>
    /// Holds information about an alert object used in trap alert rule.
    /// </summary>
    public class Alert
    {
        /// <summary>
        /// Constructor to initialize an Alert object with name and description.
        /// </summary>
        /// <param name="name">Name of the alert.</param>
        /// <param name="description">Description of the alert.</param>
        public Alert(string name, string description)
        {
            // Name and description are stored as given, and both are written as XML attributes.
            AlertName = name;
            AlertDescription = description;
        }

        /// <summary>
        /// Constructs an Alert Object.
        /// </summary>
        public Alert()
        {
            // Empty strings rather than null, so a new alert serializes with empty Name and
            // Description attributes.
            AlertName = string.Empty;
            AlertDescription = string.Empty;
        }

        /// <summary>
        /// Gets or sets name of the alert.
        /// </summary>
        [XmlAttribute("Name")]
        public string AlertName { get; set; }

        /// <summary>
        /// Gets or sets description of the alert.
        /// </summary>
        [XmlAttribute("Description")]
        public string AlertDescription { get; set; }
    }
}

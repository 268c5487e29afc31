using System;
using System.Xml.Serialization;
namespace MPGenerationTool
{
    /// <summary>
    /// Holds information about an OID.
    /// </summary>
    [XmlRoot("Oid")]
    public class Oid
    {
        /// <summary>
        /// Gets or sets Name value of the OID.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets OID value in the dotted number format.
        /// </summary>
        [XmlText]
        public string OidValue { get; set; }

        /// <summary>
        /// Constructor to initialize an Oid class with name and value.
        /// </summary>
        /// <param name="name">Name of the Oid.</param>
        /// <param name="oid">Oid value.</param>
        public Oid(string name, string oid)
        {
            // Both values are stored as given; no check is made here that the OID is in dotted
            // form.
            Name = name;
            OidValue = oid;
        }

        /// <summary>
        /// Constructor to initialize an Oid class.
        /// </summary>
        public Oid()
        {
            // Empty strings rather than null, so XML serialization writes an empty attribute and
            // text instead of omitting them.
            Name = string.Empty;
            OidValue = string.Empty;
        }

        /// <summary>
        /// Constructor to initialize an Oid object with oid and a random GUID.
        /// </summary>
        /// <param name="oid">Oid value.</param>
        public Oid(string oid)
        {
            // The name starts with a letter and has the GUID dashes stripped, so it stays a plain
            // identifier of 33 characters, for example "A" followed by 32 hex digits.
            Name = "A" + Guid.NewGuid().ToString().Replace("-", string.Empty);
            OidValue = oid;
        }
    }
}

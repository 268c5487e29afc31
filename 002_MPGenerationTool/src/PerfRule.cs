namespace MPGenerationTool
{
    using System.Xml.Serialization;

    /// <summary>
    /// Represent an performance rule.
    /// </summary>
    [XmlRoot("PerfRule")]
    public class PerfRule : Rule
    {
        /// <summary>
        /// Gets or sets the Oid in Guid string format.
        /// </summary>
        [XmlText]
        public string Oid { get; set; }

        /// <summary>
        /// Constructor to initialize a Perf Rule.
        /// </summary>
        /// <param name="name">Name of the performance rule.</param>
        /// <param name="oid">OID of the performance rule.</param>
        /// <param name="description">Description of the rule.</param>
        public PerfRule(string name, string oid, string description)
            : base(name, description)
        {
            // The value is a GUID key, not a dotted OID; the OID mapper turns it back into one.
            Oid = oid;
        }

        /// <summary>
        /// Constructor to initialize a Perf Rule.
        /// </summary>
        public PerfRule()
            : base(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Validates the rule. All fields must be not null and the OID must be valid.
        /// </summary>
        /// <param name="deviceIndex">Device context.</param>
        /// <returns>True if all fields are valid, false otherwise.</returns>
        public bool Validate(int deviceIndex)
        {
            if (string.IsNullOrWhiteSpace(Name))
            {
                return false;
            }

            // The stored GUID is resolved against the device used for validation on open; a null
            // result means the key is unknown there.
            string oidValue = OidMapper.FetchOidValue(CommonUtilities.FetchDeviceForValidationonOpen(deviceIndex), Oid);
            if (oidValue == null)
            {
                return false;
            }
            else
            {
                // Only a key that resolves to a value that passes the OID format check makes the
                // rule valid.
                return CommonUtilities.ValidateOid(oidValue);
            }
        }
    }
}

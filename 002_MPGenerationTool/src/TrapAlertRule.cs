namespace MPGenerationTool
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Represent an trap alert rule.
    /// </summary>
    [XmlRoot("TrapAlertRule")]
    public class TrapAlertRule : Rule
    {
        /// <summary>
        /// Gets or sets The SNMP Event Number.
        /// </summary>
        [XmlAttribute("EventNumber")]
        public string EventNumber { get; set; }

        /// <summary>
        /// Gets or sets priority of the trap alert.
        /// </summary>
        [XmlAttribute("Priority")]
        public string Priority { get; set; }

        /// <summary>
        /// Gets or sets severity of the trap alert.
        /// </summary>
        [XmlAttribute("Severity")]
        public string Severity { get; set; }

        /// <summary>
        /// Gets or sets list of OIDs in string.
        /// </summary>
        [XmlArray("TrapOids")]
        [XmlArrayItem("TrapOid")]
        public List<string> Oids { get; set; }

        /// <summary>
        /// Gets or sets the trap Alert.
        /// </summary>
        [XmlElement("Alert")]
        public Alert Alert { get; set; }

        /// <summary>
        /// Constructor to initialize a Trap Alert Rule.
        /// </summary>
        /// <param name="name">Name of the trap alert rule.</param>
        /// <param name="description">Description of the trap alert rule.</param>
        /// <param name="alert">Alert of the trap alert rule.</param>
        /// <param name="eventNumber">Event number of the trap alert rule.</param>
        /// <param name="priority">Priority of the trap alert rule.</param>
        /// <param name="severity">Severity of the trap alert rule.</param>
        /// <param name="oidList">List of OIDS of the trap alert rule.</param>
        public TrapAlertRule(string name, string description, Alert alert, string eventNumber, string priority, string severity, List<string> oidList)
            : base(name, description)
        {
            // The OID list is kept by reference, so later changes by the caller show up in this
            // rule.
            Alert = alert;
            EventNumber = eventNumber;
            Priority = priority;
            Severity = severity;
            Oids = oidList;
        }

        /// <summary>
        /// Constructor to initialize a Trap Alert Rule.
        /// </summary>
        public TrapAlertRule()
            : base(string.Empty, string.Empty)
        {
            // Every member gets a value, so a rule made by the serializer or the form is never
            // missing a list or an alert.
            Oids = new List<string>();
            Alert = new Alert();
            EventNumber = string.Empty;
            Priority = string.Empty;
            Severity = string.Empty;
        }
    }
}

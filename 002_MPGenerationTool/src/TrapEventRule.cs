namespace MPGenerationTool
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Represent an trap event rule.
    /// </summary>
    [XmlRoot("TrapEventRule")]
    public class TrapEventRule : Rule
    {
        /// <summary>
        /// Gets or sets event number of the trap event rule.
        /// </summary>
        [XmlAttribute("EventNumber")]
        public string EventNumber { get; set; }

        /// <summary>
        /// Gets or sets oids of the trap event rules.
        /// </summary>
        [XmlArray("TrapOids")]
        [XmlArrayItem("TrapOid")]
        public List<string> Oids { get; set; }

        /// <summary>
        /// Constructor to initialize a Trap Event Rule.
        /// </summary>
        /// <param name="name">Name of the trap event rule.</param>
        /// <param name="description">Description of the trap event rule.</param>
        /// <param name="eventNO">Event Number of the trap event rule.</param>
        /// <param name="oidList">List of OIDS of the trap event rule.</param>
        public TrapEventRule(string name, string description, string eventNO, List<string> oidList) : base(name, description)
        {
            // The list passed in is stored as is; a null list stays null.
            EventNumber = eventNO;
            Oids = oidList;
        }

        /// <summary>
        /// Constructor to initialize a Trap Event Rule.
        /// </summary>
        public TrapEventRule() : base(string.Empty, string.Empty)
        {
            // A fresh rule has an empty, not null, OID list, so it can be added to at once.
            EventNumber = string.Empty;
            Oids = new List<string>();
        }
    }
}

/*
 * Defines a rule as a name and description pair that XmlSerializer writes as a Rule element
 * carrying both values as attributes.
 */
namespace MPGenerationTool
{
    [System.Xml.Serialization.XmlRoot("Rule")]
    public class Rule
    {
        [System.Xml.Serialization.XmlAttribute("Name")]
        public string Name
        {
            get;
            set;
        }

        [System.Xml.Serialization.XmlAttribute("Description")]
        public string Description
        {
            get;
            set;
        }

        public Rule(string name, string description)
        {
            Name = name;
            Description = description;
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor; the empty strings keep both
        /// values non-null.
        /// </summary>
        public Rule()
        {
            Name = string.Empty;
            Description = string.Empty;
        }
    }
}

/*
 * Holds a component as XML-serializable data: its type and name, the OIDs it uses, its discovery
 * criteria and its monitoring settings. Validation runs in two steps. ValidateComponentInfo checks
 * the name, the type and the first discovery entry. Validate repeats that check, adds the OID and
 * monitoring checks, and passes the device and component indices on to Monitoring.Validate.
 * DiscoveryOid holds one discovery criterion: an OID name with an optional operator, value and
 * data type that must be given together.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace MPGenerationTool
{
    [XmlRoot("Component")]
    public class Component
    {
        [XmlAttribute("Type")]
        public string Type { get; set; }

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlArrayItem("Oid")]
        [XmlArray("Oids")]
        public List<Oid> OidList { get; set; }

        [XmlArrayItem("DiscoveryOid")]
        [XmlArray("ComponentDiscovery")]
        public List <DiscoveryOid> ComponentDiscovery { get; set; }

        [XmlElement("Monitoring")]
        public Monitoring MonitoringInfo;
        /// <summary>
        /// Parameterless constructor used by XmlSerializer; it leaves ComponentDiscovery empty, so
        /// ValidateComponentInfo fails on such an instance until a discovery entry is added.
        /// </summary>
        public Component()
        {
            Type = string.Empty;
            Name = string.Empty;
            OidList = new List<Oid>();
            ComponentDiscovery = new List <DiscoveryOid>();
            MonitoringInfo = new Monitoring();
        }

        /// <summary>
        /// Seeds one empty DiscoveryOid so that ComponentDiscovery[0] exists for validation and
        /// editing. Its OidName is empty, so ValidateComponentInfo fails until that name is filled
        /// in.
        /// </summary>
        public Component(string componentType)
        {
            Name = string.Empty;
            OidList = new List<Oid>();
            ComponentDiscovery = new List<DiscoveryOid>();
            ComponentDiscovery.Add(new DiscoveryOid());
            MonitoringInfo = new Monitoring();
            Type = componentType;
        }

        /// <summary>
        /// Assigns references rather than copying, so the new instance shares its OID list,
        /// discovery list and Monitoring object with the source, and changes through either one
        /// show in both.
        /// </summary>
        public Component( Component component ) 
        {
            Type = component.Type;
            Name = component.Name;
            OidList = component.OidList;
            MonitoringInfo = component.MonitoringInfo;
            ComponentDiscovery = component.ComponentDiscovery;
        }
        
        public bool ValidateComponentInfo()
        {
            if (string.IsNullOrWhiteSpace(Name) || string.IsNullOrWhiteSpace(Type))
            {
                return false;
            }

            // The Count test runs first so that indexing [0] cannot throw on an empty list. Only
            // the first discovery entry is checked, and any later entries are ignored.
            if (ComponentDiscovery.Count == 0 || !ComponentDiscovery[0].ValidateProperties())
            {
                return false;
            }
            return true;
        }

        public bool Validate(int deviceIndex, int componentIndex)
        {
            if(!ValidateComponentInfo())
            {
                return false;
            }
            // A component with no OIDs is invalid if it has any rule, any monitor or a non-empty
            // discovery OID name.
            if (OidList.Count == 0)
                if(MonitoringInfo.Rules.Count != 0  || MonitoringInfo.Monitors.Count != 0 || ComponentDiscovery[0].OidName.Length != 0)
                    return false;
            if(!MonitoringInfo.Validate( deviceIndex, componentIndex ))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skips the add when an entry with the same OidValue already exists, using case-sensitive
        /// ordinal equality. Adding "1.2" twice leaves one entry, while "1.2" and " 1.2" give two.
        /// </summary>
        public void AddOid(string oid)
        {
            if (!OidList.Any(x => x.OidValue.Equals(oid)))
            {
                OidList.Add(new Oid(oid));
            }
        }

        /// <summary>
        /// Matches on either the display Name or the OidValue and returns the first hit in list
        /// order. Returns null when nothing matches.
        /// </summary>
        public Oid FindOid(string val)
        {
            foreach(Oid oid in OidList)
            {
                if (oid.Name.Equals(val) || oid.OidValue.Equals(val))
                    return oid;
            }
            return null;
        }

    }


    [XmlRoot("DiscoveryOid")]
    public class DiscoveryOid
    {
        [XmlText]
        public string OidName { get; set; }
        
        [XmlAttribute("Operator")]
        public string OperatorValue { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlAttribute("DataType")]
        public string DataType { get; set; }

        public DiscoveryOid()
        {
            OidName = string.Empty;
            OperatorValue = string.Empty;
            Value = string.Empty;
            DataType = string.Empty;
        }

        public DiscoveryOid(string operatorValue, string value, string dataType, string oid)
        {
            OidName = oid;
            OperatorValue = operatorValue;
            Value = value;
            DataType = dataType;
        }

        public bool ValidateProperties()
        {
            if(string.IsNullOrWhiteSpace(OidName))
            {
                return false;
            }

            // The operator, value and data type are all-or-none. All three empty passes, but an
            // operator given with an empty Value fails.
            if(!string.IsNullOrEmpty(OperatorValue) || !string.IsNullOrEmpty(Value) || !string.IsNullOrEmpty(DataType))
            {
                if (string.IsNullOrEmpty(OperatorValue) || string.IsNullOrEmpty(Value) || string.IsNullOrEmpty(DataType))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

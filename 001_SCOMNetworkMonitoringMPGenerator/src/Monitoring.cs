using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Monitoring element.
    ///     <para>The class initializes the variables in the yaml file</para>
    /// </summary>
    public class Monitoring : XmlObject
    {
        #region public variables
            // list of value to represent snmp oid table
            private List<SnmpOid> _snmpOids;
            public bool DirtySnmpOids;
            // list of value to represent perf rules
            private List<PerfRule> _perfRules;
            public bool DirtyPerfRules;
            // list of value to represent for unit monitors
            private List<UnitMonitor> _unitMonitors;
            public bool DirtyUnitMonitors;

            /// <summary>
            /// Gets and sets SnmpOids with property changed
            /// </summary>
            public List<SnmpOid> SnmpOids
            {
                get { return _snmpOids; }
                set
                {
                    DirtySnmpOids = true;
                    _snmpOids = value;
                }
            }

            /// <summary>
            /// Gets and sets PerfRules with property changed
            /// </summary>
            public List<PerfRule> PerfRules
            {
                get { return _perfRules; }
                set
                {
                    DirtyPerfRules = true;
                    _perfRules = value;
                }
            }

            /// <summary>
            /// Gets and sets UnitMonitors with property changed
            /// </summary>
            public List<UnitMonitor> UnitMonitors
            {
                get { return _unitMonitors; }
                set
                {
                    DirtyUnitMonitors = true;
                    _unitMonitors = value;
                }
            }
        #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the Monitoring tag of the yaml file</param>
            public Monitoring(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            ///     Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">the XmlNode recieved by the ctor</param>
            private void InitFromXml(XmlNode inputNode)
            {
                // The OID aliases must be loaded before any rule or monitor is built, since
                // OidExpression resolves alias names through the shared table while parsing.
                SnmpOid.InitOidsWithParentNode(inputNode);
                // XML comments are skipped so they never reach the switch as unknown nodes.
                foreach (
                    var childNode in
                        inputNode.ChildNodes.Cast<XmlNode>().Where(childNode => childNode.GetType() != typeof (XmlComment)))
                {
                    switch (childNode.Name)
                    {
                        case "Rules":
                            InitRules(childNode);
                            break;
                        case "Monitors":
                            InitMonitors(childNode);
                            break;
                        // Unknown children are only logged at debug level; they never stop the
                        // load.
                        default:
                            Log4Test.LogDebug("Unidentified xml node: " + childNode.OuterXml);
                            break;
                    }
                }
            }

            /// <summary>
            ///     Initialize Rules Xml node
            /// </summary>
            /// <param name="rulesNode">
            ///     PerfRule Xml node
            /// </param>
            private void InitRules(XmlNode rulesNode)
            {
                var perfRulesNodes = rulesNode.SelectNodes("PerfRule");
                if (perfRulesNodes != null)
                {
                    // The list is created once and reused, so several Rules elements all append
                    // into the same list.
                    if (PerfRules == null)
                    {
                        PerfRules = new List<PerfRule>();
                    }
                    foreach (XmlNode perfRuleNode in perfRulesNodes)
                    {
                        // A node the factory builds as another type comes back null from the cast
                        // and is still added.
                        PerfRules.Add(XmlObjectFactory.CreateXmlObject(perfRuleNode) as PerfRule);
                    }
                }
            }

            /// <summary>
            ///     Initialize Monitors Xml node
            /// </summary>
            /// <param name="monitorsNode">
            ///     UnitMonitors Xml node
            /// </param>
            private void InitMonitors(XmlNode monitorsNode)
            {
                // Created even when the Monitors node has no children, which sets the dirty flag
                // and makes Validate walk an empty list.
                if (UnitMonitors == null)
                {
                    UnitMonitors = new List<UnitMonitor>();
                }
                foreach (
                    var monitorNode in
                        monitorsNode.ChildNodes.Cast<XmlNode>().Where(monitorNode => !(monitorNode is XmlComment)))
                {
                    var unitMonitor = XmlObjectFactory.CreateXmlObject(monitorNode) as UnitMonitor;
                    if (unitMonitor != null)
                    {
                        UnitMonitors.Add(unitMonitor);
                    }
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // The dirty flag stands for "list was assigned"; it is only set through the property
            // setter, so a null list never reaches these loops.
            if (DirtyPerfRules)
            {
                foreach (var perfRule in PerfRules)
                {
                    perfRule.Validate();
                }
            }
            if (DirtyUnitMonitors)
            {
                foreach (var unitMonitor in UnitMonitors)
                {
                    unitMonitor.Validate();
                }
            }
        }
    }
}

using System.Collections.Generic;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Monitoring element. Inherits Monitoring.
    /// </summary>
    public class DeviceMonitoring : Monitoring
    {
        #region public variables
            // list of value to represent for trap event rules
            private List<TrapEventRule> _trapEventRules;
            public bool DirtyTrapEventRules;
            // list of value to represent for trap alert rules
            private List<TrapAlertRule> _trapAlertRules;
            public bool DirtyTrapAlertRules;

            /// <summary>
            /// Gets and sets TrapEventRules with property changed
            /// </summary>
            public List<TrapEventRule> TrapEventRules
            {
                get { return _trapEventRules; }
                set
                {
                    DirtyTrapEventRules = true;
                    _trapEventRules = value;
                }
            }

            /// <summary>
            /// Gets and sets TrapAlertRules with property changed
            /// </summary>
            public List<TrapAlertRule> TrapAlertRules
            {
                get { return _trapAlertRules; }
                set
                {
                    DirtyTrapAlertRules = true;
                    _trapAlertRules = value;
                }
            }
        #endregion

        #region ctors
            /// <summary>
            /// Constructor for DeviceMonitoring
            /// </summary>
            /// <param name="inputNode">contains the value given in the Monitoring tag of the yaml file</param>
            public DeviceMonitoring(XmlNode inputNode) : base(inputNode)
            {
                // The base constructor has already run its own InitFromXml, so only the trap rules
                // are read here; the base's Rules handling picks up PerfRule children of the same
                // node.
                InitFromXml(inputNode);
            }

            /// <summary>
            ///     Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">the XmlNode recieved by the ctor</param>
            private void InitFromXml(XmlNode inputNode)
            {
                // Only the first Rules element is read for trap rules, unlike the base class,
                // which handles every Rules child.
                var rulesNode = inputNode.SelectSingleNode("Rules");
                if (rulesNode == null)
                {
                    return;
                }

                InitRules(rulesNode);
            }

            /// <summary>
            ///     Initialize Rules Xml node for DeviceMonitoring
            /// </summary>
            /// <param name="rulesNode">
            ///     TrapEventRule and TrapAlertRule Xml node
            /// </param>
            private void InitRules(XmlNode rulesNode)
            {
                var trapEventRulesNodes = rulesNode.SelectNodes("TrapEventRule");
                // SelectNodes returns an empty list, not null, when nothing matches, so the list
                // is normally created even with no trap event rules.
                if (trapEventRulesNodes != null)
                {
                    if (TrapEventRules == null)
                    {
                        TrapEventRules = new List<TrapEventRule>();
                    }
                    foreach (XmlNode trapEventRuleNode in trapEventRulesNodes)
                    {
                        TrapEventRules.Add(XmlObjectFactory.CreateXmlObject(trapEventRuleNode) as TrapEventRule);
                    }
                }

                // TrapAlertRule is a subclass of TrapEventRule but is selected by its own element
                // name, so alert rules never land in the event list.
                var trapAlertRulesNodes = rulesNode.SelectNodes("TrapAlertRule");
                if (trapAlertRulesNodes != null)
                {
                    if (TrapAlertRules == null)
                    {
                        TrapAlertRules = new List<TrapAlertRule>();
                    }
                    foreach (XmlNode trapAlertRuleNode in trapAlertRulesNodes)
                    {
                        TrapAlertRules.Add(XmlObjectFactory.CreateXmlObject(trapAlertRuleNode) as TrapAlertRule);
                    }
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first so perf rule and unit monitor errors are logged before
            // trap rule errors.
            base.Validate();

            if (DirtyTrapEventRules)
            {
                foreach (var trapEventRule in TrapEventRules)
                {
                    trapEventRule.Validate();
                }
            }

            if (DirtyTrapAlertRules)
            {
                foreach (var trapAlertRule in TrapAlertRules)
                {
                    trapAlertRule.Validate();
                }
            }
        }
    }
}

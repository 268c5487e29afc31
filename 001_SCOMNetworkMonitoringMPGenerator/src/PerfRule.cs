using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Perfrule element.
    ///     <para> Initializes the variables of the yaml file</para>
    /// </summary>
    public class PerfRule : XmlObject
    {
        #region public variables
            // public child node object for perf rules to store the SNMPOidExpr
            public bool DirtySnmpOidExpr;
            private OidExpression _snmpOidExpr;
            public OidExpression SnmpOidExpr
            {
                get { return _snmpOidExpr; }
                set
                {
                    _snmpOidExpr = value;
                    DirtySnmpOidExpr = true;
                }
            }
        #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the PerfRule tag of the yaml file</param>
            public PerfRule(XmlNode inputNode) : base(inputNode)
            {
                // Built in the constructor, so undeclared aliases and bracket errors are logged at
                // load time, not in Validate.
                SnmpOidExpr = new OidExpression(inputNode.InnerText.Trim());
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // The expression itself is not rechecked here.
            ValidateName("PerfRule");
            ValidateDescription();
        }
    }
}

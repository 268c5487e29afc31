using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     MonitorExpression element.
    /// </summary>
    public class MonitorExpression : XmlObject
    {
        #region public variables
            // public value to store state in the SCOM script
            private StateEnum _state;
            public bool DirtyState;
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
            // public value to store an existing conditionExpressions in the SCOM script
            private ConditionExpr _expression;
            public bool DirtyExpression;

            /// <summary>
            /// Gets and sets State with property changed
            /// </summary>
            public StateEnum State
            {
                get { return _state; }
                set
                {
                    DirtyState = true;
                    _state = value;
                }
            }

            /// <summary>
            /// Gets and sets Expression with property changed
            /// </summary>
            public ConditionExpr Expression
            {
                get { return _expression; }
                set
                {
                    DirtyExpression = true;
                    _expression = value;
                }
            }

            #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the Monitoring tag of the yaml file</param>
            public MonitorExpression(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            ///     Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">
            ///     the XmlNode recieved by the ctor
            /// </param>
            private void InitFromXml(XmlNode inputNode)
            {
                StateEnum parsedState;
                // A missing State attribute logs nothing here; Validate reports it instead.
                if (inputNode.Attributes != null && inputNode.Attributes["State"] != null &&
                    inputNode.Attributes["State"].Value != null)
                {
                    if (Enum.TryParse(inputNode.Attributes["State"].Value.Trim(), true, out parsedState))
                    {
                        State = parsedState;
                    }
                    else
                    {
                        DiagnosticObj.LogError(ExceptionId.InvalidStateAttr, inputNode.Attributes["State"].Value.Trim());
                    }
                }

                // Without an Expression child neither Expression nor SnmpOidExpr is set, and
                // Validate reports the missing child.
                var conditionExprNode = inputNode.SelectSingleNode("Expression");
                if (conditionExprNode == null)
                {
                    return;
                }
                Expression = new ConditionExpr(conditionExprNode);
                // InnerText includes the text of the Expression child as well as the node's own
                // text.
                SnmpOidExpr = new OidExpression(inputNode.InnerText.Trim());
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            if (!DirtyState)
            {
                DiagnosticObj.LogError(ExceptionId.MonExpAttrNotFound, "State");
            }
            
            // The node name passed is what the condition's error messages report as the parent.
            if (DirtyExpression)
            {
                Expression.Validate("Expression");
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.ChildNodeNotFound, "Expression", "MonitorExpression");
            }
        }
    }
}

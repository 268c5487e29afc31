/*
 * Parses one condition (an operator, a value and a data type) from the attributes of an XML node,
 * and later checks that all three were supplied. Each field has a Dirty flag that only its setter
 * raises, so Validate can tell a parsed value from the enum default or null. The constructor runs
 * the base constructor and then InitFromXml. InitFromXml skips blank attributes and logs any that
 * fail to parse, leaving their flags false. Validate(nodeName) then reports every field that is
 * still unset and checks Value for invalid XML characters.
 */
using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     ConditionExpr element.
    /// </summary>
    public class ConditionExpr : XmlObject
    {
        #region public variables
            // public value to store oparater in the SCOM script
            private OperatorEnum _operator;
            /// <summary>
            /// _operator starts at OperatorEnum's zero value, so only this flag, not the value,
            /// shows whether an Operator attribute was accepted.
            /// </summary>
            public bool DirtyOperator;
            // public value to store value in the SCOM script
            private string _value;
            /// <summary>
            /// Stays false when the Value attribute is absent or blank, which is when Validate
            /// reports Value as missing.
            /// </summary>
            public bool DirtyValue;
            // public value to store Datatype in the SCOM script
            private DataTypeEnum _dataType;
            public bool DirtyDataType;

            /// <summary>
            /// Gets and sets Operator with property changed
            /// </summary>
            public OperatorEnum Operator
            {
                get { return _operator; }
                set
                {
                    // The flag is raised even when the assigned value equals the default, because
                    // any assignment counts as supplied.
                    DirtyOperator = true;
                    _operator = value;
                }
            }

            /// <summary>
            /// Gets and sets Value with property changed
            /// </summary>
            public string Value
            {
                get { return _value; }
                set
                {
                    DirtyValue = true;
                    _value = value;
                }
            }

            /// <summary>
            /// Gets and sets DataType with property changed
            /// </summary>
            public DataTypeEnum DataType
            {
                get { return _dataType; }
                set
                {
                    DirtyDataType = true;
                    _dataType = value;
                }
            }

            #endregion

            /// <summary>
            /// Gets value if operator is regex or not
            /// </summary>
            public bool RegExOperator
            {
                get
                {
                    // True for the two substring operators and the two regular-expression
                    // operators; any other operator gives false.
                    switch (Operator)
                    {
                        case OperatorEnum.ContainsSubstring:
                        case OperatorEnum.MatchesRegularExpression:
                        case OperatorEnum.DoesNotContainSubstring:
                        case OperatorEnum.DoesNotMatchRegularExpression:
                            return true;
                        default:
                            return false;
                    }
                }
            }
        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the Monitoring tag of the yaml file</param>
            public ConditionExpr(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            /// Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">the XmlNode recieved by the ctor</param>
            private void InitFromXml(XmlNode inputNode)
            {
                // With no attributes every flag stays false, so Validate later reports Operator,
                // Value and DataType as missing.
                if (inputNode.Attributes == null)
                {
                    return;
                }
                foreach (XmlAttribute attrib in inputNode.Attributes)
                {
                    switch (attrib.Name)
                    {
                        case "Operator":
                            // A blank attribute is skipped rather than logged, so the only error
                            // it produces is the IncompleteCondExpr from Validate.
                            if (string.IsNullOrWhiteSpace(attrib.Value))
                            {
                                break;
                            }
                            OperatorEnum parsedOperator;
                            // The parse ignores case and runs on the trimmed text, so "
                            // containssubstring " becomes ContainsSubstring. Enum.TryParse also
                            // accepts numeric strings.
                            if (Enum.TryParse(attrib.Value.Trim(), true, out parsedOperator))
                            {
                                Operator = parsedOperator;
                            }
                            else
                            {
                                // The operator stays unset, so this node gets two errors:
                                // InvalidOpAttr here and IncompleteCondExpr for Operator in
                                // Validate.
                                DiagnosticObj.LogError(ExceptionId.InvalidOpAttr, attrib.Value);
                            }
                            break;

                        case "Value":
                            if (string.IsNullOrWhiteSpace(attrib.Value))
                            {
                                break;
                            }
                            // Stored as trimmed text only; it is not checked against DataType
                            // here.
                            Value = attrib.Value.Trim();
                            break;

                        case "DataType":
                            if (string.IsNullOrWhiteSpace(attrib.Value))
                            {
                                break;
                            }
                            DataTypeEnum parsedDataType;
                            if (attrib.Value != null && Enum.TryParse(attrib.Value.Trim(), true, out parsedDataType))
                            {
                                DataType = parsedDataType;
                            }
                            else
                            {
                                DiagnosticObj.LogError(ExceptionId.InvalidDtAttr, attrib.Value);
                            }

                            break;

                        default:
                            // Unknown attributes are only logged at debug level and do not count
                            // as errors.
                            Log4Test.LogDebug("Unidentified xml attribute: " + attrib.Name);
                            break;
                    }
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        /// <param name="nodeName">gets name of the parent Node</param>
        public void Validate(string nodeName)
        {
            // The checks are independent, so one call can log up to three IncompleteCondExpr
            // errors, each naming the parent node.
            if (!DirtyOperator)
            {
                DiagnosticObj.LogError(ExceptionId.IncompleteCondExpr, nodeName, "Operator");
            }
            if (!DirtyValue)
            {
                DiagnosticObj.LogError(ExceptionId.IncompleteCondExpr, nodeName, "Value");
            }
            else
            {
                // Runs only when Value was set, because an unset Value is null and already
                // reported.
                CheckForInvalidXMLChars("Value", Value);
            }
            if (!DirtyDataType)
            {
                DiagnosticObj.LogError(ExceptionId.IncompleteCondExpr, nodeName, "DataType");
            }
        }
    }
}

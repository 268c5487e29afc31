using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     TrapAlertRule element inherits TrapEventRule.
    ///     <para>Represents the alert to he created when the even occurs.</para>
    /// </summary>
    public class TrapAlertRule : TrapEventRule
    {
        #region public variables
            // public variable to represent priority
            private PriorityEnum _priority;
            public bool DirtyPriority;
            // public variable to represent severity level
            private SeverityEnum _severity;
            public bool DirtySeverity;

            // public alert object represents the alert in core
            private Alert _alert;
            public bool DirtyAlert;


            /// <summary>
            /// Gets and sets Priority with property changed
            /// </summary>
            public PriorityEnum Priority
            {
                get { return _priority; }
                set
                {
                    DirtyPriority = true;
                    _priority = value;
                }
            }

            /// <summary>
            /// Gets and sets Severity with property changed
            /// </summary>
            public SeverityEnum Severity
            {
                get { return _severity; }
                set
                {
                    DirtySeverity = true;
                    _severity = value;
                }
            }

            /// <summary>
            /// Gets and sets Alert with property changed
            /// </summary>
            public Alert Alert
            {
                get { return _alert; }
                set
                {
                    DirtyAlert = true;
                    _alert = value;
                }
            }
            

            #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the TrapAlertRule tag of the yaml file</param>
            public TrapAlertRule(XmlNode inputNode) : base(inputNode)
            {
                // Runs after the base constructor has read TrapOids and EventNumber.
                InitFromXml(inputNode);
            }

            /// <summary>
            /// Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">
            ///     the XmlNode recieved by the ctor
            /// </param>
            private void InitFromXml(XmlNode inputNode)
            {
                // Only the first Alert child is used.
                var alertNode = inputNode.SelectSingleNode("Alert");
                if (alertNode != null)
                {
                    Alert = XmlObjectFactory.CreateXmlObject(alertNode) as Alert;
                }

                if (inputNode.Attributes == null)
                {
                    return;
                }

                foreach (XmlAttribute attrib in inputNode.Attributes)
                {
                    switch (attrib.Name)
                    {
                        case "Priority":
                            PriorityEnum priority;
                            // Parsing ignores case but not surrounding spaces, unlike
                            // ConditionExpr.
                            if (Enum.TryParse(attrib.Value, true, out priority))
                            {
                                Priority = priority;
                            }
                            else
                            {
                                DiagnosticObj.LogError(ExceptionId.InvalidAttribValue, attrib.Value, "Priority");
                            }
                            break;

                        case "Severity":
                            SeverityEnum severity;
                            if (!Enum.TryParse(attrib.Value, true, out severity))
                            {
                                DiagnosticObj.LogError(ExceptionId.InvalidAttribValue, attrib.Value, "Severity");
                            }
                            else
                            {
                                Severity = severity;
                            }

                            break;

                        default:
                            // EventNumber and other base attributes also land here and are logged
                            // as skipped.
                            Log4Test.LogDebug("TrapAlertRule attribute skipped: " + attrib.Name);
                            break;
                    }
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // Base Validate is not called; its checks are repeated here under the TrapAlertRule
            // name.
            ValidateName("TrapAlertRule");
            if (DirtyAlert)
            {
                Alert.Validate();
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.ChildNodeNotFound, "Alert", "TrapAlertRule");
            }

            if (!DirtyEventNumber)
            {
                DiagnosticObj.LogError(ExceptionId.NodeAttribNotSpec, "EventNumber", "TrapAlertRule");
            }

            if (!DirtyPriority)
            {
                DiagnosticObj.LogError(ExceptionId.NodeAttribNotSpec, "Priority", "TrapAlertRule");
            }

            if (!DirtySeverity)
            {
                DiagnosticObj.LogError(ExceptionId.NodeAttribNotSpec, "Severity", "TrapAlertRule");
            }

            ValidateDescription();
        }
    }
}

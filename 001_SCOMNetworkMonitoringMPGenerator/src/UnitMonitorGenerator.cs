/*
 * Turns a parsed unit monitor definition into monitor XML with two or three SNMP-polled states. It
 * appends that XML to the wrapper document together with its display strings and an alert string
 * resource. GenerateMpXml picks the two- or three-state template according to
 * DirtyThirdExpression. It fills in IDs, the target class and the SNMP var binds with
 * string.Format, then parses the text into a node. It then inserts each state's condition under
 * that node's empty Configuration/...Expression element. The component-or-device context and all
 * IDs come from XmlConfigObj, so its InsideComponent flag must already describe the object being
 * generated.
 */
using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class UnitMonitorGenerator : XmlGenerator
    {
        /// <summary>
        /// Placeholders: {0} monitor ID, {1} target class ID, {2} the "$Target/..." prefix for the
        /// node properties, {3} and {4} the var binds of the two states, {5} the alert message ID,
        /// {6} the alert parameter, and {7} and {8} the health states. The monitor type ID is fixed
        /// here. Both Expression elements are left empty so the conditions can be appended as nodes
        /// after parsing.
        /// </summary>
        private const string UnitMonitor2StateTemplate = @"<UnitMonitor ID=""{0}"" Accessibility=""Public"" Enabled=""true"" Target=""{1}"" ParentMonitorID=""SystemHealth!System.Health.PerformanceState"" Remotable=""true"" Priority=""Normal"" TypeID=""NetworkLibrary!System.NetworkManagement.SnmpProbe.2SingleEvent2StateMonitorType"" ConfirmDelivery=""false"">
        <Category>PerformanceHealth</Category>
        <AlertSettings AlertMessage=""{5}"">
          <AlertOnState>Error</AlertOnState>
          <AutoResolve>true</AutoResolve>
          <AlertPriority>Normal</AlertPriority>
          <AlertSeverity>MatchMonitorHealth</AlertSeverity>
          <AlertParameters>
            <AlertParameter1>{6}</AlertParameter1>
          </AlertParameters>
        </AlertSettings>
        <OperationalStates>
          <OperationalState ID=""UnderThreshold"" MonitorTypeStateID=""FirstEventRaised"" HealthState=""{7}"" />
          <OperationalState ID=""OverThreshold"" MonitorTypeStateID=""SecondEventRaised"" HealthState=""{8}"" />
        </OperationalStates>
        <Configuration>
          <FirstInterval>300</FirstInterval>
          <FirstIP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</FirstIP>
          <FirstVersion>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</FirstVersion>
          <FirstSnmpVarBinds>
            {3}
          </FirstSnmpVarBinds>
          <FirstExpression>
          </FirstExpression>
          <SecondInterval>300</SecondInterval>
          <SecondIP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</SecondIP>
          <SecondVersion>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</SecondVersion>
          <SecondSnmpVarBinds>
            {4}
          </SecondSnmpVarBinds>
          <SecondExpression>
          </SecondExpression>
          <NoOfRetries>3</NoOfRetries>
          <Timeout>3500</Timeout>
          <Port>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/PortNumber$</Port>
        </Configuration>
      </UnitMonitor>";
        /// <summary>
        /// Uses the same numbering as the two-state template and adds {9} for the third health
        /// state, {10} for the third state's var binds and {11} for the monitor type ID. That ID is
        /// filled from ThreeStMonitorTypeId rather than being fixed.
        /// </summary>
        private const string UnitMonitor3StateTemplate = @"<UnitMonitor ID=""{0}"" Accessibility=""Public"" Enabled=""true"" Target=""{1}"" ParentMonitorID=""SystemHealth!System.Health.PerformanceState"" Remotable=""true"" Priority=""Normal"" TypeID=""{11}"" ConfirmDelivery=""false"">
        <Category>PerformanceHealth</Category>
        <AlertSettings AlertMessage=""{5}"">
          <AlertOnState>Error</AlertOnState>
          <AutoResolve>true</AutoResolve>
          <AlertPriority>Normal</AlertPriority>
          <AlertSeverity>MatchMonitorHealth</AlertSeverity>
          <AlertParameters>
            <AlertParameter1>{6}</AlertParameter1>
          </AlertParameters>
        </AlertSettings>
        <OperationalStates>
          <OperationalState ID=""UnderThreshold"" MonitorTypeStateID=""FirstEventRaised"" HealthState=""{7}"" />
          <OperationalState ID=""ThresholdWarning"" MonitorTypeStateID=""SecondEventRaised"" HealthState=""{8}"" />
          <OperationalState ID=""OverThreshold"" MonitorTypeStateID=""ThirdEventRaised"" HealthState=""{9}"" />
        </OperationalStates>
        <Configuration>
          <FirstInterval>300</FirstInterval>
          <FirstIP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</FirstIP>
          <FirstVersion>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</FirstVersion>
          <FirstSnmpVarBinds>
            {3}
          </FirstSnmpVarBinds>
          <FirstExpression>
          </FirstExpression>
          <SecondInterval>300</SecondInterval>
          <SecondIP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</SecondIP>
          <SecondVersion>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</SecondVersion>
          <SecondSnmpVarBinds>
            {4}
          </SecondSnmpVarBinds>
          <SecondExpression>
          </SecondExpression>
          <ThirdInterval>300</ThirdInterval>
          <ThirdIP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</ThirdIP>
          <ThirdVersion>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</ThirdVersion>
          <ThirdSnmpVarBinds>
            {10}
          </ThirdSnmpVarBinds>
          <ThirdExpression>
          </ThirdExpression>
          <NoOfRetries>3</NoOfRetries>
          <Timeout>3500</Timeout>
          <Port>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/PortNumber$</Port>
        </Configuration>
      </UnitMonitor>";
        /// <summary>
        /// One var bind per OID, with {0} as the full OID, including the component suffix when
        /// there is one. Several var binds are concatenated into a single string that goes into the
        /// template's var bind slot.
        /// </summary>
        private const string SnmpVarBind = @"<SnmpVarBind>
                                      <OID>{0}</OID>
                                      <Syntax>0</Syntax>
                                      <Value VariantType=""8"" />
                                      </SnmpVarBind>";
        /// <summary>
        /// {0} is the data type, {1} is the operand XML produced by BuildExp (wrapped in
        /// NumericValue), {2} is the operator and {3} is the comparison value.
        /// </summary>
        private const string SimpleExprTemplate = @"<SimpleExpression>
              <ValueExpression>
              <NumericValue>
                {1}
               </NumericValue>
              </ValueExpression>
              <Operator>{2}</Operator>
              <ValueExpression>
                <Value Type=""{0}"">{3}</Value>
              </ValueExpression>
            </SimpleExpression>";

        /// <summary>
        /// Unlike the simple template, {0} is not used and the operand XML sits directly in
        /// ValueExpression. {3} becomes the regular expression pattern instead of a typed value.
        /// </summary>
        private const string RegExExprTemplate = @"<RegExExpression>
              <ValueExpression>
               {1}
              </ValueExpression>
              <Operator>{2}</Operator>
              <Pattern>{3}</Pattern>
            </RegExExpression>";
        #region Constants

        /// <summary>
        /// These paths are relative to the UnitMonitor root element of the parsed template, which
        /// is why the node must exist before the expressions are appended.
        /// </summary>
        private const string FirstExprPath = "Configuration/FirstExpression";
        private const string SecondExprPath = "Configuration/SecondExpression";
        private const string ThirdExprPath = "Configuration/ThirdExpression";
        /// <summary>
        /// Appended to every OID when monitoring a component. For example, "1.3.6.1.2.1.2.2.1.10"
        /// becomes "1.3.6.1.2.1.2.2.1.10.$Target/Property[...LogicalDevice]/Index$", so each
        /// component instance is polled at its own index.
        /// </summary>
        private const string ComponentOidSuffix = ".$Target/Property[Type=\"NetworkLibrary!System.NetworkManagement.LogicalDevice\"]/Index$";
        /// <summary>
        /// A component target reaches the node's SNMP address, version and port through its host,
        /// while a node target reads them from its own properties.
        /// </summary>
        private const string TargetHostProp = "$Target/Host/Property";
        private const string TargetProp = "$Target/Property";
        /// <summary>
        /// "{0}" is the OID to look up; BuildExp reads each OID operand through it. The single
        /// quotes mean OIDs must not contain a quote.
        /// </summary>
        internal const string OidValue = "SnmpVarBinds/SnmpVarBind[OID='{0}']/Value";
        private const string MonitorsPath = "Monitoring/Monitors";
        private const string AlertIdSuffix = "_AlertMessage";
        private const string AlertNameSuffix = " Alert";
        /// <summary>
        /// The doubled braces survive formatting as a literal "{0}". For a monitor named "CPU" this
        /// produces "CPU Alert issued for {0}".
        /// </summary>
        private const string AlertDescTemplate = "{0} Alert issued for {{0}}";
        private const string ComponentAlertParam = "$Target/Host/Property[Type=\"System!System.Entity\"]/DisplayName$";
        private const string NodeAlertParam = "$Target/Property[Type=\"System!System.Entity\"]/DisplayName$";

        #endregion

        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            // Objects of any other type are ignored silently, as are monitors that lack either of
            // the two required state expressions.
            var unitMonitor = xmlObject as UnitMonitor;
            if (unitMonitor == null)
            {
                return;
            }
            var firstExpr = unitMonitor.FirstExpression;
            var secondExpr = unitMonitor.SecondExpression;
            var thirdExpr = unitMonitor.ThirdExpression;
            if (firstExpr == null || secondExpr == null)
            {
                return;
            }
            // All four context values switch on the same InsideComponent flag, so the OIDs, target
            // class, host path and alert parameter always agree with one another.
            var oidSuffix = XmlConfigObj.InsideComponent ? ComponentOidSuffix : string.Empty;
            // A new ID is generated on every call, so generating the same definition twice yields
            // two distinct monitors.
            var monitorId = XmlConfigObj.GetNewMonitorId();
            var classId = XmlConfigObj.InsideComponent ? XmlConfigObj.GetComponentClassId() : XmlConfigObj.GetDeviceClassId();
            var targetHost = XmlConfigObj.InsideComponent ? TargetHostProp : TargetProp;

            // An empty OidList leaves this as an empty string, which produces an empty var bind
            // element.
            var oidValues1 = String.Empty;
            foreach (var oid in firstExpr.SnmpOidExpr.OidList)
            {
                oidValues1 += string.Format(SnmpVarBind, oid + oidSuffix);
            }

            var oidValues2 = String.Empty;
            foreach (var oid in secondExpr.SnmpOidExpr.OidList)
            {
                oidValues2 += string.Format(SnmpVarBind, oid + oidSuffix);
            }

            // The alert ID is derived from the monitor ID, so it is unique for each monitor and
            // links the AlertMessage attribute to the display string and resource created at the
            // end.
            var alertId = monitorId + AlertIdSuffix;
            var alertParam = XmlConfigObj.InsideComponent ? ComponentAlertParam : NodeAlertParam;
            
            string unitMonitorStr;
            var oidValues3 = String.Empty;
            // The third expression is only read when DirtyThirdExpression is set. Otherwise it
            // stays empty and the two-state template is used.
            if (unitMonitor.DirtyThirdExpression)
            {
                foreach (var oid in thirdExpr.SnmpOidExpr.OidList)
                {
                    oidValues3 += string.Format(SnmpVarBind, oid + oidSuffix);
                }
            }

            if (unitMonitor.DirtyThirdExpression)
            {
                // The argument order must match the template's placeholder numbers. Here {9} is
                // the third state, {10} the third var binds and {11} the shared three-state
                // monitor type ID.
                unitMonitorStr = string.Format(UnitMonitor3StateTemplate, monitorId, classId, targetHost,
                    oidValues1, oidValues2, alertId, alertParam, firstExpr.State, secondExpr.State, thirdExpr.State,
                    oidValues3, XmlConfigObj.ThreeStMonitorTypeId);
            }
            else
            {
                unitMonitorStr = string.Format(UnitMonitor2StateTemplate, monitorId, classId, targetHost,
                    oidValues1, oidValues2, alertId, alertParam, firstExpr.State, secondExpr.State);
            }

            // All fields are formatted into the template before parsing, so any markup characters
            // in the inserted values become part of the parsed XML.
            var monitorNode = XmlUtil.StringToXmlNode(unitMonitorStr);

            // BuildXML's result is itself used as a format string and filled with the data type as
            // {0} and the OID suffix as {1}. A literal brace in it would therefore break
            // formatting.
            var bldXml1 = string.Format(BuildExp.BuildXML(firstExpr.SnmpOidExpr.strRPN, firstExpr.SnmpOidExpr.OrigExp),
                firstExpr.Expression.DataType, oidSuffix);
            // The RegExOperator flag alone decides which template is used. The operator and value
            // fill the same slots in both templates.
            var exprTemplate1 = firstExpr.Expression.RegExOperator ? RegExExprTemplate : SimpleExprTemplate;
            var expressionString1 = string.Format(exprTemplate1, firstExpr.Expression.DataType, bldXml1,
                firstExpr.Expression.Operator, firstExpr.Expression.Value);
            // Appends the filled condition as a child of FirstExpression inside the monitor node.
            XmlUtil.AppendChildXmlString(monitorNode, FirstExprPath, expressionString1);
            
            var bldXml2 = string.Format(BuildExp.BuildXML(secondExpr.SnmpOidExpr.strRPN, secondExpr.SnmpOidExpr.OrigExp),
                secondExpr.Expression.DataType, oidSuffix);
            var exprTemplate2 = secondExpr.Expression.RegExOperator ? RegExExprTemplate : SimpleExprTemplate;
            var expressionString2 = string.Format(exprTemplate2, secondExpr.Expression.DataType, bldXml2, 
                secondExpr.Expression.Operator, secondExpr.Expression.Value);
            XmlUtil.AppendChildXmlString(monitorNode, SecondExprPath, expressionString2);

            // This must use the same condition as the template choice, because ThirdExprPath only
            // exists in the three-state template.
            if (unitMonitor.DirtyThirdExpression)
            {
                var bldXml3 = string.Format(BuildExp.BuildXML(thirdExpr.SnmpOidExpr.strRPN, thirdExpr.SnmpOidExpr.OrigExp),
                    thirdExpr.Expression.DataType, oidSuffix);
                var exprTemplate3 = thirdExpr.Expression.RegExOperator ? RegExExprTemplate : SimpleExprTemplate;
                var expressionString3 = string.Format(exprTemplate3, thirdExpr.Expression.DataType, bldXml3,
                    thirdExpr.Expression.Operator, thirdExpr.Expression.Value);
                XmlUtil.AppendChildXmlString(monitorNode, ThirdExprPath, expressionString3);
            }
           
            // The monitor is attached to the wrapper only after all its expressions are in place.
            XmlUtil.AppendChildXmlNode(wrapperXml, MonitorsPath, monitorNode);
            // An unset description is passed as an empty string rather than null.
            DisplayStringHelper.GenerateDisplayString(wrapperXml, monitorId, unitMonitor.Name,
                unitMonitor.DirtyDescription ? unitMonitor.Description : string.Empty);

            // For a monitor named "CPU", the alert display name is "CPU Alert".
            var alertName = unitMonitor.Name + AlertNameSuffix;
            var alertDesc = string.Format(AlertDescTemplate, unitMonitor.Name);
            DisplayStringHelper.GenerateDisplayString(wrapperXml, alertId, alertName, alertDesc);
            DisplayStringHelper.GenerateStringResource(wrapperXml, alertId);
            
        }
    }
}

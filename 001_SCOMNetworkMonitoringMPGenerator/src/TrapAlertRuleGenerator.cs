/*
 * Builds an SNMP trap rule that raises an alert, targeted at the current device class. It appends
 * the rule along with display strings for the rule and its alert message, plus a string resource
 * for that message. The alert message ID is derived from the rule ID, so each rule gets its own
 * message. OID filters and numbered alert parameters are put into the template as concatenated XML
 * fragments.
 */
#region Using Directives

using System;
using System.Linq;
using System.Xml;

#endregion
namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class TrapAlertRuleGenerator: XmlGenerator
    {
        #region Constants

        /// <summary>
        /// {4} and {5} receive the numeric values of priority and severity. {6} is the alert
        /// message ID, and {7} holds the AlertParameterN elements.
        /// </summary>
        private const string TrapAlertRuleTemplate = @"<Rule ID=""{0}"" Enabled=""true"" Target=""{1}"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"" DiscardLevel=""100"">
        <Category>Alert</Category>
        <DataSources>
          <DataSource ID=""DS"" TypeID=""NetworkLibrary!System.NetworkManagement.SnmpTrapEventProvider"">
            <IP>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</IP>
            <OIDProps>{2}</OIDProps>
            <EventOriginId>$Target/Id$</EventOriginId>
            <PublisherId>$Target/Id$</PublisherId>
            <PublisherName>Snmp Event</PublisherName>
            <Channel>SnmpEvent</Channel>
            <LoggingComputer />
            <EventNumber>{3}</EventNumber>
            <EventCategory>5</EventCategory>
            <EventLevel>10</EventLevel>
            <UserName />
            <Params />
          </DataSource>
        </DataSources>
        <WriteActions>
          <WriteAction ID=""Alert"" TypeID=""SystemHealth!System.Health.GenerateAlert"">
            <Priority>{4}</Priority>
            <Severity>{5}</Severity>
            <AlertName></AlertName>
            <AlertDescription></AlertDescription>
            <AlertOwner />
            <AlertMessageId>$MPElement[Name='{6}']$</AlertMessageId>
            <AlertParameters>{7}</AlertParameters>
            <Suppression />
            <Custom1 />
            <Custom2 />
            <Custom3 />
            <Custom4 />
            <Custom5 />
            <Custom6 />
            <Custom7 />
            <Custom8 />
            <Custom9 />
            <Custom10 />
          </WriteAction>
        </WriteActions>
      </Rule>";

        private const string OidPropTemplate = @"<OIDProp>{0}</OIDProp>";

        /// <summary>
        /// The element name carries the position; for example, index 2 and value x give
        /// &lt;AlertParameter2&gt;x&lt;/AlertParameter2&gt;.
        /// </summary>
        private const string AlertParamTemplate = @"<AlertParameter{0}>{1}</AlertParameter{0}>";

        private const string RulesPath= "Monitoring/Rules";

        private const string AlertIdSuffix = "_AlertMessage";

        #endregion

        #region Methods

        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            var trapAlertRule = xmlObject as TrapAlertRule;
            
            if (trapAlertRule == null)
            {
                return;
            }

            string ruleId = XmlConfigObj.GetNewRuleId();
            
            // For example, rule ID R gives alert message ID R_AlertMessage. The display string and
            // string resource below both use this ID.
            string alertId = ruleId + AlertIdSuffix;
            
            // Priority and Severity are cast to int, so the rule holds their numeric values rather
            // than enum names.
            var ruleString = string.Format(TrapAlertRuleTemplate, ruleId, XmlConfigObj.GetDeviceClassId(), GetOidProps(trapAlertRule),
                trapAlertRule.EventNumber, (int)trapAlertRule.Priority, (int)trapAlertRule.Severity, alertId, GetAlertParams(trapAlertRule));

            XmlUtil.AppendChildXmlString(wrapperXml, RulesPath, ruleString);

            DisplayStringHelper.GenerateDisplayString(wrapperXml, ruleId, trapAlertRule.Name,
                trapAlertRule.DirtyDescription ? trapAlertRule.Description : string.Empty);
            
            // The alert name and description are used as given, with no set-flag check, unlike the
            // rule description above.
            DisplayStringHelper.GenerateDisplayString(wrapperXml, alertId, trapAlertRule.Alert.Name,
                trapAlertRule.Alert.Description);
            
            //register the alert message as a string resource
            DisplayStringHelper.GenerateStringResource(wrapperXml, alertId);
        }

        /// <summary>
        /// Receives the trap alert rule through its TrapEventRule type. When no OID list was set,
        /// it returns an empty string, leaving OIDProps empty.
        /// </summary>
        private string GetOidProps(TrapEventRule trapEventRule)
        {
            if (trapEventRule.DirtyOidList)
            {
                return trapEventRule.OidList.Select(oid => string.Format(OidPropTemplate, oid)).
                    Aggregate(string.Empty, (current, oidProp) => current + oidProp);
            }

            return string.Empty;
        }

        /// <summary>
        /// Aggregate enumerates the lazy Select in order, and the captured counter i numbers the
        /// parameters from 1 in list order. For example, [a, b] gives AlertParameter1 a, then
        /// AlertParameter2 b. An empty list gives an empty string.
        /// </summary>
        private string GetAlertParams(TrapAlertRule trapAlertRule)
        {
            int i = 1;
            return trapAlertRule.Alert.DescParamList.Select(param => string.Format(AlertParamTemplate, i++, param)).
                Aggregate(string.Empty, (current, paramStr) => current + paramStr);
        }
        #endregion
    }
}

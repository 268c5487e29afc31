/*
 * Builds an SNMP trap event collection rule targeted at the current device class and appends it
 * with its display string. Traps are matched through OIDProp filters built from the rule's OID
 * list. The event number is inserted as given.
 */
#region Using Directives

using System;
using System.Linq;
using System.Xml;

#endregion

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class TrapEventRuleGenerator : XmlGenerator
    {
        #region Constants

        /// <summary>
        /// {0} is the rule ID, {1} the target class, {2} the OIDProp elements and {3} the event
        /// number. Events go only to the collect-event write action, and no alert is raised.
        /// </summary>
        private const string TrapEventRuleTemplate = @"<Rule ID=""{0}"" Enabled=""true"" Target=""{1}"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"" DiscardLevel=""100"">
        <Category>EventCollection</Category>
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
          <WriteAction ID=""WriteToDB"" TypeID=""SystemCenter!Microsoft.SystemCenter.CollectEvent"" />
        </WriteActions>
      </Rule>";

        private const string OidPropTemplate = @"<OIDProp>{0}</OIDProp>";

        private const string RulesPath = "Monitoring/Rules";

        #endregion

        #region Methods

        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {

            var trapEventRule = xmlObject as TrapEventRule;

            if (trapEventRule == null)
            {
                return;
            }

            // A new rule ID is taken per call, so each event rule gets its own ID and its own
            // display string.
            string ruleId = XmlConfigObj.GetNewRuleId();
            var ruleString = string.Format(TrapEventRuleTemplate, ruleId, XmlConfigObj.GetDeviceClassId(), GetOidProps(trapEventRule),
                trapEventRule.EventNumber);

            XmlUtil.AppendChildXmlString(wrapperXml, RulesPath, ruleString);

            DisplayStringHelper.GenerateDisplayString(wrapperXml, ruleId, trapEventRule.Name,
                trapEventRule.DirtyDescription ? trapEventRule.Description : string.Empty);
        }

        /// <summary>
        /// Concatenates one OIDProp per OID in list order; for example, [a, b] gives
        /// &lt;OIDProp&gt;a&lt;/OIDProp&gt;&lt;OIDProp&gt;b&lt;/OIDProp&gt;. When the list was
        /// never set, the result is an empty string.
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
        #endregion
    }
}

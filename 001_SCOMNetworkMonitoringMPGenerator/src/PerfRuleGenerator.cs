/*
 * Builds one SNMP performance collection rule from a performance rule's OID expression and appends
 * it with its display string. The shared config's InsideComponent flag decides whether the rule
 * targets the current component class or the device class. Inside a component, every OID gets an
 * index suffix so that it reads the instance of the hosted logical device. The computed value
 * comes from BuildExp, which turns the expression's RPN form into XML.
 */
namespace SCOM.NetworkMonitoring.MPGenerator
{
    #region Using Directives

    using System;
    using System.Xml;

    #endregion

    public class PerfRuleGenerator : XmlGenerator
    {
        #region Constants

        /// <summary>
        /// {2} is a property-reference prefix that the template completes per property. {6} is the
        /// expression data source type. {3} names the performance object and {7} the counter.
        /// </summary>
        private const string PerfRuleTemplate = @"<Rule ID=""{0}"" Enabled=""true"" Target=""{1}"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"" DiscardLevel=""100"">
        <Category>PerformanceCollection</Category>
        <DataSources>
          <DataSource ID=""DS"" TypeID=""{6}"">
            <Interval>300</Interval>
            <NoOfRetries>3</NoOfRetries>
            <Timeout>3500</Timeout>
            <Port>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/PortNumber$</Port>
            <IP>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</IP>
            <Version>{2}[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$</Version>
            <SnmpVarBinds>{4}</SnmpVarBinds>
            <ComputedPerformanceValue>{5}</ComputedPerformanceValue>
            <ObjectName>Snmp Performance Object - {3}</ObjectName>
            <CounterName>{7}</CounterName>
          </DataSource>
        </DataSources>
        <WriteActions>
          <WriteAction ID=""WriteToDB"" TypeID=""SystemCenter!Microsoft.SystemCenter.CollectPerformanceData"" />
          <WriteAction ID=""WriteToDW"" TypeID=""SCDW!Microsoft.SystemCenter.DataWarehouse.PublishPerformanceData"" />
        </WriteActions>
      </Rule>";

        private const string SnmpVarBind = @"<SnmpVarBind>
                <OID>{0}</OID>
                <Syntax>0</Syntax>
                <Value VariantType=""8"" />
              </SnmpVarBind>";

        /// <summary>
        /// Appended to each OID inside a component so the target logical device's index becomes the
        /// last OID part. For example, 1.3.6.1.2.1.2.2.1.10 becomes
        /// 1.3.6.1.2.1.2.2.1.10.$Target/Property[...]/Index$.
        /// </summary>
        private const string ComponentOidSuffix = ".$Target/Property[Type=\"NetworkLibrary!System.NetworkManagement.LogicalDevice\"]/Index$";

        /// <summary>
        /// Inside a component the node properties live on the host, so property references go
        /// through $Target/Host. On a device they are read from the target itself.
        /// </summary>
        private const string TargetHostProp = "$Target/Host/Property";

        private const string TargetProp = "$Target/Property";

        private const string RulesPath = "Monitoring/Rules";

        private const string DataType= "Double";

        #endregion

        #region Methods

        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            string snmpVarBinds = "";
            
            var perfRule = xmlObject as PerfRule;
            
            if (perfRule == null)
            {
                return;
            }

            //to add component oid suffix and build xml
            string classId = XmlConfigObj.InsideComponent? XmlConfigObj.GetComponentClassId(): XmlConfigObj.GetDeviceClassId();

            string target = XmlConfigObj.InsideComponent? TargetHostProp : TargetProp;

            var counterName = XmlConfigObj.InsideComponent ? XmlConfigObj.ComponentType : XmlConfigObj.DeviceName;

            var ruleId = XmlConfigObj.GetNewRuleId();
 
            // Var binds are concatenated in OID list order, and an empty list yields empty
            // SnmpVarBinds.
            foreach (var oid in perfRule.SnmpOidExpr.OidList)
            {
                if (XmlConfigObj.InsideComponent)
                {
                    snmpVarBinds += string.Format(SnmpVarBind, oid+ComponentOidSuffix);
                }
                else
                {
                    snmpVarBinds += string.Format(SnmpVarBind, oid);
                }
            }


            // BuildXML's result is itself used as a format string. Its first argument is the data
            // type and its second is the OID suffix, which is empty outside components.
            string computedVal = XmlConfigObj.InsideComponent ? string.Format(BuildExp.BuildXML(perfRule.SnmpOidExpr.strRPN, perfRule.SnmpOidExpr.OrigExp), DataType, ComponentOidSuffix) :
                        string.Format(BuildExp.BuildXML(perfRule.SnmpOidExpr.strRPN, perfRule.SnmpOidExpr.OrigExp), DataType, string.Empty);
            
            string counterNameForOid = "SNMP Expression";
            
            // When the expression has exactly one OID, that OID is the counter name, with the
            // suffix added inside a component. Two or more OIDs, or a null list, keep "SNMP
            // Expression".
            if (perfRule.SnmpOidExpr.OidList != null && perfRule.SnmpOidExpr.OidList.Count == 1)
            {
                if (XmlConfigObj.InsideComponent)
                {
                    counterNameForOid = perfRule.SnmpOidExpr.OidList[0] + ComponentOidSuffix;
                }
                else
                {
                    counterNameForOid = perfRule.SnmpOidExpr.OidList[0];
                }
            }
            

            var ruleString = string.Format(PerfRuleTemplate, ruleId, classId, target, counterName,snmpVarBinds,
                computedVal, XmlConfigObj.SnmpExprDataSrcId, counterNameForOid);

            XmlUtil.AppendChildXmlString(wrapperXml, RulesPath, ruleString);
			// The description is used only when it was set; otherwise it is empty.
			DisplayStringHelper.GenerateDisplayString(wrapperXml, ruleId, perfRule.Name,
                perfRule.DirtyDescription ? perfRule.Description : string.Empty);
        }
        #endregion
    }
}

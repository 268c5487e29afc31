/*
 * Turns one device description into management pack XML in four steps. It writes a class type
 * derived from a network library type, then a discovery data source module that matches nodes by
 * system object ID. Next comes a discovery that uses that module, and last the device's own rules,
 * monitors and components. XmlConfigObj.InitDevice runs first because every ID used afterwards is
 * read from it, and the nested generators read the same shared config. Each step uses only the
 * first entry of the device's discovery list. Model and vendor entries are added to both the data
 * source and the discovery under the same flags, which keeps the two in step.
 */
#region Using Directives

using System.Linq;
using System.Xml;

#endregion

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class DeviceGenerator : XmlGenerator
    {
        #region Constants

        /// <summary>
        /// Certification value written into every discovery. The data source always maps it onto
        /// the node's Certification property.
        /// </summary>
        private const string Certification = "Auto";

        #region Class Type

        /// <summary>
        /// {0} is the device class ID and {1} is the library base type name, taken from the
        /// discovery's DeviceType.
        /// </summary>
        private const string DeviceClassTemplate = @"<ClassType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""NetworkLibrary!System.NetworkManagement.{1}"" Hosted=""false"" Singleton=""false"" />";

        #endregion

        #region Data Source

        /// <summary>
        /// A scheduler feeds a mapper that emits class {1} only when the target node's
        /// SystemObjectID equals the configured SysObjId, keyed by DeviceKey. {0} is the data
        /// source ID. The template itself maps only DeviceKey; Setting elements for certification,
        /// model and vendor are appended under its Settings node later.
        /// </summary>
        private const string DeviceDataSourceTemplate = @"<DataSourceModuleType ID=""{0}"" Accessibility=""Internal"" Batching=""false"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
        <Configuration>
          <xsd:element minOccurs=""1"" name=""IntervalSeconds"" type=""xsd:integer"" />
          <xsd:element minOccurs=""0"" name=""SyncTime"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""SysObjId"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""Certification"" type=""xsd:string"" />
          <xsd:element minOccurs=""0"" name=""Model"" type=""xsd:string"" />
          <xsd:element minOccurs=""0"" name=""Vendor"" type=""xsd:string"" />
        </Configuration>
        <OverrideableParameters>
          <OverrideableParameter ID=""IntervalSeconds"" Selector=""$Config/IntervalSeconds$"" ParameterType=""int"" />
          <OverrideableParameter ID=""SyncTime"" Selector=""$Config/SyncTime$"" ParameterType=""string"" />
        </OverrideableParameters>
        <ModuleImplementation Isolation=""Any"">
          <Composite>
            <MemberModules>
              <DataSource ID=""Scheduler"" TypeID=""System!System.Discovery.Scheduler"">
                <Scheduler>
                  <SimpleReccuringSchedule>
                    <Interval>$Config/IntervalSeconds$</Interval>
                    <SyncTime>$Config/SyncTime$</SyncTime>
                  </SimpleReccuringSchedule>
                  <ExcludeDates />
                </Scheduler>
              </DataSource>
              <ConditionDetection ID=""CheckAndMapProperties"" TypeID=""System!System.Discovery.FilteredClassSnapshotDataMapper"">
                <Expression>
                  <SimpleExpression>
                    <ValueExpression>
                      <Value>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SystemObjectID$</Value>
                    </ValueExpression>
                    <Operator>Equal</Operator>
                    <ValueExpression>
                      <Value Type=""String"">$Config/SysObjId$</Value>
                    </ValueExpression>
                  </SimpleExpression>
                </Expression>
                <ClassId>$MPElement[Name='{1}']$</ClassId>
                <InstanceSettings>
                  <Settings>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/DeviceKey$</Name>
                      <Value>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/DeviceKey$</Value>
                    </Setting>
                  </Settings>
                </InstanceSettings>
              </ConditionDetection>
            </MemberModules>
            <Composition>
              <Node ID=""CheckAndMapProperties"">
                <Node ID=""Scheduler"" />
              </Node>
            </Composition>
          </Composite>
        </ModuleImplementation>
        <OutputType>System!System.Discovery.Data</OutputType>
      </DataSourceModuleType>";

        /// <summary>
        /// Always appended. It matches the Certification element that the discovery always supplies
        /// and that the module configuration marks as required (minOccurs 1).
        /// </summary>
        private const string DsCertTemplate = @"<Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/Certification$</Name>
                      <Value>$Config/Certification$</Value>
                    </Setting>";

        /// <summary>
        /// Appended only when the discovery has a model, paired with the Model element added to the
        /// discovery.
        /// </summary>
        private const string DsModelTemplate = @"<Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/Model$</Name>
                      <Value>$Config/Model$</Value>
                    </Setting>";

        private const string DsVendorTemplate = @"<Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/Vendor$</Name>
                      <Value>$Config/Vendor$</Value>
                    </Setting>";

        #endregion

        #region Discovery

        /// <summary>
        /// Discovers class {1} on every Node through data source {2}, every 300 seconds, with
        /// SysObjId {3}. Certification, Model and Vendor elements are appended inside DataSource
        /// afterwards.
        /// </summary>
        private const string DeviceDiscoveryTemplate = @"<Discovery ID=""{0}"" Target=""NetworkLibrary!System.NetworkManagement.Node"" Enabled=""true"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"">
        <Category>Discovery</Category>
        <DiscoveryTypes>
          <DiscoveryClass TypeID=""{1}"" />
        </DiscoveryTypes>
        <DataSource ID=""DS"" TypeID=""{2}"">
          <IntervalSeconds>300</IntervalSeconds>
          <SysObjId>{3}</SysObjId>
        </DataSource>
      </Discovery>";

        /// <summary>
        /// These wrap single configuration values that are appended to the discovery's DataSource
        /// element.
        /// </summary>
        private const string DiscCertTemplate = @"<Certification>{0}</Certification>";
        private const string DiscModelTemplate = @"<Model>{0}</Model>";
        private const string DiscVendorTemplate = @"<Vendor>{0}</Vendor>";

        #endregion

        #region Xml Paths

        /// <summary>
        /// Paths are relative. ClassTypes, ModuleTypes and Discoveries are relative to the wrapper
        /// document, SettingsPath to the data source module node, and DataSourcePath to the
        /// discovery node.
        /// </summary>
        private const string ClassTypesPath = "TypeDefinitions/EntityTypes/ClassTypes";
        private const string SettingsPath = "ModuleImplementation/Composite/MemberModules/ConditionDetection/InstanceSettings/Settings";
        private const string ModuleTypesPath = "TypeDefinitions/ModuleTypes";
        private const string DataSourcePath = "DataSource";
        private const string DiscoveriesPath = "Monitoring/Discoveries";

        #endregion
        
        #endregion

        #region Methods

		/// <summary>
		/// Returns without output when the object is not a Device or there is no wrapper.
		/// InitDevice must come before the steps below, since each one reads IDs from the config.
		/// The node-level generators run last, once the device's IDs are in place.
		/// </summary>
		public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            var device = xmlObject as Device;

            if (device == null || wrapperXml == null)
            {
                return;
            }

            XmlConfigObj.InitDevice(device.Name);

            GenerateClassType(wrapperXml, device);
            
            GenerateDataSource(wrapperXml, device);
          
            GenerateDiscovery(wrapperXml, device);

            //rules and monitors under this node
            GenerateNodeLevelPerfRules(wrapperXml, device);
        }

        /// <summary>
        /// The base type comes from the first discovery. First() throws if the device has no
        /// discoveries. The description is used only when it was set; otherwise the display string
        /// gets an empty description.
        /// </summary>
        private void GenerateClassType(XmlNode wrapperXml, Device device)
        {
            var discovery = device.DiscoveryList.First();
            
            string classType = string.Format(DeviceClassTemplate, XmlConfigObj.GetDeviceClassId(),discovery.DeviceType);
            XmlUtil.AppendChildXmlString(wrapperXml, ClassTypesPath, classType);

            DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.GetDeviceClassId(),
                device.Name, device.DirtyDescription? device.Description:string.Empty);
        }

        private void GenerateDataSource(XmlNode wrapperXml, Device device)
        {
            var discovery = device.DiscoveryList.First();

            string dataSourceStr = string.Format(DeviceDataSourceTemplate, XmlConfigObj.GetDeviceDataSourceId(),
                XmlConfigObj.GetDeviceClassId());

            // Parsed into a node so that settings can be appended inside it before it is attached
            // under ModuleTypes.
            var dataSourceXmlNode = XmlUtil.StringToXmlNode(dataSourceStr);

            // The certification setting always goes in, while model and vendor follow only when
            // the first discovery has them. The resulting Setting order is DeviceKey,
            // Certification, Model, Vendor.
            XmlUtil.AppendChildXmlString(dataSourceXmlNode, SettingsPath, DsCertTemplate);
            if (discovery.DirtyModel)
            {
                XmlUtil.AppendChildXmlString(dataSourceXmlNode, SettingsPath, DsModelTemplate);
            }

            if (discovery.DirtyVendor)
            {
                XmlUtil.AppendChildXmlString(dataSourceXmlNode, SettingsPath, DsVendorTemplate);
            }

            XmlUtil.AppendChildXmlNode(wrapperXml, ModuleTypesPath, dataSourceXmlNode);
        }

        private void GenerateDiscovery(XmlNode wrapperXml, Device device)
        {
            var discovery = device.DiscoveryList.First();

            // SysObjId is taken as given from the first discovery. The data source compares each
            // node's SystemObjectID against this value.
            string discoveryStr = string.Format(DeviceDiscoveryTemplate, XmlConfigObj.GetDeviceDiscoveryId(),
                XmlConfigObj.GetDeviceClassId(), XmlConfigObj.GetDeviceDataSourceId(), discovery.SysObjId);

            var discoveryNode = XmlUtil.StringToXmlNode(discoveryStr);

            // Certification is always the constant value. Model and Vendor follow under the same
            // flags used in GenerateDataSource, so each setting the module maps has a value
            // supplied here.
            var cert = XmlUtil.StringToXmlNode(string.Format(DiscCertTemplate, Certification));
            XmlUtil.AppendChildXmlNode(discoveryNode, DataSourcePath, cert);

            if (discovery.DirtyModel)
            {
                var model = XmlUtil.StringToXmlNode(string.Format(DiscModelTemplate, discovery.Model));
                XmlUtil.AppendChildXmlNode(discoveryNode, DataSourcePath, model);
            }

            if (discovery.DirtyVendor)
            {
                var vendor = XmlUtil.StringToXmlNode(string.Format(DiscVendorTemplate, discovery.Vendor));
                XmlUtil.AppendChildXmlNode(discoveryNode, DataSourcePath, vendor);
            }

            XmlUtil.AppendChildXmlNode(wrapperXml, DiscoveriesPath, discoveryNode);
        }

        /// <summary>
        /// Each item is handed to a new generator that appends its own XML to the same wrapper.
        /// Monitoring children are processed only when the device has monitoring, and each list
        /// only when its own flag is set. Components are processed whether or not monitoring is
        /// present.
        /// </summary>
        private void GenerateNodeLevelPerfRules(XmlNode wrapperXml, Device device)
        {
            if (device.DirtyMonitoring)
            {
                //associate perf rules
                if (device.Monitoring.DirtyPerfRules)
                {
                    foreach (var perfRule in device.Monitoring.PerfRules)
                    {
						new PerfRuleGenerator().GenerateMpXml(wrapperXml, perfRule);
                    }
                }

                //associate unit monitors
                if (device.Monitoring.DirtyUnitMonitors)
                {
                    foreach (var unitMonitor in device.Monitoring.UnitMonitors)
                    {
						new UnitMonitorGenerator().GenerateMpXml(wrapperXml, unitMonitor);
                    }
                }

                //associate event rules
                if (device.Monitoring.DirtyTrapEventRules)
                {
                    foreach (var trapEventRule in device.Monitoring.TrapEventRules)
                    {
						new TrapEventRuleGenerator().GenerateMpXml(wrapperXml, trapEventRule);
                    }
                }

                //associate trap alert rules
                if (device.Monitoring.DirtyTrapAlertRules)
                {
                    foreach (var trapAlertRule in device.Monitoring.TrapAlertRules)
                    {
						new TrapAlertRuleGenerator().GenerateMpXml(wrapperXml, trapAlertRule);
                    }
                }
            }

            //process components
            if (device.DirtyComponents)
            {
                foreach (var component in device.Components)
                {
					new ComponentGenerator().GenerateMpXml(wrapperXml, component);
                }
            }
        }

        #endregion
    }
}

/*
 * Turns one Component object into management pack XML: class types, hosting relationships,
 * discovery data source modules, discoveries, and the component's performance rules and unit
 * monitors. Each piece is built by filling a string template and appended as an XML string under a
 * fixed path of the accumulated pack node. GenerateMpXml calls the private generators in a fixed
 * order, and every element ID they use is read from the shared XmlConfigObj after InitComponent
 * has run with the component type. The Discovery.DirtyCondition flag chooses one of two discovery
 * chains. Without it, OIDs are walked and the component is derived from each walked OID's last
 * segment; with it, an extra index class is discovered and each index is kept only if a condition
 * probe passes. Every generator branches on that same flag, so the emitted classes, relationships,
 * modules and discoveries always belong to one chain.
 */
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    /// Generator for component elements; it overrides GenerateMpXml from XmlGenerator and relies on
    /// the inherited XmlConfigObj for all IDs and for the InsideComponent flag that brackets the
    /// work.
    /// </summary>
    public class ComponentGenerator : XmlGenerator
    {
        #region Constants

        /// <summary>
        /// Template for component type class.
        /// </summary>
        private const string CompTypeClassTemplate = @"<ClassType ID=""System.NetworkManagement.{0}"" Accessibility=""Public"" Abstract=""false"" Base=""NetworkLibrary!System.NetworkManagement.LogicalDevice"" Hosted=""true"" Singleton=""false"" />";

        /// <summary>
        /// Template for component oid class.
        /// </summary>
        private const string CompOidClassTemplate = @"<ClassType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""System!System.LogicalEntity"" Hosted=""true"" Singleton=""false"">
          <Property ID=""Key"" Type=""string"" Key=""true"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
          <Property ID=""Index"" Type=""string"" Key=""true"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
          <Property ID=""Description"" Type=""string"" Key=""false"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
        </ClassType>";

        /// <summary>
        /// Template for component index class.
        /// </summary>
        private const string CompIndexClassTemplate = @"<ClassType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""System!System.LogicalEntity"" Hosted=""true"" Singleton=""false"">
          <Property ID=""Key"" Type=""string"" Key=""true"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
          <Property ID=""Index"" Type=""string"" Key=""true"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
          <Property ID=""Description"" Type=""string"" Key=""false"" CaseSensitive=""true"" Length=""256"" MinLength=""0"" />
        </ClassType>";

        /// <summary>
        /// Template for component class.
        /// </summary>
        private const string CompClassTemplate = @"<ClassType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""{1}"" Hosted=""true"" Singleton=""false"" />";

        /// <summary>
        /// Template for system to oid relationship.
        /// </summary>
        private const string CompOidRelationshipTemplate = @"<RelationshipType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""System!System.Hosting"">
          <Source>{1}</Source>
          <Target>{2}</Target>
        </RelationshipType>";

        /// <summary>
        /// Template for system to index relationship.
        /// </summary>
        private const string CompIndexRelationshipTemplate = @"<RelationshipType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""System!System.Hosting"">
          <Source>{1}</Source>
          <Target>{2}</Target>
        </RelationshipType>";

        /// <summary>
        /// Template for system to component type relationship.
        /// </summary>
        private const string CompTypeRelationshipTemplate = @"<RelationshipType ID=""{0}"" Accessibility=""Public"" Abstract=""false"" Base=""System!System.Hosting"">
          <Source>{1}</Source>
          <Target>{2}</Target>
        </RelationshipType>";

        /// <summary>
        /// Template for component datasource given oid.
        ///Uses SnmpProbe to walk the oid and maps the walked
        ///oids to discovery data.
        /// </summary>
        private const string CompOidDataSourceTemplate = @"<DataSourceModuleType ID=""{0}"" Accessibility=""Internal"" Batching=""false"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
        <Configuration>
          <xsd:element minOccurs=""1"" name=""IntervalSeconds"" type=""xsd:integer"" />
          <xsd:element minOccurs=""0"" name=""SyncTime"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""DeviceKey"" type=""xsd:string"" />
          <xsd:element minOccurs=""0"" name=""Port"" type=""xsd:unsignedInt"" default=""161"" />
          <xsd:element minOccurs=""1"" name=""IP"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""CommunityString"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""Version"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""DiscoveryOid"" type=""xsd:string"" />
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
              <ProbeAction ID=""Probe"" TypeID=""NetworkLibrary!System.NetworkManagement.SnmpProbe"">
                <Walk>true</Walk>
                <WalkReturnMultipleItems>true</WalkReturnMultipleItems>
                <Port>$Config/Port$</Port>
                <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                <IsWriteAction>false</IsWriteAction>
                <IP>$Config/IP$</IP>
                <CommunityString>$Config/CommunityString$</CommunityString>
                <Version>$Config/Version$</Version>
                <SnmpVarBinds>
                  <SnmpVarBind>
                    <OID>$Config/DiscoveryOid$</OID>
                    <Syntax>0</Syntax>
                    <Value VariantType=""8"" />
                  </SnmpVarBind>
                </SnmpVarBinds>
              </ProbeAction>
              <ConditionDetection ID=""MapProperties"" TypeID=""System!System.Discovery.ClassSnapshotDataMapper"">
                <ClassId>$MPElement[Name='{1}']$</ClassId>
                <InstanceSettings>
                  <Settings>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/DeviceKey$</Name>
                      <Value>$Config/DeviceKey$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='{1}']/Key$</Name>
                      <Value>$Data/SnmpVarBinds/SnmpVarBind/OID$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='{1}']/Index$</Name>
                      <Value>$Data/SnmpVarBinds/SnmpVarBind/OID$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='{1}']/Description$</Name>
                      <Value>Oid - $Data/SnmpVarBinds/SnmpVarBind/OID$</Value>
                    </Setting>
                  </Settings>
                </InstanceSettings>
              </ConditionDetection>
            </MemberModules>
            <Composition>
              <Node ID=""MapProperties"">
                <Node ID=""Probe"">
                  <Node ID=""Scheduler"" />
                </Node>
              </Node>
            </Composition>
          </Composite>
        </ModuleImplementation>
        <OutputType>System!System.Discovery.Data</OutputType>
      </DataSourceModuleType>";

        /// <summary>
        /// Template for component datasource.
        /// Uses script to get the walked oid.
        /// </summary>
        private const string CompDataSourceTemplate = @"<DataSourceModuleType ID=""{0}"" Accessibility=""Internal"" Batching=""false"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
        <Configuration>
          <xsd:element minOccurs=""1"" name=""IntervalSeconds"" type=""xsd:integer"" />
          <xsd:element minOccurs=""0"" name=""SyncTime"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""DeviceKey"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""Oid"" type=""xsd:string"" />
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
              <ProbeAction ID=""Script"" TypeID=""Windows!Microsoft.Windows.PowerShellPropertyBagProbe"">
                <ScriptName>GetComponentDetails.ps1</ScriptName>
                <ScriptBody><![CDATA[##########################################################################################
    # <copyright file=""GetComponentDetails.ps1"" company=""Microsoft"">
    #     Copyright (c) Microsoft Corporation.  All rights reserved.
    # </copyright>
    # <summary>Script to parse the oid and fetch component index
    # </summary>
    ##########################################################################################
    
    param($Oid)
    $api = New-Object -comObject 'Mom.ScriptAPI'
    $bag = $api.CreatePropertyBag()
    $compIndex=$Oid.Substring($oid.LastIndexOf(‘.’)+1)
    $bag.AddValue('CompIndex',$compIndex)
    $bag
    ]]></ScriptBody>
                <SnapIns />
                <Parameters>
                  <Parameter>
                    <Name>Oid</Name>
                    <Value>$Config/Oid$</Value>
                  </Parameter>
                </Parameters>
                <TimeoutSeconds>300</TimeoutSeconds>
                <StrictErrorHandling>false</StrictErrorHandling>
              </ProbeAction>
              <ConditionDetection ID=""MapProperties"" TypeID=""System!System.Discovery.ClassSnapshotDataMapper"">
                <ClassId>$MPElement[Name='{1}']$</ClassId>
                <InstanceSettings>
                  <Settings>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/DeviceKey$</Name>
                      <Value>$Config/DeviceKey$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Key$</Name>
                      <Value>{2}-$Target/Host/Property[Type=""System!System.Entity""]/DisplayName$/$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Index$</Name>
                      <Value>$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Description$</Name>
                      <Value>{2}-$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='System!System.Entity']/DisplayName$</Name>
                      <Value>{2}-$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                  </Settings>
                </InstanceSettings>
              </ConditionDetection>
            </MemberModules>
            <Composition>
              <Node ID=""MapProperties"">
                <Node ID=""Script"">
                  <Node ID=""Scheduler"" />
                </Node>
              </Node>
            </Composition>
          </Composite>
        </ModuleImplementation>
        <OutputType>System!System.Discovery.Data</OutputType>
      </DataSourceModuleType>";

        /// <summary>
        /// Template for component index datasource.
        /// Uses script to get the walked oid.
        /// </summary>
        private const string CompIndexDataSourceTemplate = @"<DataSourceModuleType ID=""{0}"" Accessibility=""Internal"" Batching=""false"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
        <Configuration>
          <xsd:element minOccurs=""1"" name=""IntervalSeconds"" type=""xsd:integer"" />
          <xsd:element minOccurs=""0"" name=""SyncTime"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""DeviceKey"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""Oid"" type=""xsd:string"" />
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
              <ProbeAction ID=""Script"" TypeID=""Windows!Microsoft.Windows.PowerShellPropertyBagProbe"">
                <ScriptName>GetComponentDetails.ps1</ScriptName>
                <ScriptBody><![CDATA[##########################################################################################
    # <copyright file=""GetComponentDetails.ps1"" company=""Microsoft"">
    #     Copyright (c) Microsoft Corporation.  All rights reserved.
    # </copyright>
    # <summary>Script to parse the oid and fetch component index
    # </summary>
    ##########################################################################################
    
    param($Oid)
    $api = New-Object -comObject 'Mom.ScriptAPI'
    $bag = $api.CreatePropertyBag()
    $compIndex=$Oid.Substring($oid.LastIndexOf(‘.’)+1)
    $bag.AddValue('CompIndex',$compIndex)
    $bag
    ]]></ScriptBody>
                <SnapIns />
                <Parameters>
                  <Parameter>
                    <Name>Oid</Name>
                    <Value>$Config/Oid$</Value>
                  </Parameter>
                </Parameters>
                <TimeoutSeconds>300</TimeoutSeconds>
                <StrictErrorHandling>false</StrictErrorHandling>
              </ProbeAction>
              <ConditionDetection ID=""MapProperties"" TypeID=""System!System.Discovery.ClassSnapshotDataMapper"">
                <ClassId>$MPElement[Name='{1}']$</ClassId>
                <InstanceSettings>
                  <Settings>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/DeviceKey$</Name>
                      <Value>$Config/DeviceKey$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='{1}']/Key$</Name>
                      <Value>$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='{1}']/Index$</Name>
                      <Value>$Data/Property[@Name='CompIndex']$</Value>
                    </Setting>
                  </Settings>
                </InstanceSettings>
              </ConditionDetection>
            </MemberModules>
            <Composition>
              <Node ID=""MapProperties"">
                <Node ID=""Script"">
                  <Node ID=""Scheduler"" />
                </Node>
              </Node>
            </Composition>
          </Composite>
        </ModuleImplementation>
        <OutputType>System!System.Discovery.Data</OutputType>
      </DataSourceModuleType>";

        /// <summary>
        /// Template for component datasource with condition detection.
        /// Uses snmpprobe to fetch the condition oid with specified component index
        /// and based on the result, creates discovery objects.
        /// </summary>
        private const string CompDataSourceConditionTemplate = @"<DataSourceModuleType ID=""{0}"" Accessibility=""Internal"" Batching=""false"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
        <Configuration>
          <xsd:element minOccurs=""1"" name=""IntervalSeconds"" type=""xsd:integer"" />
          <xsd:element minOccurs=""0"" name=""SyncTime"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""DeviceKey"" type=""xsd:string"" />
          <xsd:element minOccurs=""0"" name=""Port"" type=""xsd:unsignedInt"" default=""161"" />
          <xsd:element minOccurs=""1"" name=""IP"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""CommunityString"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""Version"" type=""xsd:string"" />
          <xsd:element minOccurs=""1"" name=""CompIndex"" type=""xsd:string"" />
		  <xsd:element minOccurs=""1"" name=""ConditionOid"" type=""xsd:string"" />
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
              <ProbeAction ID=""Probe"" TypeID=""NetworkLibrary!System.NetworkManagement.SnmpProbe"">
                <Walk>false</Walk>
                <WalkReturnMultipleItems>false</WalkReturnMultipleItems>
                <Port>$Config/Port$</Port>
                <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                <IsWriteAction>false</IsWriteAction>
                <IP>$Config/IP$</IP>
                <CommunityString>$Config/CommunityString$</CommunityString>
                <Version>$Config/Version$</Version>
                <SnmpVarBinds>
                  <SnmpVarBind>
                    <OID>$Config/ConditionOid$.$Config/CompIndex$</OID>
                    <Syntax>0</Syntax>
                    <Value VariantType=""8"" />
                  </SnmpVarBind>
                </SnmpVarBinds>
              </ProbeAction>
              <ConditionDetection ID=""MapProperties"" TypeID=""System!System.Discovery.FilteredClassSnapshotDataMapper"">
                <Expression>{1}</Expression>
                <ClassId>$MPElement[Name='{2}']$</ClassId>
                <InstanceSettings>
                  <Settings>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.Node']/DeviceKey$</Name>
                      <Value>$Config/DeviceKey$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Key$</Name>
                      <Value>{3}-$Target/Host/Property[Type=""System!System.Entity""]/DisplayName$/$Config/CompIndex$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Index$</Name>
                      <Value>$Config/CompIndex$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='NetworkLibrary!System.NetworkManagement.LogicalDevice']/Description$</Name>
                      <Value>{3}-$Config/CompIndex$</Value>
                    </Setting>
                    <Setting>
                      <Name>$MPElement[Name='System!System.Entity']/DisplayName$</Name>
                      <Value>{3}-$Config/CompIndex$</Value>
                    </Setting>
                  </Settings>
                </InstanceSettings>
              </ConditionDetection>
            </MemberModules>
            <Composition>
              <Node ID=""MapProperties"">
                <Node ID=""Probe"">
                  <Node ID=""Scheduler"" />
                </Node>
              </Node>
            </Composition>
          </Composite>
        </ModuleImplementation>
        <OutputType>System!System.Discovery.Data</OutputType>
      </DataSourceModuleType>";

        /// <summary>
        /// Template to filter the oid.
        /// </summary>
        private const string SimpleExprTemplate = @"<SimpleExpression>
          <ValueExpression>
            <XPathQuery Type=""{0}"">SnmpVarBinds/SnmpVarBind[OID=""$Config/ConditionOid$.$Config/CompIndex$""]/Value</XPathQuery>
          </ValueExpression>
          <Operator>{1}</Operator>
          <ValueExpression>
            <Value Type=""{0}"">{2}</Value>
          </ValueExpression>
        </SimpleExpression>";

        /// <summary>
        /// Template to filter the oid using regex.
        /// </summary>
        private const string RegExExprTemplate = @"<RegExExpression>
          <ValueExpression>
            <XPathQuery Type=""{0}"">SnmpVarBinds/SnmpVarBind[OID=""$Config/ConditionOid$.$Config/CompIndex$""]/Value</XPathQuery>
          </ValueExpression>
          <Operator>{1}</Operator>
          <Pattern>{2}</Pattern>
        </RegExExpression>";

        /// <summary>
        /// Template for component oid discovery.
        /// </summary>
        private const string CompOidDiscoveryTemplate = @"<Discovery ID=""{0}"" Target=""{1}"" Enabled=""true"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"">
        <Category>Discovery</Category>
        <DiscoveryTypes>
          <DiscoveryClass TypeID=""{2}"" />
        </DiscoveryTypes>
        <DataSource ID=""DS"" TypeID=""{3}"">
          <IntervalSeconds>300</IntervalSeconds>
          <DeviceKey>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/DeviceKey$</DeviceKey>
          <Port>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/PortNumber$</Port>
          <IP>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</IP>
          <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
          <Version>$Target/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$/</Version>
          <DiscoveryOid>{4}</DiscoveryOid>
        </DataSource>
      </Discovery>";

        /// <summary>
        /// Template for component discovery.
        /// </summary>
        private const string CompDiscoveryTemplate = @"<Discovery ID=""{0}"" Target=""{1}"" Enabled=""true"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"">
        <Category>Discovery</Category>
        <DiscoveryTypes>
          <DiscoveryClass TypeID=""{2}"" />
        </DiscoveryTypes>
        <DataSource ID=""DS"" TypeID=""{3}"">
          <IntervalSeconds>300</IntervalSeconds>
          <DeviceKey>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/DeviceKey$</DeviceKey>
          <Oid>$Target/Property[Type='{1}']/Key$</Oid>
        </DataSource>
      </Discovery>";

        /// <summary>
        /// Template for component index discovery.
        /// </summary>
        private const string CompIndexDiscoveryTemplate = @"<Discovery ID=""{0}"" Target=""{1}"" Enabled=""true"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"">
        <Category>Discovery</Category>
        <DiscoveryTypes>
          <DiscoveryClass TypeID=""{2}"" />
        </DiscoveryTypes>
        <DataSource ID=""DS"" TypeID=""{3}"">
          <IntervalSeconds>300</IntervalSeconds>
          <DeviceKey>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/DeviceKey$</DeviceKey>
          <Oid>$Target/Property[Type='{1}']/Key$</Oid>
        </DataSource>
      </Discovery>";

        /// <summary>
        /// Template for discovery of component using condition detection data source
        /// </summary>
        private const string CompDiscoveryConditionTemplate = @"<Discovery ID=""{0}"" Target=""{1}"" Enabled=""true"" ConfirmDelivery=""false"" Remotable=""true"" Priority=""Normal"">
        <Category>Discovery</Category>
        <DiscoveryTypes>
          <DiscoveryClass TypeID=""{2}"" />
        </DiscoveryTypes>
        <DataSource ID=""DS"" TypeID=""{3}"">
          <IntervalSeconds>300</IntervalSeconds>
          <DeviceKey>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/DeviceKey$</DeviceKey>
          <Port>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/PortNumber$</Port>
          <IP>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPAddress$</IP>
          <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
          <Version>$Target/Host/Property[Type=""NetworkLibrary!System.NetworkManagement.Node""]/SNMPVersion$/</Version>
          <CompIndex>$Target/Property[Type='{1}']/Key$</CompIndex>
		  <ConditionOid>{4}</ConditionOid>
        </DataSource>
      </Discovery>";

        /// <summary>
        /// Path for class type.
        /// </summary>
        private const string ClassTypesPath = "TypeDefinitions/EntityTypes/ClassTypes";

        /// <summary>
        /// Path for relationship type.
        /// </summary>
        private const string RelationshipTypesPath = "TypeDefinitions/EntityTypes/RelationshipTypes";

        /// <summary>
        /// Path for module type.
        /// </summary>
        private const string ModuleTypesPath = "TypeDefinitions/ModuleTypes";

        /// <summary>
        /// Path for discoveries.
        /// </summary>
        private const string DiscoveriesPath = "Monitoring/Discoveries";
        #endregion
        #region Methods

        /// <summary>
        /// Function to generate wrapper xml for component.
        /// </summary>
        /// <param name="wrapperXml">Currently cumulated mp xml.</param>
        /// <param name="xmlObject">Indibvidual xml object (component object).</param>
        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            // The flag is raised before anything else and lowered only after the last generator
            // returns, so code reading XmlConfigObj during this call sees it set.
            XmlConfigObj.InsideComponent = true;
            // The base signature accepts any XmlObject; the as-cast yields null rather than
            // throwing when a different object type is passed.
            Component component = xmlObject as Component;
            // Any non-Component input returns here before InitComponent, so no class,
            // relationship, module or discovery is appended for it.
            if (component == null)
            {
                return;
            }

            // Init component properties
            XmlConfigObj.InitComponent(component.Type);
            // Class types come first; later steps only reference the class IDs that this step
            // declares, using the same XmlConfigObj getters.
            GenerateClassTypes(wrapperXml, component);
            // Relationships name the device class as source and the oid, index or custom base
            // class as target, so they match the classes emitted just above.
            GenerateRelationship(wrapperXml, component);
            // Data source modules are emitted before the discoveries that reference them by the
            // same GetComponent...DataSourceId values.
            GenerateDataSource(wrapperXml, component.Discovery);
            // Discoveries tie each data source to a target class and a discovered class; both this
            // call and the previous one read component.Discovery, so DirtyCondition selects the
            // same chain in each.
            GenerateDiscoveries(wrapperXml, component.Discovery);
            // Performance rules and unit monitors run last and may add nothing when the component
            // has no monitoring section.
            GenerateNodeLevelPerfRules(wrapperXml, component);
            // Reached only for a real Component, after every generator has returned without
            // throwing.
            XmlConfigObj.InsideComponent = false;
        }

        /// <summary>
        /// Function to generate the class types.
        /// </summary>
        /// <param name="wrapperXml">MP Xml.</param>
        /// <param name="component">Component object.</param>
        private void GenerateClassTypes(XmlNode wrapperXml, Component component)
        {
            // Create the component type and component class
            if (component.NewCustomComponent)
            {
                // The type class ID is "System.NetworkManagement." plus component.Type, and its
                // base is the network library's LogicalDevice; for example a Type of "Fan" gives
                // System.NetworkManagement.Fan.
                string compTypeClass = string.Format(CompTypeClassTemplate, component.Type);
                // Each class string is handed to XmlUtil together with ClassTypesPath, so every
                // class in this method lands under the same ClassTypes node.
                XmlUtil.AppendChildXmlString(wrapperXml, ClassTypesPath, compTypeClass);

                // Generate the display string for the type
                DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.GetCustomComponentBaseClassName(),
                    XmlConfigObj.GetComponentDisplayName(), XmlConfigObj.GetComponentDescription());
            }

            // Create oid class
            string compOidClass = string.Format(CompOidClassTemplate, XmlConfigObj.GetComponentOidClassId());

            // The oid class is emitted for every component, whatever the condition or custom
            // flags. It holds string Key and Index properties, both keys, plus a non-key
            // Description.
            XmlUtil.AppendChildXmlString(wrapperXml, ClassTypesPath, compOidClass);

            // Generate the display string for the classes
            DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.GetComponentOidClassId(),
            component.Name + " Oid", string.Empty);

            // Create index
            if (component.Discovery.DirtyCondition)
            {
                // The index class has the same three properties as the oid class and is only
                // needed by the condition chain, where it sits between the walked OIDs and the
                // final component.
                string compIndexClass = string.Format(CompIndexClassTemplate, XmlConfigObj.GetComponentIndexClassId());
                // Skipped when DirtyCondition is false, which matches GenerateRelationship,
                // GenerateDataSource and GenerateDiscoveries, since all of them test the same
                // flag.
                XmlUtil.AppendChildXmlString(wrapperXml, ClassTypesPath, compIndexClass);

                // Display names are built from component.Name with a suffix; for a Name of "Fan"
                // the oid class reads "Fan Oid" and the index class "Fan Index", both with an
                // empty description.
                DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.GetComponentIndexClassId(),
                    component.Name + " Index", string.Empty);
            }

            // Create component class
            string compClass = string.Format(CompClassTemplate, XmlConfigObj.GetComponentClassId(),
                component.CustomComponent ? XmlConfigObj.GetCustomComponentBaseClassName() : XmlConfigObj.GetComponentBaseClassName());
            // The component class has no properties of its own. Its base is the custom base class
            // when CustomComponent is set, even if NewCustomComponent is false and the type class
            // was not created above; otherwise it is the standard component base class.
            XmlUtil.AppendChildXmlString(wrapperXml, ClassTypesPath, compClass);

            // Create the display string
            DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.GetComponentClassId(),
                component.Name, component.DirtyDescription ? component.Description : string.Empty);
        }

        /// <summary>
        /// Function to generate the relationship.
        /// </summary>
        /// <param name="wrapperXml">MP Xml.</param>
        /// <param name="component">Component object.</param>
        private void GenerateRelationship(XmlNode wrapperXml, Component component)
        {
            // Create hosting relationship between device and custom component
            if (component.CustomComponent)
            {
                // Depends on CustomComponent, not NewCustomComponent, so the
                // device-hosts-custom-type relationship is written for every custom component. All
                // three relationship templates derive from System.Hosting with the device class as
                // source.
                string nodeHostsCompTypeRel = string.Format(CompTypeRelationshipTemplate, XmlConfigObj.GetNodeHostsComponentTypeRelationshipId(),
                                                XmlConfigObj.GetDeviceClassId(), XmlConfigObj.GetCustomComponentBaseClassName());
                // Relationship strings go under RelationshipTypesPath, separate from the
                // ClassTypes node used above.
                XmlUtil.AppendChildXmlString(wrapperXml, RelationshipTypesPath, nodeHostsCompTypeRel);
            }

            // Create hosting relationship between device and component oid
            string nodeHostsCompOidRel = string.Format(CompOidRelationshipTemplate, XmlConfigObj.GetNodeHostsComponentOidRelationshipId(),
                                            XmlConfigObj.GetDeviceClassId(), XmlConfigObj.GetComponentOidClassId());
            // Every component gets a device-hosts-oid relationship; the oid discovery targets the
            // device class and creates oid instances that this relationship hosts.
            XmlUtil.AppendChildXmlString(wrapperXml, RelationshipTypesPath, nodeHostsCompOidRel);

            // Same DirtyCondition test as for the index class, so a hosting relationship exists
            // exactly when the index class does.
            if (component.Discovery.DirtyCondition)
            {
                // Create hosting relationship between device and component index
                string nodeHostsCompIndexRel = string.Format(CompIndexRelationshipTemplate, XmlConfigObj.GetNodeHostsComponentIndexRelationshipId(),
                                            XmlConfigObj.GetDeviceClassId(), XmlConfigObj.GetComponentIndexClassId());
                // The index class is hosted by the device class, so the condition discovery can
                // read device properties through $Target/Host.
                XmlUtil.AppendChildXmlString(wrapperXml, RelationshipTypesPath, nodeHostsCompIndexRel);
            }
        }

        /// <summary>
        /// Function to generate the data source.
        /// </summary>
        /// <param name="wrapperXml">MP Xml.</param>
        /// <param name="compDiscovery">Component Discovery.</param>
        private void GenerateDataSource(XmlNode wrapperXml, ComponentDiscovery compDiscovery)
        {
            // Create the data source for the component oid
            string dataSource = string.Format(CompOidDataSourceTemplate, XmlConfigObj.GetComponentOidDataSourceId(),
                                                XmlConfigObj.GetComponentOidClassId());
            // The oid data source is built for every component. A scheduler feeds an SNMP probe
            // that walks DiscoveryOid with multiple items returned. A class snapshot mapper then
            // sets each instance's Key and Index to the walked OID and its Description to "Oid - "
            // plus that OID.
            XmlUtil.AppendChildXmlString(wrapperXml, ModuleTypesPath, dataSource);

            // This picks which component data source is built: the condition probe version needs
            // the extra index module, while the plain version reads the walked OID straight from
            // the oid class.
            if (compDiscovery.DirtyCondition)
            {
                // The index data source runs a PowerShell property bag probe that keeps the text
                // after the last dot of the passed Oid as CompIndex. The mapper sets both Key and
                // Index of the index class to that value; for example an Oid of "1.2.3.4.7" gives
                // an index of "7".
                string compIndexDataSource = string.Format(CompIndexDataSourceTemplate, XmlConfigObj.GetComponentIndexDataSourceId(),
                                                XmlConfigObj.GetComponentIndexClassId());
                // Placed under ModuleTypesPath next to the oid data source, so both modules are
                // declared before GenerateDiscoveries references their IDs.
                XmlUtil.AppendChildXmlString(wrapperXml, ModuleTypesPath, compIndexDataSource);

                // Create the data source for the component on the basis of condition snmp oid
                string snmpOidExprTemplate = compDiscovery.DiscoveryOid.RegExOperator ? RegExExprTemplate : SimpleExprTemplate;
                // RegExOperator chooses a RegExExpression, where Value becomes the pattern, or a
                // SimpleExpression, where DataType types both the XPath result and the compared
                // value. Either way the XPath selects the Value of the varbind whose OID is
                // ConditionOid, a dot, then CompIndex.
                string snmpOidExpr = string.Format(snmpOidExprTemplate, compDiscovery.DiscoveryOid.DataType,
                                        compDiscovery.DiscoveryOid.Operator, compDiscovery.DiscoveryOid.Value);
                // The finished expression is passed as argument {1} of the outer template. Format
                // arguments are not re-parsed, so the $Config/...$ tokens inside the expression
                // reach the pack unchanged and resolve against this module's own configuration.
                string compDataSourceCond = string.Format(CompDataSourceConditionTemplate, XmlConfigObj.GetComponentDataSourceId(),
                                                snmpOidExpr, XmlConfigObj.GetComponentClassId(), XmlConfigObj.ComponentType);
                // In the condition module the SNMP probe does a single get (Walk false) of
                // ConditionOid.CompIndex, and a filtered snapshot mapper creates the component
                // only if the expression matches. With ComponentType "Fan" and index "7",
                // DisplayName and Description become "Fan-7", and Key becomes "Fan-" plus the
                // host's display name plus "/7".
                XmlUtil.AppendChildXmlString(wrapperXml, ModuleTypesPath, compDataSourceCond);
            }
            else
            {
                // Create the data source for the component on the basis of snmp oid
                string compDataSource = string.Format(CompDataSourceTemplate, XmlConfigObj.GetComponentDataSourceId(),
                                        XmlConfigObj.GetComponentClassId(), XmlConfigObj.ComponentType);
                // The plain module reuses the same script to cut the index from the passed Oid. It
                // sets LogicalDevice Key, Index, Description and DisplayName from ComponentType
                // and that index, in the same "Type-index" form, with no filtering.
                XmlUtil.AppendChildXmlString(wrapperXml, ModuleTypesPath, compDataSource);
            }
        }

        /// <summary>
        /// Function to generate the discoveries.
        /// </summary>
        /// <param name="wrapperXml">MP Xml.</param>
        /// <param name="compDiscovery">Component Discovery.</param>
        private void GenerateDiscoveries(XmlNode wrapperXml, ComponentDiscovery compDiscovery)
        {
            // Create discover for the component oid
            string discoveryOidXml = string.Format(CompOidDiscoveryTemplate, XmlConfigObj.GetComponentOidDiscoveryId(), XmlConfigObj.GetDeviceClassId(),
                                        XmlConfigObj.GetComponentOidClassId(), XmlConfigObj.GetComponentOidDataSourceId(), compDiscovery.SnmpOid.Oid);
            // The oid discovery targets the device class and passes compDiscovery.SnmpOid.Oid as
            // the OID to walk. It reads port, address and version from the target's Node
            // properties, takes the community string from the SNMP RunAs profile, and uses a fixed
            // 300-second interval.
            XmlUtil.AppendChildXmlString(wrapperXml, DiscoveriesPath, discoveryOidXml);

            // The same flag decides between the three-discovery chain (oid, index, component) and
            // the two-discovery chain (oid, component).
            if (compDiscovery.DirtyCondition)
            {
                // Create discovery for the component index
                string discoveryIndexXml = string.Format(CompIndexDiscoveryTemplate, XmlConfigObj.GetComponentIndexDiscoveryId(),
                                                XmlConfigObj.GetComponentOidClassId(), XmlConfigObj.GetComponentIndexClassId(),
                                                XmlConfigObj.GetComponentIndexDataSourceId());
                // The index discovery targets the oid class and passes each oid instance's Key,
                // which is the walked OID, as Oid, so one index instance comes out for every
                // walked OID.
                XmlUtil.AppendChildXmlString(wrapperXml, DiscoveriesPath, discoveryIndexXml);

                // Create the discovery for the final component
                string discoveryCompXml = string.Format(CompDiscoveryConditionTemplate, XmlConfigObj.GetComponentDiscoveryId(),
                                                XmlConfigObj.GetComponentIndexClassId(), XmlConfigObj.GetComponentClassId(),
                                                XmlConfigObj.GetComponentDataSourceId(), compDiscovery.SnmpOid.Oid);
                XmlUtil.AppendChildXmlString(wrapperXml, DiscoveriesPath, discoveryCompXml);
            }
            else
            {
                // Without a condition, the component discovery targets the oid class directly and
                // passes its Key as Oid for the script to split, so each walked OID produces one
                // component instance.
                string discoveryCompXml = string.Format(CompDiscoveryTemplate, XmlConfigObj.GetComponentDiscoveryId(),
                                                XmlConfigObj.GetComponentOidClassId(), XmlConfigObj.GetComponentClassId(),
                                                XmlConfigObj.GetComponentDataSourceId());
                // Each discovery in this method shares DiscoveriesPath and refers to data sources
                // already emitted by GenerateDataSource under the matching IDs.
                XmlUtil.AppendChildXmlString(wrapperXml, DiscoveriesPath, discoveryCompXml);
            }
        }

        /// <summary>
        /// Function to generate perf rules and unit monitors.
        /// </summary>
        /// <param name="wrapperXml">MP Xml.</param>
        /// <param name="component">Component object.</param>
        private void GenerateNodeLevelPerfRules(XmlNode wrapperXml, Component component)
        {
            // Components without a monitoring section add no rules or monitors; Monitoring is only
            // read after this check.
            if (!component.DirtyMonitoring)
            {
                return;
            }

            // Each collection is guarded by its own dirty flag, so a component can add perf rules
            // without unit monitors, or the reverse.
            if (component.Monitoring.DirtyPerfRules)
            {
                foreach (PerfRule rule in component.Monitoring.PerfRules)
                {
                    // A new generator is created for each rule and given the same accumulated pack
                    // node, so every rule's XML is appended to the shared document.
                    PerfRuleGenerator perfRuleGen = new PerfRuleGenerator();
                    perfRuleGen.GenerateMpXml(wrapperXml, rule);
                }
            }

            if (component.Monitoring.DirtyUnitMonitors)
            {
                // Unit monitors are emitted one by one, in collection order, before the dependency
                // monitor below.
                foreach (UnitMonitor monitor in component.Monitoring.UnitMonitors)
                {
                    UnitMonitorGenerator unitMonitorGen = new UnitMonitorGenerator();
                    unitMonitorGen.GenerateMpXml(wrapperXml, monitor);
                }

                // The dependency monitor is generated once per component, and only when unit
                // monitors are present. It receives the whole component rather than a single
                // monitor, after all unit monitors have been appended.
                DependencyMonitorGenerator depMonitorGen = new DependencyMonitorGenerator();
                depMonitorGen.GenerateMpXml(wrapperXml, component);
            }
        }

        #endregion
    }
}

/*
 * Reads an input XML file from the command line, turns its root element into an object tree
 * through XmlObjectFactory, validates it, and has RootGenerator fill a fixed management pack
 * skeleton, which is then written to disk as <MpId>.xml. Main runs four steps in a fixed order,
 * and each step reads the static fields the step before it set: options, then the parsed root
 * object, then the generated XML node. Warnings and errors go through a shared diagnostic
 * singleton. Any failure that is detected prints a message and ends the process with
 * Environment.Exit(1); a missing root element instead throws.
 */
using System;
using System.IO;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    /// This application generates an MP XML based on the input XML file.
    /// 
    /// This class handles command line parsing and delegates the tasks to appropriate components.
    /// It also implements the final step to write the generated MP XML to the output file.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Composite format string with two placeholders: {0} becomes the DataSourceModuleType ID
        /// and {1} the UnitMonitorType ID, both filled in GenerateMpXml. Because it goes through
        /// string.Format, any literal curly brace added to this XML must be written as {{ or }}, or
        /// formatting throws a FormatException. The skeleton has a three-node composite data source
        /// (SNMP data source, then ComputePerfValue, then Mapper) and a three-state unit monitor
        /// type, where each state has its own SNMP data source and expression filter. ClassTypes,
        /// Rules, Discoveries, DependencyMonitors and the other empty sections are part of the node
        /// handed to RootGenerator.
        /// </summary>
        private const string WrapperXmlStr = @"<ManagementPack ContentReadable=""true"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsl=""http://www.w3.org/1999/XSL/Transform"">
          <TypeDefinitions>
            <EntityTypes>
              <ClassTypes>
              </ClassTypes>
              <RelationshipTypes>
              </RelationshipTypes>
            </EntityTypes>
            <ModuleTypes>
               <DataSourceModuleType ID=""{0}"" Accessibility=""Public"" Batching=""false"">
                <Configuration>
                  <IncludeSchemaTypes>
                    <SchemaType>System!System.ParamListSchema</SchemaType>
                    <SchemaType>System!System.ExpressionEvaluatorSchema</SchemaType>
                    <SchemaType>Snmp!System.SnmpVarBindsSchema</SchemaType>
                  </IncludeSchemaTypes>
                  <xsd:element name =""Interval"" type=""xsd:integer"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name =""NoOfRetries"" type=""xsd:unsignedInt"" default=""3"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name =""Timeout "" type=""xsd:unsignedInt"" default=""500"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name =""Port"" type=""xsd:unsignedInt"" default=""161"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name =""IP"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs = ""0"" maxOccurs=""1"" name=""Version"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name =""SnmpVarBinds"" type=""SnmpVarBindsType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs =""1"" name=""ComputedPerformanceValue"" type=""NumericValueExpressionType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs =""1"" name=""ObjectName"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs =""1"" name=""CounterName"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />        
                </Configuration>
                <OverrideableParameters>
                  <OverrideableParameter ID =""Interval"" Selector=""$Config/Interval$"" ParameterType=""int"" />
                  <OverrideableParameter ID =""NoOfRetries"" Selector=""$Config/NoOfRetries$"" ParameterType=""int"" />
                  <OverrideableParameter ID =""Timeout"" Selector=""$Config/Timeout$"" ParameterType=""int"" />
                  <OverrideableParameter ID =""Port"" Selector=""$Config/Port$"" ParameterType=""int"" />
                </OverrideableParameters>
                <ModuleImplementation Isolation = ""Any"">
                  <Composite>
                    <MemberModules>
                      <DataSource ID = ""SnmpDataSource"" TypeID=""NetworkLibrary!System.NetworkManagement.SnmpDataSource"">
                        <Scheduler>
                          <SimpleReccuringSchedule>
                            <Interval Unit = ""Seconds"" >$Config/Interval$</Interval>
                          </SimpleReccuringSchedule>
                          <ExcludeDates />
                        </Scheduler>
                        <NoOfRetries>$Config/NoOfRetries$</NoOfRetries>
                        <Timeout>$Config/Timeout$</Timeout>
                        <Port>$Config/Port$</Port>
                        <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                        <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                        <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                        <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                        <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                        <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                        <IP>$Config/IP$</IP>
                        <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
                        <Version>$Config/Version$</Version>
                        <SnmpVarBinds>$Config/SnmpVarBinds$</SnmpVarBinds>
                        <OutputOnError>false</OutputOnError>
                      </DataSource>
                      <ConditionDetection ID = ""ComputePerfValue"" TypeID=""NetworkMonitoring!System.NetworkManagement.Computation"">
                        <NumericValue>$Config/ComputedPerformanceValue$</NumericValue>
                      </ConditionDetection>
                      <ConditionDetection ID = ""Mapper"" TypeID=""Performance!System.Performance.DataGenericMapper"">
                        <ObjectName>$Config/ObjectName$</ObjectName>
                        <CounterName>$Config/CounterName$</CounterName>
                        <InstanceName />
                        <Value>$Data/Value$</Value>
                      </ConditionDetection>
                    </MemberModules>
                    <Composition>
                      <Node ID =""Mapper"">
                        <Node ID =""ComputePerfValue"">
                          <Node ID =""SnmpDataSource"" />
                        </Node>
                      </Node>
                     </Composition>
                   </Composite>
                  </ModuleImplementation>
                 <OutputType>Performance!System.Performance.Data</OutputType>
                 </DataSourceModuleType>
            </ModuleTypes>
            <MonitorTypes>
              <UnitMonitorType ID=""{1}"" Accessibility=""Public"">
                <MonitorTypeStates>
                  <MonitorTypeState ID = ""FirstEventRaised"" />
                  <MonitorTypeState ID=""SecondEventRaised"" />
                  <MonitorTypeState ID = ""ThirdEventRaised"" />
                </MonitorTypeStates >
                <Configuration >
                  <IncludeSchemaTypes >
                    <SchemaType>System!System.ExpressionEvaluatorSchema</SchemaType>
                    <SchemaType>Snmp!System.SnmpVarBindsSchema</SchemaType>
                  </IncludeSchemaTypes>
                  <xsd:element name = ""FirstInterval"" type=""xsd:integer"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""FirstIP"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs = ""0"" maxOccurs=""1"" name=""FirstVersion"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""FirstSnmpVarBinds"" type=""SnmpVarBindsType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""FirstExpression"" type=""ExpressionType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""SecondInterval"" type=""xsd:integer"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""SecondIP"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs = ""0"" maxOccurs=""1"" name=""SecondVersion"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""SecondSnmpVarBinds"" type=""SnmpVarBindsType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""SecondExpression"" type=""ExpressionType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""ThirdInterval"" type=""xsd:integer"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""ThirdIP"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element minOccurs = ""0"" maxOccurs=""1"" name=""ThirdVersion"" type=""xsd:string"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""ThirdSnmpVarBinds"" type=""SnmpVarBindsType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""ThirdExpression"" type=""ExpressionType"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""NoOfRetries"" type=""xsd:unsignedInt"" default=""3"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""Timeout "" type=""xsd:unsignedInt"" default=""500"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  <xsd:element name = ""Port"" type=""xsd:unsignedInt"" default=""161"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" />
                  </Configuration>
                  <OverrideableParameters>
                      <OverrideableParameter ID = ""FirstInterval"" Selector=""$Config/FirstInterval$"" ParameterType=""int"" />
                      <OverrideableParameter ID = ""SecondInterval"" Selector=""$Config/SecondInterval$"" ParameterType=""int"" />
                      <OverrideableParameter ID = ""ThirdInterval"" Selector=""$Config/ThirdInterval$"" ParameterType=""int"" />
                      <OverrideableParameter ID = ""NoOfRetries"" Selector=""$Config/NoOfRetries$"" ParameterType=""int"" />
                      <OverrideableParameter ID = ""Timeout"" Selector=""$Config/Timeout$"" ParameterType=""int"" />
                      <OverrideableParameter ID = ""Port"" Selector=""$Config/Port$"" ParameterType=""int"" />
                 </OverrideableParameters>
                <MonitorImplementation>
                  <MemberModules>
                    <DataSource TypeID = ""NetworkLibrary!System.NetworkManagement.SnmpDataSource"" ID=""FirstDataSource"">
                      <Scheduler>
                        <SimpleReccuringSchedule>
                          <Interval Unit = ""Seconds"" >$Config/FirstInterval$</Interval>
                        </SimpleReccuringSchedule>
                        <ExcludeDates />
                      </Scheduler>
                      <NoOfRetries>$Config/NoOfRetries$</NoOfRetries>
                      <Timeout>$Config/Timeout$</Timeout>
                      <Port>$Config/Port$</Port>
                      <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                      <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                      <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                      <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                      <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                      <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                      <IP>$Config/FirstIP$</IP>
                      <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
                      <Version>$Config/FirstVersion$</Version>
                      <SnmpVarBinds>$Config/FirstSnmpVarBinds$</SnmpVarBinds>
                    </DataSource>
                    <DataSource TypeID = ""NetworkLibrary!System.NetworkManagement.SnmpDataSource"" ID=""SecondDataSource"">
                      <Scheduler>
                        <SimpleReccuringSchedule>
                          <Interval Unit = ""Seconds"" >$Config/SecondInterval$</Interval>
                        </SimpleReccuringSchedule>
                        <ExcludeDates />
                      </Scheduler>
                      <NoOfRetries>$Config/NoOfRetries$</NoOfRetries>
                      <Timeout>$Config/Timeout$</Timeout>
                      <Port>$Config/Port$</Port>
                      <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                      <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                      <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                      <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                      <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                      <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                      <IP>$Config/SecondIP$</IP>
                      <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
                      <Version>$Config/SecondVersion$</Version>
                      <SnmpVarBinds>$Config/SecondSnmpVarBinds$</SnmpVarBinds>
                    </DataSource>
                    <DataSource TypeID = ""NetworkLibrary!System.NetworkManagement.SnmpDataSource"" ID=""ThirdDataSource"">
                      <Scheduler>
                        <SimpleReccuringSchedule>
                          <Interval Unit = ""Seconds"" >$Config/ThirdInterval$</Interval>
                        </SimpleReccuringSchedule>
                        <ExcludeDates />
                      </Scheduler>
                      <NoOfRetries>$Config/NoOfRetries$</NoOfRetries>
                      <Timeout>$Config/Timeout$</Timeout>
                      <Port>$Config/Port$</Port>
                      <SNMPv3UserName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/UserName$</SNMPv3UserName>
                      <SNMPv3AuthProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationProtocol$</SNMPv3AuthProtocol>
                      <SNMPv3AuthPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/AuthenticationKey$</SNMPv3AuthPassword>
                      <SNMPv3PrivProtocol>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyProtocol$</SNMPv3PrivProtocol>
                      <SNMPv3PrivPassword>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/PrivacyKey$</SNMPv3PrivPassword>
                      <SNMPv3ContextName>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.SnmpV3.MonitoringAccount""]/ContextName$</SNMPv3ContextName>
                      <IP>$Config/ThirdIP$</IP>
                      <CommunityString>$RunAs[Name=""NetworkLibrary!System.NetworkManagement.Snmp.MonitoringAccount""]/CommunityString$</CommunityString>
                      <Version>$Config/ThirdVersion$</Version>
                      <SnmpVarBinds>$Config/ThirdSnmpVarBinds$</SnmpVarBinds>
                    </DataSource>
                    <ConditionDetection TypeID = ""System!System.ExpressionFilter"" ID=""FirstFilterCondition"">
                      <Expression>$Config/FirstExpression$</Expression>
                    </ConditionDetection>
                    <ConditionDetection TypeID = ""System!System.ExpressionFilter"" ID=""SecondFilterCondition"">
                      <Expression>$Config/SecondExpression$</Expression>
                    </ConditionDetection>
                    <ConditionDetection TypeID = ""System!System.ExpressionFilter"" ID=""ThirdFilterCondition"">
                      <Expression>$Config/ThirdExpression$</Expression>
                    </ConditionDetection>
                  </MemberModules>
                  <RegularDetections>
                    <RegularDetection MonitorTypeStateID = ""FirstEventRaised"" >
                      <Node ID = ""FirstFilterCondition"">
                        <Node ID = ""FirstDataSource"" />
                      </Node >
                    </RegularDetection >
                    <RegularDetection MonitorTypeStateID = ""SecondEventRaised"">
                      <Node ID = ""SecondFilterCondition"" >
                        <Node ID = ""SecondDataSource"" />
                      </Node>
                    </RegularDetection>
                    <RegularDetection MonitorTypeStateID = ""ThirdEventRaised"" >
                      <Node ID = ""ThirdFilterCondition"">
                        <Node ID = ""ThirdDataSource"" />
                      </Node >
                    </RegularDetection >
                  </RegularDetections >
                </MonitorImplementation >
              </UnitMonitorType >
             </MonitorTypes >
           </TypeDefinitions >
             <Monitoring >
               <Discoveries >
                </Discoveries >
                <Rules>
                </Rules>
                <Monitors>
                 <DependencyMonitors>
                </DependencyMonitors>
                </Monitors >
             </Monitoring >
            <Presentation>
                 <StringResources>
                 </StringResources>
             </Presentation>
                <LanguagePacks>
                    <LanguagePack ID = ""ENU"" IsDefault=""true"">
                      <DisplayStrings>
                      </DisplayStrings>
                    </LanguagePack>
                 </LanguagePacks>
              </ManagementPack>";

        /// <summary>
        /// Shared diagnostic sink; GenerateMpXml checks its HasWarning and HasError flags before
        /// and after generation to decide whether to print and whether to stop.
        /// </summary>
        private static readonly MpGenDiagnostic DiagnosticObj = MpGenDiagnostic.Singleton;
        /// <summary>
        /// Stays null unless -InputFile or -I is followed by a value; ProcessInputFile treats null
        /// as a fatal error.
        /// </summary>
        private static string _inputFileName = null;
        /// <summary>
        /// Empty by default, so Path.Combine in WriteMpXmlToFile returns just the file name and the
        /// output lands in the current working directory.
        /// </summary>
        private static string _outputDir = string.Empty;
        /// <summary>
        /// Set only by -Overwrite or -W; without it, an existing output file stops the run with an
        /// error.
        /// </summary>
        private static bool _overwrite = false;
        /// <summary>
        /// Object tree built from the input's root element in ProcessInputFile; GenerateMpXml skips
        /// generation when it is null.
        /// </summary>
        private static XmlObject _rootObj = null;
        /// <summary>
        /// The filled skeleton, expected to be the ManagementPack element. GenerateMpXml sets it,
        /// PostProcessMpXml rearranges it in place and WriteMpXmlToFile serializes it.
        /// </summary>
        private static XmlNode _mpXml = null;

        /// <summary>
        /// The steps must stay in this order because each reads static state written by the
        /// previous one. Error paths inside them call Environment.Exit, so Log4Test.Close is
        /// reached only when no step exits or throws.
        /// </summary>
        static void Main(string[] args)
        {
            // Sets _inputFileName, _outputDir and _overwrite, and may turn on debug logging. Help
            // or a bad option ends the process here.
            ProcessCmdLineOptions(args);
            
            // Needs _inputFileName from option parsing; produces _rootObj.
            ProcessInputFile();

            // Needs _rootObj; produces _mpXml.
            GenerateMpXml();

            // Needs _mpXml and _outputDir/_overwrite.
            WriteMpXmlToFile();

            // Shuts down the logger on the normal completion path.
            Log4Test.Close();
        }

        /// <summary>
        /// Walks the arguments left to right, comparing each case-insensitively against a long and
        /// a short form of every option. Options that take a value consume the next argument. For
        /// example, {"-I", "in.xml", "-W"}: at i=0 the input file becomes "in.xml" and i moves to
        /// 1, the loop's own increment brings i to 2, and "-W" sets overwrite. A repeated option
        /// keeps its last value. Any argument that matches no option stops the run, including a
        /// stray value with no option before it.
        /// </summary>
        private static void ProcessCmdLineOptions(String[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (String.Equals(args[i], "-InputFile", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-I", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (i + 1 < args.Length)
                    {
                        // The post-increment yields the old i, so this reads args[i + 1] and also
                        // advances i, which keeps the file name from being examined as an option
                        // on the next pass.
                        _inputFileName = args[i++ + 1];
                    }
                    else
                    {
                        // -I given as the last argument, with no value after it.
                        DiagnosticObj.PrintError(ExceptionId.CmdInputFileNotSpec);
                        Environment.Exit(1);
                    }
                }
                else if (String.Equals(args[i], "-OutputDir", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-O", StringComparison.InvariantCultureIgnoreCase))
                {
                    // If output directory is not specified, the current directory is used
                    if (i + 1 < args.Length)
                    {
                        // When -O is the last argument, nothing is read and _outputDir keeps its
                        // empty default, which means the current directory.
                        _outputDir = args[i++ + 1];
                    }
                }
                else if (String.Equals(args[i], "-Overwrite", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-W", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A flag with no value, so i is not advanced.
                    _overwrite = true;
                }
                else if (String.Equals(args[i], "-Help", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-H", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-?", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Help exits with code 1, the same as the error paths, and arguments after it
                    // are never examined.
                    PrintUsage();
                    Environment.Exit(1);
                }
                else if (String.Equals(args[i], "-Debug", StringComparison.InvariantCultureIgnoreCase)
                    || String.Equals(args[i], "-D", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Logging is set up only when this flag appears. It takes effect from this
                    // point in the argument list, so it has no effect if an earlier argument
                    // already caused an exit.
                    Log4Test.LoggerInitialize();
                }
                else
                {
                    // The unrecognized argument text is passed to the error message, and usage is
                    // printed before exiting.
                    DiagnosticObj.PrintError(ExceptionId.CmdInvalidOption, args[i]);
                    PrintUsage();
                    Environment.Exit(1);
                }
            }
        }

        /// <summary>
        /// Prints the usage line followed by one row per option. {0, -30} left-aligns the option
        /// names in a 30-character column so the descriptions line up.
        /// </summary>
        private static void PrintUsage()
        {
            // The Usage resource is a format string that receives the program name and the
            // required option name.
            Console.WriteLine(NetMonMPGenerator.Properties.Resources.Usage, "NetMonMpGenerator", "-InputFile");
            Console.WriteLine(NetMonMPGenerator.Properties.Resources.Options);
            Console.WriteLine("  {0, -30}{1}", "-InputFile, -I", NetMonMPGenerator.Properties.Resources.InputFileName);
            Console.WriteLine("  {0, -30}{1}", "-OutputDir, -O", NetMonMPGenerator.Properties.Resources.OutputDirectory);
            Console.WriteLine("  {0, -30}{1}", "-Overwrite, -W", NetMonMPGenerator.Properties.Resources.OverwriteMP);
            Console.WriteLine("  {0, -30}{1}", "-Help, -H, -?", NetMonMPGenerator.Properties.Resources.PrintUsage);
        }

        /// <summary>
        /// Turns the input path into a validated object tree. It checks that a path was given and
        /// exists, loads it as XML, takes the document element, asks XmlObjectFactory for the
        /// matching object and calls Validate on it. The cast to Root throws InvalidCastException
        /// if the factory returns a different type. GenerateMpXml checks the diagnostic error state
        /// immediately after this step.
        /// </summary>
        private static void ProcessInputFile()
        {
            // Null only when no -I/-InputFile option was parsed.
            if (_inputFileName == null)
            {
                DiagnosticObj.PrintError(ExceptionId.CmdInputFileNotSpec);
                Environment.Exit(1);
            }

            // File.Exists also returns false for a directory path or a path that cannot be
            // accessed, so those cases report "cannot open" as well.
            if (!File.Exists(_inputFileName))
            {
                DiagnosticObj.PrintError(ExceptionId.CmdCantOpenInputFile, _inputFileName);
                Environment.Exit(1);
            }

            XmlDocument inputXmlDoc = new XmlDocument();

            try
            {
                // Malformed XML or I/O problems throw here. The exception is logged in full and
                // only its message is shown to the user.
                inputXmlDoc.Load(_inputFileName);
            }
            catch (Exception ex)
            {
                Log4Test.LogException(ex);

                DiagnosticObj.PrintError(ExceptionId.ErrLoadingInputFile, ex.Message);
                Environment.Exit(1);
            }

            XmlElement inputElm = inputXmlDoc.DocumentElement;

            // Unlike the other input checks, this throws instead of calling Environment.Exit, so
            // it ends the process as an unhandled exception.
            if (inputElm == null)
            {
                throw new FormatException(NetMonMPGenerator.Properties.Resources.RootNodeMissing);
            }

            // The factory chooses the object type from the element; the result is stored for
            // GenerateMpXml.
            _rootObj = XmlObjectFactory.CreateXmlObject(inputElm);

            ((Root)_rootObj).Validate();
        }

        /// <summary>
        /// Acts as a gate around generation. Warnings are printed but do not stop the run, while
        /// errors are printed and end the process. The diagnostics are checked once for problems
        /// raised while reading and validating the input, and again for problems raised by
        /// RootGenerator. Post-processing runs only when both checks pass. If _rootObj is null it
        /// returns early and _mpXml stays null.
        /// </summary>
        private static void GenerateMpXml()
        {
            if (DiagnosticObj.HasWarning)
            {
                DiagnosticObj.PrintWarning();
            }

            if (DiagnosticObj.HasError)
            {
                DiagnosticObj.PrintError();
                Environment.Exit(1);
            }

            if (_rootObj == null)
            {
                return;
            }

            // Fills {0} with the configured SNMP expression data source ID and {1} with the
            // three-state monitor type ID, then parses the result into a node that RootGenerator
            // will modify.
            _mpXml = XmlUtil.StringToXmlNode(string.Format(WrapperXmlStr, XmlConfig.XmlConfigObj.SnmpExprDataSrcId, XmlConfig.XmlConfigObj.ThreeStMonitorTypeId));
            
            // RootGenerator receives both the skeleton node and the object tree and writes its
            // output into the skeleton in place.
            RootGenerator rootGenerator = new RootGenerator();
            rootGenerator.GenerateMpXml(_mpXml, _rootObj);

            // A second check, for problems recorded during generation itself.
            if (DiagnosticObj.HasWarning)
            {
                DiagnosticObj.PrintWarning();
            }

            if (DiagnosticObj.HasError)
            {
                DiagnosticObj.PrintError();
                Environment.Exit(1);
            }

            // Runs only after generation finished without recorded errors.
            PostProcessMpXml();
        }


        /// <summary>
        /// Dissolves the DependencyMonitors wrapper. It finds Monitoring/Monitors relative to
        /// _mpXml, detaches the DependencyMonitors element, then passes each DependencyMonitor
        /// child to XmlUtil.AppendChildXmlNode with Monitors as the parent. If either Monitors or
        /// the wrapper is absent, nothing changes. An empty wrapper is still removed; the loop
        /// simply does nothing.
        /// </summary>
        private static void PostProcessMpXml()
        {
            // The path is relative, so it matches only when _mpXml is the ManagementPack element,
            // whose child is Monitoring.
            XmlNode monitorsNode = _mpXml.SelectSingleNode("Monitoring/Monitors");
            if (monitorsNode == null)
            {
                return;
            }

            XmlNode dependencyMonitorsNode = monitorsNode.SelectSingleNode("DependencyMonitors");
            if (dependencyMonitorsNode == null)
            {
                return;
            }

            // The wrapper is detached before its children are selected. Detached, it still holds
            // the DependencyMonitor elements, so they can still be found through it.
            monitorsNode.RemoveChild(dependencyMonitorsNode);

            XmlNodeList dependencyMonitorsNodeList = dependencyMonitorsNode.SelectNodes("DependencyMonitor");
            if (dependencyMonitorsNodeList == null)
            {
                return;
            }

            foreach (XmlNode depMonitorNode in dependencyMonitorsNodeList)
            {
                // Each child is handed to XmlUtil with Monitors as the target and null as the
                // second argument.
                XmlUtil.AppendChildXmlNode(monitorsNode, null, depMonitorNode);
            }
        }


        /// <summary>
        /// Serializes _mpXml to &lt;MpId&gt;.xml in the output directory. It refuses to replace an
        /// existing file unless -W was given. It copies the in-memory node through an XmlNodeReader
        /// into an XmlWriter, reports any write failure and exits, always closes both objects, and
        /// prints the created path only after a successful write.
        /// </summary>
        private static void WriteMpXmlToFile()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // Indent makes the output readable. The XML declaration is left out, and
            // OmitDuplicates drops namespace declarations already in scope, such as the xmlns:xsd
            // repeated on many skeleton elements.
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.NamespaceHandling = NamespaceHandling.OmitDuplicates;

            // For example, output directory "out" and MpId "MyPack" give "out\MyPack.xml" on
            // Windows. With the default empty directory the result is just "MyPack.xml".
            string fileName = Path.Combine(_outputDir, XmlConfig.XmlConfigObj.MpId + ".xml");

            if (File.Exists(fileName))
            {
                // With -W the check is skipped, and XmlWriter.Create below replaces the existing
                // file's contents.
                if (!_overwrite)
                {
                    DiagnosticObj.PrintError(ExceptionId.CmdOutputFileExists, fileName);
                    Environment.Exit(1);
                }
            }

            XmlWriter outputFileWriter = null;
            XmlNodeReader outputXmlReader = null;

            try
            {
                // Creating the writer opens the file, so path or permission errors surface here
                // and are handled by the catch below.
                outputFileWriter = XmlWriter.Create(fileName, settings);
                // Reads the in-memory node tree as a stream, so WriteNode can copy it without
                // serializing to a string first.
                outputXmlReader = new XmlNodeReader(_mpXml);

                while (!outputXmlReader.EOF)
                {
                    // Each WriteNode call copies the current node and its subtree and moves the
                    // reader past it; the loop ends when the reader reports EOF. Passing false
                    // means default attributes are not added from a schema.
                    outputFileWriter.WriteNode(outputXmlReader, false);
                }
            }
            catch(Exception e)
            {
                // Any failure during creation or copying is reported with its message, and the
                // process exits with code 1.
                DiagnosticObj.PrintError(ExceptionId.ErrWritingOutputFile, e.Message);
                Environment.Exit(1);
            }
            finally
            {
                // The finally block runs before the success message. Closing the writer flushes
                // its buffered output to the file.
                if (outputXmlReader != null)  outputXmlReader.Close();
                if (outputFileWriter != null) outputFileWriter.Close();
            }

            // Printed only when no exception occurred and the file was closed, so the named file
            // holds the complete output.
            Console.WriteLine(string.Format(NetMonMPGenerator.Properties.Resources.MPCreated, fileName));
        }
    }
}

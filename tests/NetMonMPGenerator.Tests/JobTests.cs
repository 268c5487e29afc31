/*
 * Runs the built generator end to end through Generator, one fact for each job. Each test builds
 * an input document, often with Generator.Device or Generator.Input, and runs the process. It then
 * reads the written pack with relative XPath through Text, Texts and VarBind. Each test makes a
 * new Generator and so gets its own temporary folder; only the overwrite and output-folder tests
 * run more than once against the same folder. The assertions pin element order, generated ids,
 * counts and exact message text, so any change in the generator's output order or wording fails
 * them.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace NetMonMPGenerator.Tests
{
    /// <summary>
    /// One test for each job of the generator, run from its command line.
    /// </summary>
    public class JobTests
    {
        private const string Suffix = ".$Target/Property[Type=\"NetworkLibrary!System.NetworkManagement.LogicalDevice\"]/Index$";

        /// <summary>
        /// Returns the InnerText of the first node the path selects. SelectSingleNode returns null
        /// on no match, so a missing element makes this call throw instead of comparing as an empty
        /// string.
        /// </summary>
        internal static string Text(XmlNode node, string path)
        {
            return node.SelectSingleNode(path).InnerText;
        }

        /// <summary>
        /// Returns every match in document order as an array, so Assert.Equal compares the values
        /// element by element. Nothing matched gives an empty array.
        /// </summary>
        internal static string[] Texts(XmlNode node, string path)
        {
            return node.SelectNodes(path).Cast<XmlNode>().Select(n => n.InnerText).ToArray();
        }

        internal static string VarBind(string oid)
        {
            return "SnmpVarBinds/SnmpVarBind[OID='" + oid + "']/Value";
        }

        [Fact]
        public void ManifestAndDeviceBecomeIdentityClassAndDiscovery()
        {
            // The name and description carry XML escapes, so the assertions check they come out
            // unescaped once ("Edge & Core", "Edge <router>"). The public key token is expected on
            // the references.
            var pack = Generator.PackOf("<Root><Manifest><Id>Test.Pack</Id><Name>Edge &amp; Core</Name><Version>2.1.0.0</Version><PublicKeyToken>0123456789abcdef</PublicKeyToken></Manifest>"
                + "<Device Name=\"Router1\" Description=\"Edge &lt;router&gt;\"><DeviceDiscovery><SysObjId>1.3.6.1.4.1.9.1.1</SysObjId><Type>Router</Type><Vendor>Contoso</Vendor><Model>R1</Model></DeviceDiscovery></Device></Root>");

            Assert.Equal("Test.Pack", Text(pack, "Manifest/Identity/ID"));
            Assert.Equal("2.1.0.0", Text(pack, "Manifest/Identity/Version"));
            Assert.Equal("Edge & Core", Text(pack, "Manifest/Name"));
            var tokens = Texts(pack, "Manifest/References/Reference/PublicKeyToken");
            // Nine references are expected, and every one carries the input token.
            Assert.Equal(9, tokens.Length);
            Assert.All(tokens, token => Assert.Equal("0123456789abcdef", token));

            var classType = (XmlElement)pack.SelectSingleNode("TypeDefinitions/EntityTypes/ClassTypes/ClassType");
            Assert.Equal("NetworkLibrary!System.NetworkManagement.Router", classType.GetAttribute("Base"));
            // The class ID is generated rather than read from the input. It is read back here and
            // used to find the discovery and the display strings that point at it.
            var classId = classType.GetAttribute("ID");
            var discovery = pack.SelectSingleNode("Monitoring/Discoveries/Discovery[DiscoveryTypes/DiscoveryClass/@TypeID='" + classId + "']");
            Assert.Equal("1.3.6.1.4.1.9.1.1", Text(discovery, "DataSource/SysObjId"));
            Assert.Equal("Auto", Text(discovery, "DataSource/Certification"));
            Assert.Equal("Contoso", Text(discovery, "DataSource/Vendor"));
            Assert.Equal("R1", Text(discovery, "DataSource/Model"));
            // The discovery's DataSource TypeID leads to its module type, where four instance
            // settings are expected.
            var dataSourceId = ((XmlElement)discovery.SelectSingleNode("DataSource")).GetAttribute("TypeID");
            var dataSource = pack.SelectSingleNode("TypeDefinitions/ModuleTypes/DataSourceModuleType[@ID='" + dataSourceId + "']");
            Assert.Equal(4, dataSource.SelectNodes(".//InstanceSettings/Settings/Setting").Count);

            // The pack's description is the manifest name followed by " Management Pack".
            Assert.Equal("Edge & Core Management Pack", Text(pack, "LanguagePacks/LanguagePack/DisplayStrings/DisplayString[@ElementID='Test.Pack']/Description"));
            Assert.Equal("Router1", Text(pack, "LanguagePacks/LanguagePack/DisplayStrings/DisplayString[@ElementID='" + classId + "']/Name"));
            Assert.Equal("Edge <router>", Text(pack, "LanguagePacks/LanguagePack/DisplayStrings/DisplayString[@ElementID='" + classId + "']/Description"));
        }

        [Fact]
        public void PerfRuleExpressionBecomesComputedValue()
        {
            // One device-level rule, (In + Out) / 1024, and one component rule, Speed * 60. Oid
            // names used in an expression stand for the OIDs declared beside them.
            var pack = Generator.PackOf(Generator.Device(
                "<Monitoring><Oids><Oid Name=\"In\">1.3.6.1</Oid><Oid Name=\"Out\">1.3.6.2</Oid></Oids><Rules><PerfRule Name=\"Total\">(In + Out) / 1024</PerfRule></Rules></Monitoring>"
                + "<Components><Component Name=\"Fans\" Type=\"Fan\"><Oids><Oid Name=\"Speed\">1.3.6.5</Oid></Oids><ComponentDiscovery><DiscoveryOid>Speed</DiscoveryOid></ComponentDiscovery>"
                + "<Monitoring><Rules><PerfRule Name=\"Rpm\">Speed * 60</PerfRule></Rules></Monitoring></Component></Components>"));
            // The device rule is expected first and the component's second; the indexes below rely
            // on that order.
            var rules = pack.SelectNodes("Monitoring/Rules/Rule/DataSources/DataSource");

            // The parentheses keep the sum as the first operand: Division(Summation(In, Out),
            // 1024). OIDs are read as Double XPath queries, and the constant becomes a Double
            // Value.
            var division = rules[0].SelectSingleNode("ComputedPerformanceValue/Division");
            Assert.Equal(VarBind("1.3.6.1"), Text(division, "NumericValue[1]/Summation/NumericValue[1]/XPathQuery[@Type='Double']"));
            Assert.Equal(VarBind("1.3.6.2"), Text(division, "NumericValue[1]/Summation/NumericValue[2]/XPathQuery"));
            Assert.Equal("1024", Text(division, "NumericValue[2]/Value[@Type='Double']"));
            Assert.Equal(new[] { "1.3.6.1", "1.3.6.2" }, Texts(rules[0], "SnmpVarBinds/SnmpVarBind/OID"));
            // A device expression gets this fixed counter name, while the component rule below
            // uses its suffixed OID.
            Assert.Equal("SNMP Expression", Text(rules[0], "CounterName"));

            var product = rules[1].SelectSingleNode("ComputedPerformanceValue/Product");
            // Inside a component the OID gains Suffix in the query, the varbind OID and the
            // counter name alike.
            Assert.Equal(VarBind("1.3.6.5" + Suffix), Text(product, "NumericValue[1]/XPathQuery"));
            Assert.Equal("60", Text(product, "NumericValue[2]/Value"));
            Assert.Equal("1.3.6.5" + Suffix, Text(rules[1], "SnmpVarBinds/SnmpVarBind/OID"));
            Assert.Equal("1.3.6.5" + Suffix, Text(rules[1], "CounterName"));
        }

        [Fact]
        public void UnitMonitorsGetTheirStatesAndExpressions()
        {
            // Cpu has three numeric states on Double values. Descr has two regex states on a
            // String value.
            var pack = Generator.PackOf(Generator.Device("<Monitoring><Oids><Oid Name=\"Cpu\">1.3.6.7</Oid><Oid Name=\"Descr\">1.3.6.8</Oid></Oids><Monitors>"
                + "<UnitMonitor Name=\"Cpu\"><FirstExpression State=\"Success\"><Expression Operator=\"Less\" Value=\"80\" DataType=\"Double\">Cpu</Expression></FirstExpression>"
                + "<SecondExpression State=\"Warning\"><Expression Operator=\"Less\" Value=\"95\" DataType=\"Double\">Cpu</Expression></SecondExpression>"
                + "<ThirdExpression State=\"Error\"><Expression Operator=\"GreaterEqual\" Value=\"95\" DataType=\"Double\">Cpu</Expression></ThirdExpression></UnitMonitor>"
                + "<UnitMonitor Name=\"Descr\"><FirstExpression State=\"Success\"><Expression Operator=\"MatchesRegularExpression\" Value=\"^up\" DataType=\"String\">Descr</Expression></FirstExpression>"
                + "<SecondExpression State=\"Error\"><Expression Operator=\"DoesNotMatchRegularExpression\" Value=\"^up\" DataType=\"String\">Descr</Expression></SecondExpression></UnitMonitor>"
                + "</Monitors></Monitoring>"));
            var monitors = pack.SelectNodes("Monitoring/Monitors/UnitMonitor").Cast<XmlElement>().ToArray();

            // The three-state monitor uses the pack's own UnitMonitorType, whose member data
            // sources take FirstIP, SecondIP and ThirdIP from $Config. The two-state monitor uses
            // a library type instead.
            Assert.Equal(((XmlElement)pack.SelectSingleNode("TypeDefinitions/MonitorTypes/UnitMonitorType")).GetAttribute("ID"), monitors[0].GetAttribute("TypeID"));
            Assert.Equal(new[] { "$Config/FirstIP$", "$Config/SecondIP$", "$Config/ThirdIP$" },
                Texts(pack, "TypeDefinitions/MonitorTypes/UnitMonitorType/MonitorImplementation/MemberModules/DataSource/IP"));
            // Operational states follow the expression order from First to Third, each taking the
            // State given in the input.
            Assert.Equal(new[] { "Success", "Warning", "Error" },
                monitors[0].SelectNodes("OperationalStates/OperationalState/@HealthState").Cast<XmlNode>().Select(n => n.Value));
            Assert.Equal(VarBind("1.3.6.7"), Text(monitors[0], "Configuration/FirstExpression/SimpleExpression/ValueExpression/NumericValue/XPathQuery[@Type='Double']"));
            Assert.Equal("GreaterEqual", Text(monitors[0], "Configuration/ThirdExpression/SimpleExpression/Operator"));
            Assert.Equal("95", Text(monitors[0], "Configuration/ThirdExpression/SimpleExpression/ValueExpression/Value[@Type='Double']"));

            Assert.Equal("NetworkLibrary!System.NetworkManagement.SnmpProbe.2SingleEvent2StateMonitorType", monitors[1].GetAttribute("TypeID"));
            Assert.Equal(new[] { "Success", "Error" },
                monitors[1].SelectNodes("OperationalStates/OperationalState/@HealthState").Cast<XmlNode>().Select(n => n.Value));
            // Regex operators produce a RegExExpression with Value as the Pattern rather than a
            // SimpleExpression. No ThirdExpression is written for a two-state monitor.
            Assert.Equal("DoesNotMatchRegularExpression", Text(monitors[1], "Configuration/SecondExpression/RegExExpression/Operator"));
            Assert.Equal("^up", Text(monitors[1], "Configuration/SecondExpression/RegExExpression/Pattern"));
            Assert.Equal(VarBind("1.3.6.8"), Text(monitors[1], "Configuration/SecondExpression/RegExExpression/ValueExpression/XPathQuery[@Type='String']"));
            Assert.Null(monitors[1].SelectSingleNode("Configuration/ThirdExpression"));

            // The alert message id is the monitor id plus "_AlertMessage". It must appear in
            // AlertSettings, in a display string and in a string resource. The default text is the
            // monitor name followed by " Alert issued for {0}".
            var alertId = monitors[0].GetAttribute("ID") + "_AlertMessage";
            Assert.Equal(alertId, ((XmlElement)monitors[0].SelectSingleNode("AlertSettings")).GetAttribute("AlertMessage"));
            Assert.Equal("Cpu Alert issued for {0}", Text(pack, "LanguagePacks/LanguagePack/DisplayStrings/DisplayString[@ElementID='" + alertId + "']/Description"));
            Assert.NotNull(pack.SelectSingleNode("Presentation/StringResources/StringResource[@ID='" + alertId + "']"));
        }

        [Fact]
        public void TrapRulesCollectEventsAndRaiseAlerts()
        {
            // The blank TrapOid is expected to be dropped, leaving two OIDs in the event rule.
            var pack = Generator.PackOf(Generator.Device("<Monitoring><Rules>"
                + "<TrapEventRule Name=\"LinkDown\" EventNumber=\"1001\"><TrapOids><TrapOid>1.3.6.1.6.3.1.1.5.3</TrapOid><TrapOid> </TrapOid><TrapOid>1.3.6.1.6.3.1.1.5.4</TrapOid></TrapOids></TrapEventRule>"
                + "<TrapAlertRule Name=\"ColdStart\" EventNumber=\"1002\" Priority=\"Medium\" Severity=\"Critical\"><TrapOids><TrapOid>1.3.6.1.6.3.1.1.5.1</TrapOid></TrapOids>"
                + "<Alert Name=\"Restarted\" Description=\"Restarted: {0} {1}\"><DescParam>$Data/A$</DescParam><DescParam>$Data/B$</DescParam></Alert></TrapAlertRule>"
                + "<TrapAlertRule Name=\"Warm\" EventNumber=\"1003\" Priority=\"Low\" Severity=\"Warning\"><TrapOids><TrapOid>1.3.6.1.6.3.1.1.5.2</TrapOid></TrapOids><Alert Name=\"W\" Description=\"W\"/></TrapAlertRule>"
                + "<TrapAlertRule Name=\"Auth\" EventNumber=\"1004\" Priority=\"High\" Severity=\"Information\"><TrapOids><TrapOid>1.3.6.1.6.3.1.1.5.5</TrapOid></TrapOids><Alert Name=\"I\" Description=\"I\"/></TrapAlertRule>"
                + "</Rules></Monitoring>"));
            var rules = pack.SelectNodes("Monitoring/Rules/Rule").Cast<XmlElement>().ToArray();

            Assert.Equal("EventCollection", Text(rules[0], "Category"));
            Assert.Equal(new[] { "1.3.6.1.6.3.1.1.5.3", "1.3.6.1.6.3.1.1.5.4" }, Texts(rules[0], "DataSources/DataSource/OIDProps/OIDProp"));
            Assert.Equal("1001", Text(rules[0], "DataSources/DataSource/EventNumber"));

            Assert.Equal("Alert", Text(rules[1], "Category"));
            Assert.Equal("1002", Text(rules[1], "DataSources/DataSource/EventNumber"));
            // Priority Medium is expected to map to 1. Severities Critical, Warning and
            // Information across the three alert rules map to 2, 1 and 0.
            Assert.Equal("1", Text(rules[1], "WriteActions/WriteAction/Priority"));
            Assert.Equal(new[] { "2", "1", "0" }, rules.Skip(1).Select(r => Text(r, "WriteActions/WriteAction/Severity")));
            var alertId = rules[1].GetAttribute("ID") + "_AlertMessage";
            Assert.Equal("$MPElement[Name='" + alertId + "']$", Text(rules[1], "WriteActions/WriteAction/AlertMessageId"));
            // Each DescParam becomes an alert parameter in input order, and the second element is
            // named AlertParameter2. The alert Description becomes the display string behind the
            // message id.
            Assert.Equal(new[] { "$Data/A$", "$Data/B$" }, Texts(rules[1], "WriteActions/WriteAction/AlertParameters/*"));
            Assert.Equal("AlertParameter2", rules[1].SelectSingleNode("WriteActions/WriteAction/AlertParameters/*[2]").Name);
            Assert.Equal("Restarted: {0} {1}", Text(pack, "LanguagePacks/LanguagePack/DisplayStrings/DisplayString[@ElementID='" + alertId + "']/Description"));
            Assert.NotNull(pack.SelectSingleNode("Presentation/StringResources/StringResource[@ID='" + alertId + "']"));
        }

        [Fact]
        public void ComponentsAreDiscoveredMonitoredAndRolledUp()
        {
            // A two-state monitor template. string.Format puts each component's monitor name into
            // {0}, and S is the Oid name each component declares.
            const string monitor = "<Monitoring><Monitors><UnitMonitor Name=\"{0}\"><FirstExpression State=\"Success\"><Expression Operator=\"Equal\" Value=\"1\" DataType=\"Integer\">S</Expression></FirstExpression>"
                + "<SecondExpression State=\"Error\"><Expression Operator=\"NotEqual\" Value=\"1\" DataType=\"Integer\">S</Expression></SecondExpression></UnitMonitor></Monitors></Monitoring>";
            // Fans has a discovery condition (Equal 1 as Integer), while MoreFans and Optics have
            // plain discovery OIDs. The two Fan components share one library base; Transceiver has
            // no library class here.
            var pack = Generator.PackOf(Generator.Device("<Components>"
                + "<Component Name=\"Fans\" Type=\"Fan\"><Oids><Oid Name=\"S\">1.3.6.9</Oid></Oids><ComponentDiscovery><DiscoveryOid Operator=\"Equal\" Value=\"1\" DataType=\"Integer\">S</DiscoveryOid></ComponentDiscovery>"
                + string.Format(monitor, "FanState") + "</Component>"
                + "<Component Name=\"MoreFans\" Type=\"Fan\"><Oids><Oid Name=\"S\">1.3.6.10</Oid></Oids><ComponentDiscovery><DiscoveryOid>S</DiscoveryOid></ComponentDiscovery>"
                + string.Format(monitor, "MoreFanState") + "</Component>"
                + "<Component Name=\"Optics\" Type=\"Transceiver\"><Oids><Oid Name=\"S\">1.3.6.11</Oid></Oids><ComponentDiscovery><DiscoveryOid>S</DiscoveryOid></ComponentDiscovery>"
                + string.Format(monitor, "OpticState") + "</Component>"
                + "</Components>"));
            var deviceClassId = ((XmlElement)pack.SelectSingleNode("TypeDefinitions/EntityTypes/ClassTypes/ClassType")).GetAttribute("ID");

            // The pack is expected to define System.NetworkManagement.Transceiver itself, based on
            // the library LogicalDevice.
            Assert.Equal("NetworkLibrary!System.NetworkManagement.LogicalDevice",
                ((XmlElement)pack.SelectSingleNode("TypeDefinitions/EntityTypes/ClassTypes/ClassType[@ID='System.NetworkManagement.Transceiver']")).GetAttribute("Base"));
            // Each component gets its own class: two derive from the library Fan and one from the
            // pack's Transceiver class.
            Assert.Equal(2, pack.SelectNodes("TypeDefinitions/EntityTypes/ClassTypes/ClassType[@Base='NetworkLibrary!System.NetworkManagement.Fan']").Count);
            Assert.Equal(1, pack.SelectNodes("TypeDefinitions/EntityTypes/ClassTypes/ClassType[@Base='System.NetworkManagement.Transceiver']").Count);

            // The device, then three discoveries for the conditional fan and two for each other.
            Assert.Equal(8, pack.SelectNodes("Monitoring/Discoveries/Discovery").Count);
            var condition = pack.SelectSingleNode("TypeDefinitions/ModuleTypes/DataSourceModuleType//ConditionDetection[@TypeID='System!System.Discovery.FilteredClassSnapshotDataMapper']/Expression/SimpleExpression[ValueExpression/XPathQuery]");
            Assert.Equal("Equal", Text(condition, "Operator"));
            Assert.Equal("1", Text(condition, "ValueExpression/Value[@Type='Integer']"));
            Assert.Equal(new[] { "1.3.6.9" }, Texts(pack, "Monitoring/Discoveries/Discovery/DataSource/ConditionOid"));

            var monitors = pack.SelectSingleNode("Monitoring/Monitors");
            Assert.Equal(3, monitors.SelectNodes("UnitMonitor").Count);
            // The first component monitor reads its OID with Suffix appended.
            Assert.Equal(VarBind("1.3.6.9" + Suffix), Text(monitors, "UnitMonitor[1]/Configuration/FirstExpression/SimpleExpression/ValueExpression/NumericValue/XPathQuery"));
            // Rollups are expected as DependencyMonitor elements directly under Monitors, with no
            // DependencyMonitors wrapper. There are two of them, not one for each of the three
            // components.
            Assert.Null(monitors.SelectSingleNode("DependencyMonitors"));
            var rollUps = monitors.SelectNodes("DependencyMonitor").Cast<XmlElement>().ToArray();
            Assert.Equal(2, rollUps.Length);
            // A Fan rolls up to the library Node through NodeHostsFan. The Transceiver rolls up to
            // the device class through a relationship named from the device class id plus
            // "_Hosts_Transceiver", which the pack also defines.
            Assert.Equal("NetworkLibrary!System.NetworkManagement.NodeHostsFan", rollUps[0].GetAttribute("RelationshipType"));
            Assert.Equal("NetworkLibrary!System.NetworkManagement.Node", rollUps[0].GetAttribute("Target"));
            Assert.Equal(deviceClassId, rollUps[1].GetAttribute("Target"));
            Assert.Equal(deviceClassId + "_Hosts_Transceiver", rollUps[1].GetAttribute("RelationshipType"));
            Assert.NotNull(pack.SelectSingleNode("TypeDefinitions/EntityTypes/RelationshipTypes/RelationshipType[@ID='" + deviceClassId + "_Hosts_Transceiver']"));
        }

        [Fact]
        public void InvalidInputIsReportedAndNothingIsWritten()
        {
            // The manifest has no Version and the device has no DeviceDiscovery. Both errors are
            // expected in the same run, with exit code 1 and no pack written.
            var run = new Generator().Generate("<Root><Manifest><Id>Test.Pack</Id><Name>Test</Name></Manifest><Device Name=\"Dev\"/></Root>");

            Assert.Equal(1, run.ExitCode);
            Assert.Contains("Error: The Manifest Version is missing or empty.", run.Output);
            Assert.Contains("Error: The DeviceDiscovery node is missing for device 'Dev'.", run.Output);
            Assert.False(run.PackWritten);
        }

        [Fact]
        public void HelpAndBadCommandLinesExitWithOne()
        {
            // Printing usage for -? still exits with 1.
            var help = new Generator().Run("-?");
            Assert.Equal(1, help.ExitCode);
            Assert.StartsWith("Usage: NetMonMpGenerator -InputFile", help.Output);

            // An unknown option is reported first, then the usage is printed.
            var unknown = new Generator().Run("-I", "in.xml", "-Bogus");
            Assert.Equal(1, unknown.ExitCode);
            Assert.StartsWith("Error: '-Bogus' is not a valid option.", unknown.Output);
            Assert.Contains("Usage:", unknown.Output);

            // Both -W alone and -I with no value report only the missing input file.
            Assert.Equal("Error: The input file is not specified.", new Generator().Run("-W").Output.Trim());
            Assert.Equal("Error: The input file is not specified.", new Generator().Run("-I").Output.Trim());
            // A named but absent file gets its own message, quoting the name as given.
            var missing = new Generator().Run("-I", "missing.xml");
            Assert.Equal(1, missing.ExitCode);
            Assert.Equal("Error: The input file 'missing.xml' cannot be opened.", missing.Output.Trim());
        }

        [Fact]
        public void ExistingPackIsReplacedOnlyWithOverwrite()
        {
            // Empty device content is enough for a pack. Success prints the file name without the
            // folder.
            var run = new Generator().Generate(Generator.Device(""));
            Assert.Equal(0, run.ExitCode);
            Assert.Equal("Management pack created: Test.Pack.xml", run.Output.Trim());
            var first = File.ReadAllText(Path.Combine(run.Folder, Generator.PackFile));

            // Running again in the same folder refuses to write and leaves the first file byte for
            // byte.
            run.Run("-I", "in.xml");
            Assert.Equal(1, run.ExitCode);
            Assert.Equal("Error: The output file 'Test.Pack.xml' already exists. Use -Overwrite to replace it.", run.Output.Trim());
            Assert.Equal(first, File.ReadAllText(Path.Combine(run.Folder, Generator.PackFile)));

            // With -W the file is replaced. The test passes only if the new content differs from
            // the first, even for the same input.
            run.Run("-I", "in.xml", "-W");
            Assert.Equal(0, run.ExitCode);
            Assert.NotEqual(first, File.ReadAllText(Path.Combine(run.Folder, Generator.PackFile)));
        }

        [Fact]
        public void OutputFolderAndDebugLogAreUsed()
        {
            // The debug log is expected beside the generator dll, not in the run folder. It is
            // deleted first so text from an earlier run cannot satisfy the assertion.
            var log = Path.Combine(System.AppContext.BaseDirectory, "NetMonMPGenerator.txt");
            File.Delete(log);
            var run = new Generator();
            // -O is given a folder relative to the run's working folder, created here before the
            // run.
            Directory.CreateDirectory(Path.Combine(run.Folder, "packs"));

            run.Generate(Generator.Device("<Monitoring><Oids><Oid Name=\"A\">1.3.6.1</Oid></Oids></Monitoring>"), "-O", "packs", "-D");

            Assert.Equal(0, run.ExitCode);
            Assert.True(File.Exists(Path.Combine(run.Folder, "packs", Generator.PackFile)));
            // The pack is written only into packs, not into the run folder itself.
            Assert.False(run.PackWritten);
            // With -D the log is expected to name the device-level <Oids> element as unidentified,
            // while the run still succeeds.
            Assert.Contains("Unidentified xml node: <Oids>", File.ReadAllText(log));
        }
    }
}

/*
 * Tests how the generator checks its rules and converts expressions. Each test builds an XML input
 * with Generator.Device or raw markup. It then either converts the input with Generator.PackOf and
 * reads the pack through XPath, or runs it through Errors. Errors requires a failed run and
 * returns the output lines so that exact messages can be matched. Shape turns a computed-value
 * tree into one line of text, so a whole expected tree fits in one string.
 */
using System.Linq;
using System.Xml;
using Xunit;

namespace NetMonMPGenerator.Tests
{
    /// <summary>
    /// The rules the jobs rest on: expression conversion and its errors, defaults and validation.
    /// </summary>
    public class RuleTests
    {
        /// <summary>Writes a computed value as Operator(left,right), with OIDs and numbers as text.</summary>
        private static string Shape(XmlNode node)
        {
            // The element name picks the case. Anything that is not Value or XPathQuery is treated
            // as an operator, and the method calls itself on that operator's operands.
            switch (node.Name)
            {
                case "Value":
                    return node.InnerText;
                case "XPathQuery":
                    return node.InnerText.Split('\'')[1];
                default:
                    return node.Name + "(" + string.Join(",", node.SelectNodes("NumericValue/*").Cast<XmlNode>().Select(Shape)) + ")";
            }
        }

        /// <summary>
        /// Fails the test unless the run exits with 1 and writes no pack. Each line is trimmed,
        /// which removes a trailing '\r' from CRLF output so that Assert.Contains can compare whole
        /// lines exactly. Blank lines stay in the array.
        /// </summary>
        private static string[] Errors(string input)
        {
            var run = new Generator().Generate(input);
            Assert.Equal(1, run.ExitCode);
            Assert.False(run.PackWritten);
            return run.Output.Split('\n').Select(line => line.Trim()).ToArray();
        }

        [Fact]
        public void ExpressionsKeepPrecedenceAndOperandOrder()
        {
            // R1 checks that subtraction groups from the left, (A-B)-2. R2 checks that * binds
            // tighter than +. R3 checks that brackets override precedence. R4 checks that a lone
            // name becomes a bare OID with no operator around it.
            var pack = Generator.PackOf(Generator.Device("<Monitoring><Oids><Oid Name=\"A\">1.3.6.1</Oid><Oid Name=\"B\">1.3.6.2</Oid></Oids><Rules>"
                + "<PerfRule Name=\"R1\">A - B - 2</PerfRule><PerfRule Name=\"R2\">A + B * 2.5</PerfRule>"
                + "<PerfRule Name=\"R3\">(A + B) / (A - 1)</PerfRule><PerfRule Name=\"R4\">B</PerfRule></Rules></Monitoring>"));

            Assert.Equal(new[]
                {
                    "Subtraction(Subtraction(1.3.6.1,1.3.6.2),2)",
                    "Summation(1.3.6.1,Product(1.3.6.2,2.5))",
                    "Division(Summation(1.3.6.1,1.3.6.2),Subtraction(1.3.6.1,1))",
                    "1.3.6.2"
                },
                pack.SelectNodes("Monitoring/Rules/Rule//ComputedPerformanceValue/*").Cast<XmlNode>().Select(Shape));
        }

        [Fact]
        public void ExpressionErrorsAreReported()
        {
            // A dangling operator in a rule and two bracketed groups placed side by side in a
            // monitor expression are put in the same input. The run reports both faults rather
            // than stopping at the first one.
            var conversion = Errors(Generator.Device("<Monitoring><Oids><Oid Name=\"A\">1.3.6.1</Oid></Oids><Rules><PerfRule Name=\"P\">A +</PerfRule></Rules>"
                + "<Monitors><UnitMonitor Name=\"M\"><FirstExpression State=\"Success\"><Expression Operator=\"Equal\" Value=\"1\" DataType=\"Integer\">(A)(A)</Expression></FirstExpression>"
                + "<SecondExpression State=\"Error\"><Expression Operator=\"NotEqual\" Value=\"1\" DataType=\"Integer\">A</Expression></SecondExpression></UnitMonitor></Monitors></Monitoring>"));
            Assert.Contains("Error: An operator in the expression 'A +' is missing an operand.", conversion);
            Assert.Contains("Error: The expression '(A)(A)' is not valid.", conversion);

            // Each rule carries one fault: an unclosed bracket, an extra closing bracket, an
            // undeclared name Z, and a body of white space only, which counts as empty.
            var parsing = Errors(Generator.Device("<Monitoring><Oids><Oid Name=\"A\">1.3.6.1</Oid></Oids><Rules>"
                + "<PerfRule Name=\"P1\">(A + 1</PerfRule><PerfRule Name=\"P2\">A + 1)</PerfRule><PerfRule Name=\"P3\">A + Z</PerfRule><PerfRule Name=\"P4\"> </PerfRule></Rules></Monitoring>"));
            Assert.Contains("Error: The brackets in the expression '(A + 1' do not match.", parsing);
            Assert.Contains("Error: The brackets in the expression 'A + 1)' do not match.", parsing);
            Assert.Contains("Error: The Oid name 'Z' is not declared.", parsing);
            Assert.Contains("Error: An expression is empty.", parsing);
        }

        [Fact]
        public void ManifestWithoutTokenUsesTheDefaultToken()
        {
            // The manifest built here is taken to carry no token, so every Reference in the pack
            // is expected to hold the default value.
            var pack = Generator.PackOf(Generator.Device(""));

            Assert.All(JobTests.Texts(pack, "Manifest/References/Reference/PublicKeyToken"), token => Assert.Equal("31bf3856ad364e35", token));
        }

        [Fact]
        public void ManifestDeviceAndComponentErrorsAreReported()
        {
            // With neither a Manifest nor a Device node, exactly these two messages remain once
            // blank lines are dropped, and Assert.Equal also checks their order.
            Assert.Equal(new[] { "Error: The Manifest node is missing from the input file.", "Error: No Device node was found in the input file." },
                Errors("<Root/>").Where(line => line.Length > 0));

            // Every node holds its own fault. The Manifest Id contains '/', its Name is blank and
            // it has no Version. The devices are one without a Name, one with a blank Name and no
            // discovery, and one with an empty SysObjId, an unknown Type and two Vendors. The
            // components include ones that lack a Name, a DiscoveryOid, a valid Type, a Type, or
            // Value and DataType on their DiscoveryOid.
            var errors = Errors("<Root><Manifest><Id>a/b</Id><Name> </Name></Manifest>"
                + "<Device><DeviceDiscovery><SysObjId>1.3.6.1</SysObjId></DeviceDiscovery></Device><Device Name=\" \"/>"
                + "<Device Name=\"D\"><DeviceDiscovery><SysObjId/><Type>Toaster</Type><Vendor>A</Vendor><Vendor>B</Vendor></DeviceDiscovery><Components>"
                + "<Component Type=\"Fan\"/><Component Name=\" \" Type=\"Fan\"><ComponentDiscovery/></Component><Component Name=\"C1\" Type=\"Bad-Type\"/>"
                + "<Component Name=\"C2\"><Oids><Oid Name=\"S\">1.3.6.1</Oid></Oids><ComponentDiscovery><DiscoveryOid Operator=\"Equal\">S</DiscoveryOid></ComponentDiscovery></Component>"
                + "</Components></Device></Root>");

            Assert.Contains("Error: The Manifest Id is missing, empty or holds characters that a file name cannot hold.", errors);
            Assert.Contains("Error: The Manifest Name is missing or empty.", errors);
            Assert.Contains("Error: The Manifest Version is missing or empty.", errors);
            Assert.Contains("Error: A Device node has no Name attribute.", errors);
            // A blank Name appears as '' in the message, so the name is trimmed before it is
            // reported.
            Assert.Contains("Error: The device name '' is not valid.", errors);
            Assert.Contains("Error: The DeviceDiscovery node is missing for device ''.", errors);
            Assert.Contains("Error: The SysObjId of a DeviceDiscovery node is missing or empty.", errors);
            Assert.Contains("Error: 'Toaster' is not a valid device Type.", errors);
            Assert.Contains("Error: More than one Vendor node was found under the DeviceDiscovery node.", errors);
            Assert.Contains("Error: A Component node has no Name attribute.", errors);
            Assert.Contains("Error: The component name '' is not valid.", errors);
            Assert.Contains("Error: The DiscoveryOid node is missing from a ComponentDiscovery node.", errors);
            Assert.Contains("Error: 'Bad-Type' is not a valid component Type: it must start with a letter and hold only letters and digits.", errors);
            Assert.Contains("Error: The ComponentDiscovery node is missing for component 'C1'.", errors);
            Assert.Contains("Error: The Type attribute is missing for component 'C2'.", errors);
            Assert.Contains("Error: The Value attribute of the DiscoveryOid node is missing.", errors);
            Assert.Contains("Error: The DataType attribute of the DiscoveryOid node is missing.", errors);
        }

        [Fact]
        public void MonitoringErrorsAreReported()
        {
            // The faults are spread over Oids, rules and monitors in one input so that a single
            // run reports all of them. The Oid faults are a name containing a space, a value of
            // white space only, and a missing Name. The rule faults are a missing Name, a
            // Description containing '&', and a TrapEventRule with no EventNumber. The
            // TrapAlertRule has a negative number, an unknown Priority and Severity, and no Alert.
            // A monitor with a blank name lacks both expressions. Monitor M has an unknown State,
            // Operator and DataType, a missing State and Value, and a ThirdExpression with no
            // Expression.
            var errors = Errors(Generator.Device("<Monitoring><Oids><Oid Name=\"A\">1.3.6.1</Oid><Oid Name=\"bad name\">1.3.6.2</Oid><Oid Name=\"Empty\"> </Oid><Oid>1.3.6.3</Oid></Oids>"
                + "<Rules><PerfRule>A</PerfRule><PerfRule Name=\"P\" Description=\"a &amp; b\">A</PerfRule><TrapEventRule Name=\"E\"/>"
                + "<TrapAlertRule Name=\"T\" EventNumber=\"-1\" Priority=\"Urgent\" Severity=\"Bad\"/></Rules><Monitors><UnitMonitor Name=\" \"/>"
                + "<UnitMonitor Name=\"M\"><FirstExpression State=\"Fine\"><Expression Operator=\"Bigger\" Value=\"1\" DataType=\"Float\">A</Expression></FirstExpression>"
                + "<SecondExpression><Expression Operator=\"Equal\" DataType=\"Integer\">A</Expression></SecondExpression><ThirdExpression State=\"Error\"/></UnitMonitor>"
                + "<PerfRule Name=\"InMonitors\">A</PerfRule></Monitors></Monitoring>"));

            Assert.Contains("Error: The Oid name 'bad name' is not valid: it must not be empty or hold white space or ':'.", errors);
            Assert.Contains("Error: The Oid 'Empty' has no value.", errors);
            Assert.Contains("Error: An Oid node has no Name attribute.", errors);
            Assert.Contains("Error: The Name attribute of the PerfRule node is not specified.", errors);
            // The input holds &amp;, which the XML parser decodes, so the message shows the raw
            // '&' that the check rejects.
            Assert.Contains("Error: The Description value 'a & b' holds a character that is not allowed (< > & ' \").", errors);
            Assert.Contains("Error: The EventNumber attribute of the TrapEventRule node is not specified.", errors);
            Assert.Contains("Error: '-1' is not a valid value for the EventNumber attribute.", errors);
            Assert.Contains("Error: 'Urgent' is not a valid value for the Priority attribute.", errors);
            Assert.Contains("Error: 'Bad' is not a valid value for the Severity attribute.", errors);
            Assert.Contains("Error: The Alert node is missing under the TrapAlertRule node.", errors);
            Assert.Contains("Error: The Name attribute of the UnitMonitor node is empty.", errors);
            // The monitor named with white space is reported as '' in both messages about missing
            // expressions.
            Assert.Contains("Error: The FirstExpression node is missing for unit monitor ''.", errors);
            Assert.Contains("Error: The SecondExpression node is missing for unit monitor ''.", errors);
            Assert.Contains("Error: 'Fine' is not a valid State.", errors);
            Assert.Contains("Error: 'Bigger' is not a valid Operator.", errors);
            Assert.Contains("Error: 'Float' is not a valid DataType.", errors);
            Assert.Contains("Error: The State attribute is missing from a monitor expression.", errors);
            Assert.Contains("Error: The Value attribute of the Expression node is missing.", errors);
            Assert.Contains("Error: The Expression node is missing under the MonitorExpression node.", errors);
        }
    }
}

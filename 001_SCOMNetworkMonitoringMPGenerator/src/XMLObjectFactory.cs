/*
 * Builds the matching XmlObject subclass from an XML element's name. Each constructor in turn
 * calls this factory for its own children, so creating the Root object builds the whole object
 * tree. An unrecognised name throws NotImplementedException. Any exception from a constructor or
 * from the name check is logged and rethrown, so one bad element aborts the build of every element
 * above it. Callers cast the result with 'as' to the type they expect.
 */
using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Factory containing static function to create object by using strings
    /// </summary>
    public class XmlObjectFactory
    {
        /// <summary>
        ///     Static function to create object by using strings
        /// </summary>
        /// <param name="inputNode">Takes <para> XmlNode</para> as input. <para>Name</para> of the XMLNode will be used to 
        /// create the object</param>
        /// <returns>
        ///     XMLObject<para></para>
        /// </returns>
        public static XmlObject CreateXmlObject(XmlNode inputNode)
        {
            XmlObject xmlObject;
            try
            {
                // The match uses the exact, case-sensitive qualified name of the element.
                switch (inputNode.Name)
                {
                    case "Root":
                        xmlObject = new Root(inputNode);
                        break;
                    case "Manifest":
                        xmlObject = new Manifest(inputNode);
                        break;
                    case "Device":
                        xmlObject = new Device(inputNode);
                        break;
                    case "DeviceDiscovery":
                        xmlObject = new DeviceDiscovery(inputNode);
                        break;
                    case "Component":
                        xmlObject = new Component(inputNode);
                        break;
                    case "ComponentDiscovery":
                        xmlObject = new ComponentDiscovery(inputNode);
                        break;
                    case "Monitoring":
                        xmlObject = new Monitoring(inputNode);
                        break;
                    case "PerfRule":
                        xmlObject = new PerfRule(inputNode);
                        break;
                    case "UnitMonitor":
                        xmlObject = new UnitMonitor(inputNode);
                        break;
                    // FirstExpression, SecondExpression and ThirdExpression all give a
                    // MonitorExpression. Which slot it fills depends only on the element name the
                    // parent looked up.
                    case "FirstExpression":
                        xmlObject = new MonitorExpression(inputNode);
                        break;
                    case "SecondExpression":
                        xmlObject = new MonitorExpression(inputNode);
                        break;
                    case "ThirdExpression":
                        xmlObject = new MonitorExpression(inputNode);
                        break;
                    case "TrapEventRule":
                        xmlObject = new TrapEventRule(inputNode);
                        break;
                    case "TrapAlertRule":
                        xmlObject = new TrapAlertRule(inputNode);
                        break;
                    case "Alert":
                        xmlObject = new Alert(inputNode);
                        break;
                    default:
                        // The exception is thrown inside the try, so an unknown element is also
                        // logged before it propagates.
                        throw new NotImplementedException("Unidentified xml node: " + inputNode.OuterXml);
                }
            }
            catch (Exception exception)
            {
                Log4Test.LogException(exception);
                // A bare 'throw' keeps the original stack trace of the failing constructor.
                throw;
            }

            return xmlObject;
        }
    }
}

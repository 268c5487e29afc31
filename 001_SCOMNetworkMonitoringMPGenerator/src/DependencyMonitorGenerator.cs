/*
 * Adds one dependency monitor to the management pack XML, along with its display string. The
 * monitor rolls up the performance health of a component type into the performance state of its
 * parent. For standard component types, a shared per-type flag in Component.ExistingDependency is
 * set after the first monitor, so later components of that type add nothing. Custom components
 * never set the flag. The monitor ID, the target class and the relationship ID all come from the
 * shared XmlConfigObj, so they reflect whatever device the config currently holds.
 */
#region Using Directives

using System;
using System.Xml;

#endregion

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class DependencyMonitorGenerator: XmlGenerator
    {
        #region Constants

        private const string DependencyMonitorTemplate = @"<DependencyMonitor ID=""{0}"" Accessibility=""Public"" Enabled=""true"" Target=""{1}"" ParentMonitorID=""SystemHealth!System.Health.PerformanceState"" Remotable=""true"" Priority=""Normal"" RelationshipType=""{2}"" MemberMonitor=""SystemHealth!System.Health.PerformanceState"">
        <Category>PerformanceHealth</Category>
        <Algorithm>WorstOf</Algorithm>
      </DependencyMonitor>";

        private const string NodeHostsStandCompRelationshipTemplate= "NetworkLibrary!System.NetworkManagement.NodeHosts{0}";
       
        private const string DepMonitorsPath= "Monitoring/Monitors/DependencyMonitors";

        private const string DisplayName = "{0} Component Performance Rollup";

        private const string Description = "This dependency monitor rolls up the performance health state of the {0} components of a network device";

        #endregion
        
        #region Methods
        
		public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            var comp = xmlObject as Component;

            if (comp == null)
            {
                return;
            }
            
            // A type already marked true gets no second monitor. Only the standard-component
            // branch below sets the mark.
            if (Component.ExistingDependency[comp.Type])
            {
                return;
            }

            string monitorId = XmlConfigObj.GetNewMonitorId();
            
            string depMonitor;
            
            // Custom components target the device class through the config's node-hosts-component
            // relationship. Standard ones target the node class through a library relationship
            // named after the type. For example, type Processor gives
            // NetworkLibrary!System.NetworkManagement.NodeHostsProcessor.
            if (comp.CustomComponent)
            {
                depMonitor = string.Format(DependencyMonitorTemplate, monitorId, XmlConfigObj.GetDeviceClassId(), 
                    XmlConfigObj.GetNodeHostsComponentTypeRelationshipId());
            }
            else
            {
                string relationshipId = string.Format(NodeHostsStandCompRelationshipTemplate, comp.Type);
                depMonitor = string.Format(DependencyMonitorTemplate, monitorId, XmlConfigObj.GetNodeClassName(), relationshipId);
                Component.ExistingDependency[comp.Type] = true;
            }

            XmlUtil.AppendChildXmlString(wrapperXml, DepMonitorsPath, depMonitor);

            // Both strings embed the component type. For example, type Processor gives the name
            // "Processor Component Performance Rollup".
            DisplayStringHelper.GenerateDisplayString(wrapperXml, monitorId,
                string.Format(DisplayName,comp.Type),
                string.Format(Description,comp.Type));
        }
        #endregion
    }
}

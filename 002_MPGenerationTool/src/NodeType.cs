/*
 * Names thirteen node kinds as int constants in declaration order, Devices 0 through None 12.
 */
using System.ComponentModel;

namespace MPGenerationTool
{
    public enum NodeType
    {
        Devices,
        Device,
        Components,
        Component,
        PerformanceRule,
        PerformanceRules,
        UnitMonitor,
        Monitors,
        Rules,
        TrapEventRule,
        TrapAlertRule,
        ComponentsRule,
        /// <summary>
        /// Because None is declared last, default(NodeType) is Devices (0), not None.
        /// </summary>
        None
    }
}

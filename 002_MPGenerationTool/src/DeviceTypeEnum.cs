/*
 * Names five device kinds as int constants, Node 0 through LoadBalancer 4.
 */
using System.Diagnostics;

namespace MPGenerationTool
{
    public enum DeviceTypeEnum
    {
        Node,
        Switch,
        Router,
        Firewall,
        LoadBalancer
    }
}

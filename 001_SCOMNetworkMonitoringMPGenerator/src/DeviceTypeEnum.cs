namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Used to declare the type of devices the user can monitor currently.
    /// </summary>
    public enum DeviceTypeEnum
    {
        /// <summary>
        /// Members map to device kinds the generator can monitor.
        /// </summary>
        Node,
        Switch,
        Router,
        Firewall,
        LoadBalancer
    }
}

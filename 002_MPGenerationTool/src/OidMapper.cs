/*
 * Looks up OID values by key, first in a device's own monitoring info and then in each of its
 * components in order, and returns the first match. It also adds new OIDs to either place. Both
 * lookups return an empty string both when nothing matches and when an exception is thrown, so
 * callers cannot tell a missing OID from a failure.
 */
namespace MPGenerationTool
{
    public static class OidMapper
    {
        public static string FetchOidValue(Device device, string guid)
        {
            try
            {
                // Device-level entries take precedence over component entries that have the same
                // key.
                Oid oid = device.MonitoringInfo.FindOid(guid);
                if (oid != null)
                    return oid.OidValue;
                else
                {
                    foreach (Component component in device.Components)
                    {
                        oid = component.FindOid(guid);
                        if (oid != null)
                            return oid.OidValue;
                    }
                    return string.Empty;
                }
            }
            catch
            {
                // Any exception, such as one from a null device, MonitoringInfo or Components,
                // returns an empty string instead of reaching the caller.
                return string.Empty;
            }
        }

        public static string FetchOidValue(int deviceIndex, string guid)
        {
            try
            {
                // Same search as the Device overload, but the device and each component are
                // fetched again by index on every step; any exception from these fetches is caught
                // below.
                Oid oid = CommonUtilities.FetchDevice(deviceIndex).MonitoringInfo.FindOid(guid);
                if (oid != null)
                    return oid.OidValue;
                else
                {
                    for (int componentIndex = 0; componentIndex < CommonUtilities.FetchDevice(deviceIndex).Components.Count; componentIndex++)
                    {
                        oid = CommonUtilities.FetchComponent(deviceIndex, componentIndex).FindOid(guid);
                        if (oid != null)
                            return oid.OidValue;
                    }
                    return string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        public static string InsertOidAndFetchGuid(int deviceIndex, int componentIndex, string oidValue)
        {
            // A componentIndex of -1 selects the device's own monitoring info instead of a
            // component.
            if (componentIndex == -1)
            {
                CommonUtilities.FetchDevice(deviceIndex).MonitoringInfo.AddOid(oidValue);
                // The new OID is looked up again by the value just added, and its Name is returned
                // as the key. Nothing is caught here, so if FindOid returns null, reading Name
                // throws to the caller.
                return CommonUtilities.FetchDevice(deviceIndex).MonitoringInfo.FindOid(oidValue).Name;
            }
            else
            {
                CommonUtilities.FetchComponent(deviceIndex, componentIndex).AddOid(oidValue);
                return CommonUtilities.FetchComponent(deviceIndex, componentIndex).FindOid(oidValue).Name;
            }
        }
    }
}

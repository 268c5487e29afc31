/*
 * Holds the naming context for a generation run: the current device and component type, plus the
 * random GUIDs from which every class, relationship, data source, discovery, rule and monitor ID
 * is built. Reach it only through the lazily created static XmlConfigObj, so all callers share one
 * instance. InitDevice and InitComponent must be called before the matching getters. InitComponent
 * replaces the component GUID, so component IDs only describe the most recently initialised
 * component. The snmp-expression data source ID and the three-state monitor type ID are created
 * once and then reused for the rest of the instance's life.
 */
using System;
using Microsoft.Win32;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class XmlConfig
    {
        #region Constants

        /// <summary>
        /// GetNewGuid reads this registry key to choose between a given GUID and a random one.
        /// </summary>
        private const string ScomTestRegKey = @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\System Center Operations Manager Test";
        private const string MpGenValueName = "NetMonMPGenerator";
        private const string MpGenTestValue = "Test";

        private const string _nameSpace = "System.NetworkManagement.";
        private const string _defaultToken = "31bf3856ad364e35";
        private const string _libraryNameSpace = "NetworkLibrary!System.NetworkManagement.";
        #endregion

        public String NameSpace { get { return _nameSpace; } }

        public String DefaultToken { get { return _defaultToken; } }


        public String DeviceName { get; private set; }

        public String ComponentType { get; private set; }
        /// <summary>
        /// This flag is writable from outside and tells generators whether the object being
        /// processed belongs to a component or to the device itself.
        /// </summary>
        public bool InsideComponent { get; set; }


        private string _deviceClassGuid;
        private string _compClassGuid;
        /// <summary>
        /// Each call replaces the device GUID, so every device-based ID changes after the call.
        /// </summary>
        public void InitDevice(string deviceName)
        {
            DeviceName = deviceName;
            _deviceClassGuid = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Each call replaces the component GUID and type, which changes every component ID and
        /// relationship ID returned afterwards.
        /// </summary>
        public void InitComponent(string compType)
        {
            ComponentType = compType;
            _compClassGuid = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Before InitDevice has run the GUID is null and concatenation treats it as empty, so this
        /// returns just "System.NetworkManagement.".
        /// </summary>
        public string GetDeviceClassId()
        {
            return _nameSpace + _deviceClassGuid;
        }

        public string GetComponentOidClassId()
        {
            return _nameSpace + _compClassGuid + "_Oid";
        }

        public string GetComponentIndexClassId()
        {
            return _nameSpace + _compClassGuid + "_Index";
        }

        public string GetComponentClassId()
        {
            return _nameSpace + _compClassGuid;
        }

        public string GetComponentBaseClassName()
        {
            return _libraryNameSpace + ComponentType;
        }

        public string GetCustomComponentBaseClassName()
        {
            return _nameSpace + ComponentType;
        }
  
        public string GetComponentDisplayName()
        {
            return "Network device " + ComponentType;
        }

        public string GetComponentDescription()
        {
            return ComponentType + " component of network device";
        }

        /// <summary>
        /// Combines both GUIDs. For device "d" and component "c" this gives
        /// "System.NetworkManagement.d_Hosts_c_Oid", so both Init methods must have run first.
        /// </summary>
        public string GetNodeHostsComponentOidRelationshipId()
        {
            return _nameSpace + _deviceClassGuid + "_Hosts_" + _compClassGuid + "_Oid";
        }
        public string GetNodeHostsComponentIndexRelationshipId()
        {
            return _nameSpace + _deviceClassGuid + "_Hosts_" + _compClassGuid + "_Index";
        }

        /// <summary>
        /// Uses the component type name rather than its GUID. Two components of the same type under
        /// one device therefore get the same ID.
        /// </summary>
        public string GetNodeHostsComponentTypeRelationshipId()
        {
            return _nameSpace + _deviceClassGuid + "_Hosts_" + ComponentType;
        }
        public string GetDeviceDataSourceId()
        {
            return _nameSpace + _deviceClassGuid + "_DataSource";
        }

        /// <summary>
        /// The suffix has no leading underscore. For GUID "c" this gives
        /// "System.NetworkManagement.cOid_DataSource", unlike GetComponentDataSourceId's
        /// "c_DataSource".
        /// </summary>
        public string GetComponentOidDataSourceId()
        {
            return _nameSpace + _compClassGuid + "Oid_DataSource";
        }

        public string GetComponentIndexDataSourceId()
        {
            return _nameSpace + _compClassGuid + "Index_DataSource";
        }

        public string GetComponentDataSourceId()
        {
            return _nameSpace + _compClassGuid + "_DataSource";
        }

        public string GetDeviceDiscoveryId()
        {
            return _nameSpace + _deviceClassGuid + "_Discovery";
        }

        public string GetComponentOidDiscoveryId()
        {
            return _nameSpace + _compClassGuid + "Oid_Discovery";
        }

        public string GetComponentIndexDiscoveryId()
        {
            return _nameSpace + _compClassGuid + "Index_Discovery";
        }

        public string GetComponentDiscoveryId()
        {
            return _nameSpace + _compClassGuid + "_Discovery";
        }

        /// <summary>
        /// A fresh GUID on every call, so each rule and monitor ID is unique and cannot be
        /// recomputed later.
        /// </summary>
        public string GetNewRuleId()
        {
            return _nameSpace + Guid.NewGuid().ToString("N");
        }

        public string GetNewMonitorId()
        {
            return _nameSpace + Guid.NewGuid().ToString("N");
        }

        public string GetNodeClassName()
        {
            return "NetworkLibrary!System.NetworkManagement.Node";
        }
        public string MpId { get { return _mpId; } set { _mpId = value; } }

        private string _mpId;
        private string _snmpExprDataSrcId = string.Empty;

        /// <summary>
        /// Created on first read and returned unchanged afterwards, so every caller during the
        /// instance's life shares one ID.
        /// </summary>
        public string SnmpExprDataSrcId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_snmpExprDataSrcId))
                {
                    _snmpExprDataSrcId = _nameSpace + Guid.NewGuid().ToString("N");
                }
                return _snmpExprDataSrcId;
            }
        }

        private string _threeStMonitorTypeId = string.Empty;

        /// <summary>
        /// Generated lazily once, so every three-state monitor refers to the same monitor type ID.
        /// </summary>
        public string ThreeStMonitorTypeId
        {
            get {
                if (string.IsNullOrWhiteSpace(_threeStMonitorTypeId))
                {
                    _threeStMonitorTypeId = _nameSpace + Guid.NewGuid().ToString("N");
                }
                return _threeStMonitorTypeId;
            }
        }


        static XmlConfig _xmlConfigObj;

        /// <summary>
        /// The instance is created on first access. The private constructor ensures this property
        /// is the only way to obtain one.
        /// </summary>
        public static XmlConfig XmlConfigObj
        {
            get { return _xmlConfigObj ?? (_xmlConfigObj = new XmlConfig()); }
        }

        private XmlConfig()
        {
        }

        /// <summary>
        /// Returns testGuid in "N" form only when the registry value equals "Test" in any letter
        /// case. A missing key or any other value gives a random GUID. Any exception, such as a
        /// non-string registry value or a malformed testGuid, is logged and also falls back to a
        /// random GUID.
        /// </summary>
        private string GetNewGuid(string testGuid)
        {
            String returnValue;
            try
            {
                var value = Registry.GetValue(ScomTestRegKey, MpGenValueName, String.Empty);
                returnValue = String.Equals(MpGenTestValue, (string)value, StringComparison.InvariantCultureIgnoreCase)
                               ? new Guid(testGuid).ToString("N")
                               : Guid.NewGuid().ToString("N");
            }
            catch (Exception e)
            {
                Log4Test.LogException(e);
                returnValue = Guid.NewGuid().ToString("N");
            }
            return returnValue;
        }
    }
}

using System.Collections.Generic;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Represent Root child nodes of the yaml file
    /// </summary>
    public class Root : XmlObject
    {
        #region public variables
            // For manifest node in xml
            private Manifest _manifest;
            public bool DirtyManifest;
            // For Device nodes
            private List<Device> _deviceList;
            public bool DirtyDeviceList;

            /// <summary>
            /// Gets and sets Manifest with property changed
            /// </summary>
            public Manifest Manifest
            {
                get { return _manifest; }
                set
                {
                    DirtyManifest = true;
                    _manifest = value;
                }
            }

            /// <summary>
            /// Gets and sets DeviceList with property changed
            /// </summary>
            public List<Device> DeviceList
            {
                get { return _deviceList; }
                set
                {
                    DirtyDeviceList = true;
                    _deviceList = value;
                }
            }
        #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the Root tag of the yaml file</param>
            public Root(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            ///     Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">the XmlNode recieved by the ctor</param>
            private void InitFromXml(XmlNode inputNode)
            {
                // Only one Manifest child is taken; a missing one is reported in Validate.
                var manifestNode = XmlUtil.GetSingleChildNode(inputNode, "Manifest");
                if (manifestNode != null)
                {
                    Manifest = XmlObjectFactory.CreateXmlObject(manifestNode) as Manifest;
                }

                var deviceNodes = inputNode.SelectNodes("Device");
                if (deviceNodes == null)
                {
                    return;
                }
                foreach (XmlNode deviceNode in deviceNodes)
                {
                    // The list is created only when a Device node exists, so zero devices leave it
                    // unset and Validate logs the missing-device error.
                    if (DeviceList == null)
                    {
                        DeviceList = new List<Device>();
                    }
                    DeviceList.Add(XmlObjectFactory.CreateXmlObject(deviceNode) as Device);
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // A manifest node the factory did not build as Manifest leaves a null value with the
            // flag set.
            if (DirtyManifest)
            {
                Manifest.Validate();
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.InvalidManNode);
            }

            if (DirtyDeviceList)
            {
                DeviceList.ForEach(delegate(Device device) { device.Validate(); });
            }
            else
            {
                DiagnosticObj.LogError(ExceptionId.DevNodeNotFound);
            }
        }
    }
}

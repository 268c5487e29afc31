using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Represents the manifest node in the yaml file
    /// </summary>
    public class Manifest : XmlObject
    {
        #region public variables
            // public variable to represent the version of mp
            private string _version;
            public bool DirtyVersion;
            // public variable to represent a public key
            private string _publicKeyToken;
            public bool DirtyPublicKeyToken;
            // public variable to represent the id of the mp
            private string _id;
            public bool DirtyId;

            /// <summary>
            /// Gets and sets Version with property changed
            /// </summary>
            public string Version
            {
                get { return _version; }
                set
                {
                    DirtyVersion = true;
                    _version = value;
                }
            }

            /// <summary>
            /// Gets and sets PublicKeyToken with property changed
            /// </summary>
            public string PublicKeyToken
            {
                get { return _publicKeyToken; }
                set
                {
                    DirtyPublicKeyToken = true;
                    _publicKeyToken = value;
                }
            }

            /// <summary>
            /// Gets and sets ID with property changed
            /// </summary>
            public string Id
            {
                get { return _id; }
                set
                {
                    DirtyId = true;
                    _id = value;
                }
            }
            #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the Manifest tag of the yaml file</param>
            public Manifest(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            /// Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">the XmlNode recieved by the ctor</param>
            private void InitFromXml(XmlNode inputNode)
            {
                // Each child is optional here; absence shows up only when Validate runs.
                var idNode = XmlUtil.GetSingleChildNode(inputNode, "Id");
                if (idNode != null)
                {
                    Id = idNode.InnerText.Trim();
                }
                
                var nameNode = XmlUtil.GetSingleChildNode(inputNode, "Name");
                if (nameNode != null)
                {
                    Name = nameNode.InnerText.Trim();
                }

                var versionNode = XmlUtil.GetSingleChildNode(inputNode, "Version");
                if (versionNode != null)
                {
                    Version = versionNode.InnerText.Trim();
                }

                var pktNode = XmlUtil.GetSingleChildNode(inputNode, "PublicKeyToken");
                if (pktNode != null)
                {
                    PublicKeyToken = pktNode.InnerText.Trim();
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            // The Id must be non-blank and hold no characters invalid in a file name.
            if (!DirtyId || string.IsNullOrWhiteSpace(Id) || StringUtil.ContainsInvalidFilenameChars(Id))
            {
                DiagnosticObj.LogError(ExceptionId.InvalidManId);
            }
            // Name is set through the base class property and checked the same way as Id and
            // Version.
            if (!DirtyName || string.IsNullOrWhiteSpace(Name))
            {
                DiagnosticObj.LogError(ExceptionId.InvalidManName);
            }
            // PublicKeyToken is read but never validated, so it may be absent.
            if (!DirtyVersion || string.IsNullOrWhiteSpace(Version))
            {
                DiagnosticObj.LogError(ExceptionId.InvalidManVersion);
            }
        }
    }
}

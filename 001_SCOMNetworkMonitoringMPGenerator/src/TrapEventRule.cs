using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     TrapEventRule element.
    ///     <para>Represents the happening of the event</para>
    /// </summary>
    public class TrapEventRule : XmlObject
    {
        #region public variables

        private List<string> _oidList = new List<string>();

        private uint _eventNumber;
            public bool DirtyEventNumber;
            // public variable to represent a list of OIDs
            
            public bool DirtyOidList;

            /// <summary>
            /// Gets and sets EventNumber with property changed
            /// </summary>
            public uint EventNumber
            {
                get { return _eventNumber; }
                set
                {
                    DirtyEventNumber = true;
                    _eventNumber = value;
                }
            }

            /// <summary>
            /// Gets and sets OidList with property changed
            /// </summary>
            public List<string> OidList
            {
                get { return _oidList; }
                set
                {
                    DirtyOidList = true;
                    _oidList = value;
                }
            }
            #endregion

        #region ctors
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="inputNode">contains the value given in the TrapEventRule tag of the yaml file</param>
            public TrapEventRule(XmlNode inputNode) : base(inputNode)
            {
                InitFromXml(inputNode);
            }

            /// <summary>
            ///     Initialize given XmlNode
            /// </summary>
            /// <param name="inputNode">
            ///     the XmlNode recieved by the ctor
            /// </param>
            private void InitFromXml(XmlNode inputNode)
            {
                var trapOidsNode = inputNode.SelectSingleNode("TrapOids");
                if (trapOidsNode != null)
                {
                    XmlNodeList trapOidNodes = trapOidsNode.SelectNodes("TrapOid");
                    if (trapOidNodes != null)
                    {
                        // Blank TrapOid entries are skipped; the rest are trimmed.
                        OidList = new List<string>();
                        foreach (string trapOid in from XmlNode trapOidNode in trapOidNodes let oid = trapOidNode.InnerText where !string.IsNullOrWhiteSpace(oid) select oid)
                        {
                            OidList.Add(trapOid.Trim());
                        }
                    }
                }
                {
                    // The attribute is read whether or not TrapOids exists.
                    if (inputNode.Attributes != null && inputNode.Attributes["EventNumber"] != null)
                    {
                        uint eventNumber;
                        // Parsing is not trimmed and accepts only 0 to 4294967295; negative or
                        // larger values are logged as invalid.
                        if (uint.TryParse(inputNode.Attributes["EventNumber"].Value, out eventNumber))
                        {
                            EventNumber = eventNumber;
                        }
                        else
                        {
                            DiagnosticObj.LogError(ExceptionId.InvalidAttribValue, inputNode.Attributes["EventNumber"].Value, "EventNumber");
                        }
                    }
                }
            }
        #endregion ctors

        /// <summary>
        /// Validation of the object
        /// </summary>
        public override void Validate()
        {
            ValidateName("TrapEventRule");
            // A present but unparsable EventNumber is logged twice, once at load and once here.
            if (!DirtyEventNumber)
            {
                DiagnosticObj.LogError(ExceptionId.NodeAttribNotSpec, "EventNumber", "TrapEventRule");
            }
            ValidateDescription();
        }
    }
}

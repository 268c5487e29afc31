using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Oids element
    ///     <para>Represents the oids in the yaml file</para>
    /// </summary>
    public class SnmpOid : XmlObject
    {
        #region public variables
            private string _oid;
            public bool DirtyOid;
            /// <summary>
            /// Dictionary containing string and string value pair to store all the oids. The key being the Oid name and value being the Oid string.
            /// </summary>
            static readonly Dictionary<string, string> OidTable;

            /// <summary>
            /// Gets and sets Oid with property changed
            /// </summary>
            public string Oid
            {
                get { return _oid; }
                set
                {
                    DirtyOid = true;
                    _oid = value;
                }
            }
        #endregion

        /// <summary>
        /// Static constructor
        /// </summary>
        static SnmpOid()
        {
            OidTable = new Dictionary<string, string>();
        }

        /// <summary>
        /// Call back function used by dictionaries
        /// </summary>
        /// <param name="inputNode">
        ///     Xml node passed which will tell which node is to be inered into the dictionary
        /// </param>
        /// <returns>
        ///     True if node added successfully<para/>
        ///     False if error occured
        /// </returns>
        private static bool AddToOidTable(XmlNode inputNode)
        {
            if (inputNode == null)
            {
                return false;
            }
            if (inputNode.Attributes["Name"] == null || inputNode.Attributes["Name"].Value == null)
            {
                MpGenDiagnostic.Singleton.LogError(ExceptionId.OidNameNotFound);
                return false;
            }
            string key = inputNode.Attributes["Name"].Value.Trim();
            // Names containing ':' are refused because ':' marks operand boundaries in postfix
            // output.
            if (String.IsNullOrWhiteSpace(key) || StringUtil.ContainsWhiteSpace(key) || key.Contains(':'))
            {
                MpGenDiagnostic.Singleton.LogError(ExceptionId.OidInvalidName, key);
                return false;
            }
            if (String.IsNullOrWhiteSpace(inputNode.InnerText))
            {
                MpGenDiagnostic.Singleton.LogError(ExceptionId.OidInvalidValue, key);
                return false;
            }
            // A repeated name silently replaces the earlier OID; the last declaration wins.
            if (OidTable.ContainsKey(key))
            {
                OidTable[key] = inputNode.InnerText.Trim();
            }
            else
            {
                OidTable.Add(key, inputNode.InnerText.Trim());
            }
            return true;
        }

        /// <summary>
        /// Clears the oid table
        /// </summary>
        public static void ClearOidTable()
        {
            OidTable.Clear();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="oidName">gets the name of the oids</param>
        public SnmpOid(string oidName)
        {
            // Alias lookup is case-sensitive and exact; the name is not trimmed here.
            string value;
            if (OidTable.TryGetValue(oidName, out value))
            {
                Name = oidName;
                Oid = value;
            }
            else
            {
                // An unknown alias leaves Oid null, and OidExpression then records that null.
                DiagnosticObj.LogError(ExceptionId.OidNameUndeclared, oidName);
            }
        }

        /// <summary>
        /// Initialize Oids element.
        /// </summary>
        /// <param name="oidsNode">
        ///     Xml node passed which will tell which node is to be added for oids
        /// </param>
        private static void InitOids(XmlNode oidsNode)
        {
            if (oidsNode == null)
            {
                return;
            }
            foreach (
                var oidNode in
                    oidsNode.ChildNodes.Cast<XmlNode>().Where(oidNode => !(oidNode is XmlComment)))
            {
                AddToOidTable(oidNode);
            }
        }

        /// <summary>
        ///     reate dictionary using our callback function.
        /// </summary>
        /// <param name="parentNode">
        ///     Parent node will be passed and call back fuction
        ///     will be called on the appropriate node.
        /// </param>
        public static void InitOidsWithParentNode(XmlNode parentNode)
        {
            // Every Oids child is read, so aliases may be split across several groups.
            var oidsNodes = parentNode.SelectNodes("Oids");
            if (oidsNodes != null)
            {
                foreach (XmlNode oidsNode in oidsNodes)
                {
                    InitOids(oidsNode);
                }
            }
        }
    }
}

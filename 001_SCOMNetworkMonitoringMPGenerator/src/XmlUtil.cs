using System;
using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    class XmlUtil
    {

        /// <summary>
        /// Parses the string as its own document and returns its root element; parse errors are
        /// logged and thrown again.
        /// </summary>
        public static XmlNode StringToXmlNode(string xmlString)
        {
            XmlDocument xd = new XmlDocument();
            try
            {
                xd.LoadXml(xmlString);
            }
            catch (Exception e)
            {
                Log4Test.LogException(e);
                throw;
            }
            return xd.DocumentElement;
        }


        /// <summary>
        /// This function is used to append a child XML string to a parent XML object. If the parent path is
        /// null, the child node is added to the root element of the input xml.
        /// </summary>
        /// <param name="inputXml">Parent document which must be added with a child node</param>
        /// <param name="parentPath">Xpath to attach the child node. If parentPath is null, child node is added to root element of parent document</param>
        /// <param name="childNodeStr">An (Xml element node string</param>
        public static void AppendChildXmlString(XmlNode inputXml, string parentPath, string childNodeStr)
        {
            XmlNode childNode = StringToXmlNode(childNodeStr);
            AppendChildXmlNode(inputXml, parentPath, childNode);
        }

        /// <summary>
        /// This function is used to append a child XML node to a parent XML object. If the parent path is
        /// null, the child node is added to the root element of the input xml.
        /// </summary>
        /// <param name="inputXml">Parent document which must be added with a child node</param>
        /// <param name="parentPath">Xpath to attach the child node. If parentPath is null, child node is added to root element of parent document</param>
        /// <param name="childNode">An (Xml element node to be added</param>
        public static void AppendChildXmlNode(XmlNode inputXml, string parentPath, XmlNode childNode)
        {
            // A null parentPath means inputXml itself is the parent, or its root element when it is
            // a document. If the XPath matches nothing, the child is dropped without notice.
            XmlNode parentNode = (parentPath == null) ? ((inputXml as XmlDocument)?.DocumentElement ?? inputXml) : inputXml.SelectSingleNode(parentPath);
            if (parentNode == null)
                return;
            // ImportNode copies the child into the parent's document, because a node from another
            // document cannot be appended directly. A parent with no owner document gets nothing.
            if (parentNode.OwnerDocument != null)
                parentNode.AppendChild(parentNode.OwnerDocument.ImportNode(childNode, true));
        }


        public static void AddFirstChildXmlString(XmlNode inputXml, string parentPath, string childNodeStr)
        {
            XmlNode childNode = StringToXmlNode(childNodeStr);
            AddFirstChildXmlNode(inputXml, parentPath, childNode);
        }

        /// <summary>
        /// Like AppendChildXmlNode but puts the child first; InsertBefore with a null FirstChild
        /// appends it.
        /// </summary>
        public static void AddFirstChildXmlNode(XmlNode inputXml, string parentPath, XmlNode childNode)
        {
            XmlNode parentNode = (parentPath == null) ? ((inputXml as XmlDocument)?.DocumentElement ?? inputXml) : inputXml.SelectSingleNode(parentPath);
            if (parentNode == null)
                return;
            if (parentNode.OwnerDocument != null)
                parentNode.InsertBefore(parentNode.OwnerDocument.ImportNode(childNode, true), parentNode.FirstChild);
        }

        /// <summary>
        /// Returns the first match for childName, an XPath relative to parentNode. More than one
        /// match logs MultipleChildNodes but still returns the first; no match gives null through
        /// the list indexer.
        /// </summary>
        public static XmlNode GetSingleChildNode(XmlNode parentNode, string childName)
        {
            if (parentNode==null || string.IsNullOrWhiteSpace(childName)) return null;
            XmlNodeList childNodes = parentNode.SelectNodes(childName);
            if (childNodes==null) return null;
            if (childNodes.Count > 1)
            {
                MpGenDiagnostic.Singleton.LogError(ExceptionId.MultipleChildNodes, childName, parentNode.Name);
            }
            return childNodes[0];
        }
    }
}

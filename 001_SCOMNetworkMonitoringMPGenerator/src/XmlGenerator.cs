using System.Xml;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    /// Base of every generator: each one adds the MP XML for one kind of input object to the
    /// wrapper, reading the ids it needs from the shared configuration.
    /// </summary>
    public abstract class XmlGenerator
    {
        protected XmlConfig XmlConfigObj = XmlConfig.XmlConfigObj;

        public abstract void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject);
    }
}

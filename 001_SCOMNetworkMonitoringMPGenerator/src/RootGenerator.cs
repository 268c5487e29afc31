/*
 * Generates the whole management pack from a root object. The manifest comes first, which records
 * the pack ID in the shared config. Each device then follows in list order, through a new device
 * generator.
 */
#region Using Directives

using System.Xml;

#endregion

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class RootGenerator : XmlGenerator
    {
        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {

            var root = xmlObject as Root;

            if(root == null)
            {
                return;
            }

            new ManifestGenerator().GenerateMpXml(wrapperXml, root.Manifest);

            root.DeviceList.ForEach(device=>
            {
                new DeviceGenerator().GenerateMpXml(wrapperXml, device);
            });
        }
    }
}

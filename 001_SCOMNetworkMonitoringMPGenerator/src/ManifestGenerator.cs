/*
 * Writes the management pack manifest, made of its identity and a fixed set of library references,
 * as the first child of the wrapper. It records the pack ID in the shared config for later
 * generators. It also adds a display string for the pack itself.
 */
namespace SCOM.NetworkMonitoring.MPGenerator
{
    #region Using Directives

    using System;
    using System.Security;
    using System.Xml;

    #endregion

    public class ManifestGenerator : XmlGenerator
    {
        #region Constants

        /// <summary>
        /// {0} is the pack ID, {1} the version and {2} the escaped name. {3} is one public key
        /// token shared by every reference.
        /// </summary>
        private const string ManifestTemplate = @"<Manifest>
            <Identity>
              <ID>{0}</ID>
              <Version>{1}</Version>
            </Identity>
            <Name>{2}</Name>
            <References>
              <Reference Alias=""SCDW"">
                <ID>Microsoft.SystemCenter.DataWarehouse.Library</ID>
                <Version>7.0.8427.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""SystemCenter"">
                <ID>Microsoft.SystemCenter.Library</ID>
                <Version>7.0.8427.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""System"">
                <ID>System.Library</ID>
                <Version>7.5.8500.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""Snmp"">
                <ID>System.Snmp.Library</ID>
                <Version>7.0.8427.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""NetworkLibrary"">
                <ID>System.NetworkManagement.Library</ID>
                <Version>7.0.8560.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""NetworkMonitoring"">
                <ID>System.NetworkManagement.Monitoring</ID>
                <Version>7.0.8560.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""Windows"">
                <ID>Microsoft.Windows.Library</ID>
                <Version>7.5.8501.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""Performance"">
                <ID>System.Performance.Library</ID>
                <Version>7.0.8427.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
              <Reference Alias=""SystemHealth"">
                <ID>System.Health.Library</ID>
                <Version>7.0.8427.0</Version>
                <PublicKeyToken>{3}</PublicKeyToken>
              </Reference>
            </References>
          </Manifest>";

        #endregion

        #region Methods

        public override void GenerateMpXml(XmlNode wrapperXml, XmlObject xmlObject)
        {
            var manifest = xmlObject as Manifest;

            if (manifest == null)
            {
                return;
            }

            // Stored before anything else uses it, since the display string below and later
            // generators read MpId from the config.
            XmlConfigObj.MpId = manifest.Id;
            // A supplied token is used only if it was set and contains non-whitespace text;
            // otherwise the config default applies. For example, a token set to "  " falls back to
            // the default.
            var token = manifest.DirtyPublicKeyToken && !string.IsNullOrWhiteSpace(manifest.PublicKeyToken) ?
                                                    manifest.PublicKeyToken : XmlConfigObj.DefaultToken;
            // Only the name is escaped here; the ID and version are inserted as given.
            var manifestText = string.Format(ManifestTemplate, XmlConfigObj.MpId, manifest.Version, SecurityElement.Escape(manifest.Name),
                token);
            // Added first rather than appended, so the manifest precedes other elements in the
            // wrapper.
            XmlUtil.AddFirstChildXmlString(wrapperXml, null, manifestText);

            // The description is the name plus " Management Pack"; for example, name Foo gives
            // "Foo Management Pack". The helper escapes both strings.
            DisplayStringHelper.GenerateDisplayString(wrapperXml, XmlConfigObj.MpId,
                manifest.Name, manifest.Name + " Management Pack");
        }
        #endregion
    }
}

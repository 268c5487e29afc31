#region Using Directives

using System.Security;
using System.Xml;

#endregion

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    /// Adds language-pack display strings and presentation string resources for package elements.
    /// </summary>
    public class DisplayStringHelper
    {
        #region Constants

        private const  string DisplayStringTemplate = @"<DisplayString ElementID=""{0}"">
          <Name>{1}</Name>
          <Description>{2}</Description>
        </DisplayString>";

        private const  string DisplayStringsPath= "LanguagePacks/LanguagePack/DisplayStrings";

        private const string StringResourceTemplate = @"<StringResource ID=""{0}"" />";

        private const string StringResourcesPath= "Presentation/StringResources";

        #endregion

        #region Methods

        /// <summary>
        /// Name and description are escaped before they are placed into the XML; one call adds one
        /// entry, so calling twice with the same element ID adds a duplicate.
        /// </summary>
        public static void GenerateDisplayString(XmlNode wrapperXml, string elementId, string name, string description)
        {
            var dispString = string.Format(DisplayStringTemplate, elementId, SecurityElement.Escape(name),
                SecurityElement.Escape(description));
            XmlUtil.AppendChildXmlString(wrapperXml, DisplayStringsPath, dispString);
        }

        /// <summary>
        /// Alert message IDs must also be registered here as string resources, besides their
        /// display string.
        /// </summary>
        public static void GenerateStringResource(XmlNode wrapperXml, string elementId)
        {
            var dispString = string.Format(StringResourceTemplate, elementId);
            XmlUtil.AppendChildXmlString(wrapperXml, StringResourcesPath, dispString);
        }

        #endregion

    }
}

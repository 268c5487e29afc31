/*
 * Holds four text values describing one MIB property: unique name, OID, data type and module name.
 * The DisplayName and Description attributes label them in views such as property grids. An
 * instance is filled from arguments, left blank, or copied from a MIB Definition.
 */
using System.ComponentModel;
using Lextm.SharpSnmpLib.Mib;

namespace MPGenerationTool
{
    [DisplayName(@"Property Information")]
    public class PropertiesInfo
    {
        #region Variable declarations

        [DisplayName(@"Unique Name")]
        [Description("Unique name of the property.")]
        public string UniqueName { get; set; }

        [DisplayName(@"Object Identifier")]
        [Description("Object Identifier of the property.")]
        public string ObjectIdentifier { get; set; }

        [DisplayName(@"Data Type")]
        [Description("Data type of the property.")]
        public string PropertyType { get; set; }

        [DisplayName(@"Module Name")]
        [Description("Module name to which the property belongs to.")]
        public string ModuleName { get; set; }
        #endregion
        #region Constructors
        public PropertiesInfo(string uniqueName, string Oid, string propertyType, string moduleName)
        {
            UniqueName = uniqueName;
            ObjectIdentifier = Oid;
            PropertyType = propertyType;
            ModuleName = moduleName;
        }

        public PropertiesInfo()
        {
            // Empty strings rather than nulls, so bound views show blank fields.
            UniqueName = string.Empty;
            ObjectIdentifier = string.Empty;
            PropertyType = string.Empty;
            ModuleName = string.Empty;
        }

        public PropertiesInfo(Definition definition)
        {
            UniqueName = definition.UniqueName;
            // The definition's ID is copied as-is into ObjectIdentifier; no format check is made.
            ObjectIdentifier = definition.ID;
            PropertyType = definition.PropertyType;
            ModuleName = definition.ModuleName;
        }
        #endregion
    }
}

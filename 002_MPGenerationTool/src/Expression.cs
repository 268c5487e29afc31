using System;
using System.Xml.Serialization;

namespace MPGenerationTool
{
    #region This class defines structure of of the XML Element 'Expression'.
    /// <summary>
    /// This class defines structure of the XML Element 'Expression'.
    /// </summary>
        [XmlRoot("Expression")]
    public class Expression
    {
        //Elements for the Class Expression
        [XmlAttribute("Operator")]
        public string OperatorValue { get; set; }

        /// <summary>
        /// Serialized as an attribute of the Expression element.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value { get; set; }

        [XmlAttribute("DataType")]
        public string DataType { get; set; }

        /// <summary>
        /// The OID (stored as a GUID) is the element's text content, not an attribute.
        /// </summary>
        [XmlText]
        public string Oid { get; set; }

        /// <summary>
        /// Constructor for Expression class
        /// </summary>
        public Expression(string operatorValue, string value,string dataType,string oid)
        {
            // The arguments are stored as given; null values are not replaced with empty strings.
            OperatorValue = operatorValue;
            Value = value;
            DataType = dataType;
            Oid = oid;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Expression()
        {
            // Empty strings keep the text bindings and the IsNullOrWhiteSpace checks working on a
            // fresh object.
            OperatorValue = string.Empty;
            Value = string.Empty;
            DataType = string.Empty;
            Oid = string.Empty;
        }

        /// <summary>
        /// Copy constructor for deep copying.
        /// </summary>
        /// <param name="expression">Expression instance</param>
        public Expression(Expression expression)
        {
            // All members are strings, so copying the references gives an independent copy.
            OperatorValue = expression.OperatorValue;
            Value = expression.Value;
            DataType = expression.DataType;
            Oid = expression.Oid;
        }

        /// <summary>
        /// Performs validation.
        /// </summary>
        /// <param name="deviceIndex">Index of the device in the seleceted devices.</param>
        /// <returns></returns>
        public Boolean Validate(int deviceIndex)
        {
            // Whitespace-only values count as missing.
            if (String.IsNullOrWhiteSpace(OperatorValue) || String.IsNullOrWhiteSpace(Value) || String.IsNullOrWhiteSpace(DataType))
                return false;
            if (String.IsNullOrWhiteSpace(Oid))
                return false;
            // Oid holds a GUID. It is mapped back to OID text for the device before the format
            // check.
            String oidValue = OidMapper.FetchOidValue(CommonUtilities.FetchDeviceForValidationonOpen(deviceIndex), Oid);
            return CommonUtilities.ValidateOid(oidValue);
        }
    }
    #endregion
}

using System;
using System.Xml.Serialization;

namespace MPGenerationTool
{
    /// <summary>
    /// This class defines structure of the XML Element 'FirstExpression','SecondExpression','ThirdExpression'.
    /// </summary>
    public class ExpressionHolder
    {
        /// <summary>
        /// The State is serialized as an attribute on the holder element; an empty State marks an
        /// unused third expression.
        /// </summary>
        [XmlAttribute("State")]
        public string State { get; set; }

        [XmlElement("Expression")]
        public Expression Expression { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ExpressionHolder(String state, Expression expression)
        {
            // The given Expression is stored as is; it is neither copied nor checked for null.
            State = state;
            Expression = expression;
        }
        
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ExpressionHolder()
        {
            State = string.Empty;
            // A non-null Expression lets nested bindings such as FirstExpression.Expression.Oid
            // resolve on a new object.
            Expression = new Expression();
        }

        /// <summary>
        /// Deep Copy Constructor
        /// </summary>
        public ExpressionHolder(ExpressionHolder holder)
        {
            State = holder.State;
            // The Expression is copied as well, so edits to the copy do not reach the source
            // holder.
            Expression = new Expression(holder.Expression);
        }

        /// <summary>
        /// Performs the validations.
        /// </summary>
        /// <param name="deviceIndex">Contains the device index.</param>
        /// <returns>True if the state and the expression are valid, else false.</returns>
        public Boolean Validate(int deviceIndex)
        {
            // Short-circuit evaluation skips expression validation, and the OID mapping lookup it
            // performs, when State is blank.
            if (string.IsNullOrWhiteSpace(State) || !Expression.Validate(deviceIndex))
            {
                return false;
            }
            return true;
        }
    }
}

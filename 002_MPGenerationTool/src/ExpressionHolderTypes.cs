/*
 * Three ExpressionHolder subclasses that add no members of their own and differ only in their XML
 * root element name, so XmlSerializer writes and reads each under its own element.
 */
using System.Xml.Serialization;


namespace MPGenerationTool
{
    [XmlRoot("FirstExpression")]
    public class FirstExpression : ExpressionHolder
    {
        public FirstExpression(string state, Expression expression) : base(state, expression) {}
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// deserializing.
        /// </summary>
        public FirstExpression() { }
        /// <summary>
        /// Copy constructor that leaves all copying to the ExpressionHolder base constructor.
        /// </summary>
        public FirstExpression(FirstExpression firstExpression) : base(firstExpression){}
    }

    [XmlRoot("SecondExpression")]
    public class SecondExpression : ExpressionHolder
    {
        public SecondExpression(string state, Expression expression) : base(state, expression) { }
        public SecondExpression() { }
        public SecondExpression(SecondExpression secondExpression) : base(secondExpression) { }
    }

     [XmlRoot("ThirdExpression")]
    public class ThirdExpression : ExpressionHolder
    {
        public ThirdExpression(string state, Expression expression) : base(state, expression) { }
        public ThirdExpression() { }
        public ThirdExpression(ThirdExpression thirdExpression) : base(thirdExpression) { }
    }
}

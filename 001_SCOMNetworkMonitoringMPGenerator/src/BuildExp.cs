using System.Collections.Generic;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    /// Turns the postfix form of an OID expression into the numeric value expression XML that the
    /// rules and monitors embed. The result is itself a format string: {0} is the data type and {1}
    /// the OID suffix.
    /// </summary>
    public class BuildExp
    {
        private const string NumberTemplate = @"<Value Type=""{{0}}"">{0}</Value>";

        private const string OidTemplate = @"<XPathQuery Type=""{{0}}"">{0}</XPathQuery>";

        private const string OperatorTemplate = "<{0}><NumericValue>{1}</NumericValue><NumericValue>{2}</NumericValue></{0}>";

        /// <summary>
        /// Operands are prefixed by ':' and run to the next ':' or operator; each operator takes the
        /// two operands before it, in order. On an error the expression is logged and an empty
        /// string is returned, so the run reports it and writes nothing.
        /// </summary>
        public static string BuildXML(string rpn, string origExp)
        {
            var operands = new Stack<string>();
            for (int i = 0; i < rpn.Length; i++)
            {
                if (rpn[i] == ExprHelper.VAR_PREFIX)
                {
                    int end = i + 1;
                    while (end < rpn.Length && rpn[end] != ExprHelper.VAR_PREFIX && ExprHelper.GetXmlOperator(rpn[end]) == null)
                    {
                        end++;
                    }
                    string operand = rpn.Substring(i + 1, end - i - 1);
                    // An OID reads its value from the var binds, with the suffix after it.
                    operands.Push(ExprHelper.IsNumeric(operand) ? string.Format(NumberTemplate, operand)
                        : string.Format(OidTemplate, string.Format(UnitMonitorGenerator.OidValue, operand + "{1}")));
                    i = end - 1;
                    continue;
                }

                string xmlOperator = ExprHelper.GetXmlOperator(rpn[i]);
                if (xmlOperator == null)
                {
                    MpGenDiagnostic.Singleton.LogError(ExceptionId.InvalidOp, origExp);
                    return string.Empty;
                }
                if (operands.Count < 2)
                {
                    MpGenDiagnostic.Singleton.LogError(ExceptionId.MissingArg, origExp);
                    return string.Empty;
                }
                string right = operands.Pop();
                operands.Push(string.Format(OperatorTemplate, xmlOperator, operands.Pop(), right));
            }

            // A whole expression leaves exactly one value.
            if (operands.Count != 1)
            {
                MpGenDiagnostic.Singleton.LogError(ExceptionId.InvalidExpression, origExp);
                return string.Empty;
            }
            return operands.Pop();
        }
    }
}

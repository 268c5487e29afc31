/*
 * Supports turning arithmetic expressions into XML. It checks whether a token parses as a number
 * and whether a character is one of the six expression symbols, and it maps the four arithmetic
 * symbols to the element names used for them. The name strings are public static and not readonly,
 * so assigning a new value changes what GetXmlOperator returns.
 */
using System;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class ExprHelper
    {
        public static string STR_SUMMATION = "Summation";
        public static string STR_SUBTRACTION = "Subtraction";
        public static string STR_DIVISION = "Division";
        public static string STR_MULTIPLICATION = "Product";

        public const char VAR_PREFIX = ':';

        public static bool IsNumeric(string sVal)
        {
            bool ret = false;
            
            try
            {
                Convert.ToDouble(sVal);
                ret = true;
            }
            catch { }

            return ret;
        }

        public static bool IsOperator(char c)
        {
            // Parentheses count here even though GetXmlOperator has no name for them.
            if ((c == '(') || (c == ')') || (c == '+') || (c == '-')
                || (c == '*') || (c == '/'))
                return true;

            return false;
        }

        public static string GetXmlOperator(char op)
        {
            switch (op)
            {
                case '+':
                    return STR_SUMMATION;
                case '-':
                    return STR_SUBTRACTION;
                case '/':
                    return STR_DIVISION;
                case '*':
                    return STR_MULTIPLICATION;
                // Any other character, including '(' and ')', falls through to the null result.
                default:
                    break;
            }

            return null;
        }
    }
}

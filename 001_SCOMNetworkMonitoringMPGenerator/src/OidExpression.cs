/*
 * Converts an infix arithmetic expression over OID names and numeric constants into a postfix
 * (reverse Polish) string, using a stack of operators and brackets. Each operand is appended to
 * strRPN prefixed with ':' and each operator as one character. Non-numeric operands are looked up
 * as names through SnmpOid, so the OID table must be filled before construction. The resolved OID
 * strings are also collected, without duplicates, in OidList. A bracket mismatch logs BracketError
 * and returns at once, leaving strRPN partly built.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    /// <summary>
    ///     Represents OidExpressions in the yaml file.
    ///     <para>Takes care of the various operators</para>
    ///     <para>Calculates in Reverse Polish Notation</para>
    /// </summary>
    public class OidExpression
    {
        private string strRpn;

        private string origExp;

        /// <summary>
        /// Holds only the SnmpOid created for the most recent name operand.
        /// </summary>
        private SnmpOid OidVar;

        public List<string> OidList
        {
            get { return oidList; }
            set { oidList = value; }
        }

        public string strRPN
        {
            get { return strRpn; }
            set { strRpn = value; }
        }

        public string OrigExp
        {
            get { return origExp; }
            set { origExp = value; }
        }

        /// <summary>
        /// Distinct OID strings in the order they first appear in the expression.
        /// </summary>
        private List<string> oidList = new List<string>();

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="strExpr">Expression we have to analyse</param>
        public OidExpression(string strExpr)
        {
            OrigExp = strExpr;

            // A non-generic Stack holds boxed chars, which is why pops are cast to char and an
            // object overload of OpPrecedence exists.
            Stack s = new Stack();
            strRPN = "";

            // expressions are infix based: (OID8 - OID9) 
            // checking the entire exprssion
            for (int i = 0; i < strExpr.Length; i++)
            {
                char c = strExpr[i];
                switch (c)
                {
                        // if extracted token is an operator
                    case '+':
                    case '-':
                    case '/':
                    case '*':
                        // appending operator to left of the oid. Thats why reverse.
                        while (s.Count > 0 && OpPrecedence(c) <= OpPrecedence(s.Peek()))
                            strRPN = strRPN + (char)s.Pop();
                        // Operators of equal or higher precedence are popped before the push, so
                        // operators of the same level associate left to right. For example, with
                        // '*' on the stack and '+' arriving, 1 <= 2, so '*' is emitted first.
                        s.Push(c);
                        break;

                    case '(':
                        s.Push(c);
                        break;

                    case ')':
                        try
                        {
                            // Peek on an empty stack throws InvalidOperationException. The catch
                            // below turns that into BracketError, for example for an expression
                            // that starts with ')'.
                            while ((char)s.Peek() != '(')
                            {
                                strRPN = strRPN + (char)s.Pop();

                                // The stack ran out without a matching '(' after at least one pop.
                                if (s.Count == 0)
                                {
                                    MpGenDiagnostic.Singleton.LogError(ExceptionId.BracketError, strExpr);
                                    return;
                                }
                            }
                        }
                        catch
                        {
                            MpGenDiagnostic.Singleton.LogError(ExceptionId.BracketError, strExpr);
                            return;
                        }
                        // Discards the matching '('. Brackets never appear in strRPN.
                        s.Pop();
                        break;

                    default:
                        // if whitespace is found, then ignore that
                        if (!Char.IsWhiteSpace(c))
                        {
                            // constructing oid
                            string strTmp = "";
                            // Collects characters, spaces included, up to the next character that
                            // ExprHelper.IsOperator accepts, or to the end of the input.
                            for (int j = i; j < strExpr.Length; j++)
                            {
                                if (ExprHelper.IsOperator(strExpr[j]))
                                {
                                    break;

                                }
                                strTmp = strTmp + strExpr[j];
                            }
                            // Records the untrimmed length so the index skip below also passes
                            // over trailing spaces.
                            int iLen = strTmp.Length;
                            strTmp = strTmp.Trim();

                            // Numeric constants are kept as written. For an undeclared name, the
                            // SnmpOid constructor logs OidNameUndeclared and Oid stays null.
                            if (!ExprHelper.IsNumeric(strTmp))
                            {
                                OidVar = new SnmpOid(strTmp);
                                strTmp = OidVar.Oid;


                                if (!OidList.Contains(strTmp))
                                        OidList.Add(strTmp);
                            }
                            strRPN = strRPN + ':' + strTmp;

                            // Moves i to the last consumed character so the loop's i++ lands on
                            // the next operator. For "ab+": iLen is 2, so i becomes 1, then 2,
                            // which is '+'.
                            i += iLen - 1;
                        }
                        break;
                }
            }

            // Flushes the remaining operators. A '(' left on the stack means a bracket was never
            // closed.
            while (s.Count > 0)
            {
                char op = (char)s.Pop();
                if (op == '(')
                {
                    MpGenDiagnostic.Singleton.LogError(ExceptionId.BracketError, strExpr);
                    return;
                }
                else
                    strRPN = strRPN + op;
            }

            // Reached only when no bracket error occurred. It fires when the input is empty or
            // only whitespace.
            if (String.IsNullOrEmpty(strRPN))
                MpGenDiagnostic.Singleton.LogError(ExceptionId.NullExpression);
        }

        /// <summary>
        ///     Setting precedence
        /// </summary>
        /// <param name="c">
        ///     character to check in switch
        /// </param>
        /// <returns>int, based on the precedence</returns>
        private static int OpPrecedence(char c)
        {
            switch (c)
            {
                case '*':
                case '/':
                    return 2;

                case '+':
                case '-':
                    return 1;

                // -1 is below every operator's precedence, so the popping loop stops at '(' and
                // the bracket works as a barrier.
                case '(':
                    return -1;

                default:
                    return 0;
            }
        }

        /// <summary>
        ///     Setting precedence
        /// </summary>
        /// <param name="c">
        ///     object to check in switch
        /// </param>
        /// <returns>int, based on the precedence</returns>
        private static int OpPrecedence(Object c)
        {
            return OpPrecedence((char)c);
        }
    }
}

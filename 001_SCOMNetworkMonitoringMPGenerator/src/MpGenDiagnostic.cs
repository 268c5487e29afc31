/*
 * Collects error and warning messages in one lazily created shared instance. The constructor maps
 * each ExceptionId to a resource format string. LogError and LogWarning format the message for an
 * id, append it to accumulated text and raise HasError or HasWarning. PrintError and PrintWarning
 * then write the accumulated text to the console in red or yellow. The PrintError overload with an
 * id prints one message at once without storing it. ClearExceptionList empties both texts but
 * leaves the two flags as they were.
 */
using System.Collections.Generic;
using NetMonMPGenerator.Properties;
using System;

namespace SCOM.NetworkMonitoring.MPGenerator
{
    public class MpGenDiagnostic
    {
        /// <summary>
        /// Created on the first read of Singleton and reused by every later call.
        /// </summary>
        private static MpGenDiagnostic _singleton;
        /// <summary>
        /// Used as a format string that receives the already formatted message as argument 0.
        /// </summary>
        private readonly string _errorPrefix = Resources.ErrorTemplate;
        private readonly string _warningPrefix = Resources.WarningTemplate;

        /// <summary>
        /// An id with no entry here is ignored by every logging and printing method that takes an
        /// id.
        /// </summary>
        private readonly Dictionary<ExceptionId, string> _exceptionId2MsgMap = new Dictionary<ExceptionId, string>();
        private string _errorMsgs = string.Empty;
        private string _warningMsgs = string.Empty;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each id may be registered only once.
        /// </summary>
        private MpGenDiagnostic()
        {
            _exceptionId2MsgMap.Add(ExceptionId.InvalidManNode, Resources.InvalidManNode);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidManId, Resources.InvalidManId);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidManName, Resources.InvalidManName);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidManVersion, Resources.InvalidManVersion);
            _exceptionId2MsgMap.Add(ExceptionId.DevNodeNotFound, Resources.DevNodeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.DdNodeNotFound, Resources.DdNodeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.CdNodeNotFound, Resources.CdNodeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.DevNameNotFound, Resources.DevNameNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.CompNameNotFound, Resources.CompNameNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.OidNameNotFound, Resources.OidNameNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.PrNameNotFound, Resources.PrNameNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.UmNameNotFound, Resources.UmNameNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.DevInvalidName, Resources.DevInvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.CompInvalidName, Resources.CompInvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.OidInvalidName, Resources.OidInvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.PrInvalidName, Resources.PrInvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.UmInvalidName, Resources.UmInvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.OidInvalidValue, Resources.OidInvalidValue);
            _exceptionId2MsgMap.Add(ExceptionId.FirstExprNotFound, Resources.FirstExprNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.SecExprNotFound, Resources.SecExprNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidOpAttr, Resources.InvalidOpAttr);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidDtAttr, Resources.InvalidDtAttr);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidStateAttr, Resources.InvalidStateAttr);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidValueAttr, Resources.InvalidValueAttr);
            _exceptionId2MsgMap.Add(ExceptionId.MonExpAttrNotFound, Resources.MonExpAttrNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidDeviceType, Resources.InvalidDeviceType);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidCompType, Resources.InvalidCompType);
            _exceptionId2MsgMap.Add(ExceptionId.CompTypeNotFound, Resources.CompTypeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidSysObjId, Resources.InvalidSysObjId);
            _exceptionId2MsgMap.Add(ExceptionId.CdOidNodeNotFound, Resources.CdOidNodeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.DeviceTypeMismatch, Resources.DeviceTypeMismatch);
            _exceptionId2MsgMap.Add(ExceptionId.OidNameUndeclared, Resources.OidNameUndeclared);
            _exceptionId2MsgMap.Add(ExceptionId.MultipleChildNodes, Resources.MultipleChildNodes);
            _exceptionId2MsgMap.Add(ExceptionId.CmdInputFileNotSpec, Resources.CmdInputFileNotSpec);
            _exceptionId2MsgMap.Add(ExceptionId.CmdCantOpenInputFile, Resources.CmdCantOpenInputFile);
            _exceptionId2MsgMap.Add(ExceptionId.CmdOutputFileExists, Resources.CmdOutputFileExists);
            _exceptionId2MsgMap.Add(ExceptionId.CmdInvalidOption, Resources.CmdInvalidOption);
            _exceptionId2MsgMap.Add(ExceptionId.ErrLoadingInputFile, Resources.ErrLoadingInputFile);
            _exceptionId2MsgMap.Add(ExceptionId.ErrWritingOutputFile, Resources.ErrWritingOutputFile);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidExpression, Resources.InvalidExpression);
            _exceptionId2MsgMap.Add(ExceptionId.MissingArg, Resources.MissingArg);
            _exceptionId2MsgMap.Add(ExceptionId.BracketError, Resources.BracketError);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidOp, Resources.InvalidOp);
            _exceptionId2MsgMap.Add(ExceptionId.NullExpression, Resources.NullExpression);
            _exceptionId2MsgMap.Add(ExceptionId.IncompleteCondExpr, Resources.IncompleteCondExpr);
            _exceptionId2MsgMap.Add(ExceptionId.RootNodeMissing, Resources.RootNodeMissing);
            _exceptionId2MsgMap.Add(ExceptionId.NodeAttribNotSpec, Resources.NodeAttribNotSpec);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidName, Resources.InvalidName);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidAttribValue, Resources.InvalidAttribValue);
            _exceptionId2MsgMap.Add(ExceptionId.ChildNodeNotFound, Resources.ChildNodeNotFound);
            _exceptionId2MsgMap.Add(ExceptionId.InvalidXmlCharsInAttr, Resources.InvalidXmlCharsInAttr);
        }

        public static MpGenDiagnostic Singleton
        {
            get { return _singleton ?? (_singleton = new MpGenDiagnostic()); }
        }


        /// <summary>
        /// Set only by LogError. Clearing the messages does not reset it, so it stays true for the
        /// life of the process.
        /// </summary>
        public bool HasError { get; private set; }
        public bool HasWarning { get; private set; }

        /// <summary>
        /// Formatting happens in two stages. For a message of the form "Node {0} in {1}" with args
        /// ("a", "b"), the inner Format gives "Node a in b", which then fills argument 0 of the
        /// error prefix. If the message refers to more arguments than are passed, string.Format
        /// throws FormatException.
        /// </summary>
        public void LogError(ExceptionId exceptionId, params object[] args)
        {
            string errorMsg;
            // An unknown id returns here before anything is recorded, so HasError is not set.
            if (!_exceptionId2MsgMap.TryGetValue(exceptionId, out errorMsg))
                return;
            // Each entry ends with a newline, so the WriteLine in PrintError leaves one blank line
            // after the last message.
            _errorMsgs += string.Format(_errorPrefix, string.Format(errorMsg, args)) + Environment.NewLine;
            HasError = true;
        }


        public void PrintError()
        {
            // The original color is saved and restored in finally, so the console color is put
            // back even if writing throws.
            ConsoleColor original = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.Red;
                // Runs even when nothing was logged, and then prints only an empty line.
                Console.WriteLine(_errorMsgs);
            }
            finally
            {
                Console.ForegroundColor = original;
            }
        }

        /// <summary>
        /// Prints straight to the console. It neither appends to the stored errors nor sets
        /// HasError.
        /// </summary>
        public void PrintError(ExceptionId exceptionId, params object[] args)
        {
            string errorMsg;
            if (!_exceptionId2MsgMap.TryGetValue(exceptionId, out errorMsg))
                return;
            ConsoleColor original = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.WriteLine(string.Format(_errorPrefix, string.Format(errorMsg, args)));
            }
            finally
            {
                Console.ForegroundColor = original;
            }
        }

        /// <summary>
        /// Mirrors LogError but uses the warning prefix and the warning text. It shares the same
        /// id-to-message map, so warnings use the same message strings as errors.
        /// </summary>
        public void LogWarning(ExceptionId exceptionId, params object[] args)
        {
            string errorMsg;
            if (!_exceptionId2MsgMap.TryGetValue(exceptionId, out errorMsg))
                return;
            _warningMsgs += string.Format(_warningPrefix, string.Format(errorMsg, args)) + Environment.NewLine;
            HasWarning = true;
        }

        public void PrintWarning()
        {
            ConsoleColor original = Console.ForegroundColor;
            try
            {
                Console.ForegroundColor = ConsoleColor.Yellow;
                Console.WriteLine(_warningMsgs);

            }
            finally
            {
                Console.ForegroundColor = original;
            }
        }

        /// <summary>
        /// HasError and HasWarning are left unchanged, so callers checking them after clearing
        /// still see earlier results.
        /// </summary>
        public void ClearExceptionList()
        {
            _errorMsgs = string.Empty;
            _warningMsgs = string.Empty;
        }
    }
}

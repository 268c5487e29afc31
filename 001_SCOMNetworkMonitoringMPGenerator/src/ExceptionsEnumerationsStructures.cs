/*
 * Holds the shared vocabulary of the generator: string constants naming the elements and
 * attributes of its XML input, an enumeration of error identifiers, and enumerations for
 * comparison operators, monitor states, alert severities and priorities. Nothing here keeps state
 * or runs logic; every member is a compile-time constant or an enum value. None of the enums
 * assigns explicit numbers, so each member's value is its zero-based position in its declaration.
 */
namespace SCOM.NetworkMonitoring.MPGenerator
{
    #region XML Object Constants Class

    /// <summary>
    /// Every member is a const string, so its value is copied into each assembly that uses it at
    /// compile time; changing a value takes effect there only once that assembly is recompiled.
    /// </summary>
    public static class XmlObjectConstancts
    {
        /// <summary>
        /// Members from here to the blank line name elements; the group after it names attributes.
        /// </summary>
        public const string RootNode           = "Root";
        public const string ManifestNode       = "Manifest";
        public const string IdNode             = "Id";
        public const string NameNode           = "Name";
        public const string VersionNode        = "Version";
        public const string PublicKeyTokenNode = "PublicKeyToken";
        public const string DeviceNode         = "Device";
        public const string DeviceDiscoveryNode = "DeviceDiscovery";
        public const string SysObjIdNode       = "SysObjId";
        public const string TypeNode           = "Type";
        public const string VendorNode         = "Vendor";
        public const string ModelNode          = "Model";
        public const string MonitoringNode     = "Monitoring";
        public const string OidsNode           = "Oids";
        public const string OidNode            = "Oid";
        public const string RulesNode          = "Rules";
        public const string PerfRuleNode       = "PerfRule";
        public const string MonitorsNode       = "Monitors";
        public const string UnitMonitorNode    = "UnitMonitor";
        public const string FirstExpressionNode = "FirstExpression";
        public const string SecondExpressionNode = "SecondExpression";
        public const string ThirdExpressionNode  = "ThirdExpression";
        public const string ExpressionNode     = "Expression";
        public const string ComponentsNode     = "Components";
        public const string ComponentNode      = "Component";
        public const string ComponentDiscoveryNode = "ComponentDiscovery";
        public const string DiscoveryOidNode = "DiscoveryOid";
        public const string TrapEventRuleNode  = "TrapEventRule";
        public const string TrapAlertRuleNode  = "TrapAlertRule";
        public const string TrapOidsNode       = "TrapOids";
        public const string TrapOidNode        = "TrapOid";
        public const string AlertNode          = "Alert";
        public const string DescParamNode      = "DescParam";

        /// <summary>
        /// Some attribute names equal element names: NameAttr and NameNode are both "Name", and
        /// TypeAttr and TypeNode are both "Type". A lookup on the string alone cannot tell them
        /// apart; only whether it is read as an element or as an attribute can.
        /// </summary>
        public const string NameAttr           = "Name";
        public const string DescriptionAttr    = "Description";
        public const string StateAttr          = "State";
        public const string TypeAttr           = "Type";
        public const string OidNameAttr        = "OidName";
        public const string OperatorAttr       = "Operator";
        public const string ValueAttr          = "Value";
        public const string DataTypeAttr       = "DataType";
        public const string EventNumberAttr    = "EventNumber";
        public const string PriorityAttr       = "Priority";
        public const string SeverityAttr       = "Severity";
    }

    #endregion

    #region Exception Ids

    /// <summary>
    /// Members take implicit values from 0 upward in declaration order, so inserting or reordering
    /// a member renumbers every member after it. This matters wherever the numeric value is stored,
    /// logged or compared rather than the member itself.
    /// </summary>
    public enum ExceptionId
    {
        //Manifest
        InvalidManNode,
        InvalidManId,
        InvalidManName,
        InvalidManVersion,

        //Device, DeviceDiscovery, ComponentDiscovery
        DevNodeNotFound,
        DdNodeNotFound,
        CdNodeNotFound,
        DevNameNotFound,

        //Monitoring Component
        CompNameNotFound,

        //Monitoring Oids
        OidNameNotFound,

        //Monitoring PerfRule
        PrNameNotFound,

        //Monitoring UnitMonitor
        UmNameNotFound,

        //Device, Component, Oid, PerfRule, UnitMonitor
        DevInvalidName,
        CompInvalidName,
        OidInvalidName,
        PrInvalidName,
        UmInvalidName,

        //Oid element
        OidInvalidValue,

        //UmExpression
        FirstExprNotFound,
        SecExprNotFound,
        InvalidOpAttr,
        InvalidDtAttr,
        InvalidStateAttr,
        InvalidValueAttr,
        MonExpAttrNotFound,

        //Component
        InvalidDeviceType,
        InvalidCompType,
        CompTypeNotFound,

        //DeviceDiscovery
        InvalidSysObjId,

        //ComponentDiscovery
        CdOidNodeNotFound,

        //Xml from one source
        DeviceTypeMismatch,
        OidNameUndeclared,
        MultipleChildNodes,

        //Program Generic
        CmdInputFileNotSpec,
        CmdCantOpenInputFile,
        CmdOutputFileExists,
        CmdInvalidOption,

        //Other exceptions came out of execution of Base Class Function of .NET
        ErrLoadingInputFile,
        /// <summary>
        /// The grouping comments only organize the source; they do not affect the numbering, which
        /// simply continues across groups.
        /// </summary>
        ErrWritingOutputFile,

        //For Logic Failures and bug in code
        IncompleteCondExpr,

        //Invalid XML file. Missing/Invalid Node
        RootNodeMissing,
        NodeAttribNotSpec,
        InvalidName,
        InvalidAttribValue,
        ChildNodeNotFound,

        //Monitoring/Unit Monitor expressions
        InvalidExpression,
        InvalidOp,
        BracketError,
        MissingArg,
        NullExpression,

        //Invalid characters in attributes
        InvalidXmlCharsInAttr
    }

    #endregion

    #region Enumeration Declaration

    /// <summary>
    /// Equal is 0, so an OperatorEnum field that is never assigned reads as Equal. The four string
    /// tests are numbered 6 to 9, with the two negated forms, DoesNotContainSubstring and
    /// DoesNotMatchRegularExpression, last.
    /// </summary>
    public enum OperatorEnum
    {
        Equal,
        NotEqual,
        Greater,
        Less,
        GreaterEqual,
        LessEqual,
        ContainsSubstring,
        MatchesRegularExpression,
        DoesNotContainSubstring,
        DoesNotMatchRegularExpression
    }

    /// <summary>
    /// Success is 0, Warning 1 and Error 2. Because an unassigned enum field defaults to 0, a state
    /// that is never set reads as Success.
    /// </summary>
    public enum StateEnum
    {
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// Members rise in severity, and their numbers are the alert severities of the management pack:
    /// Information 0, Warning 1, Critical 2.
    /// </summary>
    public enum SeverityEnum
    {
        Information,
        Warning,
        Critical
    }

    /// <summary>
    /// Low is 0, Medium 1 and High 2, so an unassigned priority reads as Low. The trailing comma
    /// after High is legal C# and adds no member.
    /// </summary>
    public enum PriorityEnum
    {
        Low,
        Medium,
        High,
    }

    #endregion
}

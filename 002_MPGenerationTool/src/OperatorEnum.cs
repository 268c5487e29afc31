/*
 * Names ten comparison operators as int constants, Equal 0 through DoesNotMatchRegularExpression
 * 9; default(OperatorEnum) is Equal.
 */
namespace MPGenerationTool
{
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
}

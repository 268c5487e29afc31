/*
 * Numbers three severity levels in declaration order: Warning 0, Information 1, Critical 2;
 * default is Warning.
 */
namespace MPGenerationTool
{
    public enum SeverityEnum
    {
        Warning,
        Information,
        Critical
    }
}

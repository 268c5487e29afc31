/*
 * Numbers three priority levels in order, so Low 0 < Medium 1 < High 2 when compared.
 */
namespace MPGenerationTool
{
    public enum PriorityEnum
    {
        Low,
        Medium,
        High
    }
}

/*
 * Names three state values, Success 0, Warning 1, Error 2; default(StateEnum) is Success.
 */
namespace MPGenerationTool
{
    public enum StateEnum
    {
        Success,
        Warning,
        Error
    }
}

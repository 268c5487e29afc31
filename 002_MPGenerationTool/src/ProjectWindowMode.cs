/*
 * Names three window modes as int constants: NewProject 0, OpenProject 1, Both 2.
 */
namespace MPGenerationTool
{
    public enum ProjectWindowMode
    {
        NewProject,
        OpenProject,
        Both
    }
}

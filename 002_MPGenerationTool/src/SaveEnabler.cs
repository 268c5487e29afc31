namespace MPGenerationTool
{
    /// <summary>
    /// Whether the project is saved. A page that stores its changes in the project unsets it, and
    /// saving the project file sets it again.
    /// </summary>
    public class SaveEnabler
    {
        public SaveEnabler()
        {
            SaveStatus = true;
        }

        public bool SaveStatus { get; private set; }

        public void SaveSet()
        {
            SaveStatus = true;
        }

        public void SaveUnset()
        {
            SaveStatus = false;
        }
    }
}

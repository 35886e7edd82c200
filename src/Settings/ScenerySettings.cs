namespace Settings
{
    /// <summary>
    /// The settings part of a saved scenery layout.
    /// </summary>
    public class ScenerySettings
    {
    }
}

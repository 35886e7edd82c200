/// <summary>
/// The base of the editor tools' state assets, each a settings asset named after its type.
/// </summary>
public class ToolSettings : DataManagement.ScriptableObjectSettings
{
}

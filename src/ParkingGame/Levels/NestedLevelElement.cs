namespace ParkingGame.Levels
{
    /// <summary>
    /// A level element that may also sit inside another element's prefab; it loads and saves its
    /// parameters through the same hooks as any element.
    /// </summary>
    public class NestedLevelElement : LevelElement
    {
    }
}

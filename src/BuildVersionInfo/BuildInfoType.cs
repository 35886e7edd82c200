/*
 * The two kinds of build the build information can carry: none, or development.
 */
namespace BuildVersionInfo
{
    public enum BuildInfoType
    {
        NONE,
        DEVELOPMENT
    }
}

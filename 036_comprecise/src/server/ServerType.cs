/*
 * Distinguishes the two server platforms a server value can take.
 */
namespace com.precise.server
{
    public enum ServerType
    {
        WINDOWS,
        UNIX
    }
}

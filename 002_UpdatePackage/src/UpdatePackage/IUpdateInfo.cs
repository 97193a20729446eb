/*
 * Declares an update result that exposes a message string.
 */
namespace UpdatePackage {
    public interface IUpdateInfo
    {
        string message { get; }
    }
}

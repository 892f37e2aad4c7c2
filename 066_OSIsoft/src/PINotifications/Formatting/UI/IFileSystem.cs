/*
 * Contract that returns the size of a named file as a long.
 */
namespace OSIsoft.PINotifications.Formatting.UI
{
    public interface IFileSystem
    {
        long GetFileSize(string file);
    }
}

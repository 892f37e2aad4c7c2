/*
 * Writes pending changes to AF, or reloads, optionally taking changes from the server.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANWritable
    {
        void WriteChangesToAF();

        void Reload(bool getServerChanges);
    }
}

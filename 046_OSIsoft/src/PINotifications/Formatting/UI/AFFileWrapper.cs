/*
 * Wraps an AFFile behind IServerFile and forwards each upload call straight to the wrapped file.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.PINotifications.Formatting.UI
{
    public class AFFileWrapper : IServerFile
    {
        private readonly AFFile _file;

        public AFFileWrapper(AFFile file)
        {
            _file = file;
        }

        public void Upload(string fileName) => _file.Upload(fileName);
    }
}

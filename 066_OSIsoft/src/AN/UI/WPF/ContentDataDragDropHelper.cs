using System.Collections.Generic;
using System.Windows;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Reads placeholder content dragged onto an editor: one ContentData, or a list of them, put
    /// into the drag data under their type.
    /// </summary>
    public class ContentDataDragDropHelper
    {
        private readonly IDataObject _data;

        public ContentDataDragDropHelper(IDataObject data)
        {
            _data = data;
        }

        public bool HasContentData => _data != null && _data.GetDataPresent(typeof(ContentData));

        public bool HasContentDataList => _data != null && _data.GetDataPresent(typeof(List<ContentData>));

        public bool TryGetContentData(out ContentData contentData)
        {
            contentData = HasContentData ? _data.GetData(typeof(ContentData)) as ContentData : null;
            return contentData != null;
        }

        public bool TryGetContentDataList(out List<ContentData> contentDataList)
        {
            contentDataList = HasContentDataList ? _data.GetData(typeof(List<ContentData>)) as List<ContentData> : null;
            return contentDataList != null;
        }
    }
}

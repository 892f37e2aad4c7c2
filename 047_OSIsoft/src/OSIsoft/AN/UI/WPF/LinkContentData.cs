/*
 * Plain property bags describing a link placed in notification content: its type, text, address or
 * file path, optional image generation settings, viewport size and a list of named parameters.
 * LinkParameters creates its list in its constructor, so Parameters starts empty rather than null.
 * The parameter types are marked Serializable, while LinkContentData is not.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.UI.WPF
{
    public class LinkContentData
    {
        public string LinkType { get; set; }
        public string LinkContentType { get; set; }
        public string LinkText { get; set; }

        public string LinkAddress { get; set; }

        public string FilePath { get; set; }

        public string CoresightDisplayText { get; set; }
        public bool GenerateImage { get; set; }

        public ImageFormat? ImageFormat { get; set; }

        public LinkParameters Parameters { get; set; }

        public int? ViewPortHeight { get; set; }
        public int? ViewPortWidth { get; set; }
    }

    [Serializable]
    public class LinkParameters
    {
        public LinkParameters()
        {
            this.Parameters = new LinkParamDataList();
        }

        public LinkParamDataList Parameters { get; set; }
    }

    [Serializable]
    public class LinkParamDataList : List<LinkParamData>
    {
        public LinkParamDataList()
        { }
    }

    [Serializable]
    public class LinkParamData
    {
        public string Name { get; set; }

        public string ParamInfo { get; set; }
    }
}

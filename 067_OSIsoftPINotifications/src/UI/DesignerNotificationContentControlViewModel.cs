/*
 * Returns a fixed two-item list of content objects: an event frame content object built over an
 * empty-Guid content type named "Nothing", followed by a plain content object named "Test".
 */
using OSIsoft.PINotifications.Formatting.Content.Metadata;
using System;
using System.Collections.Generic;

namespace OSIsoft.PINotifications.UI
{

    internal class DesignerNotificationContentControlViewModel
    {
        public IList<ContentObjectViewModel> ContentObjects
        {
            // Each read builds new contexts and new view models, so no instances are shared
            // between reads.
            get
            {
                var ctx = new PISystemExplorerContext();

                var efContext = new EventFrameContext();
                return new ContentObjectViewModel[] {
                                                        new EventFrameContentObject(new ContentType(new ContentMetadataResolver(), Guid.Empty, "Nothing"), ctx, efContext) {Name = "Event Frame" },
                                                        new ContentObjectViewModel() {Name = "Test" }
                                                    };
            }
        }
    }
}

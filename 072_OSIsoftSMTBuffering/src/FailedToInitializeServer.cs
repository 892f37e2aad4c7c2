/*
 * Describes a buffer server that could not be initialized, holding its name and status text. It
 * reports the Failed view type so views can tell it apart from working servers. Its Image builds a
 * new drawing on each read, placing a 16×16 alert icon at offset 7,7 over a 20×20 server icon. The
 * result is a 23×23 composite.
 */
using OSIsoft.SMT.Buffering.Configuration;

namespace OSIsoft.SMT.Buffering
{
    // A buffer server that could not be initialized, shown with an alert image
    public class FailedToInitializeServer
    {
        public FailedToInitializeServer(string name, string status)
        {
            Name = name;
            Status = status;
        }

        public BufferingManagerView.BufferServerViewTypes BufferServerViewType { get { return BufferingManagerView.BufferServerViewTypes.Failed; } }

        public string Name { get; set; }

        public string Status { get; set; }

        public System.Windows.Media.DrawingImage Image
        {
            get
            {
                System.Windows.Media.DrawingGroup group = new System.Windows.Media.DrawingGroup();
                // The server icon fills 0 to 20 on each axis, and the alert extends from 7 to 23,
                // so the overlay covers the lower-right corner.
                group.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageServer, new System.Windows.Rect(0, 0, 20, 20)));
                group.Children.Add(new System.Windows.Media.ImageDrawing(Globals.ImageAlert16, new System.Windows.Rect(7, 7, 16, 16)));
                return new System.Windows.Media.DrawingImage(group);
            }
        }
    }
}

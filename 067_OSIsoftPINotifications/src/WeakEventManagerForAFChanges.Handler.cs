using OSIsoft.AF;

namespace OSIsoft.PINotifications
{
  internal partial class WeakEventManagerForAFChanges
  {
    /// <summary>
    /// The handler attached to every source: hands the change on to the source's listeners.
    /// </summary>
    private void AFObject_Changed(object sender, AFChangedEventArgs e)
    {
      DeliverEvent(sender, e);
    }
  }
}

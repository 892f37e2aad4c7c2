using OSIsoft.AF;
using System.Windows;

namespace OSIsoft.PINotifications
{
  /// <summary>
  /// WeakEventManager to handle lifetime of Weak events. Useful when an element being listened to goes away and 
  /// comes back again while the consumer should keep listening.
  /// </summary>
  internal partial class WeakEventManagerForAFChanges : WeakEventManager
  {
    /// <summary>
    /// Private so that instances come only through CurrentManager, keeping one manager registered
    /// per thread's dispatcher.
    /// </summary>
    private WeakEventManagerForAFChanges() { }


    /// <summary>
    /// WeakEventManager keeps managers per dispatcher, so the first access on a thread creates and
    /// registers one and later calls reuse it.
    /// </summary>
    public static WeakEventManagerForAFChanges CurrentManager
    {
      get
      {
        // Try to get this type's manager
        // Look up the Current Manager
        WeakEventManagerForAFChanges currentManager =
            GetCurrentManager(typeof(WeakEventManagerForAFChanges)) as WeakEventManagerForAFChanges;
        // If no type was found
        if (currentManager == null)
        {
          // Create new one and assign it as current
          currentManager = new WeakEventManagerForAFChanges();
          SetCurrentManager(typeof(WeakEventManagerForAFChanges), currentManager);
        }
        return currentManager;
      }
    }

    /// <summary>
    /// Returns false without registering when the object does not raise Changed, so callers can
    /// tell whether listening took effect.
    /// </summary>
    public static bool AddListenerAFObject(AFObject afObject, IWeakEventListener listener)
    {
      if (afObject is IAFChangedEvent changableAFObject)
      {
        AddListener(changableAFObject, listener);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Objects that do not raise Changed are ignored, matching AddListenerAFObject.
    /// </summary>
    public static void RemoveListenerAFObject(AFObject afObject, IWeakEventListener listener)
    {
      if (afObject is IAFChangedEvent changableAFObject)
      {
        RemoveListener(changableAFObject, listener);
      }
    }

    public static void AddListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
    {
      CurrentManager.ProtectedAddListener(changableAFObject, listener);
    }

    public static void RemoveListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(changableAFObject, listener);
    }

    /// <summary>
    /// Called by the base class when the first listener for this source arrives; the source is
    /// always an IAFChangedEvent because only AddListener registers sources.
    /// </summary>
    protected override void StartListening(object source)
    {
      ((IAFChangedEvent)source).Changed += AFObject_Changed;
    }

    /// <summary>
    /// Called when the last listener for the source is removed or collected, detaching the handler
    /// so the source no longer holds this manager.
    /// </summary>
    protected override void StopListening(object source)
    {
      ((IAFChangedEvent)source).Changed -= AFObject_Changed;
    }
  }
}

using System;

namespace OSIsoft.AF.UI
{
   /// <summary>
   /// The ControlEventManagerEventArgs class provides data for the ControlEventManagerDelegate event.
   /// </summary>
   /// <remarks>Use the ControlEventManagerEventArgs class to send information about the type of event and the 
   /// object that raised the event.</remarks>
   public class ControlEventManagerEventArgs : EventArgs
   {
      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Initializes a new instance of the ControlEventManagerEventArgs class.
      /// </summary>
      /// <param name="action">The action of the control event.</param>
      /// <param name="eventObject">The object associated with the event.</param>
      // --------------------------------------------------------------------------------------------------------------
      public ControlEventManagerEventArgs (ControlEventAction action, 
                                           object eventObject)
      {
         // Both values are stored as given. eventObject is not checked, so handlers must allow for
         // null.
         Action = action;
         EventObject = eventObject;
      }

      #region Properties & Variables

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Gets the object associated with the event.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      public object EventObject
      {
         get { return mEventObject; }
         // The setters are public, and all handlers of one event share this instance, so a change
         // made by one handler is seen by the handlers that run after it.
         set { mEventObject = value; }
      }
      private object mEventObject;

      // --------------------------------------------------------------------------------------------------------------
      /// <summary>
      /// Gets the ControlEventAction for the event.
      /// </summary>
      // --------------------------------------------------------------------------------------------------------------
      public ControlEventAction Action
      {
         get { return mAction; }
         set { mAction = value; }
      }
      private ControlEventAction mAction;
      #endregion
   }
}

using System;
using System.Linq;
using OSIsoft.AF;
using System.Windows;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;

namespace OSIsoft.AN
{
    /// <summary>
    /// Weak event manager for the Changed events of AF objects.
    /// IMPORTANT: This class supports the weak event listener pattern and consumers of interfaces which expose
    /// weak events should not add the event handler directly. 
    /// </summary>
    internal class WeakEventManagerForAFChanges : WeakEventManager
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        private WeakEventManagerForAFChanges()
        {
        }

        /// <summary>
        /// Provides access to the event manager for this thread
        /// </summary>
        public static WeakEventManagerForAFChanges CurrentManager
        {
            // Managers are stored per dispatcher, so each UI thread gets its own instance created
            // on first use.
            get
            {
                Type type = typeof(WeakEventManagerForAFChanges);
                WeakEventManagerForAFChanges wem = WeakEventManager.GetCurrentManager(type) as WeakEventManagerForAFChanges;

                if (wem == null)
                {
                    wem = new WeakEventManagerForAFChanges();
                    WeakEventManager.SetCurrentManager(type, wem);
                }
                return wem;
            }
        }

        /// <summary>
        /// Add a listener for the given AF object
        /// </summary>
        /// <param name="changableAFObject"></param>
        /// <param name="listener"></param>
        public static void AddListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
        {
            // Sources are held weakly, so a listener does not keep the AF object or itself alive;
            // callers must not attach to Changed directly.
            CurrentManager.ProtectedAddListener(changableAFObject, listener);
        }

        /// <summary>
        /// Remove a listener for the given AF object
        /// </summary>
        /// <param name="changableAFObject"></param>
        /// <param name="listener"></param>
        public static void RemoveListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(changableAFObject, listener);
        }

        /// <summary>
        /// Informs the WeakEventManager that the source will started listening for an events. 
        /// The derived class must attach to the target event.
        /// </summary>
        /// <param name="source">The source from which the events will originate.</param>
        protected override void StartListening(Object source)
        {
            (source as IAFChangedEvent).Changed += AFObject_Changed;
        }

        /// <summary>
        /// StopListening informs the WeakEventManager that the source will stop
        /// listening for events. The derived class must detach from the target
        ///  event.
        /// </summary>
        /// <param name="source">The source from which the events originated. </param>
        protected override void StopListening(object source)
        {
            (source as IAFChangedEvent).Changed -= AFObject_Changed;
        }

        /// <summary>
        /// Handles the Changed events of the AF objects
        /// </summary>
        /// <param name="sender">the changed AF object</param>
        /// <param name="e">event args</param>
        private void AFObject_Changed(object sender, AFChangedEventArgs e)
        {
            AFDatabase database;

            // Sender types are checked in order; an unrecognized type yields no database and the
            // event is always delivered.
            if (sender is AFAnalysis)
            {
                database = (sender as AFAnalysis).Database;
            }
            else if (sender is AFAnalysisTemplate)
            {
                database = (sender as AFAnalysisTemplate).Database;
            }
            else if (sender is AFBaseElement)
            {
                database = (sender as AFBaseElement).Database;
            }
            else if (sender is AFElementTemplate)
            {
                database = (sender as AFElementTemplate).Database;
            }
            else if (sender is AFCategory)
            {
                database = (sender as AFCategory).Database;
            }
            else if (sender is AFDatabase)
            {
                database = sender as AFDatabase;
            }
            else
            {
                database = null;
            }

            // If the object is deleted, skip the event
            // This will allow us to ignore notifications that get generated when the Analysis gets deleted.
            if (database != null && database.IsDeleted)
            {
                return;
            }

            DeliverEvent(sender, e);
        }
    }
}

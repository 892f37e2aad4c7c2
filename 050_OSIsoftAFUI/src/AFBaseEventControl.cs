using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    /// <summary>
	/// Summary description for AFBaseEventControl.
	/// </summary>
	public partial class AFBaseEventControl : AFBaseUserControl
	{
		private delegate void ReinitializeAllDelegate();
		private delegate void ShowEditCancelDueToCheckOutDelegate();
		private delegate void UpdateObjectDelegate(object obj);

		private static int debugIDCounter = 0;
		protected int debugID;

		/// <summary>
		/// Holds the starting number of changed event handlers needed.
		/// </summary>
		protected const int kiStartingEventHandlerCount = 1;

		/// <summary>
		/// Internal flag to indicate whether to fill in fields when visible.
		/// </summary>
		protected bool mbFillInFieldsOnVisibleChange= false;

		/// <summary>
		/// Flag to indicate if we are listening for external changes from other clients.
		/// </summary>
		protected bool mbListeningForDatabaseEvents;

		/// <summary>
		/// Flag to indicate the UOM reinitialization task is pending.
		/// </summary>
		protected bool mCallReinitializeAll = false;
		
		/// <summary>
		/// Flag to indicate the temlpate reset flag 
		/// </summary>
		protected bool mResetThePageDirtyFlag = false;

		/// <summary>
		/// The collection parent.
		/// </summary>
		protected object mCollectionParent = null;

		/// <summary>
		/// The AF list owning object.
		/// </summary>
		protected object mAFListOwningObject = null;

		/// <summary>
		/// The AF list owning object identity.
		/// </summary>
		protected AFIdentity mAFListOwningIdentity;

		/// <summary>
		/// The AF list identity.
		/// </summary>
		protected AFIdentity mAFListIdentity;

		/// <summary>
		/// The AF list 
		/// </summary>
		protected IList mList;

		/// <summary>
		/// The AF list object.
		/// </summary>
		protected IAFList mAFList;
  
		/// <summary>
		/// Reference to a hash table of objects being watched for events.
		/// </summary>
		protected HybridDictionary mEventHandlerObjects;

		/// <summary>
		/// Reference to a hash table of objects being watched for events.
		/// </summary>
		protected HybridDictionary mConnectChangedEventHandlerObjects;

		/// <summary>
		/// Flag to see if the grid changed.
		/// </summary>
		bool mCheckOutChangedDataGridView = false;

		/// <summary>
		/// This is used after changes to attribute path names.
		/// </summary>
		object mDelayedSelection = null;

		#region Constructors, Destructors, and Dispose()

		/// <summary>Constructor
		/// </summary>
		public AFBaseEventControl()
		{
			// The counter is static and not synchronized, so ids are unique only while controls
			// are created on one thread.
			debugID = debugIDCounter++;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Clean up any edits in progress.
			try
			{
				// Handlers are removed before base disposal so the servers no longer call into a
				// disposed control. Errors are swallowed so that disposal always completes.
				RemoveAllAFEvents();
			}
			// suppress all errors
			catch(Exception) { }

			base.Dispose( disposing );
		}
		#endregion

		#region Private Event Handlers

		// Override the base class OnVisibleChanged to take care of data 
		// when requested.
		/// <SUMMARY>
		/// This function fills in the fields in this user control when visible.
		/// </SUMMARY>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// If now visible and Fill it the fields if requested to do so.
			if (this.Visible && this.FillInFieldsOnVisibleChange == true)
			{
				// The request is cleared before filling, so the fields are filled only once per
				// request even if visibility toggles during the fill.
				this.FillInFieldsOnVisibleChange = false;
				this.FillInFields();
			}
		}

	
		internal void ForcePropertiesRedraw()
		{
			FillInFields();
		}


		#endregion

		#region Protected functions and properties
		/// <summary>
		/// Gets or sets a collection parent.
		/// </summary>
		protected object CollectionParent
		{
			get
			{
				return mCollectionParent;
			}

			set
			{
				mCollectionParent = value;
			}
		}

		/// <summary>
		/// Gets or sets whether we are listening for database changes from other clients.
		/// </summary>
		protected bool ListeningForDatabaseEvents
		{
			get { return mbListeningForDatabaseEvents; }
			set { mbListeningForDatabaseEvents = value; }
		}

		/// <summary>
		/// Gets or sets whether the AF list associated with this user control.
		/// </summary>
		protected IList List
		{
			get
			{
				return mList;
			}

			set
			{
				mList = value;
			}
		}
  
		/// <summary>
		/// Gets or sets the AF list associated with this user control.
		/// </summary>
		protected IAFList AFList
		{
			get
			{
				return mAFList;
			}

			set
			{
				mAFList = value;
			}
		}
      
		/// <summary>
		/// Gets if the DataGridView has been changed.
		/// </summary>
		protected virtual bool CheckOutChangedDataGridView
		{
			get
			{
				return mCheckOutChangedDataGridView;
			}

			set
			{
				mCheckOutChangedDataGridView = value;
			}
		}


		/// <summary>
		/// Attempts to commit changes in a DataGridView.
		/// </summary>
		/// <returns>true if the edit cancel is necessary</returns>
		protected virtual bool CancelDataGridViewEdit()
		{
			bool bBadStuff = false;

			try
			{
				// Flag to check for initialization
				SaveInitializingState(true);
				// The flag is cleared first so that any value read below was set by this commit
				// attempt.
				CheckOutChangedDataGridView = false;

				// Attempt to exit from any edit mode in progress on the
				// DataGridView.
				if (!this.ReadOnly)
				{
					/// Check for any edited grid and commit if allowed.
					CallTheCheckOutNoInitializingCheck(this);
				}
				
				// Check for cancel of the edited data.
				bBadStuff = CheckOutChangedDataGridView;
			}
			// Suppress everything because we are trying to clean up.
			catch(Exception)
			{
				// Any exception while committing counts as a cancelled edit and triggers a full
				// reinitialize.
				bBadStuff = true;
			}
			finally
			{
				CheckOutChangedDataGridView = false;
				RestoreInitializingState();

				// Something bad happened with the edit, so fault back the data.
				if (bBadStuff)
				{
					// This runs in finally, after the initializing state has been restored, so a
					// failed commit always schedules a refresh of the data.
					ReintializeAllInvoke();
				}
			}
			return bBadStuff;
		}

		/// <summary>
		///  Show the user expects there to have been and edit cancelled because of
		///  a CheckOut.
		/// </summary>
		protected virtual void ShowEditCancelDueToCheckOut()
		{
			try
			{
				// Check for disposed state.
				if (this.InvokeRequired)
				{
					// Invoke the refresh.
					ShowEditCancelDueToCheckOutDelegate refreshInv = new ShowEditCancelDueToCheckOutDelegate(ShowEditCancelDueToCheckOut);
					// Invoke blocks until the message is shown on the control thread.
					this.Invoke(refreshInv);
					return;
				}
				DisplayErrorMessage(null, Resources.MSG_CheckOutCauseCancel);
			}
			// Suppress all errors. This is just a permission lose.
			catch(Exception) {}
		}
				/// <summary>
		/// Adds the db handler for a object in the system. This searches for the UOMDatabase.
		/// </summary>
		/// <param name="afObject">the object being watched for events</param>
		protected virtual void AddUOMDatabaseEventHandler(object afObject)
		{
			try
			{
				UOMDatabase db = AFHelper.GetUOMDatabase(afObject);
				if (db != null)
				{
					AddObjectEvent(db);
				}
			}
			// Suppress all errors.
			catch(Exception) { }
		}
		
		/// <summary>
		/// Gets or sets the owning object of the AF List.
		/// </summary>
		protected object AFListOwningObject
		{
			get
			{
				// Check to see if we can find it, before giving it to the caller.
				if (mAFListOwningObject == null && AFValid(AFList))
				{
					// Get then owning object.
					mAFListOwningObject = AFHelper.GetOwningObject(AFList);
				}
				return mAFListOwningObject;
			}

			set
			{
				mAFListOwningObject = value;
			}
		}

		/// <summary> 
		/// Gets or sets the current AFList owning object's identity
		/// </summary>
		protected AFIdentity AFListOwningIdentity
		{
			get
			{
				// We didn't find it earlier?  Check again in case the AFList was set late.
				if (mAFListOwningIdentity == AFIdentity.None && AFValid(AFList))
				{
					mAFListOwningIdentity = AFHelper.GetIdentity(AFListOwningObject);
				}
				return mAFListOwningIdentity;
			}

			set
			{
				mAFListOwningIdentity = value;
			}
		}

  

		#region EVENT HANDLING

		// The current model for event handling is that the object is not being 
		// watched by the parent control and must be told that it is no longer 
		// needed by calling RemoveChangeEvent.

		protected void IncrementEventHandlerCount(object inObj)
		{
			if (inObj != null && mEventHandlerObjects != null && mEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					eventInfo.Count++;
					mEventHandlerObjects[inObj] = eventInfo;
				}
			}
		}

		protected void DecrementEventHandlerCount(object inObj)
		{
			if (inObj != null && mEventHandlerObjects != null && mEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					eventInfo.Count--;
					mEventHandlerObjects[inObj] = eventInfo;
				}
			}
		}

		protected int GetEventHandlerCount(object inObj)
		{
			int retVal = 0;

			if (inObj != null && mEventHandlerObjects != null && mEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					retVal = eventInfo.Count;
				}
			}

			return retVal;
		}
		
		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddEventHandler(IAFChangedEvent changeEvent, int startingCount)
		{
			if (changeEvent != null)
			{
				if (mEventHandlerObjects == null)
				{
					mEventHandlerObjects = new HybridDictionary();
				}
				// Each object gets at most one delegate. A second registration only raises the
				// count, through AddChangeEvent.
				if (!mEventHandlerObjects.Contains(changeEvent)) // make sure only listening once
				{
					// Listen for changes 
					EventHandler<AFChangedEventArgs> ev = new EventHandler<AFChangedEventArgs>(this.object_ChangedEvent);
					changeEvent.Changed += ev;

					// The delegate instance is stored so that the same instance can later be used
					// to unsubscribe.
					AFEventInfo eventInfo = new AFEventInfo(ev, startingCount);
					mEventHandlerObjects[changeEvent] = eventInfo;
				}
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		private void RemoveEvent(IAFChangedEvent changeEvent, AFEventInfo eventInfo)
		{
			if (changeEvent == null || eventInfo == null)
			{
				return;
			}

			// Unsubscribing needs the delegate instance that was stored when the handler was
			// added.
			changeEvent.Changed -= eventInfo.ChangedEventHandler;
		}

		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		protected void RemoveEventHandler(IAFChangedEvent changeEvent)
		{
			if (changeEvent != null &&
				mEventHandlerObjects != null && mEventHandlerObjects.Contains(changeEvent))
			{
				AFEventInfo eventInfo = mEventHandlerObjects[changeEvent] as AFEventInfo;
				if (eventInfo != null && eventInfo.ChangedEventHandler != null)
				{
					RemoveEvent(changeEvent, eventInfo);
				}
				// The entry is removed even when no stored handler was found, so the table never
				// keeps entries without a subscription.
				mEventHandlerObjects.Remove(changeEvent);
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddChangeEvent(IAFChangedEvent changeEvent)
		{
			if (changeEvent != null)
			{
				try
				{
					if (mEventHandlerObjects == null)
					{
						mEventHandlerObjects = new HybridDictionary();
					}
					if (!mEventHandlerObjects.Contains(changeEvent)) // make sure only listening once
					{
						AddEventHandler(changeEvent, kiStartingEventHandlerCount);
					}
					else
					{
						IncrementEventHandlerCount(changeEvent);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveChangeEvent(IAFChangedEvent changeEvent, bool bForceRemoval)
		{
			if (changeEvent != null &&
				mEventHandlerObjects != null && mEventHandlerObjects.Contains(changeEvent))
			{
				try
				{
					// Registrations are reference counted: the handler is unsubscribed only when
					// the last one is released, or when removal is forced. A count of 0 or less
					// also leads to removal.
					if (bForceRemoval || GetEventHandlerCount(changeEvent) <= 1)
					{
						RemoveEventHandler(changeEvent);
					}
					else
					{
						DecrementEventHandlerCount(changeEvent);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}

		protected void IncrementConnectChangedEventHandlerCount(object inObj)
		{
			if (inObj != null && mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mConnectChangedEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					eventInfo.Count++;
					mConnectChangedEventHandlerObjects[inObj] = eventInfo;
				}
			}
		}

		protected void DecrementConnectChangedEventHandlerCount(object inObj)
		{
			if (inObj != null && mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mConnectChangedEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					eventInfo.Count--;
					mConnectChangedEventHandlerObjects[inObj] = eventInfo;
				}
			}
		}

		protected int GetConnectChangedEventHandlerCount(object inObj)
		{
			int retVal = 0;

			if (inObj != null && mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(inObj))
			{
				AFEventInfo eventInfo = mConnectChangedEventHandlerObjects[inObj] as AFEventInfo;
				if (eventInfo != null)
				{
					retVal = eventInfo.Count;
				}
			}

			return retVal;
		}
		
		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddConnectChangedEventHandler(PISystem afSystem, int startingCount)
		{
			if (afSystem != null)
			{
				if (mConnectChangedEventHandlerObjects == null)
				{
					mConnectChangedEventHandlerObjects = new HybridDictionary();
				}
				if (!mConnectChangedEventHandlerObjects.Contains(afSystem)) // make sure only listening once
				{
					// Listen for changes
					EventHandler ev = new System.EventHandler(this.connect_ChangedEvent);
					afSystem.ConnectChanged += ev;

					AFEventInfo eventInfo = new AFEventInfo(ev, startingCount);
					mConnectChangedEventHandlerObjects[afSystem] = eventInfo;
				}
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		private void RemoveEvent(PISystem afSystem, AFEventInfo eventInfo)
		{
			if (afSystem == null || eventInfo == null)
			{
				return;
			}

			afSystem.ConnectChanged -= eventInfo.EventHandler;
		}

		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		protected void RemoveConnectChangedEventHandler(PISystem afSystem)
		{
			if (afSystem != null &&
				mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(afSystem))
			{
				AFEventInfo eventInfo = mConnectChangedEventHandlerObjects[afSystem] as AFEventInfo;
				if (eventInfo != null && eventInfo.EventHandler != null)
				{
					RemoveEvent(afSystem, eventInfo);
				}
				mConnectChangedEventHandlerObjects.Remove(afSystem);
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddConnectChangeChangedEvent(PISystem afSystem)
		{
			if (afSystem != null)
			{
				try
				{
					if (mConnectChangedEventHandlerObjects == null)
					{
						mConnectChangedEventHandlerObjects = new HybridDictionary();
					}
					if (!mConnectChangedEventHandlerObjects.Contains(afSystem)) // make sure only listening once
					{
						AddConnectChangedEventHandler(afSystem, kiStartingEventHandlerCount);
					}
					else
					{
						IncrementConnectChangedEventHandlerCount(afSystem);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveConnectChangeChangedEvent(PISystem afSystem, bool bForceRemoval)
		{
			if (afSystem != null &&
				mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(afSystem))
			{
				try
				{
					if (bForceRemoval || GetConnectChangedEventHandlerCount(afSystem) <= 1)
					{
						RemoveConnectChangedEventHandler(afSystem);
					}
					else
					{
						DecrementConnectChangedEventHandlerCount(afSystem);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddElementTemplateEvent(AFElementTemplate template)
		{
			if (AFValid(template))
			{
				IAFChangedEvent ev = template;
				AddChangeEvent(ev);
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddElementTemplatesEvents(AFElementTemplates templates)
		{
			if (templates != null)
			{
				foreach (AFElementTemplate template in templates)
				{
					this.AddElementTemplateEvent(template);
				}
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveElementTemplateEvent(AFElementTemplate template, bool bForceRemoval)
		{
			if (template != null)
			{
				IAFChangedEvent ev = template;
				RemoveChangeEvent(ev, bForceRemoval);
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveElementTemplatesEvents(AFElementTemplates templates)
		{
			if (templates != null)
			{
				foreach (AFElementTemplate template in templates)
				{
					// Removal is forced, so a template loses its handler even if it was registered
					// more than once.
					this.RemoveElementTemplateEvent(template, true);
				}
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddElementEvent(AFBaseElement element)
		{
			if (AFValid(element))
			{
				IAFChangedEvent ev = element as IAFChangedEvent;
				AddChangeEvent(ev);
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveElementEvent(AFBaseElement element, bool bForceRemoval)
		{
			if (element != null)
			{
				IAFChangedEvent ev = element as IAFChangedEvent;
				RemoveChangeEvent(ev, bForceRemoval);
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddSystemEvent(PISystem afSystem)
		{
			if (AFValid(afSystem))
			{
				IAFChangedEvent ev = afSystem as IAFChangedEvent;
				AddChangeEvent(ev);
				// A PISystem is watched both for object changes and for connection changes, each
				// with its own reference count.
				AddConnectChangeChangedEvent(afSystem);
			}
		}
		
		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddPIServerEvent(PIServer piServer)
		{
			if (AFValid(piServer))
			{
				IAFChangedEvent ev = piServer as IAFChangedEvent;
				AddChangeEvent(ev);
				AddConnectChangeChangedEvent(piServer);
			}
		}
		
		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		protected void RemoveConnectChangedEventHandler(PIServer piServer)
		{
			if (piServer != null &&
				mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(piServer))
			{
				AFEventInfo eventInfo = mConnectChangedEventHandlerObjects[piServer] as AFEventInfo;
				if (eventInfo != null && eventInfo.EventHandler != null)
				{
					RemoveEvent(piServer, eventInfo);
				}
				mConnectChangedEventHandlerObjects.Remove(piServer);
			}
		}

		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddConnectChangeChangedEvent(PIServer piServer)
		{
			if (piServer != null)
			{
				try
				{
					if (mConnectChangedEventHandlerObjects == null)
					{
						mConnectChangedEventHandlerObjects = new HybridDictionary();
					}
					if (!mConnectChangedEventHandlerObjects.Contains(piServer)) // make sure only listening once
					{
						AddConnectChangedEventHandler(piServer, kiStartingEventHandlerCount);
					}
					else
					{
						IncrementConnectChangedEventHandlerCount(piServer);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveConnectChangeChangedEvent(PIServer piServer, bool bForceRemoval)
		{
			if (piServer != null &&
				mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Contains(piServer))
			{
				try
				{
					if (bForceRemoval || GetConnectChangedEventHandlerCount(piServer) <= 1)
					{
						RemoveConnectChangedEventHandler(piServer);
					}
					else
					{
						DecrementConnectChangedEventHandlerCount(piServer);
					}
				}
				// Suppress all errors because some objects misbehave and don't implement IAFChangedEvent.
				catch(Exception) { }
			}
		}
		
		/// <summary>
		/// Adds a changed event handler from the parent control.
		/// </summary>
		protected void AddConnectChangedEventHandler(PIServer piServer, int startingCount)
		{
			if (piServer != null)
			{
				if (mConnectChangedEventHandlerObjects == null)
				{
					mConnectChangedEventHandlerObjects = new HybridDictionary();
				}
				if (!mConnectChangedEventHandlerObjects.Contains(piServer)) // make sure only listening once
				{
					// Listen for changes
					EventHandler ev = new System.EventHandler(this.connect_ChangedEvent);
					piServer.ConnectChanged += ev;

					AFEventInfo eventInfo = new AFEventInfo(ev, startingCount);
					mConnectChangedEventHandlerObjects[piServer] = eventInfo;
				}
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control
		/// </summary>
		/// <param name="afObject">The object to unregister for watching AFChanged event</param>
		private void RemoveEvent(PIServer piServer, AFEventInfo eventInfo)
		{
			if (piServer == null || eventInfo == null)
			{
				return;
			}

			piServer.ConnectChanged -= eventInfo.EventHandler;
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemovePIServerEvent(PIServer piServer, bool bForceRemoval)
		{
			if (piServer != null)
			{
				IAFChangedEvent ev = piServer as IAFChangedEvent;
				RemoveChangeEvent(ev, bForceRemoval);

				// The connection handler is released only for a valid server, while the change
				// handler is released regardless.
				if (AFValid(piServer))
				{
					RemoveConnectChangeChangedEvent(piServer, bForceRemoval);
				}
			}
		}

		/// <summary>
		/// Removes a changed event handler from the parent control.
		/// </summary>
		protected void RemoveSystemEvent(PISystem afSystem, bool bForceRemoval)
		{
			if (afSystem != null)
			{
				IAFChangedEvent ev = afSystem as IAFChangedEvent;
				RemoveChangeEvent(ev, bForceRemoval);

				if (AFValid(afSystem))
				{
					RemoveConnectChangeChangedEvent(afSystem, bForceRemoval);
				}
			}
		}
		
		/// <summary>
		/// Clears all the events from the object. Some calls this to clean up events
		/// on an AFDatabase.
		/// </summary>
		internal void ClearAllAFEvents()
		{
							// clean up events
			RemoveAllAFEvents();
		}

		/// <summary>
		/// Clears all the events from the object.
		/// </summary>
		protected void RemoveAllAFEvents()
		{
			RemoveAllAFEvents(null);
		}
		private void RemoveDeletedEventHandlers(object ignoreObject)
		{
			if (mEventHandlerObjects != null && mEventHandlerObjects.Count > 0)
			{
				foreach (DictionaryEntry entry in mEventHandlerObjects)
				{
					try
					{
						RemoveEvent(entry.Key as IAFChangedEvent, entry.Value as AFEventInfo);
					}
					// We really don't want to fail, so suppress all errors. Just ignore the call if
					// it fails and do the best we can.
					catch(Exception) { }
				}
				// The table is cleared only after the loop, because changing a HybridDictionary
				// while enumerating it throws.
				mEventHandlerObjects.Clear();
			}

			if (mConnectChangedEventHandlerObjects != null && mConnectChangedEventHandlerObjects.Count > 0)
			{
				foreach (DictionaryEntry entry in mConnectChangedEventHandlerObjects)
				{
					try
					{
						// Every key in this table is unsubscribed as a PIServer or a PISystem. A key
						// of any other type becomes null, the call returns without unsubscribing, and
						// the entry is still cleared.
						PIServer piServer = entry.Key as PIServer;
						if (piServer != null)
						{
							RemoveEvent(piServer, entry.Value as AFEventInfo);
						}
						else
						{
							RemoveEvent(entry.Key as PISystem, entry.Value as AFEventInfo);
						}
					}
					// We really don't want to fail, so suppress all errors. Just ignore the call if
					// it fails and do the best we can.
					catch(Exception) { }
				}
				mConnectChangedEventHandlerObjects.Clear();
			}
			
		}

		/// <summary>
		/// Clears all the events from the object.
		/// </summary>
		protected void RemoveAllAFEvents(object ignoreObject)
		{
			// Just remove the two Hashes
			RemoveDeletedEventHandlers(ignoreObject);
		}

		/// <summary>
		/// Adds an AFChangeEvent for a AF object.
		/// </summary>
		protected void AddObjectEvent(object inObj)
		{
			if (inObj == null)
			{
				return;
			}
				// Check to see if the object is valid
			else if (AFValid(inObj) == false)
			{
				return;
			}

			// If this is a version of the object, use the owner object instead.
			AFVersion version = inObj as AFVersion;
			// A version is tracked through its owner object, so events from any version share one
			// registration.
			if (version != null)
			{
				inObj = version.Owner;
			}

			// An object that is already watched is not counted again here, unlike a direct call to
			// AddChangeEvent.
			if (mEventHandlerObjects != null && mEventHandlerObjects.Contains(inObj))
			{
				// Already handling these changed events. So ignore the request.
				return;
			}

			AFIdentity identity = AFHelper.GetIdentity(inObj);
			switch (identity)
			{
				// Handle changes to the AFBaseElements
				case AFIdentity.Element:
				case AFIdentity.ElementSymbology:
				case AFIdentity.EventFrame:
				case AFIdentity.Transfer:
					AddElementEvent(inObj as AFBaseElement);
					break;

				// Handle changes to the AFElementTemplate
				case AFIdentity.ElementTemplate:
				case AFIdentity.EventFrameTemplate:
				case AFIdentity.TransferTemplate:
					AddElementTemplateEvent(inObj as AFElementTemplate);
					break;

				// Handle changes to the shared AF Server object
				case AFIdentity.System:
					AddSystemEvent(inObj as PISystem);
					break;

				// Handle changes to the shared AF Server Configuration object
				case AFIdentity.PIServer:
					AddPIServerEvent(inObj as PIServer);
					break;

				default:
					IAFChangedEvent ev = inObj as IAFChangedEvent;
					if (ev != null)
					{
						AddChangeEvent(ev);
					}
					break;
			}
		}
   
		/// <summary>
		/// Removes an AFChangeEvent for this object.
		/// </summary>
		protected void RemoveObjectEvent(object inObj, bool bForceRemoval)
		{
			// If this is a version of the object, use the owner object instead.
			AFVersion version = inObj as AFVersion;
			// RemoveObjectEvent maps versions to their owner in the same way as AddObjectEvent, so
			// removal finds the same key.
			if (version != null)
			{
				inObj = version.Owner;
			}

			AFIdentity identity = AFHelper.GetIdentity(inObj);
			switch (identity)
			{
				// Handle changes to the AFBaseElements
				case AFIdentity.Element:
				case AFIdentity.ElementSymbology:
				case AFIdentity.EventFrame:
				case AFIdentity.Transfer:
					RemoveElementEvent(inObj as AFBaseElement, bForceRemoval);
					break;

				// Handle changes to the AFElementTemplate
				case AFIdentity.ElementTemplate:
				case AFIdentity.EventFrameTemplate:
				case AFIdentity.TransferTemplate:
					RemoveElementTemplateEvent(inObj as AFElementTemplate, bForceRemoval);
					break;

				// Handle changes to the shared AF Server object
				case AFIdentity.System:
					RemoveSystemEvent(inObj as PISystem, bForceRemoval);
					break;

				// Handle changes to the shared AF Server Configuration object
				case AFIdentity.PIServer:
					RemovePIServerEvent(inObj as PIServer, bForceRemoval);
					break;

				default:
					IAFChangedEvent changeEvent = inObj as IAFChangedEvent;
					if (changeEvent != null)
					{
						RemoveChangeEvent(changeEvent, bForceRemoval);
					}
					break;
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets a flag which if set to true, causes FillInFields to 
		/// be called when the control becomes visible.
		/// </summary>
		protected virtual bool FillInFieldsOnVisibleChange
		{
			get
			{
				return this.mbFillInFieldsOnVisibleChange;
			}

			set
			{
				this.mbFillInFieldsOnVisibleChange = value;
			}
		}

		/// <summary>
		/// Fills in the control fields.
		/// </summary>
		protected virtual void FillInFields()
		{
			// This base method intentionally doesn't do anything
		}

		/// <summary>
		/// Reinitializes all the control fields.
		/// </summary>
		protected virtual void ReinitializeAll()
		{
			this.FillInFields();
		}

		/// <summary>
		/// Updates the given object in the control.
		/// </summary>
		protected virtual void UpdateObject(object afObject)
		{
			// This base method intentionally doesn't do anything
		}
  

		/// <summary>
		/// Updates an object which requires a database handle.
		/// </summary>
		protected virtual void UpdateObjectInvoke(object afObject)
		{
			try
			{
				// Needed if connected or disconnected multiple times by another client.
				if (this.InvokeRequired)
				{
					// Invoke the refresh.
					UpdateObjectDelegate refreshInv = new UpdateObjectDelegate(UpdateObjectInvoke);
					this.Invoke(refreshInv, new object[] {afObject});
					return;
				}

				UpdateObject(afObject);
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception)  
			{

			}
		}

		/// <summary>
		/// Calls ReintializeAll in the control thread.
		/// </summary>
		protected void ReintializeAllInvoke()
		{
			try
			{
				// Protection for when a lost connection comes back.
				if (this.InvokeRequired)
				{
					// Invoke the refresh.
					ReinitializeAllDelegate refreshInv = new ReinitializeAllDelegate(ReintializeAllInvoke);
					// The nested call runs on the control thread and falls into the else branch
					// there.
					this.Invoke(refreshInv);
				}
				else
				{
					// The flag is set on the UI thread, and its setter schedules post processing.
					// Repeated calls before that pass run ReinitializeAll only once.
					CallReinitializeAll = true;
				}
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception) { }
		}
		
		/// <summary>
		/// Gets or sets the CallReinitializeAll flag and initiates post processing.
		/// </summary>
		protected bool CallReinitializeAll
		{
			get
			{
				return mCallReinitializeAll;
			}
			set
			{
				// Setting the flag to false only clears it and schedules nothing.
				mCallReinitializeAll = value;
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}

		protected bool Connected(AFObject afobject)
		{
			if (afobject == null)
			{
				return false;
			}
			PISystem piSystem = AFHelper.GetPISystem(afobject);
			return piSystem != null && piSystem.ConnectionInfo != null && piSystem.ConnectionInfo.IsConnected;
		}

		protected bool Connected(IAFList list)
		{
			if (AFValid(list) == false)
			{
				return false;
			}
			// PISystems is marked as disconnected and will raise a caught exception if accessed while disconnected
			if (list.ItemIdentity == AFIdentity.System)
			{
				return true;
			}
			PISystem piSystem =  list.PISystem;
			return piSystem != null && piSystem.ConnectionInfo != null && piSystem.ConnectionInfo.IsConnected;
		}


		/// <summary>
		/// Gets whether all objects should be refreshed.
		/// </summary>
		protected virtual bool RefreshAllObjects()
		{
			AFObject nullObject = null;
			return this.RefreshAllObjects(nullObject);
		}

		/// <summary>
		/// Gets whether this object should refresh all the objecs. This should be overridden
		/// in a inherited class in an effort to increase performance.
		/// </summary>
		protected virtual bool RefreshAllObjects(AFObject afobject)
		{
			// A refresh all is already pending, so don't bother checking.
			if (RefreshAll == false)
			{
				int itemCount = 0;
				try
				{
					// Only process if connected.
					bool fConnected = false;
					if (afobject != null)
					{
						fConnected = Connected(afobject);
					}
					else
					{
						fConnected = Connected(AFList);
					}

					// A disconnected list or object is reported as needing a full refresh without
					// looking at the queue, so callers skip queuing the event.
					if (fConnected == false)
					{
						return true;
					}

					itemCount = AFValid(AFList)?AFList.Count:0;
					if (itemCount > 0)
					{
						// We want to decide when to refresh all in these two fashions.
						//  1) When the number of updates is more than 25% of the total number of items.
						//  2) When there are more than 250 separate updates.
						if (mRefreshEvents.Count >= 250 || ((mRefreshEvents.Count >= 25) && ((mRefreshEvents.Count * 100 / itemCount) > 25)))
						{
							RefreshAllObject = AFList;
							ClearRefreshEvents(false);
						}
					}
				}
				// Suppress all errors.
				catch(Exception) { }
			}
				// else just forget it... the command Refresh All is already pending.
			return RefreshAll;
		}

		/// <summary>
		/// This is needed when access to the AFDatabase gets lost and all the references turn
		/// to nulls.  This occurs when we get NetworkDown events from the client on the referrenced
		/// server.  We then need to Refresh all.
		/// </summary>
		protected virtual void ForceRefreshAll()
		{
			if (RefreshAll == false)
			{
				// The queue is cleared and the full-refresh target is set under one lock, so no
				// event can be queued between the two steps.
				lock (mRefreshEvents)
				{
					ClearRefreshEvents(false);
					RefreshAllObject = AFList;
				}
			}
		}
 
		/// <summary>
		/// Checks for add or delete events in the refresh list.
		/// </summary>
		/// <returns></returns>
		protected virtual bool AddOrRemoveEventPresent(AFChangedEventArgs e)
		{
			// if we are already refreshing everything we don't need to search
			if (RefreshAll == true)
			{
				return false;
			}
			
			// Determine whether events are affecting this control directly.
			if (e.Action == AFChangeAction.SubObjectAdd || e.Action == AFChangeAction.SubObjectRemove)
			{
				if (AFHelper.BelongsInCollection(AFListIdentity, e.Identity) == true)
				{
					return true; // special case when the add/delete is on AFList level
				}
			}
				// Make sure we are the only one in here at this time.
			lock (mRefreshEvents)
			{
				// The null check sits inside a lock on the same field, so it cannot protect the
				// lock statement; mRefreshEvents must already be set.
				if (mRefreshEvents == null || mRefreshEvents.Count <= 0)
				{
					return false;
				}

				for (int item = 0; item < mRefreshEvents.Count; item++)
				{
					ObjectChanges objChanges = mRefreshEvents[item];
					if (objChanges != null)
					{
						AFChangeAction action = objChanges.ChangedEventArgs.Action;
						if (action == AFChangeAction.SubObjectAdd || action == AFChangeAction.SubObjectRemove)
						{
							// special case when the add/delete is on AFList level
							if (AFHelper.BelongsInCollection(AFListIdentity, objChanges.ChangedEventArgs.Identity) == true)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Removes a sender's event
		/// </summary>
		/// <param name="sender">object containing the event</param>
		/// <param name="action">change event action to match in the event search</param>
		protected void RemoveEvent(object sender, AFChangeAction action)
		{
			if (sender == null)
			{
				return;
			}
				// Make sure we are the only one in here at this time.
			lock (mRefreshEvents)
			{
				if (mRefreshEvents == null || mRefreshEvents.Count <= 0)
				{
					return;
				}

				// Only the first queued entry that matches both sender and action is removed;
				// later duplicates stay in the queue.
				int deleteItem = -1;
				for (int item = 0; item < mRefreshEvents.Count; item++)
				{
					ObjectChanges objChanges = mRefreshEvents[item];
					if (objChanges != null && sender.Equals(objChanges.Sender) && objChanges.ChangedEventArgs.Action == action)
					{
						deleteItem = item;
						break;
					}
				}

				if (deleteItem >= 0)
				{
					mRefreshEvents.RemoveAt(deleteItem);
				}
			}
		}

		/// <summary>
		/// Adds a pending refresh for the given object.
		/// </summary>
		protected void AddRefreshEvent(object sender, AFChangedEventArgs e)
		{
			// Add the latest event so we know we are refreshing and why.
			mRefreshEvents.Add(new ObjectChanges(sender, e));
			// Kickoff the post processing.
			SetPostProcessEvent();
		}

		/// <summary>
		/// Handles the list of changes to the objects managed by the AFList that this
		/// user control is responsible for refreshing.
		/// </summary>
		internal void GetRefreshContents(out List<ObjectChanges> refreshValues)
		{
				// Default the outgoing values.
			refreshValues = null;
				// Make sure we are the only one in here at this time.
			lock (mRefreshEvents)
			{
				// Make a copy of the Hash.
				refreshValues = new List<ObjectChanges>(mRefreshEvents);
				// Clear out the refresh events, since we are going to deal with all of them now.
				ClearRefreshEvents(true);
			}
		}

		// Document special cases.
		/// <summary>
		/// Needs to check against templates as to when to refresh things.
		/// </summary>
		protected bool ForceResetAllChange(object sender, AFChangedEventArgs e)
		{
			// The Database is a special case. Any change - force a refresh
			return UOMDatabaseChange(sender, e) || ElementTemplateChange(sender, e);
		}

		protected bool ElementChange(object sender, AFChangedEventArgs e)
		{
			return ((sender is AFBaseElement) &&
				(e.IsSubObjectEvent == false) &&
				(e.Action == AFChangeAction.Change) &&
				(AFListIdentity == AFIdentity.Elements ||
				AFListIdentity == AFIdentity.EventFrames ||
				AFListIdentity == AFIdentity.Transfers ||
				AFListIdentity == AFIdentity.ElementSymbologies));
		}
		
		protected bool ElementTemplateChange(object sender, AFChangedEventArgs e)
		{
			return ((sender is AFElementTemplate) &&
				(e.IsSubObjectEvent == false) &&
				(e.Action == AFChangeAction.Change) &&
				(AFListIdentity == AFIdentity.Elements ||
				AFListIdentity == AFIdentity.EventFrames ||
				AFListIdentity == AFIdentity.Transfers ||
				AFListIdentity == AFIdentity.ElementSymbologies));
		}
   
		/// <summary>
		/// Gets or sets the current AFList identity
		/// </summary>
		protected virtual AFIdentity AFListIdentity
		{
			get
			{	
				// The identity is cached from the list the first time it is read while still None;
				// setting it to None makes the next read look it up again.
				if (mAFListIdentity == AFIdentity.None && AFValid(AFList))
				{
					this.mAFListIdentity = AFList.Identity;
				}
				return this.mAFListIdentity;
			}

			set
			{
				this.mAFListIdentity = value;
			}
		}

		/// <summary>
		/// Needs to check against templates as to when to refresh things.
		/// </summary>
		protected bool UOMDatabaseChange(object sender, AFChangedEventArgs e)
		{
			return (sender is UOMDatabase) && e.IsSubObjectEvent;
		}
		
		// This is used in switching from one tree to another where the events that are sent to
		// syncronize also cause grids to update.  Usually we don't want this so we poll the database
		// instead and we don't see these side effect events.
		/// <summary>
		/// Gets or sets the pending delayed selection.
		/// </summary>
		protected object DelayedSelection
		{
			get { return mDelayedSelection; }
			set 
			{
				mDelayedSelection = value;
				// Only a non-null selection schedules post processing; assigning null just cancels
				// a pending one.
				if (value != null)
				{
					SetPostProcessEvent();
				}
			}
		}

		protected virtual void UpdateDelayedSelection()
		{
			if (DelayedSelection == null)
			{
				return;
			}

			// Protect against exceptions
			try
			{
				object tempValue = DelayedSelection;
				// The pending selection is cleared before it is applied, so a failure while
				// selecting is not retried on every later post-process pass.
				DelayedSelection = null;
				AFSelection = tempValue;
			}
			// Suppress all errors, but don't die in the process.
			catch(Exception) {}
		}

		protected override void HandlePostProcessEvent()
		{
			base.HandlePostProcessEvent();

			// The flag is cleared before ReinitializeAll runs, so a change that arrives during the
			// reinitialize sets it again and is not lost.
			if (CallReinitializeAll)
			{
				CallReinitializeAll = false;
				ReinitializeAll();
			}
   
			// Reset requests are taken from object_Changed when a Check event arrives on a dirty
			// page. Clearing the request first keeps a single reset per request.
			if (ResetThePageDirtyFlag)
			{
				ResetThePageDirtyFlag = false;
				this.PageDirtyFlag = false;
			}

			if (DelayedSelection != null)
			{
				UpdateDelayedSelection();
			}

		}

		protected virtual void HandleObjectChangeEvents(object sender, AFChangedEventArgs e)
		{
				// Make sure we are the only one in here at this time.
			lock (mRefreshEvents)
			{
				AFObject subObject = null;
				// AFDatabase requires extra work. Only update the Tree of databases from reinitialize if it is a connection change.
				// Element and Event Frame trees only need to check if it is the parent object (database).
				if (AFValid(AFList) && (AFList.ItemIdentity == AFIdentity.Database)
					&& AFList.PISystem == null && e.IsSubObjectEvent && Connected(sender as AFObject))
				{
					// If we are deleted or checked about, we are essentially creating a subobject event.
					// We need to refresh the connections.
					subObject = sender as AFObject;
				}


				// If it is really a connected PISystem object, call this before queueing the object changed event. 
				// This is because refreshing all child objects was not previously running and the main reinitialize was not
				// available for the next loop on this connected object.
				// regardless, we need to clear out the events because we are on the top node, and want to update everythhing
				if (RefreshAllObjects(subObject) == false)
				{
					// Force a refresh all under certain conditions...
					if (e.Action == AFChangeAction.Merge ||
						(object.Equals(sender, AFListOwningObject) &&
						e.Action == AFChangeAction.CheckIn) ||
						(e.Action == AFChangeAction.Move || e.Action == AFChangeAction.Delete ||
						 (e.Identity == AFIdentity.System && e.Action == AFChangeAction.SubObjectRemove)))
					{
						// In the case of Delete we remove the event handler since the object is deleted.
						if (e.Action == AFChangeAction.Delete)
						{
							// Force removal of the event handler.
							RemoveObjectEvent(sender, true);
						}

						// A merge of an object that doesn't belong in this list needs no refresh.
						if (e.Action == AFChangeAction.Merge && AFHelper.BelongsInCollection(AFList, e.Identity) == false)
						{
							return;
						}
						RefreshAllObject = AFList;

						// Pending single-object updates are dropped because the full refresh
						// covers them.
						ClearRefreshEvents(false);
					}
					else	// or, queue an update incase something is updated or deleted
					{
						// Post processing is requested before the event is queued; AddRefreshEvent
						// requests it again after adding.
						SetPostProcessEvent();
						AddRefreshEvent(sender, e);
					}
				}
			}
		}

		protected virtual void HandleObjectConnectEvents(object sender)
		{
				// Make sure we are the only one in here at this time.
			lock (mRefreshEvents)
			{
				// It no longer depends on the event fields
				if (RefreshAllObjects() == false)
				{
					// Add a change event.
					mRefreshEvents.Add(new ObjectChanges(sender));
					// Kickoff the post processing.
					SetPostProcessEvent();
				}
			}
		}

		// Declare the event handling functions as private since
		// you don't generally want to have more than one component
		// trying to handle an object change event.
		private void connect_ChangedEvent(object sender, EventArgs e)
		{
			try
			{
				// If we called this when updating the grid, there are timing problems.
	            if (this.InvokeRequired)
	            {
					// Handle the change on the control thread.
					Invoke(new EventHandler(connect_ChangedEvent), new object[]{sender, e});
	                return;
	            }

				connect_Changed(sender, e);
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception) { }
		}

		// <summary>
		// Object has been disconnected by the server.
		// </summary>
		protected virtual void connect_Changed(object sender, EventArgs e)
		{
			try
			{
				// If the control is disposed, don't attempt to handle any
				// changes that are coming in!
				if (this.IsDisposed)
				{
					return;
				}

				// Allow the user to avoid any refreshes or reset of page dirty flags.
				if (PageDirtyFlag)
				{
					return;
				}

				ReintializeAllInvoke();
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception) { }
		}

		/// <summary>
		/// Gets or sets the reset pagd dirty flag.
		/// </summary>
		protected bool ResetThePageDirtyFlag
		{
			get
			{
				return mResetThePageDirtyFlag;
			}
			set
			{
				mResetThePageDirtyFlag = value;
				// As with CallReinitializeAll, only true schedules work.
				if (value == true)
				{
					SetPostProcessEvent();
				}
			}
		}
		
		private void object_ChangedEvent(object sender, AFChangedEventArgs e)
		{
			try
			{
				// If we called this when updating the grid, there are timing problems.
            	if (this.InvokeRequired)
            	{
					// Handle the change on the control thread.
					Invoke(new ChangedDelegate(object_ChangedEvent), new object[]{sender, e});
					return;
            	}

				object_Changed(sender, e);
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception) { }
		}

		// <summary>
		// Object has been changed. 
		// </summary>
		/// Derived classes override this to handle database object changes.
		protected virtual void object_Changed(object sender, AFChangedEventArgs e)
		{
			try
			{
					// If the control is disposed, don't attempt to handle any
				// changes that are coming in!
				if (this.IsDisposed)
				{
					return;
				}

				// Allow the user to avoid any refreshes or reset of page dirty flags.
				if (e.Action == AFChangeAction.Check && PageDirtyFlag)
				{
					ResetThePageDirtyFlag = true;
				}

				// Any time an add or remove event to a annotation or
				// extended property is called, we should update the information in
				// the control.
				if (e.Action == AFChangeAction.SubObjectAdd || e.Action == AFChangeAction.SubObjectRemove)
				{
					if (e.Identity == AFIdentity.Annotation)
					{
						UpdateAnnotationsOnPage(sender);
					}

					if (e.Identity == AFIdentity.None)
					{
						UpdateExtendPropertiesOnPage(sender);
					}
				}

				// Allow the user to avoid any refreshes or reset of page dirty flags.
				if (PageDirtyFlag)
				{
					return;
				}
   
				// Don't argue about the checkout. Just cancel any edit that may be
				// happening in one of the DataGridView objects.
				if (e.Action != AFChangeAction.CheckOut)
				{
					ReintializeAllInvoke();
				}
			}
			// We really don't want to fail, so suppress all errors. Just ignore the call if
			// it fails and do the best we can.
			catch(Exception)  
			{

			}
		}
		
		private void UpdateAnnotationsOnPage(object sender)
		{
			// Only need to set the annotations on the pages.
			AFGeneralElementPage elementPage = this as AFGeneralElementPage;
			AFGeneralEventFramePage eventPage = this as AFGeneralEventFramePage;
			AFGeneralTransferPage transferPage = this as AFGeneralTransferPage;
			AFGeneralCasePage casePage = this as AFGeneralCasePage;
			
			// Only the first matching page type is updated; sender is cast to that page's object
			// type and becomes null if it does not match.
			if (elementPage != null)
			{
				elementPage.SetAnnotations(sender as AFBaseElement);
			}
			else if (eventPage != null)
			{
				eventPage.SetAnnotation(sender as AFEventFrame);
			}
			else if (transferPage != null)
			{
				transferPage.SetAnnotations(sender as AFTransfer);
			}
			else if (casePage != null)
			{
				casePage.SetAnnotations(sender as AFCase);
			}
		}

		private void UpdateExtendPropertiesOnPage(object sender)
		{
			// Need to update the extended properties on the pages.
			AFGeneralElementPage elementPage = this as AFGeneralElementPage;
			AFGeneralEventFramePage eventPage = this as AFGeneralEventFramePage;
			AFGeneralTransferPage transferPage = this as AFGeneralTransferPage;
			AFGeneralCasePage casePage = this as AFGeneralCasePage;
			
			if (elementPage != null)
			{
				elementPage.SetExtendedProperties(sender as AFBaseElement);
			}
			else if (eventPage != null)
			{
				eventPage.SetExtendedProperties(sender as AFEventFrame);
			}
			else if (transferPage != null)
			{
				transferPage.SetExtendedProperties(sender as AFTransfer);
			}
			else if (casePage != null)
			{
				casePage.SetExtendedProperties(sender as AFCase);
			}
		}
		#endregion
		
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AFBaseEventControl
			// 
			this.Name = "AFBaseEventControl";
			this.ResumeLayout(false);

		}

		#region Utility functions

		protected bool AlreadyContainsEvent(object inObj)
		{
			bool bAlreadyContains = false;

			IAFChangedEvent changeEvent = inObj as IAFChangedEvent;
			if (changeEvent != null)
			{
				// Only objects that implement IAFChangedEvent can match; anything else reports
				// false.
				bAlreadyContains = (mEventHandlerObjects != null && mEventHandlerObjects.Contains(changeEvent));
			}

			return bAlreadyContains;
		}
		#endregion
	}
}

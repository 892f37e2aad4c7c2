using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using System.Windows;

namespace OSIsoft.AN
{
	/// <summary>
	/// Provides weak event manager for <see cref="IAFChangedEvent.Changed"/>
	/// </summary>
	internal class WeakEventManagerForAFChanges : WeakEventManager
	{
		private WeakEventManagerForAFChanges() { }

		/// <summary>
		/// One manager per WPF manager table, created lazily on first access.
		/// </summary>
		public static WeakEventManagerForAFChanges CurrentManager
		{
			get
			{
				WeakEventManagerForAFChanges manager = GetCurrentManager(typeof(WeakEventManagerForAFChanges)) as WeakEventManagerForAFChanges;
				if (manager == null)
				{
					manager = new WeakEventManagerForAFChanges();
					SetCurrentManager(typeof(WeakEventManagerForAFChanges), manager);
				}
				return manager;
			}
		}

		/// <summary>
		/// The listener is held weakly, so subscribing does not keep it alive past its other
		/// references.
		/// </summary>
		public static void AddListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
		{
			CurrentManager.ProtectedAddListener(changableAFObject, listener);
		}

		public static void RemoveListener(IAFChangedEvent changableAFObject, IWeakEventListener listener)
		{
			CurrentManager.ProtectedRemoveListener(changableAFObject, listener);
		}

		/// <summary>
		/// The source is assumed to implement IAFChangedEvent; any other type makes the cast null
		/// and the subscription throws.
		/// </summary>
		protected override void StartListening(object source)
		{
			(source as IAFChangedEvent).Changed += AFObject_Changed;
		}

		protected override void StopListening(object source)
		{
			(source as IAFChangedEvent).Changed -= AFObject_Changed;
		}

		// AFObject_Changed is called very frequently from Analysis service to fire analysis configuration changed event into our callback AFObject_Changed(), e.g. while a tag is being created (which has an analysis in it).
		// Since AFObject_Changed() doesn't do anything when parent database is deleted, we can filter out event earlier.
		private void AFObject_Changed(object sender, AFChangedEventArgs e)
		{
			// Senders with no known database type are always forwarded.
			AFDatabase db;

			if (sender is AFAnalysis)
			{
				db = ((AFAnalysis)sender).Database;
			}
			else if (sender is AFAnalysisTemplate)
			{
				db = ((AFAnalysisTemplate)sender).Database;
			}
			else if (sender is AFBaseElement)
			{
				db = ((AFBaseElement)sender).Database;
			}
			else if (sender is AFElementTemplate)
			{
				db = ((AFElementTemplate)sender).Database;
			}
			else if (sender is AFCategory)
			{
				db = ((AFCategory)sender).Database;
			}
			else if (sender is AFDatabase)
			{
				db = (AFDatabase)sender;
			}
			else
			{
				db = null;
			}

			if (db != null && db.IsDeleted)
			{
				return;
			}

			DeliverEvent(sender, e);
		}
	}
}

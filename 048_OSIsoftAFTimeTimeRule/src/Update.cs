using System;
using System.Collections.Generic;
using OSIsoft.AN;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Time.TimeRule
{
	class CandidateInput
	{
		string _path;
		string _displayName;
		Natural.TriggerQuality _triggerQuality;
		IAFAttribute _attribute;
		public string Path { get { return _path; } set { _path = value; } }
		public string DisplayName { get { return _displayName; } set { _displayName = value; } }
		public Natural.TriggerQuality TriggerQuality { get { return _triggerQuality; } set { _triggerQuality = value; } }
		public IAFAttribute Attribute { get { return _attribute; } set { _attribute = value; } }
	}
	
	/// <summary>
	/// The Update time schedule updates when a value is written to any of its tags. Typically used to trigger updates when PI tags are modified.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.Guid("F0FBA2AB-D7A3-4b6f-9EE7-E2CFCE5CCB95")]
	[System.ComponentModel.Description("Update; Signs up for update events for PI tags")]
	[System.ComponentModel.Browsable(false)]
	public class Update : AFTimeRule
	{
		/// <summary>
		/// Keyed by the upper-cased point path, so the keys stay sorted and unique.
		/// HasTriggersChanged relies on that order when it compares them with a sorted fresh fetch.
		/// </summary>
		SortedList<string, SortedList<long, AFValue>> _triggerValueCache;
		int _numTriggerTags;
		
		/// <summary>
		/// Initializes a new instance of the Update class.
		/// </summary>
		public Update()
		{
			// -1 means the triggers have never been loaded; 0 means they were loaded and none were
			// found.
			_numTriggerTags = -1;
			_triggerValueCache = new SortedList<string, SortedList<long, AFValue>>();
		}

		/// <summary>
		/// Gets and caches the trigger tags based on inputs configured for the time rule.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">No trigger is configured for the time rule.</exception>
		public override void Start()
		{
			// Fetch the updated trigger list into the cache.
			InitTriggers();
			// Start fails unless at least one input resolves to a PI point, because with no
			// triggers this rule would never produce a run.
			if (_numTriggerTags < 1)
			{
				throw new System.InvalidOperationException("No trigger is configured for the time rule.");
			}
		}

		/// <summary>
		/// Stops the time rule.
		/// </summary>
		public override void Stop()
		{
		}

		/// <summary>
		/// The Update schedule can run in a continuous evaluation mode. No events are returned from this function.
		/// When a write is done to any of the configured triggers, the base class will queue up an event which will 
		/// get trigger evaluation.
		/// </summary>
		/// <returns>No events are returned.</returns>
		public override AFTimeRuleEvent GetNextEvent()
		{
			return null;
		}

		/// <summary>
		/// Has no effect for this time rule; the triggers are taken from the analysis inputs.
		/// </summary>
		/// <param name="triggers">triggers to be added.</param>
		public virtual void AddTriggers(string triggers)
		{

		}

		/// <summary>
		/// Returns the list of active triggers for the time rule.
		/// </summary>
		/// <returns>list of trigger tags configured for the schedule.</returns>
		public virtual string[] GetTriggers()
		{
			List<string> triggers = FetchTriggers();
			if (triggers.Count == 0)
			{
				return null;
			}
			string[] triggerArray = new string[triggers.Count];
			for (int i = 0; i < triggers.Count; i++)
			{
				triggerArray[i] = triggers[i];
			}
			return triggerArray;
		}

		/// <summary>
		/// Gets a declaration of the list of tags associated with this time rule.
		/// </summary>
		/// <returns>
		/// A list of the PI tag names for the triggers. If no trigger is configured, null is returned.
		/// </returns>
		public List<string> GetTriggerList()
		{
			// The lock covers both the lazy load and the copy of the keys, so callers never see a
			// cache that is only half rebuilt.
			lock (_triggerValueCache) 
			{
				if (_numTriggerTags < 0)
				{
					// Ensure the cache isn't empty
					InitTriggers();
				}
				if (_numTriggerTags == 0)
				{
					return null;
				}
				return new List<string>(_triggerValueCache.Keys);
			}
		}

		/// <summary>
		/// If the trigger tags have been changed since the time rule has started, then true is returned. This function 
		/// can be used periodically to check if the trigger tags for the running analysis instances should be updated.
		/// </summary>
		/// <returns>on true, the trigger tags have been changed and the analysis should be restarted to ensure the new 
		/// trigger tags are monitored.</returns>
		public virtual bool HasTriggersChanged()
		{
			// Before the first load there is nothing to compare against, so this reports no
			// change.
			if (_numTriggerTags < 0)
			{
				return false;
			}
			List<string> fetchedTriggers = FetchTriggers();
			List<string> cachedTriggers = new List<string>(_triggerValueCache.Keys);
			if (fetchedTriggers.Count == _numTriggerTags)
			{
				// May have the same trigger list.
				if (fetchedTriggers.Count > 0)
				{
					// The fetch returns points in input order while the cache keys are sorted, so
					// the fetched list is sorted before the two are compared item by item.
					fetchedTriggers.Sort();
				}
				for (int i = 0; i < _numTriggerTags; i++)
				{
					// The two lists hold the same number of items here. A plain ordinal compare
					// works because both sides are upper-cased paths.
					if (fetchedTriggers[i] != cachedTriggers[i])
					{
						return true;
					}
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fetch triggers from the inputs of the analysis rule.
		/// </summary>
		/// <returns>list of PIPoint trigger paths.</returns>
		protected virtual List<string> FetchTriggers() 
		{
			// Don't cache the analysis rule configuration since this might be updated at any time.
			List<string> triggers = new List<string>();
			AFAttributeList inputs = null;
			// The rule configuration is read again on every call so that edits to the analysis
			// inputs are seen.
			if (this.Analysis?.AnalysisRule != null)
			{
				inputs = this.Analysis.AnalysisRule.GetInputs();
			}
			if (inputs != null)
			{
				PopulateTriggerFromAttributes(inputs, triggers);
			}
			return triggers;
		}

		/// <summary>
		/// List candidate triggers for the input attributes. The PI points referenced by the inputs
		/// are used as the triggers.
		/// </summary>
		/// <param name="inputs">analysis rule inputs</param>
		/// <param name="triggers">resulting candidate triggers are populated into the trigger list</param>
		static void PopulateTriggerFromAttributes(AFAttributeList inputs, List<string> triggers)
		{
			// A failure on one point is logged and skipped, so the remaining inputs still
			// contribute triggers. The Contains check drops points that more than one input refers
			// to.
			foreach (PIPoint pitag in inputs.GetPIPoint())
			{
				try
				{
					if (pitag != null)
					{
						string key = GetKeyFromPIPoint(pitag);
						if (!triggers.Contains(key))
						{
							triggers.Add(key);
						}
					}
				}
				catch (Exception ex)
				{
					ANTrace.TraceError(ex);
				}
			}
		}


		/// <summary>
		/// Returns the current PI point's long path, which is used as the cache key
		/// </summary>
		/// <param name="pitag">PI Point object</param>
		/// <returns>cache key. This ensures mix of case sensitive PI servers can be handled correctly</returns>
		static string GetKeyFromPIPoint(PIPoint pitag)
		{
            // Upper-casing makes paths that differ only by case map to one key, for example
            // "\\srv\Tag1" and "\\SRV\tag1".
            return pitag.GetPath().ToUpper();
		}

		/// <summary>
		/// Helper to refresh the trigger tags and reset the cache with an entry per trigger.
		/// </summary>
		void InitTriggers()
		{
			List<string> triggers = FetchTriggers();
			lock (_triggerValueCache)
			{
				// The cache is rebuilt from scratch, so stored values for points that are no
				// longer inputs are dropped as well.
				if (_triggerValueCache.Count > 0)
				{
					_triggerValueCache.Clear();
				}
				foreach (string trigger in triggers)
				{
					_triggerValueCache.Add(trigger, new SortedList<long, AFValue>());
				}
				// Set while the lock is held, so the count always matches the number of cache
				// keys.
				_numTriggerTags = _triggerValueCache.Count;
			}
		}


	}
}

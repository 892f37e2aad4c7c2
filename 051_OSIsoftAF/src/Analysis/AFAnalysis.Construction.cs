using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using System.Linq;
using OSIsoft.AF.Data;
using System.Security;
using OSIsoft.AF.PI;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// An <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> applies a time rule and an analysis rule to a target element.
	/// </summary>
	public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
	{
		/// <summary>
		/// Updates the time rule settings from the header sent by the server and returns <c>true</c> when anything changed.
		/// </summary>
		private bool UpdateTimeRuleInfo(AFAnalysisTemplate template, dcAnalysisHeader typedHeader)
		{
			bool changed = false;
			bool reinitialize = false;

			// An empty plug-in ID in the header means the analysis carries no time rule override
			// of its own, so any local override is dropped and the rule falls back to the
			// template's.
			if (typedHeader.TimeRulePlugInID == Guid.Empty)
			{
				// A previous override is discarded entirely: the live rule is marked deleted and
				// every cached setting is cleared, so a later reload cannot reuse stale
				// configuration.
				if (_timeRuleOverridden)
				{
					SetBool(ref changed);
					if (_timeRule != null)
					{
						_timeRule.IsDeleted = true;
						_timeRule = null;
					}
					TimeRulePlugInID = Guid.Empty;
					_timeRuleConfigString = null;
					_timeRuleRawAdditionalInfo = null;
					_timeRuleMergeDuplicatedItems = false;
				}
				else if (_timeRule != null)
				{
					// Without an override the live rule belongs to the template; it is kept only
					// while the template still uses the same plug-in, otherwise it is discarded.
					if (template == null || template.TimeRulePlugIn != _timeRule.PlugIn)
					{
						SetBool(ref changed);
						_timeRule.IsDeleted = true;
						_timeRule = null;
						_timeRulePlugInOrID = null;
						_timeRuleConfigString = null;
						_timeRuleRawAdditionalInfo = null;
						_timeRuleMergeDuplicatedItems = false;
					}
					else if (!AFSupport.StringCompare(template.TimeRuleConfigString, _timeRule.ConfigString, true))
					{
						// Same plug-in but different configuration text, compared ignoring case:
						// the existing rule object is reconfigured rather than replaced, and this
						// alone is not reported as a change.
						reinitialize = true;
					}
				}
				else if (_timeRulePlugInOrID != null)
				{
					// No live rule but a plug-in or ID is still cached from an earlier override,
					// so it is cleared to match the header.
					SetBool(ref changed);
					TimeRulePlugInID = Guid.Empty;
					_timeRuleConfigString = null;
					_timeRuleRawAdditionalInfo = null;
					_timeRuleMergeDuplicatedItems = false;
				}
				// Set in every branch so the flag always mirrors the header's plug-in ID after
				// this call.
				_timeRuleOverridden = false;
			}
			else
			{
				if (_timeRuleOverridden)
				{
					// A different plug-in ID makes the old rule object unusable; it is discarded
					// and will be recreated from the new ID and configuration.
					if (typedHeader.TimeRulePlugInID != TimeRuleRawPlugInID)
					{
						SetBool(ref changed);
						if (_timeRule != null)
						{
							_timeRule.IsDeleted = true;
							_timeRule = null;
						}
						TimeRulePlugInID = typedHeader.TimeRulePlugInID;
						_timeRuleConfigString = typedHeader.TimeRuleConfigString;
					}
					else if (!AFSupport.StringCompare(_timeRuleConfigString, typedHeader.TimeRuleConfigString, true))
					{
						SetBool(ref changed);
						reinitialize = true;
						_timeRuleConfigString = typedHeader.TimeRuleConfigString;
					}
					else if (!string.IsNullOrEmpty(_timeRuleConfigString) && _timeRuleConfigString.IndexOf('%') >= 0)
					{
						reinitialize = true;
					}
				}
				else
				{
					// Switching from template-driven to overridden is always a change. The live
					// rule survives only when its plug-in matches the header and is then
					// reconfigured.
					SetBool(ref changed);
					if (_timeRule != null)
					{
						if (typedHeader.TimeRulePlugInID != TimeRulePlugInID)
						{
							_timeRule.IsDeleted = true;
							_timeRule = null;
						}
						else
						{
							reinitialize = true;
						}
					}
					TimeRulePlugInID = typedHeader.TimeRulePlugInID;
					_timeRuleConfigString = typedHeader.TimeRuleConfigString;
				}
				_timeRuleOverridden = true;
			}

			// Additional info is compared as raw arrays; the parsed form is cleared so it is
			// rebuilt from the new raw value rather than served stale.
			if (!AFSupport.ArrayCompare(_timeRuleRawAdditionalInfo, typedHeader.TimeRuleAdditionalInfo))
			{
				SetBool(ref changed);
				_timeRuleAdditionalInfo = null;
				_timeRuleRawAdditionalInfo = typedHeader.TimeRuleAdditionalInfo;
			}

			if (_timeRuleMergeDuplicatedItems != typedHeader.TimeRuleMergeDuplicateItems)
			{
				SetBool(ref changed);
				_timeRuleMergeDuplicatedItems = typedHeader.TimeRuleMergeDuplicateItems;
			}

			// StartInitializing returning false means the rule is already initializing, and the
			// reconfiguration is skipped to avoid re-entry.
			if (reinitialize && _timeRule != null && _timeRule.StartInitializing())
			{
				try
				{
					// A null local configuration with a template on the same plug-in means the
					// template's configuration applies, not an empty one.
					if (_timeRuleConfigString == null && template != null && template.TimeRulePlugInID == TimeRulePlugInID)
						_timeRule.ConfigString = template.TimeRuleConfigString;
					else
						_timeRule.ConfigString = _timeRuleConfigString;
				}
				catch
				{
					// A configuration string that cannot be applied is ignored.
				}
				finally
				{
					// Always paired with a successful StartInitializing, even when applying the
					// configuration throws, so the rule is never left stuck initializing.
					_timeRule.FinishInitializing();
				}
			}

			return changed;
		}

		/// <summary>
		/// Updates the analysis rule settings from the header sent by the server and returns <c>true</c> when anything changed.
		/// </summary>
		private bool UpdateAnalysisRuleInfo(AFAnalysisTemplate template, dcAnalysisHeader typedHeader)
		{
			bool changed = false;
			bool reinitialize = false;

			// With a template the analysis rule always comes from the template, so any locally
			// cached plug-in ID or configuration is cleared; the header's analysis rule plug-in is
			// only used when there is no template.
			if (template != null)
			{
				if (_analysisRule != null)
				{
					if (template.AnalysisRulePlugIn != _analysisRule.PlugIn)
					{
						SetBool(ref changed);
						_analysisRule.IsDeleted = true;
						_analysisRule = null;
						_analysisRulePlugInOrID = null;
						_analysisRuleConfigString = null;
					}
					else if (!AFSupport.StringCompare(template.AnalysisRuleConfigString, _analysisRule.ConfigString, true))
					{
						// Reconfiguration alone is not reported as a change.
						reinitialize = true;
					}
				}
				// Not an else-if: after the live rule is discarded above, a cached ID left by a
				// prior non-template state must still be cleared.
				if (_analysisRulePlugInOrID != null)
				{
					SetBool(ref changed);
					AnalysisRulePlugInID = Guid.Empty;
					_analysisRuleConfigString = null;
				}
			}
			else if (typedHeader.AnalysisRulePlugInID != AnalysisRuleRawPlugInID)
			{
				SetBool(ref changed);
				if (_analysisRule != null)
				{
					_analysisRule.IsDeleted = true;
					_analysisRule = null;
				}
				AnalysisRulePlugInID = typedHeader.AnalysisRulePlugInID;
				_analysisRuleConfigString = typedHeader.AnalysisRuleConfigString;
			}
			else if (!AFSupport.StringCompare(_analysisRuleConfigString, typedHeader.AnalysisRuleConfigString, true))
			{
				SetBool(ref changed);
				reinitialize = true;
				_analysisRuleConfigString = typedHeader.AnalysisRuleConfigString;
			}
			else if (!string.IsNullOrEmpty(_analysisRuleConfigString) && _analysisRuleConfigString.IndexOf('%') >= 0)
			{
				reinitialize = true;
			}

			// Variable mapping and the children flag are synced whether or not a template is
			// present.
			if (!AFSupport.StringCompare(_analysisRuleVariableMapping, typedHeader.AnalysisRuleVariableMapping, true))
			{
				SetBool(ref changed);
				_analysisRuleVariableMapping = typedHeader.AnalysisRuleVariableMapping;
			}

			if (RawAnalysisRuleHasChildren != typedHeader.HasChildAnalysisRules)
			{
				SetBool(ref changed);
				RawAnalysisRuleHasChildren = typedHeader.HasChildAnalysisRules;
			}

			// Same guarded pattern as the time rule: skipped if already initializing, failures to
			// apply are ignored, and FinishInitializing always runs.
			if (reinitialize && _analysisRule != null && _analysisRule.StartInitializing())
			{
				try
				{
					if (_analysisRuleConfigString == null && template != null && template.AnalysisRulePlugInID == AnalysisRulePlugInID)
						_analysisRule.ConfigString = template.AnalysisRuleConfigString;
					else
						_analysisRule.ConfigString = _analysisRuleConfigString;
				}
				catch
				{
					// A configuration string that cannot be applied is ignored.
				}
				finally
				{
					_analysisRule.FinishInitializing();
				}
			}

			return changed;
		}

		private void InitializeFromTemplate(AFAnalysisTemplate template, dcAnalysis data)
		{
			// A deleted template contributes nothing; categories come first, and rules are created
			// only when this analysis has an analysis rule.
			if (template != null && !template.IsDeleted)
			{
				template.CreateCategories(Categories);
				if (AnalysisRule != null)
					template.CreateAnalysisRules(AnalysisRule, data);
			}
		}

		internal static AFAnalysis CreateLoadItem(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFCollectionType collType, AFTime queryDate)
		{
			// A reference collection whose header lacks analysis detail only looks up the shared
			// instance by ID instead of building one from this header.
			if (!(header is dcAnalysisHeader) && AFSDKExtension.IsFlagSet(collType, AFCollectionType.RefCollection))
				return FindAnalysis(system, header.UniqueID, queryDate);

			// An already cached instance is reused and refreshed only when the header is newer, so
			// each ID maps to one object per query date.
			AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, header.UniqueID, true);
			if (analysis != null)
			{
				analysis.UpdateHeaderIfNewer(data, header);
				return analysis;
			}

			analysis = Create(system, database, parentCollection, data, header, queryDate);
			return analysis;
		}

		internal static void LoadReferencedObjects(PISystem system, ICollection<Guid> ids, AFTime queryDate, List<AFObject> objList = null, HashSet<Guid> idLookup = null, HashSet<Guid> idElementList = null, IList<AFAnalysis> loadedList = null, bool refreshOnly = false)
		{
			if (ids == null || ids.Count == 0)
				return;

			// IDs are fetched in pages of at most CollectionPageSize; for example 250 IDs with a
			// page size of 100 give requests of 100, 100 and 50.
			int remaining = ids.Count;
			Guid[] chunk = new Guid[Math.Min(remaining, AFGlobalSettings.CollectionPageSize)];
			IEnumerator<Guid> idEnumerator = ids.GetEnumerator();
			bool hasLoadedList = loadedList != null;
			// Elements are loaded here only when the caller did not supply its own set to collect
			// them in; otherwise the caller loads them.
			bool loadElements = idElementList == null;
			bool sponsorObjects = false;
			int loadedIndex = 0;

			// In refresh-only mode no lists are created, templates and elements are not loaded,
			// and only existing objects are reloaded.
			if (!refreshOnly)
			{
				if (!hasLoadedList)
					loadedList = new List<AFAnalysis>(ids.Count);
				if (idLookup == null)
					idLookup = new HashSet<Guid>();
				if (loadElements)
					idElementList = new HashSet<Guid>();
				if (objList == null)
				{
					// Objects created here are sponsored in the cache only when this call owns the
					// list, so a caller-supplied list is left for the caller.
					sponsorObjects = true;
					objList = new List<AFObject>();
				}
			}

			do
			{
				// The last page is shrunk to the remaining count so the enumerator is not asked
				// for more IDs than exist.
				if (remaining < chunk.Length)
					chunk = new Guid[remaining];
				if (!AFSupport.GetNextIDChunck(idEnumerator, chunk))
					break;
				remaining -= chunk.Length;

				dcAnalysis[] items;
				using (AFSerialProxy proxy = system.GetProxy(false))
				{
					items = proxy.GetAnalyses(chunk, false);
				}

				// An empty server reply skips the page; remaining has already been reduced so the
				// loop still ends.
				if (items == null || items.Length == 0)
					continue;

				if (!refreshOnly)
				{
					// Templates are loaded before analyses are created so each new analysis can
					// bind to a loaded template.
					LoadReferencedTemplates(system, items, queryDate, objList);
					if (sponsorObjects && objList.Count > 0)
						AFCache.SponsorCreated(objList);
				}

				for (int index = 0; index < chunk.Length && index < items.Length; index++)
				{
					// With a caller-supplied list, entries already filled before the current slot
					// have their targets collected first; the scan stops at the first null slot,
					// which is where this page's results go.
					if (hasLoadedList)
					{
						for (; loadedIndex < loadedList.Count; loadedIndex++)
						{
							AFAnalysis loaded = loadedList[loadedIndex];
							if (loaded == null)
								break;
							loaded.GetReferencedObjects(system, idLookup, idElementList, objList, queryDate);
						}
					}

					dcAnalysis item = items[index];
					// An empty header ID in the reply marks an ID the server no longer has;
					// replies are matched to requested IDs by position.
					if ((item?.Header?.ID ?? Guid.Empty) == Guid.Empty)
					{
						// The analysis no longer exists on the server.
						AFAnalysis deleted = system.Manager.Analyses.FindObject(queryDate, chunk[index], true);
						if (deleted != null && !deleted.IsDeleted)
						{
							if (AFETWTrace.IsCacheVerboseEnabled)
								AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] { deleted });
							deleted.IsDeleted = true;
							system.Manager.Analyses.RemoveObject(deleted, true);
							deleted.AddChangedEvent(AFChangeAction.Delete);
						}
						// The removed slot shifts later entries down, so loadedIndex is not
						// advanced and now points at the next slot.
						if (hasLoadedList)
							loadedList.RemoveAt(loadedIndex);
					}
					else
					{
						AFAnalysis analysis = system.Manager.Analyses.FindObject(queryDate, item.Header.ID, true);
						if (analysis != null)
						{
							analysis.AFTransactable.Load(item);
							if (refreshOnly)
								analysis.AfterRefresh(true);
						}
						else
						{
							analysis = Create(system, null, null, item, item.Header, queryDate);
							if (analysis == null)
							{
								if (AFETWTrace.IsCacheVerboseEnabled)
									AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, new object[] { analysis });
								// A null result comes from a security failure with no database;
								// the item is skipped and not added to any list.
								continue;
							}
						}

						if (!refreshOnly)
						{
							// A caller-supplied list is filled in place slot by slot, so its order
							// follows the requested IDs.
							if (hasLoadedList)
								loadedList[loadedIndex++] = analysis;
							else
								loadedList.Add(analysis);
							analysis.GetReferencedObjects(system, idLookup, idElementList, objList, queryDate);
						}
						objList?.Add(analysis);
					}
				}
			} while (remaining > 0);

			// Target elements are fetched in one batch after all pages, then every collected
			// object resolves its ID references to the now-loaded elements.
			if (!refreshOnly && loadElements && idElementList.Count > 0)
			{
				AFElement.LoadReferencedObjects(system, idElementList, queryDate, objList, null, false);
				foreach (AFObject obj in objList)
					obj.SetReferencedObjects(system, queryDate);
			}
		}

		private void GetReferencedObjects(PISystem system, HashSet<Guid> idLookup, HashSet<Guid> idElementList, List<AFObject> objList, AFTime queryDate)
		{
			// idLookup keeps each target from being visited twice across all analyses in the load.
			if (TargetID == Guid.Empty || idLookup.Contains(TargetID))
				return;

			if (TargetType == AFIdentity.Element || TargetType == AFIdentity.Model)
			{
				AFElement target = system.Manager.Elements.FindObject(queryDate, TargetID, true);
				idLookup.Add(TargetID);
				// Targets not yet loaded are queued for the batch element load instead of being
				// fetched one at a time.
				if (target?.IsLoaded != true)
				{
					idElementList.Add(TargetID);
					return;
				}
				if (!target.IsDeleted)
					objList?.Add(target);
			}
		}

		internal override void SetReferencedObjects(PISystem system, AFTime queryDate)
		{
			// The target is held as a Guid until resolved; it is replaced by the element only when
			// the element is found in the cache, otherwise the ID is kept.
			if (_targetOrID is Guid)
			{
				Guid targetID = (Guid)_targetOrID;
				if (targetID != Guid.Empty)
				{
					AFElement target = system.Manager.Elements.FindObject(queryDate, targetID, true);
					if (target != null)
						_targetOrID = target;
				}
			}
		}

		internal static void LoadReferencedTemplates(PISystem system, dcAnalysis[] dcItems, AFTime queryDate, List<AFObject> objList)
		{
			AFDatabase database = null;
			HashSet<Guid> templateIDs = new HashSet<Guid>();

			foreach (dcAnalysis item in dcItems)
			{
				if ((item?.Header?.ID ?? Guid.Empty) == Guid.Empty)
					continue;

				// Items usually share a database, so the database and its analysis categories are
				// looked up again only when the database ID changes between items.
				if ((database?.ID ?? Guid.Empty) != item.Header.DatabaseID)
				{
					database = system.Databases[item.Header.DatabaseID];
					// For a historical query date the database as of that time is used.
					if (database != null && queryDate < AFTime.MaxValue)
						database = database.FindDatabase(queryDate, false);
					if (database != null)
						database.AnalysisCategories.LoadIfNeeded();
				}

				Guid templateID = item.Header.TemplateID;
				if (templateID != Guid.Empty && !templateIDs.Contains(templateID))
				{
					// Only templates not already cached and loaded are requested, each ID once.
					if (!(system.Manager.AnalysisTemplates.FindObject(queryDate, templateID, true)?.IsLoaded ?? false))
						templateIDs.Add(templateID);
				}
			}

			if (templateIDs.Count > 0)
				AFAnalysisTemplate.LoadReferencedObjects(system, templateIDs, queryDate, objList, null, null, null, false);
		}

		internal AFIdentity TargetType { get; private set; }

		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.Analysis; }
		}

		internal sealed override AFName StorageForName { get; set; }

		internal override bool StorageForIsDeleted { get; set; }

		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		/// <summary>
		///  Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/>.
		/// </summary>
		[Browsable(false), Obsolete("This constructor has been replaced by 'AFAnalysis(AFDatabase)'.")]
		public AFAnalysis() : this("*")
		{
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> with the specified name. Even though this function is marked as obsolete, this is the proper way to create a new AFAnalysis object without an Analysis database. Proper initialization of
		/// certain subcollections requires the parent collection be reloaded.
		/// </summary>
		/// <param name="name">
		/// The name of the analysis.
		/// </param>
		[Browsable(false), Obsolete("This constructor has been replaced by 'AFAnalysis(AFDatabase,string)'.")]
		public AFAnalysis(string name) : this(name, null)
		{
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> with the specified name or using a template. Even though this function is marked as obsolete, this is the proper way to create a new AFAnalysis object without an Analysis database.
		/// Proper initialization of certain subcollections requires the parent collection be reloaded.
		/// </summary>
		/// <param name="name">
		/// The name of the analysis.
		/// </param>
		/// <param name="template">
		/// The template to use to create the new analysis or <c>null</c>.
		/// </param>
		[Browsable(false), Obsolete("This constructor has been replaced by 'AFAnalysis(AFDatabase,string,AFAnalysisTemplate)'.")]
		public AFAnalysis(string name, AFAnalysisTemplate template) : this(null, NewGuid(template, AFIdentity.Analysis), name, template, false)
		{
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> within the specified database.
		/// </summary>
		/// <param name="database">
		/// The database that is to contain this analysis.
		/// </param>
		public AFAnalysis(AFDatabase database) : this(database, "*")
		{
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> within the specified database including analysis name.
		/// </summary>
		/// <param name="database">
		/// The database that is to contain this analysis. Pass the value <c>null</c> to create a standalone analysis.
		/// </param>
		/// <param name="name">
		/// The name of the new analysis.
		/// </param>
		public AFAnalysis(AFDatabase database, string name) : this(database, name, null)
		{
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> within the specified database, name, and template.
		/// </summary>
		/// <param name="database">
		/// The database that is to contain this analysis. Pass the value <c>null</c> to create a standalone analysis.
		/// </param>
		/// <param name="name">
		/// The name of the new analysis.
		/// </param>
		/// <param name="template">
		/// An <see cref="AFAnalysisTemplate"/> to use to base the new analysis upon.
		/// </param>
		public AFAnalysis(AFDatabase database, string name, AFAnalysisTemplate template) : this(GetAFDatabase("database", database), NewGuid("database", database, AFIdentity.Analysis), ExpandAndValidateName(AFIdentity.Analysis, database, name, "name"), template, false)
		{
		}
		private AFStatus _status = AFStatus.Disabled;
		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> with the specified unique ID and initial name.
		/// </summary>
		/// <remarks>
		/// Internal.
		/// </remarks>
		internal AFAnalysis(AFDatabase database, Guid id, string name, AFAnalysisTemplate template, bool inLoad) : base(id)
		{
			// The name is set first because later steps, such as adding to the cache, can rely on
			// it.
			StorageForName = AFName.Create(this, name, inLoad);

			if (database != null)
				MyDatabase = database;
			if (template != null)
			{
				// A template must already belong to a database, and with an explicit database it
				// must be the same one; with none, the analysis takes the template's database.
				if (template.Database == null)
					throw new ArgumentException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, template.FriendlyName(true)), "template");
				if (database != null)
					VerifyDatabaseParameter("template", database, template);
				else
					MyDatabase = template.Database;
			}

			_transactable = new AFTransactable(this, inLoad, false);
			_security = new AFSecurity(this);

			if (!inLoad)
			{
				// A new analysis is cached and checked out before template values are copied, so
				// those edits are recorded in the open check-out.
				PISystem?.Manager.Analyses.AddObject(this, true, true);
				CheckOut();
				if (template != null)
				{
					_timeRuleMergeDuplicatedItems = template.TimeRuleMergeDuplicatedItems;
					_timeRuleRawAdditionalInfo = template.TimeRuleRawAdditionalInfo;
				}
				else
				{
					_timeRuleMergeDuplicatedItems = false;
					_timeRuleRawAdditionalInfo = null;
				}
			}

			// Sub-collections must exist before InitializeFromTemplate copies categories into
			// them.
			CreateSubCollections();

			if (!inLoad && template != null)
			{
				_templateOrID = template;
				_description = template.Description;
				InitializeFromTemplate(template, null);
			}

			if (!inLoad && database != null)
				database.AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, Identity, ID, database.ID);
		}

		/// <summary>
		/// Creates the appropriate type of AFAnalysis object based on whether it has a model target (AFModelAnalysis) or an element target 
		/// (AFAnalysis), adds this new object to the cache, and returns that object.
		/// </summary>
		/// <remarks>
		/// Internal.
		/// </remarks>
		internal static AFAnalysis Create(AFCollection parentCollection, Guid id, string name, bool hasModelTarget, bool inLoad)
		{
			AFAnalysis analysis;

			if (!hasModelTarget)
				analysis = new AFAnalysis(parentCollection, id, name, inLoad);
			else
				analysis = new AFModelAnalysis(parentCollection, id, name, inLoad);

			// If another instance with the same ID is already cached, that instance is returned
			// and this new one is discarded.
			return analysis.PISystem?.Manager.Analyses.AddObjectOrUseExisting(analysis) ?? analysis;
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> with the specified unique ID and initial name.
		/// </summary>
		/// <remarks>
		/// Internal.
		/// </remarks>
		internal AFAnalysis(AFCollection parentCollection, Guid id, string name, bool inLoad) : base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);

			_transactable = new AFTransactable(this, inLoad, false);
			_security = new AFSecurity(this);

			if (!inLoad)
			{
				CheckOut();
				CreateSubCollections();
			}
		}

		internal static AFAnalysis Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFTime queryDate)
		{
			var dcAnalysis = data as dcAnalysis;
			var header2 = header as dcAnalysisHeader;
			var hasData = dcAnalysis != null;

			AFAnalysis analysis = null;
			try
			{
				// Without an analysis-specific header only a bare loaded object is built; the
				// header's model-target flag selects the subclass otherwise.
				if (header2 == null)
				{
					analysis = new AFAnalysis(database, header.UniqueID, header.Name, null, true);
				}
				else if (!header2.HasModelTarget)
				{
					analysis = new AFAnalysis(system, header2, queryDate, hasData);
				}
				else
				{
					analysis = new AFModelAnalysis(system, header2, queryDate, hasData);
				}
			}
			catch (SecurityException)
			{
				// Without a database the failure is not reported and no analysis is returned.
				if (database == null)
					return null;

				throw;  // Report to the end-user
			}

			// A database resolved from the header takes precedence; the passed database is only a
			// fallback.
			if (analysis.MyDatabase == null)
				analysis.MyDatabase = database;

			if (parentCollection != null)
				analysis.MyParentCollection = parentCollection;

			if (hasData)
			{
				analysis.UpdateData(data, header, false, true);
			}
			else
			{
				analysis.UpdateHeader(data, header);
			}

			// Two loads racing on one ID end up sharing a single cached instance.
			return system.Manager.Analyses.AddObjectOrUseExisting(analysis);
		}

		/// <summary>
		/// Constructs a new <see cref="OSIsoft.AF.Analysis.AFAnalysis"/> from the raw header information.
		/// </summary>
		/// <remarks>
		/// Internal.
		/// </remarks>
		internal AFAnalysis(PISystem system, dcAnalysisHeader header, AFTime queryDate, bool fullLoad) : base(header.ID)
		{
			StorageForName = AFName.Create(header.Name);
			// UpdateHeader relies on the database being set, so it is resolved first.
			SetMyDatabase(system, header.DatabaseID, queryDate);            // Do this before UpdateHeader

			_transactable = new AFTransactable(this, true, fullLoad);
			_security = new AFSecurity(this);
		}

		/// <summary>
		/// Ensures collections are created so they can store formatted values
		/// that can be sent back to server during saves.
		/// </summary>
		private void CreateSubCollections()
		{
			if (_categories == null)
				_categories = new AFCategories(AFCollectionType.RefSubCollection, this);
		}

		/// <summary>
		/// Renames the analysis with the specified new notification name.
		/// </summary>
		/// <remarks>
		/// Internal.
		/// </remarks>
		internal void UpdateName(string oldNotificationName, string newNotificationName)
		{
			// Renaming applies only when the current name matches the old notification name,
			// ignoring case, which keeps this analysis in step with its notification.
			if (AFSupport.StringCompare(oldNotificationName, Name, true))
			{
				AutoCheckOut(null, false, true, true, true);
				SetMyName(newNotificationName, false, false, true);
			}
		}

		/// <summary>
		/// Prevents re-entry to loading an external shared plug-in and returns true if not already loading.
		/// Call FinishLoadingPlugIn to clear the flag.
		/// </summary>
		private bool StartLoadingPlugIn()
		{
			// Not thread-safe: it only guards against re-entry on one call path, and
			// FinishLoadingPlugIn must always follow a true return.
			if (_isLoadingPlugIn)
				return false;

			_isLoadingPlugIn = true;
			return true;
		}

		/// <summary>
		/// Clears the flag prohibiting re-entry to loading a shared plug-in.
		/// </summary>
		private void FinishLoadingPlugIn()
		{
			_isLoadingPlugIn = false;
		}

		#region IAFTransactable

		// We can't just use "event AFChangedEventHandler Changed" because we need to hook/unhook to receive events from _transactable. (Our event is "merged" with _transactable's event.)

		/// <summary>
		/// This event is raised when a document belonging to this analysis object is about to change, is changing or has changed.
		/// </summary>
		/// <remarks>
		/// IAFTransactable life cycle events.
		/// </remarks>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough]  // (immediately drops into called function anyway)
			add
			{
				_transactable.Changed += value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteAddChangedEventHandler(value);
			}
			[DebuggerStepThrough]  // (immediately drops into called function anyway)
			remove
			{
				_transactable.Changed -= value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteRemoveChangedEventHandler(value);
			}
		}
		#endregion
		#region IAFTransactable Members

		internal override AFTransactable AFTransactable      // support for IAFTransactable, private
		{
			get { return _transactable; }
		}

		bool IAFTransactable.IsSystemDefined
		{
			get { return _transactable.IsSystemDefined; }
		}

		/// <summary>
		/// Returns <c>true</c> when the analysis was created, but not yet saved.
		/// </summary>
		public bool IsNew
		{
			get { return _transactable.IsNew; }
		}

		/// <summary>
		/// Returns <c>true</c> when the analysis has been changed but those changes have never been checked in.
		/// </summary>
		public bool IsDirty
		{
			get { return _transactable.IsDirty; }
		}

		AFTime IAFTransactable.CreationDate
		{
			get { return _transactable.CreationDate; }
		}

		AFTime IAFTransactable.ModifyDate
		{
			get { return _transactable.ModifyDate; }
		}

		int IAFTransactable.RevisionNumber
		{
			get { return _transactable.RevisionNumber; }
		}

		/// <summary>
		/// Gets information on the current compatible checkout of the analysis.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo
		{
			get { return _transactable.CheckOutInfo; }
		}

		/// <summary>
		/// Saves all changes to the analysis to the server.
		/// </summary>
		public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Checks out this analysis so it may be edited.
		/// </summary>
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		/// <summary>
		/// Reverts changes made to the analysis since the last check-out.
		/// </summary>
		/// <param name="force">
		/// Whether to undo even when checked out by someone else.
		/// </param>
		public void UndoCheckOut(bool force)
		{
			// The target before the undo is passed as context so AfterUndoCheckOut can move the
			// analysis between elements.
			_transactable.UndoCheckOut(force, GetTarget(true));
		}

		/// <summary>
		/// Saves all modifications to the analysis but does not check-in the item.
		/// </summary>
		public void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Reloads this analysis from the server.
		/// </summary>
		public void Refresh()
		{
			_transactable.Refresh(false, false);
		}

		#endregion

		internal override void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
		{
			base.AfterCheckIn(updateCheckedOutItems, modifyDate);
			_updateStatus = false;

			// An auto-created analysis that is deleted is removed only from the element's loaded
			// collection, not through a normal collection delete.
			if (IsDeleted && AutoCreated)
			{
				// A virtual analysis. Remove it from the hidden analyses collection of its target element.

				var element = GetTarget(true) as AFElement;
				if (element != null && (element.IsAnalysesLoaded))
				{
					element.Analyses.RemoveOnlyInternal(this);
				}
			}
		}

		internal override void AfterApplyChanges(DateTime modifyDate)
		{
			base.AfterApplyChanges(modifyDate);
			_updateStatus = false;
		}

		internal override void AfterRefresh(bool wasUpdated)
		{
			base.AfterRefresh(wasUpdated);
			_updateStatus = false;
		}

		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

			// Undoing the analysis also undoes its notification's check-out so the two stay
			// consistent.
			var notification = GetNotification(true);
			if (notification?.CheckOutInfo != null)
				notification.UndoCheckOut(force);

			var oldTarget = context as AFElement;
			// A deleted analysis has no new target, so it is removed from the old target only.
			var newTarget = IsDeleted ? null : GetTarget(false) as AFElement;

			// In undo check-out, we don't know what the target element was before the check-out
			// So we have to check now
			if (oldTarget != newTarget)
			{
				if ((oldTarget != null) && !oldTarget.IsDeleted)
				{
					oldTarget.RemoveAnalysis(this, true);
				}

				if ((newTarget != null) && !newTarget.IsDeleted)
				{
					newTarget.AddAnalysis(this, true);
				}
			}
		}

		internal bool IsLoaded
		{
			get
			{
				return (_transactable?.IsLoaded ?? false);
			}
		}

		internal override void DeleteNewObject(AFCollectionMode mode)
		{
			if ((Database != null) && Database.IsAnalysesLoaded)
				this.DeleteNewObject(Database.Analyses, mode);
			else
				base.DeleteNewObject(mode);
		}

		[DebuggerStepThrough]  // (immediately drops into called function anyway)
		void LoadHeader(bool checkDeleted)
		{
			_transactable?.LoadHeader(checkDeleted);
		}

		[DebuggerStepThrough]  // (immediately drops into called function anyway)
		void Load()
		{
			_transactable?.Load();
		}

		internal override void ReloadParents(bool removeReference, object context)
		{
			ReloadParents(Database);
			ReloadParents(GetTarget(true) as AFElement);
		}

		internal static void ReloadParents(AFDatabase database)
		{
			if ((database != null) && (database.IsAnalysesLoaded))
				database.Analyses.ResetLastCollUpdate();
		}

		internal static void ReloadParents(AFElement target)
		{
			if (target?.IsAnalysesLoaded == true)
				target.Analyses.ResetLastCollUpdate();
		}

		internal override AFObject FindCompositionParent(bool checkedOutOnly)
		{
			// A notification owns the analysis only on systems that support notifications;
			// otherwise the base rule finds the parent.
			if (PISystem?.Supports(PISystemFeatures.Notification) == true)
			{
				//  If this analysis object belongs to a notification then the notification is the parent.
				var notification = GetNotification(true);
				if (notification != null)
					return notification;
			}

			return base.FindCompositionParent(checkedOutOnly);
		}


		#region IAFSecurable

		internal override AFSecurity AFSecurity
		{
			get { return _security; }
		}

		internal override void LoadSecurity()
		{
			LoadHeader(true);
		}

		/// <summary>
		/// Gets the security for the analysis.
		/// </summary>
		public AFSecurity Security
		{
			[DebuggerStepThrough]  // (immediately drops into called function anyway)
			get
			{
				LoadHeader(true);
				return _security;
			}
		}

		/// <summary>
		/// Returns the security of the analysis for the default security item, otherwise <c>null</c>.
		/// </summary>
		[DebuggerStepThrough]  // (immediately drops into called function anyway)
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			// Only the default security item is supported; any other item yields null rather than
			// an error.
			if (securityItem != AFSecurityItem.Default)
				return null;
			return Security;
		}

		#endregion

		#region IComparable<AFAnalysis> Members

		int IComparable<AFAnalysis>.CompareTo(AFAnalysis other)
		{
			// A null is ordered before any analysis; names compare case-insensitively in the
			// current culture.
			if (other == null)
				return 1;
			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

		#region IAFTrace Members

		/// <summary>
		/// Trace an event for this module at a given trace level.
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string message)
		{
			AFTrace.TraceEvent(this, level, message);
		}

		/// <summary>
		/// Trace an event or error for this module at a given trace level, using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
		{
			AFTrace.TraceEvent(this, level, format, args);
		}

		/// <summary>
		/// Trace an event for this module of a given duration in milliseconds.
		/// </summary>
		public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
		{
			AFTrace.TraceEvent(this, level, message, durationInMilliseconds);
		}

		/// <summary>
		/// Trace an error for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceError(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Error, format, args);
		}

		/// <summary>
		/// Trace a warning for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceWarning(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Warning, format, args);
		}

		/// <summary>
		/// Trace an informational message for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceInformation(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Information, format, args);
		}

		/// <summary>
		/// Trace a summary message for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceSummary(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Summary, format, args);
		}

		/// <summary>
		/// Trace a detailed message for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceDetail(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Detail, format, args);
		}

		/// <summary>
		/// Trace raw data for this module using the format and parameters as defined in String.Format().
		/// </summary>
		public void TraceData(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Data, format, args);
		}

		/// <summary>
		/// Determines whether the specified enumeration is set to be traced.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <returns><c>true</c> if the specified enumeration is set to be traced; otherwise, <c>false</c>.</returns>
		public bool IsTraced(AFTraceSwitchLevel level)
		{
			return AFTrace.IsTraced(level, this);
		}

		#endregion
		#region IAFTargetedObject Members

		Guid IAFTargetedObject.TemplateID
		{
			get { return TemplateID; }
		}

		AFCollectionMode IAFTargetedObject.AutoCheckOut(bool setDirty)
		{
			return AutoCheckOut(null, false, setDirty, true, true);
		}

		bool IAFTargetedObject.SetDirty(bool raiseEvents)
		{
			return SetDirty(null, raiseEvents, true);
		}

		#endregion
	}
}

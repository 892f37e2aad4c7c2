using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.Xml;
using System.Diagnostics;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Analysis
{
	public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, IAFTrace
	{
		/// <summary>
		/// Returns the columns available for a CSV export.
		/// </summary>
		/// <returns>Collection of columns</returns>
		/// <remarks>
		/// <para>Note: ImportNodeUpdate contains corresponding logic.</para>
		/// </remarks>
		static internal AFCsvColumns GetCsvColumns()
		{
			AFCsvColumns columns = GetStandardCsvColumns(true);
			// GetStandardCsvColumns may return null, so an empty collection is used in that case
			// and the analysis columns are always appended.
			if (columns == null)
				columns = new AFCsvColumns();

			if (columns != null)
			{
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, "Description", Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFAnalysis), typeof(string)));
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_TEMPLATE_COL, Properties.Resources.CSVCOL_DESC_TEMPLATE, typeof(AFAnalysis), typeof(AFAnalysisTemplate)));
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_CATEGORIES_COL, Properties.Resources.CSVCOL_DESC_CATEGORIES, typeof(AFAnalysis), typeof(AFCategories)));
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_OUTPUTTIME_COL, Properties.Resources.CSVCOL_DESC_ANALYSIS_OUTPUTTIME, typeof(AFAnalysis), typeof(string)));
				columns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_STATUS_COL, Properties.Resources.CSVCOL_DESC_ANALYSIS_STATUS, typeof(AFAnalysis), typeof(AFStatus)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_ANALYSISRULEDEFINEDBYTEMPLATE_COL, Properties.Resources.CSVCOL_DESC_ANALYSIS_ANALYSISRULEDEFINEDBYTEMPLATE, typeof(AFAnalysis), typeof(bool)));
				columns.Add(new AFCsvColumn(false, String.Empty, "AnalysisRule", Properties.Resources.CSVCOL_DESC_ANALYSIS_ANALYSISRULE, typeof(AFAnalysis), typeof(AFAnalysisRule)));
				// Rule columns follow the AnalysisRule column and time-rule columns come last.
				// ImportNodeUpdate reads these same column names, so names must be changed
				// together.
				columns.AddRange(AFAnalysisRule.GetCsvColumns());

				columns.Add(new AFCsvColumn(false, String.Empty, CSV_TIMERULEDEFINEDBYTEMPLATE_COL, Properties.Resources.CSVCOL_DESC_ANALYSIS_TIMERULEDEFINEDBYTEMPLATE, typeof(AFAnalysis), typeof(bool)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_CREATIONDATE_COL, Properties.Resources.CSVCOL_DESC_CREATIONDATE, typeof(AFAnalysis), typeof(AFTime)));
				columns.Add(new AFCsvColumn(false, String.Empty, CSV_MODIFYDATE_COL, Properties.Resources.CSVCOL_DESC_MODIFYDATE, typeof(AFAnalysis), typeof(AFTime)));

				columns.AddRange(AFTimeRule.GetCsvColumns());
				columns.SetType(typeof(AFAnalysis));
			}
			return columns;
		}


		#region Export

		/// <summary>
		///     Build the list of things to export for data servers.
		/// </summary>
		/// <param name="exportInfo">A collection of information for export.</param>
		/// <param name="includePeers">If true will include peer AF objects.</param>
		/// <param name="topLevelOnly">If true will export top level objects.</param>
		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			if (IsDeleted)
				return false;

			// When exporting top-level objects only, a targeted analysis is added only if it is
			// not already in the list and is not passed to the base class. Other analyses go
			// through the normal base handling.
			if ((topLevelOnly && this.HasTarget) ? !exportInfo.ExportListContains(this) : base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
			{
				if (exportInfo.AllReferences)
					ExportBuildListReferences(exportInfo);

				return true;
			}

			return false;
		}

		internal void ExportBuildListReferences(AFExportInfo exportInfo)
		{
			if (exportInfo.AllReferences)
			{
				// Export all categories
				if (!exportInfo.DatabaseExport)
				{
					foreach (AFCategory catDef in this.Categories)
						catDef.ExportBuildList(exportInfo, false, true);
				}

				// Export Analysis Template 
				if (this.Template != null)
					this.Template.ExportBuildList(exportInfo, false, true);

				// Export Element Template 
				if (this.CaseTemplate != null)
					this.CaseTemplate.ExportBuildList(exportInfo, false, true);

				// Export target to collect Element Templates
				var targetObject = this.Target as AFObject;
				AFElement targetElement = targetObject as AFElement;
				var targetList = this.Target as System.Collections.IList;

				// An element target goes through its own ExportBuildList override. A list target
				// is walked item by item so each item's element template is collected.
				if (targetElement != null)
					targetElement.ExportBuildList(exportInfo, false, true);
				else if (targetObject != null)
					targetObject.ExportBuildList(exportInfo, false, true);
				else if (targetList != null)
				{
					foreach (object o in targetList)
					{
						targetObject = o as AFObject;
						targetElement = targetObject as AFElement;

						if (targetElement != null)
							targetElement.ExportBuildList(exportInfo, false, true);
						else if (o != null)
							targetObject.ExportBuildList(exportInfo, false, true);
					}
				}
			}
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			var existingValueExport = exportInfo.DefaultValues;

			var csvColumns = (exportInfo.UseCSV) ? CsvColumnDictionary : null;

			// Write CSV leading columns
			if (exportInfo.UseCSV)
			{
				AFObject myTarget = this.Target as AFObject;
				if (myTarget != null)
				{
					exportInfo.ExportStringValue(CSV_PARENT_COL, myTarget.GetPath(myTarget.MyDatabase));
					exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(myTarget.ID));
				}

				exportInfo.ExportStringValue(CSV_IDENTITY_COL, this.Identity.ToString());

				var categories = this.Categories;
				if (categories != null)
					exportInfo.ExportStringValue(CSV_CATEGORIES_COL, AFCategory.BuildCategoryString(categories));

				var modifyDate = AFTransactable.ModifyDate;
				if (modifyDate != null && !modifyDate.IsEmpty)
					exportInfo.WriteElementDateTime(CSV_MODIFYDATE_COL, (DateTime)AFTransactable.ModifyDate, this.PISystem?.ServerTimeZone);

				var creationDate = AFTransactable.CreationDate;
				if (creationDate != null && !creationDate.IsEmpty)
					exportInfo.WriteElementDateTime(CSV_CREATIONDATE_COL, (DateTime)AFTransactable.CreationDate, this.PISystem?.ServerTimeZone);
			}

			// Description - Last in XSD, but it ends up looking better in the middle or CSV
			if (!String.IsNullOrEmpty(Description) || existingValueExport || Template != null && !String.IsNullOrEmpty(Template.Description))
				exportInfo.ExportStringValue("Description", Description);

			// Template
			if (Template != null)
				exportInfo.ExportStringValue(XML_TEMPLATE_COL, Template.Name);
			else if (existingValueExport)
				exportInfo.ExportStringValue(XML_TEMPLATE_COL, String.Empty);

			//	Case Template
			if (exportInfo.UseXML) {
				if (CaseTemplate != null)
					exportInfo.ExportStringValue(XML_CASETEMPLATE_COL, CaseTemplate.Name);
				else if (existingValueExport)
					exportInfo.ExportStringValue(XML_CASETEMPLATE_COL, String.Empty);
			}

			// OutputTime
			if (!String.IsNullOrEmpty(OutputTime) || existingValueExport || Template != null && !String.IsNullOrEmpty(Template.OutputTime))
				exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColumns, XML_OUTPUTTIME_COL), OutputTime);

			// Status - CSV & XML
			exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColumns, XML_STATUS_COL), Status.ToString());

			// Write CSV -> doesn't have:
			// Target, MaximumQueueSize, GroupID

			//Write-XML only
			if (exportInfo.UseXML)
			{
				if (PublishResults || existingValueExport)
					exportInfo.WriteElementBoolean(XML_PUBLISHRESULTS_COL, PublishResults);

				if (Priority != default(AFPriority) || existingValueExport)
					exportInfo.ExportStringValue("Priority", Priority.ToString());

				if (_maxQueueSize != 0 || existingValueExport)
					exportInfo.ExportStringValue(XML_MAXQUEUESIZE_COL, _maxQueueSize.ToString(exportInfo.Culture));

				// Templated analyses write any GroupID that is set. Untemplated ones write it only
				// when it is non-zero, since zero then carries no information.
				if (Template != null && _groupID.HasValue || existingValueExport || Template == null && _groupID.HasValue && (_groupID.GetValueOrDefault() != 0))
					exportInfo.ExportStringValue(XML_GROUPID_COL, GroupID.ToString(exportInfo.Culture));

				// Process collective
				LoadTarget(false, false);

				if (Target != null || exportInfo.DefaultValues)
				{
					exportInfo.ExportStartElement(XML_TARGET_COL);
					AFObject myTarget = Target as AFObject;
					AFElement elem = myTarget as AFElement;

					if (elem != null)
						elem.ExportReference(exportInfo, null);
					else if (myTarget != null)
						myTarget.ExportReference(exportInfo);
					exportInfo.ExportEndElement();
				}
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			// Export child objects.
			base.ExportChildren(exportInfo);

			if (exportInfo.UseXML)
			{
				// This data was lazy-loaded, but we need it to match the schema order.
				if (_extendedProperties == null)
					Load();

				if (_extendedProperties != null)
				{
					foreach (AFExtendedProperty child in _extendedProperties.CopyToSortedArray())
						child.Export(exportInfo);
				}

				// Now that the collections are loaded, export categories.
				foreach (AFCategory uECategory in Categories.CopyToSortedArray())
				{
					// Don't write out the category if from the template
					if (Template == null || !Template.Categories.Contains(uECategory))
						uECategory.ExportReference(exportInfo);
				}

				if (!exportInfo.NoReferences)
				{
					// Export Analysis Rules if this is defined and not defined by the template
					if (IsAnalysisRuleDefined && !HasTemplate)
						AnalysisRule.Export(exportInfo);

					// Export Time Rules if defined and not defined by the template
					if (IsTimeRuleDefined && !IsTimeRuleDefinedByTemplate && this.TimeRulePlugIn != null) {
						const string timeRuleEncoder = "AFTimeRule";
						exportInfo.ExportStartElement(timeRuleEncoder);
						this.TimeRulePlugIn.ExportReference(exportInfo);

						if (!String.IsNullOrEmpty(TimeRuleConfigString) || exportInfo.DefaultValues)
							exportInfo.ExportStringValue("ConfigString", InternalExportTimeRuleConfigString(exportInfo));

						exportInfo.ExportEndElement();
					}

					// Export Analysis cases if we aren't filtering everything out
					if (exportInfo.StartTime < AFTime.MaxValue)
						ExportCases(exportInfo);
				}
			}
			else
			if (exportInfo.UseCSV)
			{
				// Analysis rule
				var analysisRuleDefinedByTemplate = false;
				var analysisRule = string.Empty;
				if (this.IsAnalysisRuleDefined)
				{
					// A defined rule counts as coming from the template whenever a template
					// exists. Without a rule, the flag is false and the rule name is empty.
					analysisRuleDefinedByTemplate = this.HasTemplate;
					analysisRule = this.AnalysisRulePlugIn?.Name;
				}

				exportInfo.WriteElementBoolean(CSV_ANALYSISRULEDEFINEDBYTEMPLATE_COL, analysisRuleDefinedByTemplate);
				if (!string.IsNullOrEmpty(analysisRule))
					exportInfo.ExportStringValue("AnalysisRule", analysisRule);

				exportInfo.ExportStringValue("AnalysisRuleConfigString", InternalExportAnalysisRuleConfigString(exportInfo));
				exportInfo.ExportStringValue("AnalysisRuleVariableMapping", InternalExportVariableMapping(exportInfo));

				var timeRule = string.Empty;
				if (this.IsTimeRuleDefined)
					timeRule = this.TimeRulePlugIn?.Name;
				if (!string.IsNullOrEmpty(timeRule))
					exportInfo.ExportStringValue("TimeRule", timeRule);
				
				exportInfo.WriteElementBoolean(CSV_TIMERULEDEFINEDBYTEMPLATE_COL, this.IsTimeRuleDefinedByTemplate);
				if (!string.IsNullOrEmpty(TimeRuleConfigString) || exportInfo.DefaultValues)
					exportInfo.ExportStringValue("TimeRuleConfigString", InternalExportTimeRuleConfigString(exportInfo));

				// The analysis row must be finished before any extended property or child rule
				// rows are written, since those rows follow their parent.
				exportInfo.ExportFinishCurrentLine(this);

				// Write Extended Properties
				if (exportInfo.IsExportingType(typeof(IDictionary)))
				{
					if (_extendedProperties == null)
						Load();

					if (_extendedProperties != null)
					{
						foreach (AFExtendedProperty extendedProperty in _extendedProperties.CopyToSortedArray())
							extendedProperty.Export(exportInfo);
					}
				}

				// Write Analysis Rule Variables - this will end up recursed a maximum of 1 level deep due to AnalysisRule design.
				if (exportInfo.IsExportingType(typeof(AFAnalysis)))
				{
					if (exportInfo.ContainsExportHeading(CSV_ANALYSISRULEDEFINEDBYTEMPLATE_COL) ||
						exportInfo.ContainsExportHeading("AnalysisRule") ||
						exportInfo.ContainsExportHeading("AnalysisRuleConfigString") ||
						exportInfo.ContainsExportHeading("AnalysisRuleVariableMapping"))
					{
						// CurrentParent is swapped to this analysis so that child rule rows refer
						// to it, and restored in finally even if a child export throws.
						var parentTemp = exportInfo.CurrentParent;

						try
						{
							exportInfo.CurrentParent = this;

							if (AnalysisRuleHasChildren)
							{
								foreach (AFAnalysisRule child in this.AnalysisRule.AnalysisRules)
									child.Export(exportInfo);
							}
						}
						finally
						{
							exportInfo.CurrentParent = parentTemp;
						}
					}
				}
			}
		}

		private string InternalExportVariableMapping(AFExportInfo exportInfo)
		{
			string retVal;
			if (exportInfo.SimplifiedConfigStrings)
			{
				if (!string.IsNullOrEmpty(AnalysisRuleVariableMapping))
					retVal = AnalysisRule?.SimplifiedVariableMapping;
				else
					retVal = Template?.AnalysisRule?.SimplifiedVariableMapping;
				// In simplified CSV exports with a template, a non-empty mapping is replaced by
				// the defined-by-template marker, which import recognises and skips.
				if (exportInfo.UseCSV && (this.Template != null) && !string.IsNullOrEmpty(retVal))
					retVal = OSIsoft.AF.Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE;
			}
			else if (!string.IsNullOrEmpty(AnalysisRuleVariableMapping))
				retVal = AnalysisRuleVariableMapping;
			else
				retVal = Template?.AnalysisRuleVariableMapping;
			return retVal ?? String.Empty;
		}

		private string InternalExportAnalysisRuleConfigString(AFExportInfo exportInfo)
		{
			string retVal;
			if (exportInfo.SimplifiedConfigStrings)
			{
				retVal = AnalysisRule?.SimplifiedConfigString;
				if (exportInfo.UseCSV && (this.Template != null) && !string.IsNullOrEmpty(retVal))
					retVal = OSIsoft.AF.Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE;
			}
			else
				retVal = AnalysisRuleConfigString;
			return retVal ?? String.Empty;
		}

		private string InternalExportTimeRuleConfigString(AFExportInfo exportInfo)
		{
			string retVal;
			if (exportInfo.SimplifiedConfigStrings)
			{
				retVal = TimeRule?.SimplifiedConfigString;
			}
			else
			if (exportInfo.UseCSV && exportInfo.DefaultValues)
			{
				retVal = this.TimeRule?.ConfigString;
			}
			else
			{
				retVal = this.TimeRuleConfigString;
			}
			return retVal ?? String.Empty;
		}


		private void ExportCases(AFExportInfo exportInfo)
		{
			bool hasMoreCases = true;
			const int REQUEST_SIZE = 10000;
			int startAt = 0;

			var searchMode = AFSearchMode.Inclusive;
			// When the export window ends within the last day, the search excludes the end time,
			// so cases still being written at the end of the window are not picked up.
			if (exportInfo.EndTime.UtcTime > AFTime.Now.UtcTime.AddDays(-1))
			{
				searchMode = AFSearchMode.StartInclusive;
			}

			using (var caseSearch = new AFCaseSearch(Database, "Export Cases",
				searchMode, exportInfo.StartTime, exportInfo.EndTime, new AFSearchFilterToken[]{
													new AFSearchFilterToken(AFSearchFilter.Analysis, GetPath(Database), AFSearchOperator.Equal),
													new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal)
												})
			)
			{
				caseSearch.CacheTimeout = TimeSpan.FromMinutes(5);

				while (hasMoreCases)
				{
					// This returns all results up to REQUEST_SIZE so counting should be reliable
					var cases = caseSearch.FindObjects(startAt, false, REQUEST_SIZE);

					// Take batch of cases, Load them all as a unit and export.  Iterating over query causes load of single cases (very slow)
					var resultHolder = new AFNamedCollectionList<AFCase>(AFIdentity.Case);
					var iter = 0;
					foreach (var current in cases)
					{
						resultHolder.Add(current);
						iter++;
						// avoid constructor that takes an IEnumerable because it just calls Add() anyway
						if (iter >= REQUEST_SIZE)
							break;
					}
					// A batch shorter than REQUEST_SIZE means the search is exhausted. A full
					// batch of exactly 10000 always triggers one more request, which ends the loop
					// by coming back empty.
					hasMoreCases = (resultHolder.Count > 0) && !(resultHolder.Count < REQUEST_SIZE);
					// Paging advances by the number actually received, so the next FindObjects
					// call starts right after the last case of this batch.
					startAt += resultHolder.Count;

					if (resultHolder.Count > 0)
					{
						// The batch is split into parts that are loaded one after another.
						// Dropping resultHolder and each cacheParts entry before processing means
						// that only one part of loaded cases needs to stay reachable at a time.
						var cacheParts = resultHolder.Chunkify(5);
						resultHolder.Clear();
						resultHolder = null;

						for (int i = 0; i < cacheParts.Length; i++)
						{
							var cacheItems = cacheParts[i];
							// causes the underlying collection to no longer hold onto the item we will process
							cacheParts[i] = null;
							if (cacheItems.Count > 0)
							{
								// All cases in a part are loaded in one call before they are
								// exported. Exporting them one by one would load each case
								// separately.
								AFCase.LoadCases(cacheItems);

								foreach (AFCase cachedCase in cacheItems)
									cachedCase.Export(exportInfo);
							}
						}
					}
				}
			}
		}

		#endregion Export

		#region Import

		/// <summary>
		/// Updates source with values from a list of proposed changes.
		/// </summary>
		/// <param name="importInfo">Import information used to track the status of imports and other state.</param>
		/// <param name="newName">The new name for this node.</param>
		/// <param name="nodeValues">A list of properties to be updated in the source node.</param>
		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			this.ReloadParents(false, null);

			try
			{
				Name = newName;

				StringDictionary csvColumns = (importInfo.UseCSV) ? CsvColumnDictionary : null;

				// Description
				string propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, "Description")] as string;
				if (propertyValue != null)
					this.Description = propertyValue;

				// Template
				propertyValue = nodeValues[XML_TEMPLATE_COL] as string;
				if (!string.IsNullOrEmpty(propertyValue))
				{
					var template = Database.AnalysisTemplates[propertyValue];
					
					// An unknown analysis template always aborts the update of this object,
					// whatever the progress handler returns.
					if (template == null)
					{
						Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ANALYSIS_TEMPLATE_NOT_FOUND, propertyValue, this.FriendlyName(true, false)));
						importInfo.RaiseProgressEvent(this, ex, true);
						return;
					}
					else
					if (importInfo.UseCSV && (this.Template == null || !string.Equals(propertyValue, this.Template.Name, StringComparison.OrdinalIgnoreCase)))	// reset not supported
					{
						Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANT_CHANGE_ANALYSIS_TEMPLATE, this.FriendlyName(true, false), propertyValue));
						importInfo.RaiseProgressEvent(this, ex, true);
						return;
					}
				}

				// Case Template
				if (importInfo.UseXML)
				{
					propertyValue = nodeValues[XML_CASETEMPLATE_COL] as string;
					if (!string.IsNullOrEmpty(propertyValue))
					{
						this.CaseTemplate = Database.ElementTemplates[propertyValue];

						if (this.CaseTemplate == null && !string.IsNullOrEmpty(propertyValue))
						{
							Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, propertyValue, this.FriendlyName(true, false)));
							// An unknown case template leaves CaseTemplate as null. The import
							// continues unless the progress handler returns true.
							if (importInfo.RaiseProgressEvent(this, ex, true))
								return;
						}
					}
				}

				// If we don't want to disable things then update the status, otherwise set the status below
				if (importInfo.UseCSV || !importInfo.DisableNewAnalysesAndNotifications)
				{
					propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, XML_STATUS_COL)] as string;
					if (propertyValue != null)
					{
						try
						{
							AFStatus status = (AFStatus)Enum.Parse(typeof(AFStatus), propertyValue, true); // ignores case
							this.Status = status;
						}
						catch (Exception ex)
						{
							Exception ex2 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_STATUS_ENUM_NOT_RECOGNIZED, propertyValue, this.FriendlyName(true, false)), ex);
							if (importInfo.RaiseProgressEvent(this, ex2, true))
								return;
						}
					}
				}
				// Disable New Analyses and Notifications
				else if (importInfo.UseXML && importInfo.DisableNewAnalysesAndNotifications && this.IsNew)
					this.Status = AFStatus.Disabled;

				// Write-XML only
				if (importInfo.UseXML)
				{
					propertyValue = nodeValues[XML_PUBLISHRESULTS_COL] as string;
					if (propertyValue != null)
						this.PublishResults = importInfo.ReadBoolean(propertyValue);

					propertyValue = nodeValues["Priority"] as string;
					if (propertyValue != null)
					{
						try
						{
							AFPriority priority = (AFPriority)Enum.Parse(typeof(AFPriority), propertyValue, true); // ignores case

							Priority = priority;
						}
						catch (Exception ex)
						{
							Exception ex2 = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PRIORITY_ENUM_NOT_RECOGNIZED, propertyValue, this.FriendlyName(true, false)), ex);
							if (importInfo.RaiseProgressEvent(this, ex2, true))
								return;
						}
					}

					propertyValue = nodeValues[XML_MAXQUEUESIZE_COL] as string;
					if (propertyValue != null)
						this.MaximumQueueSize = Convert.ToInt32(propertyValue, CultureInfo.InvariantCulture);
				}

				propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, XML_GROUPID_COL)] as string;
				if (!string.IsNullOrEmpty(propertyValue))
					GroupID = Convert.ToInt16(propertyValue, CultureInfo.InvariantCulture);

				propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, XML_OUTPUTTIME_COL)] as string;
				if (propertyValue != null)
					this.OutputTime = propertyValue;


				// Check if they have notification, not the analysis status before we set the target, because when we set the target it might auto-enable notifications.
				bool hadNotification = !this.HasNotification;

				// for CSV import via paste-clobbering target may be present, but have resolved to an empty target name.
				// This will set the target to null and throw an immutableException, not sure that there is anyway to set
				// this attribute of an analysis without actually setting a target anyway.
				if (nodeValues[XML_TARGET_COL] is AFBaseElement)
					AssignTarget((nodeValues[XML_TARGET_COL] as AFBaseElement), hadNotification);
				else if (importInfo.UseXML)
				{
					propertyValue = nodeValues[XML_TARGET_COL] as string;
					if (propertyValue != null)
					{
						string temp = propertyValue;

						// ReadString output is used only for the "." comparison. An empty result
						// falls back to the raw value.
						propertyValue = AFImportInfo.ReadString(propertyValue);
						if (String.IsNullOrEmpty(propertyValue))
							propertyValue = temp;
						// A target of "." stands for the object being exported and is replaced by
						// importInfo.ExportedObjectName. Any other value is passed to ReadTarget
						// exactly as it was in the file, not in its decoded form.
						if (String.Equals(propertyValue, ".", StringComparison.OrdinalIgnoreCase))
							propertyValue = importInfo.ExportedObjectName;
						else
							propertyValue = temp;

						AFObject target = AFImportInfo.ReadTarget(propertyValue, this);
						AssignTarget(target, hadNotification);
					}
				}

				// Only applicable for AF 1.0 schema path
				if (importInfo.IsAF1Schema || importInfo.UseCSV)
				{
					// Analysis Rule
					propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, "AnalysisRule")] as string;
					if (propertyValue != null)
					{
						if (propertyValue.Length > 0)
						{
							if (importInfo.UseCSV && string.Equals(propertyValue, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
							{
								var progressEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_CANNOT_RESET_ANALYSIS_RULE, this.FullPathName(AFEncodeType.FriendlyName, this.Database, false, false)));
								importInfo.RaiseProgressEvent(this, progressEvent);
							}
							else
							{
								var plugIn = this.PISystem.AnalysisRulePlugIns[propertyValue];
								if (plugIn == null && propertyValue.Length > 0)
								{
									Exception ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND, propertyValue, this.FriendlyName(true, false)));
									importInfo.RaiseProgressEvent(this, ex, true);
									return;
								}

								// This is necessary to create the v1 facade to avoid null pointer exceptions in places we can't intercept null (e.g. AnalysisRulePlugIn = this.PISystem.Analysis...(propertyValue)
								if (plugIn != null && plugIn.CompatibilityVersion <= 2)
									ApplyChanges();		// Will use this.AnalysisRulePlugIn and it should match propertyValue

								this.AnalysisRulePlugIn = plugIn;
							}
						}
						else
							this.AnalysisRulePlugIn = null;
					}

					// Analysis Rule Configuration String
					AFAnalysisRule analysisRule = null;
					propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, XML_ANALYSISRULECONFIG_V1_COL)] as string;
					if (propertyValue != null)
					{
						analysisRule = this.AnalysisRule;

						if (analysisRule != null)
						{
							// In CSV, the defined-by-template marker means the value comes from
							// the template, so the rule's config string is left untouched.
							if (!importInfo.UseCSV || !string.Equals(propertyValue, OSIsoft.AF.Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE, StringComparison.OrdinalIgnoreCase))
							{
								// Only allow setting of the simplified config string if there's no Template and the PISystem's SimplifiedAnalysisConfigs are enabled.
								if (this.HasTemplate || !this.PISystem.ConfigStringValidationEnabled)
									analysisRule.ConfigString = propertyValue;	// Not actually validated
								else
									analysisRule.SimplifiedConfigString = propertyValue;
							}
						}
					}

					// V1 Only: AF 2.0 XML imports don't have VariableMapping
					if (importInfo.UseCSV)		// In 1.0 path VariableMapping was an extended property
					{
						propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, "VariableMapping")] as string;
						if (propertyValue != null)
						{
							if (analysisRule == null)
								analysisRule = this.AnalysisRule;

							if (analysisRule != null)
							{
								if (!string.Equals(propertyValue, OSIsoft.AF.Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE, StringComparison.OrdinalIgnoreCase))
								{
									// Only allow setting of the simplified config string if there's no Template and the PISystem's SimplifiedAnalysisConfigs are enabled.
									if (this.HasTemplate || !this.PISystem.ConfigStringValidationEnabled)
										analysisRule.VariableMapping = propertyValue;	// Not actually validated
									else
										analysisRule.SimplifiedVariableMapping = propertyValue;
								}
							}
						}
					}

					// TimeRule
					bool skipConfigString = false;
					propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, "TimeRule")] as string;
					if (propertyValue != null)
					{
						if (propertyValue.Length > 0)
						{
							if (importInfo.UseCSV && string.Equals(propertyValue, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
							{
								if (this.Template != null)
								{
									var progressEvent = new AFProgressEventArgs(AFProgressStatus.InProgress, Identity, Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_RESETTING_TIMERULE_TO_TEMPLATE, this.FullPathName(AFEncodeType.FriendlyName, this.Database, false, false)));
									importInfo.RaiseProgressEvent(this, progressEvent);

									// With this we can ignore the TimeRuleConfigString (doesn't exist in CSV but we can play it safe).
									this.TimeRulePlugIn = null;		// This null's out the children (they become immutable when TimeRulePlugIn is non-null)
									skipConfigString = true;
								}
								else
								{
									// Reset-to-template is only possible when a template exists.
									// Without one, this is reported, and import continues unless
									// the progress handler asks to stop.
									Exception ex = new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_IMPORT_NO_ANALYSIS_TEMPLATE_TO_RESET);
									if (importInfo.RaiseProgressEvent(this, ex, true))
										return;
								}
							}
							else
							{
								var plugIn = this.PISystem.TimeRulePlugIns[propertyValue];
								if (plugIn == null && propertyValue.Length > 0)
								{
									Exception ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TIMERULE_NOT_FOUND, propertyValue, this.FriendlyName(true, false)));
									importInfo.RaiseProgressEvent(this, ex, true);
									return;
								}

								this.TimeRulePlugIn = plugIn;
							}
						}
						else
							this.TimeRulePlugIn = null;
					}

					if (!skipConfigString)
					{
						propertyValue = nodeValues[AFCsvColumn.GetColumnName(csvColumns, XML_TIMERULECONFIG_V1_COL)] as string;
						if (propertyValue != null)
						{
							var timeRule = this.TimeRule;

							if (timeRule != null)
							{
								if (this.PISystem.ConfigStringValidationEnabled)
									timeRule.SimplifiedConfigString = propertyValue;
								else
									timeRule.ConfigString = propertyValue;
							}
						}
					}
				}

				// Categories
				if (importInfo.UseCSV)
				{
					propertyValue = nodeValues[CSV_CATEGORIES_COL] as string;
					// Categories of a templated analysis come from the template, so CSV category
					// values are ignored in that case.
					if (propertyValue != null && !this.HasTemplate)
						this.Categories.ImportCategories(importInfo, propertyValue);
				}
			}
			catch (Exception ex)
			{
				// Only exceptions that AFImportInfo considers catchable become progress events.
				// Anything else propagates to the caller.
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return;
				}
				else throw;
			}
		}

		#endregion Import
	}
}

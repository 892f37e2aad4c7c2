/*
 * Exports a database's transfers, analysis templates, analyses and notifications, and imports the
 * database's own name, description and security settings. Each export helper finds the objects to
 * export, splits them into small chunks, bulk-loads each chunk and then calls Export on every
 * object in it. For transfers, a server compatibility check picks between paging a transfer search
 * by offset and walking a start-time-sorted query forward by time. The import helper updates the
 * name and description, then hands the node values to each security item's ImportXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
	/// <summary>
	/// Represents a component collection of other AF objects.
	/// </summary>
	public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
	{
		#region Export Helpers

		private void ExportChildTransfers(AFExportInfo exportInfo)
		{
			// Nothing is exported unless the server supports transfers and the export has a start
			// time below AFTime.MaxValue.
			if (this.PISystem.Supports(PISystemFeatures.Transfer))
			{
				if (exportInfo.StartTime < AFTime.MaxValue)
				{
					foreach (AFElementTemplate template in this.ElementTemplates)
					{
						// One pass runs for each template that creates AFTransfer instances. The
						// final null pass picks up root transfers with no such template.
						if (template.InstanceType == typeof(AFTransfer))
							ExportChildTransfersForTemplate(exportInfo, template);
					}

					ExportChildTransfersForTemplate(exportInfo, null);
				}
			}
		}

		private void ExportChildTransfersForTemplate(AFExportInfo exportInfo, AFElementTemplate template)
		{
			// Servers at or above this compatibility number support AFTransferSearch paging. Older
			// ones fall back to time-based batching.
			if (PISystem.ServerCompatibilityNumber >= 2800050)
			{
				ExportChildTransfersForTemplateWithTransferSearch(exportInfo, template);
			}
			else
			{
				ExportChildTransfersForTemplateWithoutTransferSearch(exportInfo, template);
			}
		}

		private void ExportChildTransfersForTemplateWithTransferSearch(AFExportInfo exportInfo, AFElementTemplate template)
		{
			bool shouldContinue = true;
			const int chunkSize = 10000;
			int skip = 0;

			IList<AFSearchTokenBase> searchInfo = new List<AFSearchTokenBase>(1);
			// With no template, the search filters on an empty Template value. Chunkify then keeps
			// only the root transfers that have no transfer template.
			if (template == null)
				searchInfo.Add(new AFSearchFilterToken(AFSearchFilter.Template, String.Empty, AFSearchOperator.Equal));
			else
				searchInfo.Add(new AFSearchFilterToken(AFSearchFilter.TemplateName, template.Name, AFSearchOperator.Equal));

			using (AFTransferSearch search = new AFTransferSearch(this, "Export Transfers", AFSearchMode.Overlapped, exportInfo.StartTime, exportInfo.EndTime, searchInfo))
			{
				// The cache timeout keeps the server-side result set alive while the loop pages
				// through it with increasing skip values.
				search.CacheTimeout = TimeSpan.FromMinutes(10);

				while (shouldContinue)
				{
					IEnumerable<AFTransfer> enumerableResults = search.FindObjects(skip, false, chunkSize);
					IList<AFTransfer> transfers = new List<AFTransfer>(chunkSize);

					int count = 0;
					foreach (AFTransfer transfer in enumerableResults)
					{
						transfers.Add(transfer);
						count++;
						if (count >= chunkSize)
							break;
					}

					// Paging stops on the first short or empty page. For example, 23000 hits give
					// pages of 10000, 10000 and 3000, and the loop ends after the third.
					shouldContinue = (transfers.Count > 0) && (transfers.Count >= chunkSize);
					skip += transfers.Count;

					if (transfers.Count > 0)
					{
						// Groups of 100 let LoadTransfers fetch each group in one call. Nulling
						// the list and each chunk slot drops references as export goes on.
						IList<AFTransfer>[] chunks = ChunkifyTransfersWithTemplateFilter(100, 0, transfers, template);
						transfers.Clear();
						transfers = null;

						for (int i = 0; i < chunks.Length; i++)
						{
							IList<AFTransfer> transferCollection = chunks[i];
							chunks[i] = null;
							// Chunks can be partly filled or empty when the template filter
							// rejects transfers, so empty ones are skipped.
							if (transferCollection.Count > 0)
							{
								AFTransfer.LoadTransfers(transferCollection);
								foreach (AFTransfer transfer in transferCollection)
									transfer.Export(exportInfo);
							}
						} // for (int i = 0; i < chunks.Length; i++)
					} // if (transfers.Count > 0)
				} // while (shouldContinue)
			}
		}

		private void ExportChildTransfersForTemplateWithoutTransferSearch(AFExportInfo exportInfo, AFElementTemplate template)
		{
			bool shouldContinue = true;
			const int chunkSize = 10000;
			int searchTotalCountCap = 0;
			int startingTransfersFromSameTime = 0;

			AFTime newStartTime = exportInfo.StartTime;
			AFSearchMode nextSearchMode = AFSearchMode.Overlapped;

			while (shouldContinue)
			{
				// Results come sorted by ascending start time. The limit grows by the number of
				// transfers already exported at the previous batch's last start time, so a full
				// batch still yields chunkSize new transfers.
				AFNamedCollectionList<AFTransfer> transfers = AFTransfer.FindTransfers(this, nextSearchMode, newStartTime, exportInfo.EndTime, null, null, null, null, template, AFSortField.StartTime, AFSortOrder.Ascending, chunkSize + searchTotalCountCap);
				shouldContinue = transfers.Count >= (chunkSize + searchTotalCountCap);
				// After the first query, searches use start-inclusive mode from the last start
				// time seen, so transfers at that exact time are returned again.
				nextSearchMode = AFSearchMode.StartInclusive;
				if (shouldContinue)
				{
					newStartTime = transfers[transfers.Count - 1].StartTime;
					startingTransfersFromSameTime = 1;
					// Counts how many transfers at the end of the batch share its last start time.
					// For example, if the last 3 share time T, the next query starts at T with
					// limit 10003.
					for (int i = transfers.Count - 2; i >= 0; i--)
					{
						if (transfers[i].StartTime != newStartTime)
							break;
						startingTransfersFromSameTime++;
					}
				}

				if (transfers.Count > 0)
				{
					// The skip argument drops the leading transfers that were already exported at
					// the repeated start time. In the example above, the first 3 results are
					// skipped, leaving 10000 new ones in chunks of 10.
					IList<AFTransfer>[] chunks = ChunkifyTransfersWithTemplateFilter(10, searchTotalCountCap, transfers, template);
					transfers.Clear();
					transfers = null;

					for (int i = 0; i < chunks.Length; i++)
					{
						IList<AFTransfer> transferCollection = chunks[i];
						chunks[i] = null;
						if (transferCollection.Count > 0)
						{
							AFTransfer.LoadTransfers(transferCollection);
							foreach (AFTransfer transfer in transferCollection)
								transfer.Export(exportInfo);
						}
					} // for (int i = 0; i < chunks.Length; i++)

					// If a whole batch shares one start time, skipping would never make progress.
					// The start is moved 4 ms later and an error progress event is raised, so
					// transfers inside that gap are not exported.
					if (startingTransfersFromSameTime >= chunkSize)
					{
						//The low possibility that we find 10,000 transfers exactly at the same time and we need to continue searching
						newStartTime = new AFTime(newStartTime.UtcTime.AddMilliseconds(4d));
						startingTransfersFromSameTime = 0;
						if (exportInfo.HasEventHandler)
						{
							AFProgressEventArgs eventArgs = new AFProgressEventArgs(AFProgressStatus.HasError, AFIdentity.Transfer, this.ID, AFSupport.FormatString(Properties.Resources.ERR_SIZE_OF_COLLECTION_TOO_LARGE, chunkSize));
							exportInfo.RaiseProgressEvent(this, eventArgs);
						}
					}
					searchTotalCountCap = startingTransfersFromSameTime;
				} // if (transfers.Count > 0)
			} // while (shouldContinue)
		}

		/// <summary>
		/// Splits the transfers after the first skip entries into lists of chunkSize, keeping only
		/// those that match the template rule. Returns null for an empty input.
		/// </summary>
		private static IList<AFTransfer>[] ChunkifyTransfersWithTemplateFilter(int chunkSize, int skip, IList<AFTransfer> transfers, AFElementTemplate template)
		{
			int searchCount = transfers.Count;
			if (searchCount <= 0)
				return null;
			// The chunk count covers every unskipped entry. For example, 25 entries with skip 0
			// and size 10 give 1 + 24/10 = 3 chunks, and 10003 entries with skip 3 give 1 +
			// 9999/10 = 1000.
			int total = 1 + (searchCount - (skip + 1)) / chunkSize;

			IList<AFTransfer>[] chunks = new IList<AFTransfer>[total];
			for (int i = 0; i < total; i++)
				chunks[i] = new List<AFTransfer>(chunkSize);

			int group = 0;
			int index = 0;
			int searchIndex = 0;
			foreach (AFTransfer transfer in transfers)
			{
				if (searchIndex >= skip)
				{
					if (template != null && transfer.Template == template)
					{
						chunks[group].Add(transfer);
						// Only accepted transfers advance index, so a chunk is filled completely
						// before group moves on. Filtering can leave the trailing chunks empty.
						index = (index + 1) % chunkSize;
						if (index == 0)
							group++; // move to next group
					}
					else if (template == null && transfer.IsRoot && (transfer.Template == null || transfer.Template.InstanceType != typeof(AFTransfer)))
					{
						chunks[group].Add(transfer);
						index = (index + 1) % chunkSize;
						if (index == 0)
							group++; // move to next group
					}
				}
				searchIndex++;
			}

			return chunks;
		}

		private void ExportChildAnalysisTemplates(AFExportInfo exportInfo)
		{
			if (this.PISystem.Supports(PISystemFeatures.Analysis))
			{
				if (this.AnalysisTemplates.Count > 0)
				{
					IList<AFAnalysisTemplate>[] chunks = null;
					AFNamedCollectionList<AFAnalysisTemplate> rootTemplates = new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate);
					foreach (AFAnalysisTemplate template in this.AnalysisTemplates)
					{
						// Only templates with neither a notification template nor a target are
						// exported here.
						if (!template.HasNotificationTemplate && !template.HasTarget)
							rootTemplates.Add(template);
					}
					chunks = rootTemplates.Chunkify(100);
					for (int i = 0; i < chunks.Length; i++)
					{
						IList<AFAnalysisTemplate> templateCollection = chunks[i];
						chunks[i] = null;
						AFAnalysisTemplate.LoadAnalysisTemplates(templateCollection);
						foreach (AFAnalysisTemplate template in templateCollection)
							template.Export(exportInfo);
					} // for (int i = 0; i < chunks.Length; i++)
				} // if (this.AnalysisTemplates.Count > 0)
			} // if (this.PISystem.Supports(PISystemFeatures.Analysis))
		}

		private void ExportChildAnalyses(AFExportInfo exportInfo)
		{
			if (this.PISystem.Supports(PISystemFeatures.Analysis))
			{
				AFNamedCollectionList<AFAnalysis> analyses = new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis);
				// The search is filtered on Sandbox true and sorted by name ascending.
				using (AFAnalysisSearch search = new AFAnalysisSearch(this, String.Empty, new AFSearchFilterToken[] { new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal), new AFSearchFilterToken(AFSearchFilter.NameSorting, AFSortField.Name.ToString(), AFSearchOperator.Equal), new AFSearchFilterToken(AFSearchFilter.NameSortingOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal) }))
				{
					foreach (AFAnalysis analysis in search.FindObjects(0, false, 0))
					{
						// An analysis is kept if it has no notification and either has no target
						// or is a model analysis.
						if (!analysis.HasNotification && (!analysis.HasTarget || analysis is AFModelAnalysis))
							analyses.Add(analysis);
					}
				}

				if (analyses.Count > 0)
				{
					IList<AFAnalysis>[] chunks = analyses.Chunkify(100);
					analyses.Clear();
					analyses = null;
					for (int i = 0; i < chunks.Length; i++)
					{
						IList<AFAnalysis> analysisCollection = chunks[i];
						chunks[i] = null;
						AFAnalysis.LoadAnalyses(analysisCollection);
						foreach (AFAnalysis analysis in analysisCollection)
							analysis.Export(exportInfo);
					} // for (int i = 0; i < chunks.Length; i++)
				} // if (analyses.Count > 0)
			} // if (this.PISystem.Supports(PISystemFeatures.Analysis))
		}

		private void ExportChildNotifications(AFExportInfo exportInfo)
		{
			if (this.PISystem.Supports(PISystemFeatures.Notification))
			{
				// An empty query on the name field, capped at Int32.MaxValue results, gathers the
				// database's notifications sorted by name.
				AFNamedCollectionList<AFNotification> notifications = AFNotification.FindNotifications(this, "", AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, Int32.MaxValue);
				if (notifications.Count > 0)
				{
					// Notifications are loaded in groups of 50, with true passed to
					// LoadNotifications, before each group is exported.
					IList<AFNotification>[] chunks = notifications.Chunkify(50);
					notifications.Clear();
					notifications = null;
					for (int i = 0; i < chunks.Length; i++)
					{
						IList<AFNotification> notificationCollection = chunks[i];
						chunks[i] = null;
						AFNotification.LoadNotifications(notificationCollection, true);
						foreach (AFNotification notification in notificationCollection)
							notification.Export(exportInfo);
					} // for (int i = 0; i < chunks.Length; i++)
				} // if (notifications.Count > 0)
			}
		}
		#endregion

		#region Import Helpers

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				// When loading a library, the name and description are left unchanged, but
				// security is still imported.
				if (!importInfo.LoadingLibrary)
				{
					this.Name = newName;

					// A missing or non-string description value leaves the current description
					// unchanged.
					string description = nodeValues[XML_DESCRIPTION_COL] as string;
					if (description != null)
						this.Description = description;
				}

				// load security
				this.Security.ImportXml(importInfo, nodeValues);

				// GetSecurity may return null for an item, and that item is then skipped. Each
				// non-null item reads its settings from the same nodeValues dictionary.
				AFSecurity security = this.GetSecurity(AFSecurityItem.Analysis);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.AnalysisTemplate);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.Category);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.Element);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.ElementTemplate);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.EnumerationSet);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.EventFrame);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.Notification);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.NotificationRule);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.NotificationRuleTemplate);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.ReferenceType);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.Table);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				// Table connection security is only imported on servers at or above this
				// compatibility number.
				if (this.PISystem.ServerCompatibilityNumber >= 2600000)
				{
					security = this.GetSecurity(AFSecurityItem.TableConnection);
					if (security != null)
						security.ImportXml(importInfo, nodeValues);
				}

				if (security != null)
					security.ImportXml(importInfo, nodeValues);

				security = this.GetSecurity(AFSecurityItem.Transfer);
				if (security != null)
					security.ImportXml(importInfo, nodeValues);
			}
			catch (Exception ex)
			{
				// Catchable exceptions are reported through a progress event and are not rethrown.
				// Any other exception propagates to the caller.
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return;
				}
				else
					throw;
			}
		}

		#endregion
	}
}

using OSIsoft.AF;
using OSIsoft.AF.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN.UI
{
using System.Windows.Controls;
using System.Windows.Forms;
using Telemetry;

/// <summary>
/// Provides methods and properties for displaying, performing and executing actions on a set
/// of analyses.
/// </summary>
internal class ANAnalysesViewModel : ANNotifyPropertyChanged, IANWritable
{
	#region Private Data Members

	/// <summary>
	/// Null when the view model is built through the single-argument constructor; create and
	/// paste are then invalid.
	/// </summary>
	private readonly IANAnalysisFactory _analysisFactory;
	private readonly IANAnalysisSearchCriteria _analysisSearchCriteria;
	private readonly ANObservableCollection<IANAnalysisConfigurable> _analyses = new ANObservableCollection<IANAnalysisConfigurable>(true, false);

	private IANClipboardService _clipboard;
	private IANAnalysisConfigurable _selectedAnalysis;
	private bool _canPaste;
	private ANVisibleColumnsUserSettings _columnSettings;

	private ANCommand _createAnalysisCommand;
	private ANCommand _deleteAnalysisCommand;
	private ANCommand _copyAnalysisCommand;
	private ANCommand _pasteAnalysisCommand;
	private ANCommand _showAllColumnsCommand;

	#endregion

	/// <summary>
	/// A view model class for performing operations on a collection of analyses and analysis templates.
	/// </summary>
	/// <param name="analysisSearchCriteria">Provides the analysis search criteria and context.</param>
	internal ANAnalysesViewModel(IANAnalysisSearchCriteria analysisSearchCriteria) :
		this(analysisSearchCriteria, null, new ANClipboardService())
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="T:ANAnalysesViewModel" /> class.
	/// </summary>
	/// <param name="analysisSearchCriteria">The analysis search criteria.</param>
	/// <param name="analysisFactory">The analysis factory.</param>
	/// <param name="clipboard">The clipboard.</param>
	/// <exception cref="System.ArgumentNullException">
	/// analysisSearchCriteria
	/// or
	/// clipboard
	/// </exception>
	internal ANAnalysesViewModel(IANAnalysisSearchCriteria analysisSearchCriteria, IANAnalysisFactory analysisFactory, IANClipboardService clipboard)
	{
		if (analysisSearchCriteria == null)
		{
			throw new ArgumentNullException("analysisSearchCriteria");
		}
		if (clipboard == null)
		{
			throw new ArgumentNullException("clipboard");
		}

		_analysisSearchCriteria = analysisSearchCriteria;
		_analysisFactory = analysisFactory;
		_clipboard = clipboard;

		// Column visibility is kept per analysis identity, so analyses and templates each keep
		// their own column choices.
		_columnSettings = new ANVisibleColumnsUserSettings(SearchCriteria.AnalysisIdentity);

		// Fills the list asynchronously, so Analyses may still be empty when the constructor
		// returns.
		RefreshCollection();
	}

	#region Commands

	/// <summary>
	/// The command bound to the context menu item "New Analysis".
	/// </summary>
	public ANCommand CreateAnalysisCommand
	{
		get
		{
			// Created once on first access and cached; later reads return the same command
			// instance.
			return _createAnalysisCommand ?? (_createAnalysisCommand = new ANCommand(
				LocalizedResources.N_NewInstance_ContextMenuOnly,
				delegate(object sourceParam)
				{
					try
					{
						// The command parameter is an optional ActionSource for telemetry; any
						// other value or null is traced as Unknown.
						var source = sourceParam as UITelemetry.ActionSource? ?? UITelemetry.ActionSource.Unknown;
						CreateAnalysis(source);

					}
					catch (Exception ex)
					{
						// Errors are shown to the user rather than thrown, so a failed create
						// never escapes the command binding.
						ANDrawingHelper.DisplayErrorMessage(null, null, null, ex);
					}
				},
				_ => _analysisFactory != null ? CanExecuteCreateAnalysisCommand() : ANCommand.InvalidResult,
				this,
				"SelectedAnalysis"));
		}
	}

	/// <summary>
	/// The command bound to the context menu item "Delete Analysis".
	/// </summary>
	public ANCommand DeleteAnalysisCommand
	{
		get
		{
			return _deleteAnalysisCommand ?? (_deleteAnalysisCommand = new ANCommand(
				LocalizedResources.N_DeleteInstance_ContextMenuOnly,
				delegate(object sourceParam)
				{
					try
					{
						var source = sourceParam as UITelemetry.ActionSource? ?? UITelemetry.ActionSource.Unknown;
						DeleteAnalysis(SelectedAnalysis, source);
					}
					catch (Exception ex)
					{
						ANDrawingHelper.DisplayErrorMessage(null, null, null, ex);
					}
				},
				_ => SelectedAnalysis != null
				? new ValidationResult(SelectedAnalysis.CanDelete, SelectedAnalysis.CannotDeleteReason)
				: ANCommand.InvalidResult,
				this,
				"SelectedAnalysis"));
		}
	}

	/// <summary>
	/// The command bound to the context menu item "Copy Analysis".
	/// </summary>
	public ANCommand CopyAnalysisCommand
	{
		get
		{
			return _copyAnalysisCommand ?? (_copyAnalysisCommand = UITelemetry.WithTrace(new ANCommand(
				string.Empty,
				_ => CopyAnalysis(SelectedAnalysis),
				_ => _analysisFactory != null),
				UITelemetry.Action.Copy));
		}
	}

	/// <summary>
	/// The command bound to the context menu item "Paste Analysis".
	/// </summary>
	public ANCommand PasteAnalysisCommand
	{
		get
		{
			return _pasteAnalysisCommand ?? (_pasteAnalysisCommand = UITelemetry.WithTrace(new ANCommand(
				string.Empty,
				_ => PasteAnalysis(),
				_ =>
				{
					// Write permission is checked before the clipboard, so a missing permission is
					// reported instead of the generic cannot-paste reason.
					if (_analysisFactory == null)
					{
						return ANCommand.InvalidResult;
					}
					var canAddToAnalysesCollectionValidationResult = _analysisFactory.CanWriteDatabaseAndAnalysesCollection();
					if (!canAddToAnalysesCollectionValidationResult.HasPermission)
					{
						return canAddToAnalysesCollectionValidationResult.ToValidationResult();
					}

					// Reading CanPaste re-queries the clipboard and may raise PropertyChanged for
					// "CanPaste".
					bool canBeInserted = CanPaste;
					return new ValidationResult(canBeInserted, canBeInserted ? null : LocalizedResources.E_CannotPaste);
				},
				this,
				"CanPaste"), UITelemetry.Action.Paste));
		}
	}

	/// <summary>
	/// The command bound to the context menu item "Show All Columns".
	/// </summary>
	public ANCommand ShowAllColumnsCommand
	{
		get
		{
			return _showAllColumnsCommand ?? (_showAllColumnsCommand = new ANCommand(
				LocalizedResources.ShowAll,
				_ =>
				{
					// The keys are copied first because setting an entry while enumerating the
					// live dictionary's keys would invalidate the enumerator.
					var keys = new List<string>(VisibleColumnsDictionary.Keys);
					foreach (var key in keys)
					{
						VisibleColumnsDictionary[key] = true;
					}
				}));
		}
	}

	#endregion

	public IANAnalysisSearchCriteria SearchCriteria
	{
		get { return _analysisSearchCriteria; }
	}

	/// <summary>
	/// Gets a value indicating whether the search context supports the status of analyses/analysis templates.
	/// </summary>
	public bool SupportsStatus
	{
		get
		{
			// Only analyses report a status; analysis templates do not.
			return _analysisSearchCriteria.AnalysisIdentity == AFIdentity.Analysis;
		}
	}

	/// <summary>
	/// Gets the analyses observable collection of analysis collections.
	/// </summary>
	public ANObservableCollection<IANAnalysisConfigurable> Analyses
	{
		get { return _analyses; }
	}

	/// <summary>
	/// Gets or sets the selected analysis.
	/// </summary>
	/// <value>The selected analysis.</value>
	public IANAnalysisConfigurable SelectedAnalysis
	{
		get { return _selectedAnalysis; }
		set
		{
			// Reassigning the current selection skips the save and resubscribe but still raises
			// PropertyChanged.
			if (value != _selectedAnalysis)
			{
				if (_selectedAnalysis != null)
				{
					_selectedAnalysis.PropertyChanged -= SelectedAnalysis_PropertyChanged;
				}

				IANAnalysisConfigurable foundSelection = null;

				if (value != null)
				{
					// The selection is matched by ID against the list, so an analysis not in the
					// list sets the selection to null.
					foundSelection = (from analysis in _analyses where analysis.ID == value.ID select analysis).FirstOrDefault();
				}

				// Save any changes to our currently selected analysis before we switch to another analysis.
				// We need to do this before setting _selectedAnalysis = foundSelection.
				if (_selectedAnalysis != null)
				{
					_selectedAnalysis.WriteChangesToAF();
				}

				_selectedAnalysis = foundSelection;

				if (_selectedAnalysis != null)
				{
					// Watching the selected item lets an "IsDeleted" change remove it from the
					// list.
					_selectedAnalysis.PropertyChanged += SelectedAnalysis_PropertyChanged;
				}
			}

			OnPropertyChanged("SelectedAnalysis");
		}
	}

	/// <summary>
	/// Gets a value indicating whether <seealso cref="PasteAnalysisCommand"/> can execute.
	/// </summary>
	public bool CanPaste
	{
		get
		{
			return UpdateCanPaste();
		}
	}

	public bool CanCreateAnalysis
	{
		// Evaluates the create command's can-execute check, so it is false whenever no factory was
		// supplied.
		get { return CreateAnalysisCommand.CanExecute(null); }
	}

	/// <summary>
	/// Gets the visible columns dictionary which represents the current column visibility setting as well as the column display name.
	/// </summary>
	public ObservableDictionary<string, bool> VisibleColumnsDictionary
	{
		get { return _columnSettings.Settings; }
	}

	public string NewInstanceBaseText
	{
		get
		{
			return SupportsStatus ? LocalizedResources.N_NewAnalysis : LocalizedResources.N_NewAnalysisTemplate;
		}
	}

	#region IANWritable Members

	/// <summary>
	/// Creates a new analysis.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <returns></returns>
	public IANAnalysisConfigurable CreateAnalysis(UITelemetry.ActionSource source)
	{
		if (_analysisFactory == null)
		{
			return null;
		}

		using (new ANWaitCursor())
		{
			var analysis = _analysisFactory.CreateAnalysis(source);
			Analyses.Add(analysis);
			SelectedAnalysis = analysis;
			return analysis;
		}
	}

	/// <summary>
	/// Updates whether analyses can be pasted from the clipboard.
	/// </summary>
	/// <returns>
	/// true, if the clipboard content can be pasted, otherwise false.
	/// </returns>
	public bool UpdateCanPaste()
	{
		// Templates paste onto element templates and analyses onto elements, so the clipboard is
		// checked against that target type.
		var targetAFIdentity = _analysisSearchCriteria.AnalysisIdentity == AFIdentity.AnalysisTemplate ? AFIdentity.ElementTemplate : AFIdentity.Element;
		var canPaste = _clipboard.CanPasteToTarget(targetAFIdentity);

		// PropertyChanged is raised only when the result changes, which limits re-evaluation of
		// the paste command.
		if (canPaste != _canPaste)
		{
			_canPaste = canPaste;
			OnPropertyChanged("CanPaste");
		}

		return _canPaste;
	}

	/// <summary>
	/// Updates all Analyses in this collection.
	/// </summary>
	public void WriteChangesToAF()
	{
		if (SelectedAnalysis != null)
		{
			// The selected analysis is written first; it is normally also in the list, so it is
			// written a second time in the loop.
			SelectedAnalysis.WriteChangesToAF();
		}

		foreach (IANAnalysisConfigurable analysis in _analyses)
		{
			analysis.WriteChangesToAF();
		}
	}

	/// <summary>
	/// Reloads the analyses and the collection.
	/// </summary>
	/// <param name="getServerChanges">Determines whether to refresh this item's values from the server.</param>
	public void Reload(bool getServerChanges)
	{
		Reload(true, getServerChanges);
	}

	/// <summary>
	/// Reloads the analyses and, optionally, the collection.
	/// </summary>
	/// <param name="refreshCollection">if set to <c>true</c> [refresh collection].</param>
	/// <param name="refreshItemsFromServer">Indicates if the items should be reloaded from the server.</param>
	public void Reload(bool refreshCollection, bool refreshItemsFromServer)
	{
		foreach (IANAnalysisConfigurable analysis in _analyses)
		{
			var analysisAFObject = analysis.AFObject;
			// Deleted or detached items are skipped because reloading them would touch AF objects
			// that no longer exist.
			if (analysisAFObject != null && !analysisAFObject.IsDeleted)
			{
				analysis.Reload(refreshItemsFromServer);
			}
		}

		if (refreshCollection)
		{
			RefreshCollection();
		}
	}

	#endregion

	#region Data Maintenance and Internal Methods

	internal void SelectAnalysis(IANAnalysisViewable analysis)
	{
		// The list is replaced in the background; the callback then selects the matching item, or
		// the first item, or null when the list is empty.
		_analyses.ReplaceAsync(
				() => _analysisSearchCriteria.FindAnalyses(),
				delegate
					{
						var analysisToSelect = (from a in _analyses where a.Equals(analysis) select a).FirstOrDefault();

						if (analysisToSelect != null)
						{
							SelectedAnalysis = analysisToSelect;
						}
						else
						{
							SelectedAnalysis = _analyses.FirstOrDefault();
						}
					});
	}

	/// <summary>
	/// Creates a new analysis.
	/// </summary>
	/// <returns></returns>
	internal IANAnalysisConfigurable CreateAnalysis()
	{
		return CreateAnalysis(UITelemetry.ActionSource.Unknown);
	}

	private void CopyAnalysis(IANAnalysisViewable analysis)
	{
		if (analysis != null)
		{
			_clipboard.Copy(new IANAnalysisViewable[]{analysis});
		}
	}

	private void PasteAnalysis()
	{
		// Snapshot of the items before pasting, so the new item can be identified afterwards.
		var originalSet = new HashSet<IANAnalysisViewable>(_analyses);

		object searchContext = _analysisSearchCriteria.SearchContext;
		if (_clipboard.PasteToTarget(searchContext))
		{
				// The backing field is cleared directly so the setter does not write changes to an
				// analysis that is being dropped from the list.
				_analyses.Clear();
				_selectedAnalysis = null;
				IANAnalysisConfigurable toBeSelected = null;

				_analyses.AddRangeAsync(
					() =>
					{
						var analyses = _analysisSearchCriteria.FindAnalyses();

						// Selects the first analysis absent from the snapshot, which is taken to
						// be the pasted one.
						toBeSelected = analyses
								.FirstOrDefault(analysis => !originalSet.Contains(analysis));

						return analyses;
					},
					() =>
					{
						if (toBeSelected != null)
						{
							SelectedAnalysis = toBeSelected;
						}
						else
						{
							SelectedAnalysis = _analyses.FirstOrDefault();
						}
					});
		}
	}

	private void DeleteAnalysis(IANAnalysisConfigurable analysis, UITelemetry.ActionSource source)
	{
		if (analysis == null)
		{
			throw new ArgumentNullException("analysis");
		}

		if (!Analyses.Contains(analysis))
		{
			throw new ArgumentException("Cannot delete item that is not in the collection");
		}

		ANTelemetryTrace.TraceUserActionData(
			analysis is ANAnalysisTemplate ? UITelemetry.Action.AnalysisTemplateDelete : UITelemetry.Action.AnalysisDelete, source);
		// Removal from the list is not done here; it follows from the "IsDeleted" property change
		// on the selected analysis.
		analysis.Delete();
	}

	private void RemoveAnalysis(IANAnalysisConfigurable analysis)
	{
		// Captured before removal because the selected item is no longer in the list afterwards.
		bool deletedItemWasSelected = analysis.Equals(SelectedAnalysis);

		var idx = _analyses.IndexOf(analysis);
		Analyses.Remove(analysis);
		
		if (deletedItemWasSelected)
		{
			// Keeps the selection at the same position, moving back to the last item when the
			// removed one was last. For example, removing index 2 of 3 selects the new index 1;
			// removing the only item selects null.
			if (idx >= _analyses.Count)
			{
				idx = _analyses.Count - 1;
			}
			if (idx >= 0)
			{
				SelectedAnalysis = _analyses.ItemAt(idx);
			}
			else
			{
				SelectedAnalysis = null;
			}
		}
	}

	private void RefreshCollection()
	{
		var currentlySelected = _selectedAnalysis;
		// The field is reset without the setter to avoid writing changes and raising events while
		// the list is being rebuilt.
		_selectedAnalysis = null;
		_analyses.Clear();
		_analyses.AddRangeAsync(
			() => _analysisSearchCriteria.FindAnalyses(),
			() =>
			{
				if (currentlySelected != null)
				{
					// Goes through the setter, which re-matches by ID against the reloaded items;
					// an analysis that no longer exists leaves the selection null.
					SelectedAnalysis = currentlySelected;
				}
				else
				{
					SelectedAnalysis = _analyses.FirstOrDefault();
				}
			});
	}

	private ValidationResult CanExecuteCreateAnalysisCommand()
	{
		var result = _analysisFactory.CanWriteDatabaseAndAnalysesCollection();

		if (!result.HasPermission)
		{
			// Passes on the factory's localized reason so the UI can explain why create is
			// disabled.
			return new ValidationResult(result.HasPermission, result.LocalizedReason);
		}

		return ValidationResult.ValidResult;
	}

	private void SelectedAnalysis_PropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "IsDeleted")
		{
			RemoveAnalysis(_selectedAnalysis);
		}
	}

	#endregion
}
}

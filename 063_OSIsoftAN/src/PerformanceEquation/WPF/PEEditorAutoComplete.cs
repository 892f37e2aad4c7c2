using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.WPF;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AN.PerformanceEquation.PEClasses;
using OSIsoft.AN.PerformanceEquation.ViewModel;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
	/// <summary>
	/// Provides auto completion services for the PEEditor
	/// </summary>
	internal class PEEditorAutoComplete : PETextBoxFeatureBase
	{
		/// <summary>
		/// Creates a new instance
		/// </summary>
		/// <param name="functionAvailabilityContext">The context determining which functions should be visible in the auto complete list.</param>
		public PEEditorAutoComplete(PEFunctionAvailabilityContext functionAvailabilityContext)
		{
			UpdateFunctions(functionAvailabilityContext);

			_completionList = new ObservableCollection<AutoCompleteItem>(_functions.Concat(TimeStamps)
				.Concat(EventFrameArguments).Concat(RecordedValuesByCountArguments).Concat(RecordedValuesArguments).Concat(SummaryFunctionsCalcBasisArguments));

			_completionListView = (ListCollectionView)CollectionViewSource.GetDefaultView(_completionList);
			_completionListView.CustomSort = AutoCompleteItemSorter.Instance;
			_completionListView.Filter = CompletionListFilter;

			_autocompleteControl = new PEEditorAutoCompleteControl();
			_autocompleteControl.SuggestionsListBox.PreviewTextInput += SuggestionsListBox_PreviewTextInput;
			_autocompleteControl.SuggestionsListBox.PreviewKeyDown += SuggestionsListBox_PreviewKeyDown;
			_autocompleteControl.SuggestionsListBox.MouseDoubleClick += SuggestionsListBox_MouseDoubleClick;

			_autocompleteControl.MaxHeight = 200;
			_autocompleteControl.DataContext = this;
		}

		/// <summary>
		/// The collection of suggestion intellisense items to source the auto complete control
		/// </summary>
		public ICollectionView Suggestions
		{
			get { return _completionListView; }
		}

		internal PEEditorAutoCompleteControl AutoCompleteControl { get { return _autocompleteControl; } }

        /// <summary>
        /// The UI element hosted in the Popup feature when the feature is open.
        /// </summary>
        protected override UIElement ElementHostedInPopup
		{
			get { return _autocompleteControl; }
		}

		/// <summary>
		/// The AutoCompleteItem selected and visible (not blocked by activity changing the display)
		/// </summary>
		private AutoCompleteItem VisiblySelectedAutoCompleteItem
		{
			get { return IsOpen ? SelectedAutoCompleteItem : null; }
		}

		/// <summary>
		/// The AutoCompleteItem that can be selected
		/// </summary>
		private AutoCompleteItem SelectedAutoCompleteItem
		{
			get
			{
				if (_autocompleteControl.SuggestionsListBox.SelectedItem != null)
				{
					return _autocompleteControl.SuggestionsListBox.SelectedItem as AutoCompleteItem;
				}
				else if (_completionListView.Count > 0)
				{
					return _completionListView.GetItemAt(0) as AutoCompleteItem;
				}
				return null;
			}
		}

		/// <summary>
		/// Called when the attribute set changes
		/// </summary>
		/// <param name="targetViewModel"></param>
		public override void OnTargetChanged(IANTargetViewModel targetViewModel)
		{
			var attributes = new Dictionary<string, IANAttributeViewModel>(StringComparer.OrdinalIgnoreCase);
			var uoms = new Dictionary<string, UOM>();

			_targetViewModel = targetViewModel;

			if (targetViewModel != null)
			{
				SetAttributes(targetViewModel, attributes);
				SetUoms(targetViewModel, uoms);
			}

			var itemsToRemove = new List<int>();
			// Items before _numConstantItems are the functions and fixed time words, so only items
			// added later are checked against the new attribute set.
			for (int i = _numConstantItems; i < _completionList.Count; i++)
			{
				if (_completionList[i].Type == AutoCompleteItem.InsertType.Attribute)
				{
					// Remove from the lookup as each match is found, so that what is left at the
					// end are only attributes not yet in the list, which are added below.
					if (!attributes.Remove(_completionList[i].DisplayName))
					{
						// Unrecognized InsertType.Attribute so schedule removal
						itemsToRemove.Add(i);
					}
				}
				else if (_completionList[i].Type == AutoCompleteItem.InsertType.Input)
				{
					// An attribute with the same name as an input wins, so the input item is
					// dropped instead of showing the name twice.
					if (attributes.ContainsKey(_completionList[i].DisplayName))
					{
						itemsToRemove.Add(i);
					}
				}
			}
			// Remove from the highest index down so that earlier removals do not shift the indexes
			// still to be removed.
			for (int i = itemsToRemove.Count - 1; i >= 0; i--)
			{
				_completionList.RemoveAt(itemsToRemove[i]);
			}
			itemsToRemove.Clear();
			// A second pass is needed because the first pass has already removed items and the
			// indexes it recorded are no longer valid.
			for (int i = _numConstantItems; i < _completionList.Count; i++)
			{
				if (_completionList[i].Type == AutoCompleteItem.InsertType.UOM)
				{
					// UOM names are matched case-sensitively, since this lookup uses the default
					// comparer, unlike the attribute lookup.
					if (!uoms.Remove(_completionList[i].DisplayName))
					{
						// Unrecognized InsertType.UOM so schedule removal
						itemsToRemove.Add(i);
					}
				}
			}
			for (int i = itemsToRemove.Count - 1; i >= 0; i--)
			{
				_completionList.RemoveAt(itemsToRemove[i]);
			}

			// Only names not matched above remain here, so each is added exactly once.
			foreach (var attribute in attributes)
			{
				_completionList.Add(AutoCompleteItem.CreateFromAttribute(attribute.Value));
			}
			foreach (var uom in uoms)
			{
				_completionList.Add(AutoCompleteItem.CreateFromUOM(uom.Value));
			}
		}

		/// <summary>
		/// Called when the document gets re-tokenized, so that we can grab the most up to date input/outputs
		/// </summary>
		/// <param name="tokenizedDocument"></param>
		/// <param name="unusedMaxTimeInMilliseconds"></param>
		/// <param name="unusedStartIndex"></param>
		/// <returns></returns>
		public override Boolean OnDocumentTokenized(TokenizedDocument tokenizedDocument, Int32 unusedMaxTimeInMilliseconds, ref Int32 unusedStartIndex)
		{
			// Returning true on a null result keeps the current list as it is instead of clearing
			// the inputs, outputs and times.
			IPEAnalysisRuleVariableDefinitions variableDefinitions = tokenizedDocument.EquationParseResult.AnalysisRuleVariableDefinitions;
			// This may be null if the tokenized document had invalid resources (i.e. not running under AN, the custom data table didn't load, the analysis template failed to load, etc.)
			if (variableDefinitions == null)
			{
				return true;
			}

			// Each merge first collects the new names, then strikes off those already listed, and
			// what remains is added; the calls must stay in that order.
			var mergeInput = new InputAutoCompleteItemMerge();
			var mergeOutput = new OutputAutoCompleteItemMerge();
			var mergeTime = new TimeAutoCompleteItemMerge();

			mergeInput.ObserveNewConfiguration(tokenizedDocument);
			mergeOutput.ObserveNewConfiguration(tokenizedDocument);
			mergeTime.ObserveNewConfiguration(tokenizedDocument);

			var itemsToRemove = new List<Int32>();
			for (int i = _numConstantItems; i < _completionList.Count; i++)
			{
				Boolean remove;
				switch(_completionList[i].Type)
				{
					case AutoCompleteItem.InsertType.Input:
					// Attributes go through the input merge so that an input with the same name as
					// an existing attribute is not added again.
					case AutoCompleteItem.InsertType.Attribute:
						remove = mergeInput.ObserveExistingItemForRemoval(_completionList[i]);
						break;
					case AutoCompleteItem.InsertType.Output:
						remove = mergeOutput.ObserveExistingItemForRemoval(_completionList[i]);
						break;
					case AutoCompleteItem.InsertType.Time:
						remove = mergeTime.ObserveExistingItemForRemoval(_completionList[i]);
						break;
					default:
						remove = false;
						break;
				}

				if (remove)
				{
					itemsToRemove.Add(i);
				}
			}

			// Remove in reverse order so that earlier removals do not shift the indexes still to
			// be removed.
			for (int i = itemsToRemove.Count - 1; i >= 0; i--)
			{
				_completionList.RemoveAt(itemsToRemove[i]);
			}

			foreach (var item in mergeInput.GetItemsToAdd())
			{
				_completionList.Add(item);
			}
			foreach (var item in mergeOutput.GetItemsToAdd())
			{
				_completionList.Add(item);
			}
			foreach (var item in mergeTime.GetItemsToAdd())
			{
				_completionList.Add(item);
			}

			return true;
		}

		/// <summary>
		/// Called right before the user selects an item in the suggestion list
		/// </summary>
		public override void OnSelectionChanging()
		{
			// Close the autocomplete but keep feature activated, this suppresses the autoopen until dependent conditions change
			IsOpen = false;
		}

		/// <summary>
		/// Called any time the expression text changes, so that we can update our autocomplete list
		/// </summary>
		public override void OnTextHasChanged()
		{
			_textForCaret = Editor.CaretContext.CurrentToken;

			// With no argument at the caret the token type is -1, which matches none of the
			// argument keyword kinds in the filter.
			if (Editor.CaretContext.CurrentArgument != null)
			{
				// Change FilterType based on token type
				if (Editor.CaretContext.Function.Code == 132 && Editor.CaretContext.CurrentOverloadArgumentIndex == 3)
				{
					// Suggest UOMs
					_tokenTypeForCaret = 65;
				}
				else if (Editor.CaretContext.Function.Code == 148 && Editor.CaretContext.CurrentOverloadArgumentIndex == 1)
				{
					// Suggest EF Arguments
					_tokenTypeForCaret = 148;
				}
				else if (Editor.CaretContext.Function.Code == 204 && Editor.CaretContext.CurrentOverloadArgumentIndex == 7)
				{
					// Suggest Recorded Values Argument
					_tokenTypeForCaret = 204;
				}
				else if (Editor.CaretContext.Function.Code == 205 && Editor.CaretContext.CurrentOverloadArgumentIndex == 7)
				{
					// Suggest Recorded Values By Count Arguments
					_tokenTypeForCaret = 205;
				}
				else if (Editor.CaretContext.Function.Code == 205 && Editor.CaretContext.CurrentOverloadArgumentIndex == 9)
				{
					// Suggest Recorded Values Argument
					_tokenTypeForCaret = 204;
				}
				else if (Editor.CaretContext.Function.Code == 193 && Editor.CaretContext.CurrentOverloadArgumentIndex == 7)
				{
					// Suggest Summary Functions Calc Basis
					_tokenTypeForCaret = 193;
				}
				else if (Editor.CaretContext.Function.Code == 261 && Editor.CaretContext.CurrentOverloadArgumentIndex == 11)
				{
					// Suggest Summary Functions Calc Basis
					_tokenTypeForCaret = 261;
				}
				else if (TimeOrEventWeightedTokens.Contains(Editor.CaretContext.Function.Code) && 
					     Editor.CaretContext.CurrentOverloadArgumentIndex == 9)
				{
					// Suggest Summary Functions Calc Basis
					_tokenTypeForCaret = 249;
				}
				else if (TimeWeightedArrayTokens.Contains(Editor.CaretContext.Function.Code) &&
						 Editor.CaretContext.CurrentOverloadArgumentIndex == 3)
				{
					// Suggest Array Time Weighted Calc Basis
					_tokenTypeForCaret = 122;
				}
				else
				{
					_tokenTypeForCaret = Editor.CaretContext.CurrentArgument.TokenType;
				}
			}
			else
			{
				_tokenTypeForCaret = -1;
			}

			// Need to update list
			_completionListView.Refresh();

			// The list opens only while there is typed text and either several items match or the
			// single match differs from what is already typed; this keeps it from reopening over a
			// word that is already complete.
			if (!String.IsNullOrWhiteSpace(_textForCaret))
			{
				// The InsertText compare ignores case, so typing an exact match in any case closes
				// the list.
				if (_completionListView.Count > 1 || (SelectedAutoCompleteItem != null && !(String.Equals(SelectedAutoCompleteItem.InsertText, _textForCaret, StringComparison.OrdinalIgnoreCase))))
				{
					IsOpen = true;
					return;
				}
			}
			IsOpen = false;
		}

		/// <summary>
		/// Called when the document context in which the function is being evaluated changes.
		/// </summary>
		/// <param name="functionAvailabilityContext">The context determining which functions should be visible in the auto complete list.</param>
		public override void OnFunctionAvailabilityContextChanged(PEFunctionAvailabilityContext functionAvailabilityContext)
		{
			UpdateFunctions(functionAvailabilityContext);
			
			// Rebuilding from scratch puts the function items first again, which _numConstantItems
			// relies on; attributes and UOMs are then added back by OnTargetChanged.
			_completionList.Clear();
			foreach(var item in _functions.Concat(TimeStamps)
				.Concat(EventFrameArguments).Concat(RecordedValuesByCountArguments).Concat(RecordedValuesArguments).Concat(SummaryFunctionsCalcBasisArguments))
			{
				_completionList.Add(item);
			}

			if (_targetViewModel != null)
			{
				OnTargetChanged(_targetViewModel);
			}
		}

		/// <summary>
		/// Called the first time the feature should initialize itself.
		/// </summary>
		protected override void OnInitialize()
		{
			Editor.TextBox.PreviewTextInput += new TextCompositionEventHandler(Editor_PreviewTextInput);
			Editor.TextBox.PreviewKeyDown += new KeyEventHandler(Editor_PreviewKeyDown);
			Editor.TextBox.PreviewMouseDown += new MouseButtonEventHandler(Editor_PreviewMouseDown);
		}
		
		/// <summary>
		/// Called just before the feature opens its popup.
		/// This allows the feature to configure the popup element and possibly cancel this occurrence of the opening.
		/// </summary>
		protected override void OnPopupOpening()
		{
			Int32 index = 0;
			// Preselecting the first item lets Enter or Tab accept it at once.
			_autocompleteControl.SuggestionsListBox.SelectedItem = _completionListView.GetItemAt(index);
		}

		private static void SetUoms(IANTargetViewModel targetViewModel, Dictionary<string, UOM> uoms)
		{
			if (targetViewModel.Database != null && targetViewModel.Database.PISystem != null && targetViewModel.Database.PISystem.UOMDatabase != null)
			{
				foreach (UOM uom in targetViewModel.Database.PISystem.UOMDatabase.UOMs)
				{
					// A later UOM with the same name replaces an earlier one.
					uoms[uom.Name] = uom;
				}
			}
		}

		private static void SetAttributes(IANTargetViewModel targetViewModel, Dictionary<string, IANAttributeViewModel> attributes)
		{
			foreach (IANAttributeViewModel attribute in targetViewModel.Attributes)
			{
				// Attributes without a name cannot be typed, so they are skipped.
				if (!String.IsNullOrEmpty(attribute.Name))
				{
					attributes[attribute.Name] = attribute;
				}
			}

			// Attribute templates of the base template are also available to the expression
			var elementTemplate = targetViewModel.AFObject as AFElementTemplate;
			if (elementTemplate != null && elementTemplate.BaseTemplate != null)
			{
				foreach (AFAttributeTemplate attributeTemplate in ANAttributeHelper.FilterAndSort(elementTemplate.BaseTemplate.GetAllAttributeTemplates(), ANAttributeHelper.SortInputOption.NewDotNetList, true))
				{
					// A base template attribute with the same name as a target attribute replaces
					// it; the lookup ignores case.
					attributes[attributeTemplate.Name] = new ANAttributeTemplateViewModel(attributeTemplate);
				}
			}
		}

		private static readonly HashSet<Int32> TimeOrEventWeightedTokens = new HashSet<Int32>()
		{
			256, 254, 222, 202, 249
		};

		private static readonly HashSet<Int32> TimeWeightedArrayTokens = new HashSet<Int32>()
		{
			183, 180, 220, 200, 277, 122
		};

		private static readonly AutoCompleteItem[] TimeStamps =
		{
			AutoCompleteItem.CreateFromPITime("*", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseTimeCurrent),
			AutoCompleteItem.CreateFromPITime("t", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseTimeT),
			AutoCompleteItem.CreateFromPITime("y", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseTimeY)
		};

		private static readonly AutoCompleteItem[] EventFrameArguments =
		{
			AutoCompleteItem.CreateFromPIEventFrameArgument("StartTime", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseStartTime),
			AutoCompleteItem.CreateFromPIEventFrameArgument("EndTime", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseEndTime),
			AutoCompleteItem.CreateFromPIEventFrameArgument("Duration", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseDuation)
		};

		private static readonly AutoCompleteItem[] RecordedValuesArguments =
		{
			AutoCompleteItem.CreateFromRecordedValuesArgument("Inside", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseInside),
			AutoCompleteItem.CreateFromRecordedValuesArgument("Outside", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseOutside),
			AutoCompleteItem.CreateFromRecordedValuesArgument("Interpolated", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseInterpolated)
		};

		private static readonly AutoCompleteItem[] RecordedValuesByCountArguments =
		{
			AutoCompleteItem.CreateFromRecordedValuesByCountArgument("Backward", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseBackward),
			AutoCompleteItem.CreateFromRecordedValuesByCountArgument("Forward", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseForward)
		};

		private static readonly AutoCompleteItem[] SummaryFunctionsCalcBasisArguments =
		{
			AutoCompleteItem.CreateFromSummaryFunctionsCalcBasisArgument("TimeWeighted", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseTimeWeighted),
			AutoCompleteItem.CreateFromSummaryFunctionsCalcBasisArgument("EventWeighted", OSIsoft.AN.PerformanceEquation.Resources.IntellisenseEventWeighted)
		};

		/// <summary>
		/// The items shown in the auto complete list
		/// </summary>
		[DebuggerDisplay("[{Type}] {DisplayName}")]
		internal class AutoCompleteItem
		{
			private AutoCompleteItem(String insertText, String displayName, String toolTip, ImageSource imageSource, InsertType type)
			{
				DisplayName = displayName;
				InsertText = insertText;
				ImageSource = imageSource;
				ToolTip = toolTip;
				Type = type;
			}

			/// <summary>
			/// The image to show for this item in the list
			/// </summary>
			public ImageSource ImageSource
			{
				get;
				private set;
			}

			/// <summary>
			/// The string to show in the list
			/// </summary>
			public String DisplayName
			{
				get;
				private set;
			}

			/// <summary>
			/// The string to insert into the document when using auto complete
			/// </summary>
			public String InsertText
			{
				get;
				private set;
			}

			/// <summary>
			/// The tooltip to display for this item
			/// </summary>
			public String ToolTip
			{
				get;
				private set;
			}

			/// <summary>
			/// The type of item
			/// </summary>
			public InsertType Type
			{
				get;
				private set;
			}

			/// <summary>
			/// The trace data action to record for this item
			/// </summary>
			public String TraceAction
			{
				get { return "PEEditor_Insert_" + Type.ToString(); }
			}

			/// <summary>
			/// Creates a new instance based on a function
			/// </summary>
			/// <param name="functionViewModel"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromFunction(PEFunctionViewModel functionViewModel)
			{
				// The tooltip holds the syntax on the first line and the description on the next.
				String toolTip = functionViewModel.Syntax + Environment.NewLine + functionViewModel.Description;
				InsertType type;
				String insertString;
				// Items with no overloads are treated as operators and inserted bare, without
				// parentheses.
				if (functionViewModel.Function.Overloads == null)
				{
					insertString = functionViewModel.DisplayName;
					type = InsertType.Operator;
				}
				else if (functionViewModel.Function.Overloads.Count == 1 && functionViewModel.Function.Overloads[0].Arguments.Count == 2)
				{
					insertString = functionViewModel.DisplayName + "()";
					type = InsertType.Function;
				}
				else
				{
					insertString = functionViewModel.DisplayName + "(";
					type = InsertType.Function;
				}
				return new AutoCompleteItem(insertString, functionViewModel.DisplayName, toolTip, MethodImageSource, type);
			}

			/// <summary>
			/// Creates a new instance based on a relative time string
			/// </summary>
			/// <param name="piTimeString"></param>
			/// <param name="toolTip"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromPITime(String piTimeString, String toolTip)
			{
				// Time words are inserted wrapped in single quotes, for example t becomes 't'.
				return new AutoCompleteItem("'" + piTimeString + "'", piTimeString, toolTip, TimeImageSource, InsertType.Time);
			}

			/// <summary>
			/// Creates a new instance based on an event frame argument string
			/// </summary>
			/// <param name="piEventFrameArgumentString"></param>
			/// <param name="toolTip"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromPIEventFrameArgument(String piEventFrameArgumentString, String toolTip)
			{
				// Argument keywords are inserted wrapped in double quotes, for example StartTime
				// becomes "StartTime".
				return new AutoCompleteItem('"' + piEventFrameArgumentString + '"', piEventFrameArgumentString, toolTip, PropertyImageSource, InsertType.EventFrameArgument);
			}

			/// <summary>
			/// Creates a new instance based on a recorded values argument string
			/// </summary>
			/// <param name="piRecordedValuesArgumentString"></param>
			/// <param name="toolTip"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromRecordedValuesArgument(String piRecordedValuesArgumentString, String toolTip)
			{
				return new AutoCompleteItem('"' + piRecordedValuesArgumentString + '"', piRecordedValuesArgumentString, toolTip, PropertyImageSource,
					InsertType.RecordedValuesArgument);
			}

			/// <summary>
			/// Creates a new instance based on a recorded values by count argument string
			/// </summary>
			/// <param name="piRecordedValuesByCountArgumentString"></param>
			/// <param name="toolTip"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromRecordedValuesByCountArgument(String piRecordedValuesByCountArgumentString, String toolTip)
			{
				return new AutoCompleteItem('"' + piRecordedValuesByCountArgumentString + '"', piRecordedValuesByCountArgumentString, toolTip,
					PropertyImageSource,
					InsertType.RecordedValuesByCountArgument);
			}

			/// <summary>
			/// Creates a new instance based on a summary calc basis argument string
			/// </summary>
			/// <param name="piSummaryFunctionsCalcBasisArgumentString"></param>
			/// <param name="toolTip"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromSummaryFunctionsCalcBasisArgument(String piSummaryFunctionsCalcBasisArgumentString, String toolTip)
			{
				return new AutoCompleteItem('"' + piSummaryFunctionsCalcBasisArgumentString + '"', piSummaryFunctionsCalcBasisArgumentString, toolTip,
					PropertyImageSource,
					InsertType.SummaryFunctionsCalcBasisArgument);
			}

			/// <summary>
			/// Gets the key to use for an input definition
			/// </summary>
			/// <param name="input"></param>
			/// <returns></returns>
			public static String GetKey(AFAnalysisRuleInputDefinition input)
			{
				return input.DisplayName;
			}

			/// <summary>
			/// Gets the key to use for an output definition
			/// </summary>
			/// <param name="output"></param>
			/// <returns></returns>
			public static String GetKey(AFAnalysisRuleOutputDefinition output)
			{
				return output.Name;
			}

			/// <summary>
			/// Gets the a key and value to use for a time token.
			/// </summary>
			/// <param name="timeToken"></param>
			/// <param name="timeString">The string of the time, with single quotes stripped off</param>
			/// <returns>A key to use for this time token.  Null if the token isn't a valid time string (encapsulated with single quotes).</returns>
			public static String GetKeyAndValue(PEToken timeToken, out String timeString)
			{
				var timeTokenValue = timeToken.Value;
				// A value shorter than three characters cannot hold a quote on each side with text
				// between, so '' and single characters yield a null key.
				if (timeTokenValue.Length < 3 || timeTokenValue[0] != '\'' || timeTokenValue[timeTokenValue.Length - 1] != '\'')
				{
					timeString = timeTokenValue;
					return null;
				}

				timeString = timeToken.Value.Substring(1, timeToken.Value.Length - 2);

				// Whitespace is dropped from the key so that 't + 1h' and 't+1h' share one entry,
				// while the value keeps the original spacing for display.
				var strBuilder = new StringBuilder(timeString.Length);
				for (var i = 0; i < timeString.Length; ++i)
				{
					// only non-whitespace chars allowed in key
					if (!Char.IsWhiteSpace(timeString[i]))
					{
						strBuilder.Append(timeString[i]);
					}
				}

				return strBuilder.ToString();
			}

			/// <summary>
			/// Creates a new instance from an input definition
			/// </summary>
			/// <param name="inputDefinition"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromInputDefinition(AFAnalysisRuleInputDefinition inputDefinition)
			{
				// Inputs are listed by their plain name but inserted in single quotes.
				return new AutoCompleteItem("'" + inputDefinition.DisplayName + "'", inputDefinition.DisplayName, null, PropertyImageSource, InsertType.Input);
			}

			/// <summary>
			/// Creates a new instance from an output definition
			/// </summary>
			/// <param name="outputDefinition"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromOutputDefinition(AFAnalysisRuleOutputDefinition outputDefinition)
			{
				// Outputs are inserted without quotes, unlike inputs.
				return new AutoCompleteItem(outputDefinition.Name, outputDefinition.Name, null, PropertyImageSource, InsertType.Output);
			}

			/// <summary>
			/// Creates a new instance from an attribute 
			/// </summary>
			/// <param name="attributeViewModel"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromAttribute(IANAttributeViewModel attributeViewModel)
			{
				return new AutoCompleteItem("'" + attributeViewModel.Name + "'", attributeViewModel.Name, null, attributeViewModel.StatelessImage, InsertType.Attribute);
			}

			/// <summary>
			/// Creates a new instance from a UOM
			/// </summary>
			/// <param name="uom"></param>
			/// <returns></returns>
			public static AutoCompleteItem CreateFromUOM(UOM uom)
			{
				// The abbreviation is inserted in double quotes and the full UOM name becomes the
				// tooltip.
				var displayName = "\"" + uom.Abbreviation + "\"";
				return new AutoCompleteItem(displayName, uom.Abbreviation, uom.Name, AFImageSourceList.GetStatelessImageSource(AFImageList.ImageListAFObject16, uom), InsertType.UOM);
			}

			/// <summary>
			/// Describes what type of item to insert and where it comes from
			/// </summary>
			public enum InsertType
			{
				/// <summary>
				/// Function
				/// </summary>
				Function,

				/// <summary>
				/// Operator
				/// </summary>
				Operator,

				/// <summary>
				/// Document input
				/// </summary>
				Input,

				/// <summary>
				/// Document output
				/// </summary>
				Output,

				/// <summary>
				/// Target element attribute
				/// </summary>
				Attribute,

				/// <summary>
				/// Time
				/// </summary>
				Time,

				/// <summary>
				/// Units of measurement
				/// </summary>
				UOM,

				/// <summary>
				/// Event Frame Argument
				/// </summary>
				EventFrameArgument,

				/// <summary>
				/// Recorded Values Argument
				/// </summary>
				RecordedValuesArgument,

				/// <summary>
				/// Recorded Values By Count Argument
				/// </summary>
				RecordedValuesByCountArgument,

				/// <summary>
				/// Summary Functions Calc Basis Argument
				/// </summary>
				SummaryFunctionsCalcBasisArgument
			}

			private static ImageSource LoadImage(String imageName)
			{
				var image = new BitmapImage();
				image.BeginInit();
				image.UriSource = new Uri("pack://application:,,,/OSIsoft.PIAnalytics.PerformanceEquation;component/Image/" + imageName);
				image.EndInit();
				// Freezing makes the shared static image usable from any thread and lets WPF skip
				// change tracking.
				image.Freeze();
				return image;
			}

			// WPF uses the string "pack://application" to indicate resources.  Touching the resource assembly makes WPF register the "pack" scheme before the images load.
			private static readonly Assembly EnsurePackSchemeIsKnown = Application.ResourceAssembly;
			private static readonly ImageSource MethodImageSource = LoadImage("Method.png");
			private static readonly ImageSource PropertyImageSource = LoadImage("Property.png");
			private static readonly ImageSource TimeImageSource = LoadImage("Time.png");
		}

		#region Private merge helpers

		private abstract class AutoCompleteItemMerge
		{
			public abstract void ObserveNewConfiguration(TokenizedDocument tokenizedDocument);

			public abstract Boolean ObserveExistingItemForRemoval(AutoCompleteItem existingAutoCompleteItem);

			public abstract IEnumerable<AutoCompleteItem> GetItemsToAdd();
		}

		private class InputAutoCompleteItemMerge : AutoCompleteItemMerge
		{
			private readonly Dictionary<String, AFAnalysisRuleInputDefinition> _newInputVariables = new Dictionary<String, AFAnalysisRuleInputDefinition>(PEParser.StringComparer);

			public override void ObserveNewConfiguration(TokenizedDocument tokenizedDocument)
			{
				foreach (var inputDefinition in tokenizedDocument.EquationParseResult.AnalysisRuleVariableDefinitions.Inputs)
				{
					var key = AutoCompleteItem.GetKey(inputDefinition);
					if(!String.IsNullOrEmpty(key))
					{
						_newInputVariables[key] = inputDefinition;
					}
				}
			}

			public override Boolean ObserveExistingItemForRemoval(AutoCompleteItem existingAutoCompleteItem)
			{
				if(existingAutoCompleteItem.Type == AutoCompleteItem.InsertType.Input)
				{
					// True means the listed input is no longer defined and must be removed; a
					// successful Remove also keeps it from being added again.
					return !_newInputVariables.Remove(existingAutoCompleteItem.DisplayName);
				}
				else if(existingAutoCompleteItem.Type == AutoCompleteItem.InsertType.Attribute)
				{
					// Prefer attribute locals over attributes
					_newInputVariables.Remove(existingAutoCompleteItem.DisplayName);
				}
				return false;
			}

			public override IEnumerable<AutoCompleteItem> GetItemsToAdd()
			{
				foreach (var inputDefinition in _newInputVariables.Values)
				{
					yield return AutoCompleteItem.CreateFromInputDefinition(inputDefinition);
				}
			}
		}

		private class OutputAutoCompleteItemMerge : AutoCompleteItemMerge
		{
			private readonly Dictionary<String, AFAnalysisRuleOutputDefinition> _newOutputVariables = new Dictionary<String, AFAnalysisRuleOutputDefinition>(PEParser.StringComparer);

			public override void ObserveNewConfiguration(TokenizedDocument tokenizedDocument)
			{
				foreach (var outputDefinition in tokenizedDocument.EquationParseResult.AnalysisRuleVariableDefinitions.Outputs)
				{
					var key = AutoCompleteItem.GetKey(outputDefinition);
					if (!String.IsNullOrEmpty(key))
					{
						_newOutputVariables[key] = outputDefinition;
					}
				}
			}

			public override Boolean ObserveExistingItemForRemoval(AutoCompleteItem existingAutoCompleteItem)
			{
				// Any listed output whose name is not among the new outputs is removed.
				return !_newOutputVariables.Remove(existingAutoCompleteItem.DisplayName);
			}

			public override IEnumerable<AutoCompleteItem> GetItemsToAdd()
			{
				foreach (var outputDefinition in _newOutputVariables.Values)
				{
					yield return AutoCompleteItem.CreateFromOutputDefinition(outputDefinition);
				}
			}
		}

		private class TimeAutoCompleteItemMerge : AutoCompleteItemMerge
		{
			private readonly Dictionary<String, String> _newTimeVariables = new Dictionary<String, String>(PEParser.StringComparer);

			public override void ObserveNewConfiguration(TokenizedDocument tokenizedDocument)
			{
				foreach(var timeToken in tokenizedDocument.EquationParseResult.Parser.GetTokens().Where(t => t.IsTime))
				{
					String timeStringValue;
					var key = AutoCompleteItem.GetKeyAndValue(timeToken, out timeStringValue);
					
					if(!String.IsNullOrEmpty(key))
					{
						// Add all user configured time tokens that we haven't seen before
						if (!TimeStamps.Select(i => i.DisplayName).Contains(key, PEParser.StringComparer))
						{
							_newTimeVariables[key] = timeStringValue;
						}
					}
				}
			}

			public override Boolean ObserveExistingItemForRemoval(AutoCompleteItem existingAutoCompleteItem)
			{
				// The fixed time words sit below _numConstantItems and are never passed here, so
				// only user time items can be removed.
				return !_newTimeVariables.Remove(existingAutoCompleteItem.DisplayName);
			}

			public override IEnumerable<AutoCompleteItem> GetItemsToAdd()
			{
				foreach (var timeValue in _newTimeVariables.Values)
				{
					// User time items have no tooltip.
					yield return AutoCompleteItem.CreateFromPITime(timeValue, null);
				}
			}
		}
		#endregion

		/// <summary>
		/// Constructs ordering over AutoCompleteItems
		/// </summary>
		private class AutoCompleteItemSorter : IComparer
		{
			public static readonly AutoCompleteItemSorter Instance = new AutoCompleteItemSorter();

			public int Compare(object x, object y)
			{
				var xIsAutoCompleteItem = x as AutoCompleteItem;
				var yIsAutoCompleteItem = y as AutoCompleteItem;
				// Items of other types sort after all AutoCompleteItems.
				if (xIsAutoCompleteItem == null)
				{
					if(yIsAutoCompleteItem != null)
					{
						return 1;
					}
					return 0;
				}
				else if(yIsAutoCompleteItem == null)
				{
					return -1;
				}

				if (xIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.EventFrameArgument && 
				    yIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.EventFrameArgument)
				{
					// The minus sign reverses the order, so StartTime comes before EndTime and
					// Duration.
					return -string.Compare(xIsAutoCompleteItem.DisplayName, yIsAutoCompleteItem.DisplayName,
						StringComparison.OrdinalIgnoreCase);
				}
				if (xIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.RecordedValuesArgument && 
				    yIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.RecordedValuesArgument ||
					xIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.SummaryFunctionsCalcBasisArgument && 
					yIsAutoCompleteItem.Type == AutoCompleteItem.InsertType.SummaryFunctionsCalcBasisArgument)
				{
					// These keywords sort by length, shortest first, so Inside comes before
					// Outside and Interpolated, and TimeWeighted before EventWeighted.
					if (xIsAutoCompleteItem.DisplayName.Length < yIsAutoCompleteItem.DisplayName.Length)
					{
						return -1;
					}
					if (xIsAutoCompleteItem.DisplayName.Length > yIsAutoCompleteItem.DisplayName.Length)
					{
						return 1;
					}
					return 0;
				}
				// All other items sort alphabetically, ignoring case.
				return string.Compare(xIsAutoCompleteItem.DisplayName, yIsAutoCompleteItem.DisplayName,
					StringComparison.OrdinalIgnoreCase);
			}
		}

		private void UpdateTextInRange(AutoCompleteItem itemToInsert, PETraceActionMethod actionMethod, String overrideInsertText = null)
		{
			// With no typed text there is nothing to replace, so nothing is inserted and nothing
			// is traced.
			if (!String.IsNullOrWhiteSpace(_textForCaret))
			{
				// Find the range to replace
				var rangeToReplace = PETextBox.FindAdjacentTextRangeWithText(_textForCaret, Editor.TextBox.CaretPosition, LogicalDirection.Backward);
				if (rangeToReplace != null)
				{
					// The change block closes the popup so the edit itself does not reopen the
					// list.
					using (Editor.DeclareChangeBlock(changesEquation: true))
					{
						var desiredText = overrideInsertText ?? itemToInsert.InsertText;
						rangeToReplace.Text = desiredText;
						Editor.TextBox.CaretPosition = rangeToReplace.End;
						IsOpen = false;
						Keyboard.Focus(Editor.TextBox);
					}
					// The trace is recorded only after a successful replace.
					ANTelemetryTrace.TraceUserActionData(itemToInsert.TraceAction, actionMethod.ToString(), null);
				}
			}
		}

		private void UpdateFunctions(PEFunctionAvailabilityContext context)
		{
			if (context == PEFunctionAvailabilityContext.AnalysisRules)
			{
				_functions = PEFunctionsCache.Instance.BuiltInFunctionGroups.GetFunctions()
					.Where(func => String.IsNullOrEmpty(func.Error))
					.Select(func => AutoCompleteItem.CreateFromFunction(new PEFunctionViewModel(func, fullNameForDisplay: true))).ToArray();
				// Functions and fixed time words come first in the list, and this count marks
				// where the changing items begin.
				_numConstantItems = _functions.Length + TimeStamps.Length;
			}
			else
			{
				// Outside analysis rules the on-demand banned functions are left out.
				_functions = PEFunctionsCache.Instance.BuiltInFunctionGroups.GetFunctions()
					.Where(func => String.IsNullOrEmpty(func.Error) && !func.IsOnDemandBannedFunction)
					.Select(func => AutoCompleteItem.CreateFromFunction(new PEFunctionViewModel(func, fullNameForDisplay: true))).ToArray();
				_numConstantItems = _functions.Length + TimeStamps.Length;
			}
		}

		private Boolean CompletionListFilter(object o)
		{
			// Cast object to AutoCompleteItem
			var item = o as AutoCompleteItem;

			if (item == null)
			{
				return false;
			}

			//Time Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.Time) != PEToken.IsTimeTypeCode(_tokenTypeForCaret))
			{
				return false;
			}

			//UOM Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.UOM) != (_tokenTypeForCaret == 65))
			{
				return false;
			}

			//Event Frame Argument Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.EventFrameArgument) != (_tokenTypeForCaret == 148))
			{
				return false;
			}

			//Recorded Values Argument Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.RecordedValuesArgument) != (_tokenTypeForCaret == 204))
			{
				return false;
			}

			//Recorded Values By Count Argument Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.RecordedValuesByCountArgument) &&
			    _tokenTypeForCaret != 204 &&
			    _tokenTypeForCaret != 205)
			{
				return false;
			}

			//Summary Functions Calc Basis Argument Token Type Mismatch
			if ((item.Type == AutoCompleteItem.InsertType.SummaryFunctionsCalcBasisArgument) &&
			    (_tokenTypeForCaret != 193) &&
				(_tokenTypeForCaret != 261) &&
			    (_tokenTypeForCaret != 249) &&
				(_tokenTypeForCaret != 122))
			{
				return false;
			}

			// Text prefix mismatch
			if (!String.IsNullOrWhiteSpace(_textForCaret))
			{
				String stringToCompare;
				// When the typed text starts with a quote, the match uses the quoted insert text,
				// so 'Fl matches 'Flow' but not Flow.
				if (_textForCaret[0] == '\'' || _textForCaret[0] == '"')
				{
					// Use insert text since it contains the quotes
					stringToCompare = item.InsertText;
				}
				else
				{
					stringToCompare = item.DisplayName;
				}
				// Matching is by prefix and ignores case.
				if (!stringToCompare.StartsWith(_textForCaret, StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}

			return true;
		}

		private void Editor_PreviewMouseDown(Object sender, MouseButtonEventArgs e)
		{
			// A click moves the caret, so the list is closed rather than left over an old
			// position.
			IsOpen = false;
		}
		
		private void Editor_PreviewTextInput(Object sender, TextCompositionEventArgs e)
		{	
			HandlePreviewTextInput(e);
		}

		private void Editor_PreviewKeyDown(Object sender, KeyEventArgs e)
		{
			HandlePreviewKeyDown(e, isInPopup: false);
		}

		private void SuggestionsListBox_PreviewTextInput(Object sender, TextCompositionEventArgs e)
		{
			HandlePreviewTextInput(e);
		}

		private void SuggestionsListBox_PreviewKeyDown(Object sender, KeyEventArgs e)
		{	
			HandlePreviewKeyDown(e, isInPopup: true);
		}

		private void SuggestionsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Insert only on double click, so that single clicks and arrow keys just change the selection
			if (SelectedAutoCompleteItem != null)
			{
				UpdateTextInRange(SelectedAutoCompleteItem, PETraceActionMethod.AutoComplete_MouseDoubleClick);
				e.Handled = true;
			}
		}

		private void HandlePreviewTextInput(TextCompositionEventArgs e)
		{
			if (VisiblySelectedAutoCompleteItem != null)
			{
				// Only the last character of the input is checked.
				var text = !String.IsNullOrEmpty(e.Text) ? e.Text.Last() : default(char);
				// Typing a closing quote accepts an item whose text already ends in a quote;
				// marking it handled stops a second quote from being typed.
				if (text == '\'' && !String.IsNullOrEmpty(VisiblySelectedAutoCompleteItem.InsertText) && VisiblySelectedAutoCompleteItem.InsertText.Last() == '\'')
				{
					// Item being inserted will insert an additional ' automatically so we must mark this as handled
					UpdateTextInRange(VisiblySelectedAutoCompleteItem, PETraceActionMethod.AutoComplete_SingleQuote);
					e.Handled = true;
				}
				else if (text == '(' && VisiblySelectedAutoCompleteItem.Type == AutoCompleteItem.InsertType.Function)
				{
					// Insert the function only up to its opening parenthesis, dropping anything after it
					var overrideInsert = VisiblySelectedAutoCompleteItem.InsertText;
					// For "Sum()" the index is 4, so only "Sum(" is inserted and the typed "(" is
					// not doubled.
					int index = overrideInsert.LastIndexOf('(') + 1;
					if ((index >= 0) && (index != overrideInsert.Length))
					{
						overrideInsert = overrideInsert.Substring(0, index);
					}
					UpdateTextInRange(VisiblySelectedAutoCompleteItem, PETraceActionMethod.AutoComplete_OpenParens, overrideInsert);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Accepts the selected item on Enter or Tab, moves through the list with the navigation keys and closes it on Escape
		/// </summary>
		/// <param name="e"></param>
		/// <param name="isInPopup"></param>
		private void HandlePreviewKeyDown(KeyEventArgs e, Boolean isInPopup)
		{
			// Catch Enter && Tab anyway, since otherwise user will have to insert twice
			if (VisiblySelectedAutoCompleteItem != null)
			{
				if (e.Key == Key.Enter)
				{
					UpdateTextInRange(VisiblySelectedAutoCompleteItem, PETraceActionMethod.AutoComplete_Enter);
					e.Handled = true;
				}
				else if (e.Key == Key.Tab)
				{
					UpdateTextInRange(VisiblySelectedAutoCompleteItem, PETraceActionMethod.AutoComplete_Tab);
					e.Handled = true;
				}
			}

			// Keyboard navigation between items
			Int32 delta = 0;
			// Navigation is handled here only for keys in the editor; inside the popup the list
			// box moves its own selection.
			if (!isInPopup && IsOpen && _completionListView.Count > 0)
			{
				switch (e.Key)
				{
					case (Key.Up):
						delta = -1;
							break;
					case(Key.Down):
						delta = 1;
						break;
					case (Key.PageUp):
						delta = -100;
						break;
					case (Key.PageDown):
						delta = 100;
						break;
				}
			}

			if (delta != 0)
			{
				// If our popup is already open, then the user wants direct input into the popup
				Int32 newIndex = _autocompleteControl.SuggestionsListBox.SelectedIndex + delta;
				// The new index is clamped, so PageUp and PageDown stop at the first and last
				// item.
				newIndex = Math.Min(Math.Max(newIndex, 0), _autocompleteControl.SuggestionsListBox.Items.Count - 1);
				_autocompleteControl.SuggestionsListBox.SelectedIndex = newIndex;
				_autocompleteControl.SuggestionsListBox.ScrollIntoView(_autocompleteControl.SuggestionsListBox.SelectedItem);
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				// Close the popup and restore active focus
				IsOpen = false;
				Keyboard.Focus(Editor.TextBox);
			}
		}

		/// <summary>
		/// Items before _numConstantItems are the fixed ones; later items are attributes, UOMs,
		/// inputs, outputs and user times.
		/// </summary>
		private ObservableCollection<AutoCompleteItem> _completionList; // Unfiltered master list
		private ListCollectionView _completionListView;					// Filtered list to bind to
		private AutoCompleteItem[] _functions;							// Functions list since it is the most variable
		private Int32 _numConstantItems;
		private String _textForCaret = null;
		private Int32 _tokenTypeForCaret;
		private PEEditorAutoCompleteControl _autocompleteControl;
		private IANTargetViewModel _targetViewModel = null;
	}
}

/*
 * Builds the list of function categories for a function picker and keeps the user's category and
 * function selection across rebuilds. The categories first come from the cached built-in groups. A
 * reload command publishes a reload request; the reply arrives through an event-aggregator
 * subscription and is fed back into ComposeFunctionGroups. Each rebuild fills _allFunctionGroups
 * first and then copies it into the bound FunctionGroups collection, matching the old selection by
 * display name. IsLoading and Error carry the reload state between the two commands and the reply
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.AN.PerformanceEquation.PEClasses;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN.PerformanceEquation.ViewModel
{
    /// <summary>
    /// ViewModel class for Function Groups.
    /// </summary>
    internal class PEFunctionGroupsViewModel : ANNotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Staging list rebuilt on each compose, in final order: "All" first, then the groups
        /// sorted by display name.
        /// </summary>
        readonly List<PEFunctionGroupViewModel> _allFunctionGroups = new List<PEFunctionGroupViewModel>();
        readonly ANObservableCollection<PEFunctionGroupViewModel> _functionGroups = new ANObservableCollection<PEFunctionGroupViewModel>();
        private readonly IDisposable _subscription;
        PEFunctionGroupViewModel _selectedCategory;
        /// <summary>
        /// Snapshot of the selection taken just before FunctionGroups is cleared, so
        /// ResetFunctionSelection can look it up again by name.
        /// </summary>
        PEFunctionGroupViewModel _previousSelectedCategory;
        PEFunctionViewModel _selectedFunction;
        PEFunctionViewModel _previousSelectedFunction;
        bool _isLoading;
        string _error;

        /// <summary>
        /// Read at compose time, so changing FunctionAvailabilityContext affects only later
        /// rebuilds.
        /// </summary>
        PEFunctionAvailabilityContext _functionAvailabilityContext;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="PEFunctionGroupsViewModel"/> class.
        /// </summary>
        public PEFunctionGroupsViewModel()
            : this(PEFunctionAvailabilityContext.All) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PEFunctionGroupsViewModel"/> class.
        /// </summary>
        /// <param name="context">
        /// An enum representing the availability of functions.
        /// </param>
        internal PEFunctionGroupsViewModel(PEFunctionAvailabilityContext context)
        {

            // The subscription is kept so that Dispose can end it. Replies are delivered on the UI
            // thread because the handler rewrites bound collections and properties.
            _subscription = EventAggregator.Instance.Subscribe<LoadedFunctionsMessage>(
                delegate (LoadedFunctionsMessage m)
                {
                    HandleReloadedFunctions(m);
                },
                ThreadOption.UIThread,
                ReferenceStrength.Weak);

            _functionAvailabilityContext = context;
            // CanExecute is false while IsLoading is true, so a second reload can't start until
            // the reply is handled or the error is acknowledged.
            ReloadFunctionsCommand = new ANCommand(
                string.Empty, async delegate (object unused) { await ReloadFunctionsAsync(); },
                p => !IsLoading, // CanExecute when it's not loading
                this,
                nameof(IsLoading), nameof(Error));
            // This is the only path that clears IsLoading after a failed reload, because
            // HandleReloadedFunctions leaves IsLoading true when it reports an error.
            AcknowledgeErrorCommand = new ANCommand(
                string.Empty, delegate (object unused)
                {
                    IsLoading = false;
                    Error = null;
                },
                p => true, // Always CanExecute
                this,
                nameof(IsLoading), nameof(Error));

            // Fills the categories from the cache right away, so the view has content before any
            // reload.
            ComposeFunctionGroups(PEFunctionsCache.Instance.BuiltInFunctionGroups);
        }
        #region Properties

        /// <summary>
        /// Gets a value indicating whether its currently loading methods.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            internal set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    OnPropertyChanged(nameof(IsLoading));
                }
            }
        }

        /// <summary>
        /// Gets error string to display.
        /// </summary>
        public string Error
        {
            get { return _error; }
            internal set
            {
                if (_error != value)
                {
                    _error = value;
                    OnPropertyChanged(nameof(Error));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected function.
        /// </summary>
        public PEFunctionViewModel SelectedFunction
        {
            get { return _selectedFunction; }
            set
            {
                if (_selectedFunction != value)
                {
                    _selectedFunction = value;
                    OnPropertyChanged(nameof(SelectedFunction));
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected category.
        /// </summary>
        public PEFunctionGroupViewModel SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                // Compares references, so a rebuilt group with the same contents still counts as a
                // change. Selecting a non-null category also moves SelectedFunction to that
                // category's first function.
                if (ReferenceEquals(_selectedCategory, value) == false)
                {
                    _selectedCategory = value;
                    OnPropertyChanged(nameof(SelectedCategory));
                    if (_selectedCategory != null)
                    {
                        SelectedFunction = _selectedCategory.Functions.FirstOrDefault();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the command which is used to reload functions.
        /// </summary>
        public ANCommand ReloadFunctionsCommand { get; private set; }

        /// <summary>
        /// Gets the command which acknowledges the error and resets the boolean
        /// to hide the error prompt.
        /// </summary>
        public ANCommand AcknowledgeErrorCommand { get; private set; }

        /// <summary>
        /// Gets or sets an enum representing the availability of functions.
        /// </summary>
        public PEFunctionAvailabilityContext FunctionAvailabilityContext
        {
            get { return _functionAvailabilityContext; }
            set
            {
                if (_functionAvailabilityContext != value)
                {
                    _functionAvailabilityContext = value;
                    OnPropertyChanged(nameof(FunctionAvailabilityContext));
                }
            }
        }

        public ANObservableCollection<PEFunctionGroupViewModel> FunctionGroups
        {
            get { return _functionGroups; }
        }
        #endregion

        /// <summary>
        /// Only releases the event subscription; the collections stay as they are.
        /// </summary>
        public void Dispose()
        {
            if (_subscription != null)
                _subscription.Dispose();
        }

        static IEnumerable<PEFunctionViewModel> GetFunctionsByGroup(IList<PEFunctionViewModel> functions, PEFunctionGroup group,
            PEFunctionAvailabilityContext context)
        {
            // Under OnDemandAllowedFunctions a function must be in the group and not on-demand
            // banned. Under any other context, group membership alone decides.
            return functions.Where(
                function => context == PEFunctionAvailabilityContext.OnDemandAllowedFunctions
                    ? group.Functions.Contains(function.Function) && !function.IsOnDemandBannedFunction
                    : group.Functions.Contains(function.Function));
        }
        /// <summary>
        /// Compose classwise FunctionGroup based on the PEFunctionGroups object
        /// </summary>
        void ComposeFunctionGroups(PEFunctionGroups functionGroups)
        {
            // The two sets wrap each function with the flag false and true. Only the true set
            // feeds the "All" category.
            var all = new HashSet<PEFunctionViewModel>();
            var allNotOnDemandBanned = new HashSet<PEFunctionViewModel>();

            foreach (PEFunction function in functionGroups.GetFunctions())
            {
                all.Add(new PEFunctionViewModel(function, false));
                allNotOnDemandBanned.Add(new PEFunctionViewModel(function, true));
            }

            var allFunctions = all.ToList();
            // The groups are filtered from this list, so each group's functions keep this FullName
            // order.
            allFunctions.Sort((x, y) => string.Compare(x.FullName, y.FullName));
            _allFunctionGroups.Clear();

            foreach (var group in functionGroups)
            {
                _allFunctionGroups.Add(new PEFunctionGroupViewModel(
                    group.DisplayName, GetFunctionsByGroup(allFunctions, group, _functionAvailabilityContext)));
            }
            // Sorting happens before "All" is inserted, so "All" stays at index 0 whatever its
            // name sorts as.
            _allFunctionGroups.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName));

            var notOnDemandBannedFunctions = allNotOnDemandBanned.ToList();
            notOnDemandBannedFunctions.Sort((x, y) => string.Compare(x.FullName, y.FullName));

            // "All" keeps only functions whose display name starts with a letter. Under
            // OnDemandAllowedFunctions it also drops banned functions, the same rule
            // GetFunctionsByGroup applies.
            var allCategory = new PEFunctionGroupViewModel(Resources.N_AllComboValue,
                    notOnDemandBannedFunctions.Where(f => Char.IsLetter(f.DisplayName[0])
                        && (_functionAvailabilityContext != PEFunctionAvailabilityContext.OnDemandAllowedFunctions || !f.IsOnDemandBannedFunction)));
            _allFunctionGroups.Insert(0, allCategory);

            ResetFunctionGroups();
        }

        /// <summary>
        /// Resets FunctionGroups collection and tries to maintain the function selection.
        /// </summary>
        void ResetFunctionGroups()
        {
            // The selection is captured before Clear because the view models are new instances and
            // the old ones can only be matched by name.
            _previousSelectedCategory = SelectedCategory;
            _previousSelectedFunction = SelectedFunction;
            _functionGroups.Clear();
            _functionGroups.AddRange(_allFunctionGroups);
            ResetFunctionSelection();
            // The snapshot is refreshed to the selection that was actually restored.
            _previousSelectedCategory = SelectedCategory;
            _previousSelectedFunction = SelectedFunction;
        }

        void ResetFunctionSelection()
        {
            // Reload any new changes in selection based on passed in data.
            if (_functionGroups?.Count > 0)
            {
                if (_previousSelectedCategory != null)
                {
                    // Matching goes by DisplayName because the composed groups are new objects, so
                    // reference equality would never match.
                    var category = _functionGroups.FirstOrDefault(c => c.DisplayName == _previousSelectedCategory.DisplayName);
                    // If the category exists but no function was selected, this branch is skipped
                    // and the selection falls back to "All".
                    if (category != null && _previousSelectedFunction != null)
                    {
                        var function = category.Functions.FirstOrDefault(f => f.DisplayName == _previousSelectedFunction.DisplayName);
                        if (function != null)
                        {
                            SelectedCategory = category;
                            SelectedFunction = function;
                            return;
                        }
                        else
                        {
                            // The previous function is gone from this category, so its first
                            // function is selected instead. The category setter already does that,
                            // but only when the reference changes.
                            SelectedCategory = category;
                            SelectedFunction = category.Functions.FirstOrDefault();
                            return;
                        }
                    }
                }

                // Fallback when nothing was selected or the old category has vanished. If no "All"
                // category exists, both selections become null.
                SelectedCategory = _functionGroups.FirstOrDefault(c => c.DisplayName == Resources.N_AllComboValue);
                SelectedFunction = SelectedCategory?.Functions.FirstOrDefault();
            }
        }

        /// <summary>
        /// Helper to reload functions based on _functionAvailabilityContext.
        /// </summary>
        private async System.Threading.Tasks.Task ReloadFunctionsAsync()
        {
            // Clearing Error and setting IsLoading disables the reload command until the reply
            // arrives.
            Error = null;
            IsLoading = true;
            await System.Threading.Tasks.Task.Delay(1000);
            // Only the request is sent here; the functions come back as a LoadedFunctionsMessage
            // and are handled by HandleReloadedFunctions.
            await EventAggregator.Instance.RaiseEventAsync(new ReloadFunctionsAsyncMessage());
        }

        void HandleReloadedFunctions(LoadedFunctionsMessage loadedFunctions)
        {
            // A null message, null groups and zero groups are all treated as a failed load.
            if (loadedFunctions?.FunctionGroups?.Count > 0)
            {
                var functionGroups = loadedFunctions.FunctionGroups;
                ComposeFunctionGroups(functionGroups);
            }
            else
            {
                // Rebuilds from an empty group set so that no stale functions stay listed, then
                // reports the error.
                ComposeFunctionGroups(new PEFunctionGroups(Enumerable.Empty<PEFunctionGroup>()));

                Error = Resources.ErrorsWhenLoadingFunctions;
                // Returns early and leaves IsLoading true, which keeps reload disabled until
                // AcknowledgeErrorCommand resets it.
                return;
            }

            // On success the error is cleared and loading ends, which enables the reload command
            // again.
            Error = null;
            IsLoading = false;
        }
    }
}

using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.Symbols.Properties;
using OSIsoft.PISymbols.Utilities;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace OSIsoft.PISymbols.Symbols
{
    /// <summary>
    /// A MultiState object provides the functionality to attach DataStates to Symbols.
    /// DataStates allow Symbols to react to specific changes by changing state.
    /// </summary>
    [ContentProperty("DataStates")]
    public class MultiState : DependencyObject, IAttachedObject
    {
		//State names
        /// <summary>
        /// This is the state name of the underrange condition.
        /// </summary>
        public const string UnderRange = "UnderRange";

        /// <summary>
        /// This is the state name of the overrange condition.
        /// </summary>
        public const string OverRange = "OverRange";

        /// <summary>
        /// This is the state name of bad data condition.
        /// </summary>
        public const string BadData = "BadData";

        /// <summary>
        /// This is the state name of a bad min max range condition.
        /// </summary>
        public const string BadMinMax = "BadMinMax";

        /// <summary>
        /// This is the neutral state.
        /// </summary>
        public const string NeutralState = "NeutralState";

        /// <summary>
        /// This is the state name of the CustomStatesEnabled.
        /// </summary>
        public const string CustomStatesEnabled = "CustomStatesEnabled";

        /// <summary>
        /// This is the state name of the ClearState.
        /// </summary>
        public const string ClearState = "ClearState";

        /// <summary>
        /// This is the state name of the NewState.
        /// </summary>
        public const string NewState = "NewState";

        /// <summary>
        /// This is the ClearData state.
        /// </summary>
        public const string ClearData = "ClearData";

        /// <summary>
        /// This is the BlinkOn state.
        /// </summary>
        public const string BlinkOn = "BlinkOn";

        /// <summary>
        /// This is the BlinkOff state.
        /// </summary>
        public const string BlinkOff = "BlinkOff";
        /// <summary>
        /// This is the GoodData state.
        /// </summary>
        public const string GoodData = "GoodData";

        /// <summary>
        /// This is the ValueState of no-value.
        /// </summary>
        public const string ClearValueState = "ClearValue";

        /// <summary>
        /// This is the ValueState of new-value.
        /// </summary>
        public const string NewValueState = "NewValue";

        /// <summary>
        /// This is the ValueState for the pending symbols.
        /// </summary>
        public const string Pending = "Pending";

        //Internal NoDataStates
        internal ErrorState noDataStates;
        private IState curState;
        private EventDataVisual PrevTarget;
        private Control _AttachedObject;


        private static readonly EventDataVisual NullEventDataVisual = null;

        /// <summary>
        /// Defines the <see cref="AreCustomStatesEnabled"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty AreCustomStatesEnabledProperty =
            DependencyProperty.Register("AreCustomStatesEnabled", typeof(bool), 
            typeof(MultiState), 
            new PropertyMetadata(true, OnAreCustomStatesEnabledChanged));
        /// <summary>
        /// Defines the <see cref="MappingMode"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty MappingModeProperty =
            DependencyProperty.Register("MappingMode", typeof(MappingMode), typeof(MultiState), new PropertyMetadata(MappingMode.Absolute, new PropertyChangedCallback(OnMappingModeChanged)));

        /// <summary>
        /// Defines the <see cref="Target"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(EventDataVisual), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(OnTargetValueChanged)));

        /// <summary>
        /// Defines the <see cref="CurrentState"/> DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty CurrentStateProperty =
            DependencyProperty.Register("CurrentState", typeof(IState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(OnCurrentStateChanged)));

        /// <summary>
		/// Defines the <see cref="Minimum"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(MultiState)
            , new PropertyMetadata(0.0, new PropertyChangedCallback(OnMinMaxChanged)));

		/// <summary>
		/// Defines the <see cref="Maximum"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(MultiState)
            , new PropertyMetadata(0.0, new PropertyChangedCallback(OnMinMaxChanged)));
        
		/// <summary>
		/// Defines the Definition attached DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty DefinitionProperty =
            DependencyProperty.RegisterAttached("Definition", typeof(MultiState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(OnAttached)));
        

		/// <summary>
		/// Defines the <see cref="BadDataState"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty BadDataStateProperty =
            DependencyProperty.Register("BadDataState", typeof(ErrorState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(ErrorStateUpdated)));

		/// <summary>
		/// Defines the <see cref="BadMinMaxState"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty BadMinMaxStateProperty =
            DependencyProperty.Register("BadMinMaxState", typeof(ErrorState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(ErrorStateUpdated)));

		/// <summary>
		/// Defines the <see cref="OverRangeState"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty OverRangeStateProperty =
            DependencyProperty.Register("OverRangeState", typeof(ErrorState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(ErrorStateUpdated)));

		/// <summary>
		/// Defines the <see cref="UnderRangeState"/> DependencyProperty.
		/// </summary>
        public static readonly DependencyProperty UnderRangeStateProperty =
            DependencyProperty.Register("UnderRangeState", typeof(ErrorState), typeof(MultiState), new PropertyMetadata(null, new PropertyChangedCallback(ErrorStateUpdated)));

        /// <summary>
		/// Initializes the <see cref="MultiState"/> class.
		/// </summary>
        public MultiState()
        {
            // DataStates is created before any other property so that the collection-changed
            // handlers are hooked up before anything can raise them. Moving it after the
            // error-state setters would leave those handlers unwired.
            this.DataStates = new DataStatesCollection();
            DataStates.CollectionChanged += this.DataStates_CollectionChanged;
            this.DataStates.OnDataStateChanged += this.DataStates_CollectionChanged;
            // Each ErrorState set here passes through ErrorStateUpdated, which stamps the matching
            // fixed state name on it. noDataStates is not a dependency property, so it is named by
            // hand below.
            this.BadDataState = new ErrorState();
            this.OverRangeState = new ErrorState();
            this.UnderRangeState = new ErrorState();
            this.noDataStates = new ErrorState();
            this.BadMinMaxState = new ErrorState();
            this.noDataStates.StateName = GoodData;
        }

        /// <summary>
        /// Gets or sets the list of data states that are used to determine
        /// the visual style of the symbol as the underlying data changes.
        /// Each time the data is changed, the data state whose maximum range
        /// value is closest to the data is determined and its styles are
        /// applied.  DataStates are listed in ascending order.
        /// </summary>
        public DataStatesCollection DataStates
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the custom UnderRange state.
        /// </summary>
        public ErrorState UnderRangeState
        {
            get { return (ErrorState)GetValue(UnderRangeStateProperty); }
            set { SetValue(UnderRangeStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the custom OverRange state.
        /// </summary>
        public ErrorState OverRangeState
        {
            get { return (ErrorState)GetValue(OverRangeStateProperty); }
            set { SetValue(OverRangeStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the custom BadData state.
        /// </summary>
        public ErrorState BadDataState
        {
            get { return (ErrorState)GetValue(BadDataStateProperty); }
            set { SetValue(BadDataStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the custom BadMinMax state.
        /// </summary>
        public ErrorState BadMinMaxState
        {
            get { return (ErrorState)GetValue(BadMinMaxStateProperty); }
            set { SetValue(BadMinMaxStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value being used to drive the symbol.  The minumim
        /// and maximum range are used to compare the CurrentValue.  Data
        /// containing the CurrentValue is used to determine which DataState
        /// is applied.  If the MappingMode property is relative, the CurrentValue
        /// will become a relative value to min/max range.
        /// </summary>
        public EventDataVisual Target
        {
            get { return (EventDataVisual)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Gets or sets the mappingmode, Relative or Absolute.
        /// </summary>
        public MappingMode MappingMode
        {
            get { return (MappingMode)GetValue(MappingModeProperty); }
            set { SetValue(MappingModeProperty, value); }
        }

        /// <summary>
        /// Gets the current state the Symbol is in.  The symbol may begin to
        /// display differently in UpdateView if the subscribes to property change notifications.
        /// </summary>
        public IState CurrentState
        {
            get { return (IState)GetValue(CurrentStateProperty); }
            private set
            {
                // The value is cached in curState before SetValue. OnCurrentStateChanged reads
                // curState to guard the read-only property, so the two lines must stay in this
                // order.
                this.curState = value;
                SetValue(CurrentStateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the minimum allowed value of the scale, gauge, or digital.
        /// </summary>
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the maximum allowed value of the scale, gauge, or digital.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>
        /// Gets or sets the control to which the definition is attached.
        /// </summary>
        public DependencyObject AttachedObject
        {
            get
            {
                return this._AttachedObject;
            }

            private set
            {
                // The LayoutUpdated handler is removed from the old control before the field is
                // replaced. Without this, a control that is no longer attached could still drive
                // UpdateStates.
                if (this._AttachedObject != null)
                {
                    this._AttachedObject.LayoutUpdated -= AttachedCtrl_LayoutUpdated;
                }

                this._AttachedObject = value as Control;

                if (this._AttachedObject != null)
                {
                    this._AttachedObject.LayoutUpdated += AttachedCtrl_LayoutUpdated;
                }
                else if (value != null)
                {
                    throw new ArgumentException(Resources.ERROR_CONTROL_REQUIRED);
                }
            }
        }

        /// <summary>
        /// Helper function to get the <see cref="MultiState"/> from
        /// the attachedobject.
        /// </summary>
        /// <param name="obj">The object to get the definition from</param>
        /// <returns>The definition if exists</returns>
        public static MultiState GetDefinition(DependencyObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            return (MultiState)obj.GetValue(DefinitionProperty);
        }

        /// <summary>
        /// Helper function to set the <see cref="MultiState"/> to the attachedobject.
        /// </summary>
        /// <param name="obj">The object to set the definition on</param>
        /// <param name="value">The definition to set</param>
        public static void SetDefinition(DependencyObject obj, MultiState value)
        {
            if (obj != null)
            {
                obj.SetValue(DefinitionProperty, value);
            }
        }

        /// <summary>
        /// Called when a MultiState definition is attached to an object
        /// </summary>
        /// <param name="dependencyObject"> dependency object </param>
        public virtual void Attach(DependencyObject dependencyObject)
        {
            // PrevTarget is cleared so that the next target change counts as the first one and
            // regenerates the data states.
            PrevTarget = NullEventDataVisual;
            
            this.AttachedObject = dependencyObject;

            if (this.AttachedObject != null)
            {
                var scl = this.AttachedObject as Scale;
                if (scl != null)
                {
                    scl.MultiStateDefinition = this;
                }
                 
                this.UpdateDataStateScalePositions();
            }
        }

        /// <summary>
        /// Called when a MultiState definition is detached from an object
        /// </summary>
        public virtual void Detach()
        {
            var scl = this.AttachedObject as Scale;
            if (scl != null)
            {
                scl.MultiStateDefinition = null;
            }
            this.AttachedObject = null;
        }

        /// <summary>
        /// Picks the state for a reading. Bad quality is checked first, then an invalid range (min
        /// &gt;= max), then under-range, then over-range, then the empty-collection fallback. Only
        /// after all of these is the first DataState found whose upper bound is at or above the
        /// value.
        /// </summary>
        internal IState GetMatch(EventDataVisual data, double min, double max, MappingMode mode)
        {
            IState defaultState = null;

            double dataMaxValue;
            double range = max - min;

            //If it is not a digital type data, then parse the display value to convert into double value
            double dataValue;
            // For non-digital data the text shown to the user is parsed first, so the state
            // follows the value as displayed. If the text does not parse, the raw Value is used
            // instead.
            if (data.DataType != DataType.Digital)
            {
                if (!double.TryParse(data.DisplayValue, out dataValue))
                {
                    dataValue = data.Value;
                }
            }
            else
            {
                dataValue = data.Value;
            }
            
            //For bad data get the bad data state
            
                if (!data.IsGood)
                {
                    defaultState = BadDataState;
                }
                else if (min >= max)
                {
                    defaultState = BadMinMaxState;
                }
                else if (dataValue < min)
                {
                    defaultState = UnderRangeState;
                }
                else if (dataValue > max)
                {
                    defaultState = OverRangeState;
                }
                else if (this.DataStates.Count == 0)
                {
                    defaultState = this.noDataStates;
                }
                else
                {
                    //Loop through all the data states and return the data
                    foreach (DataState dataState in DataStates)
                    {
                        // In Relative mode, DataState.Maximum is a fraction of the range. For
                        // example, with min 10, max 110 and Maximum 0.25, the bound is 10 + 0.25 *
                        // 100 = 35.
                        if (mode == MappingMode.Relative)
                        {
                            dataMaxValue = min + dataState.Maximum * range;
                        }
                        else
                        {
                            dataMaxValue = dataState.Maximum;
                        }

                        // The states are assumed to be in ascending order of Maximum. The first
                        // bound at or above the value wins, so a value equal to a bound belongs to
                        // the lower state.
                        if (dataValue <= dataMaxValue)
                        {
                            defaultState = dataState;
                            break;
                        }
                    }
                }
                       

            // If no bound covers the value, the last DataState is used. This only applies when the
            // collection is not empty.
            if (defaultState == null && defaultState == null && this.DataStates.Count > 0)
            {
                defaultState = this.DataStates[DataStates.Count - 1];
            }
            
            return defaultState;
        }

        /// <summary>
        /// Get/Set the AutoGenerateDigitalstate property
        /// </summary>
        public bool AutoGenerateDigitalStates
        {
            get { return (bool)GetValue(AutoGenerateDigitalStatesProperty); }
            set { SetValue(AutoGenerateDigitalStatesProperty, value); }
        }

        // Using a DependencyProperty as the backing store for AutoGenerateDigitalStates
        public static readonly DependencyProperty AutoGenerateDigitalStatesProperty =
            DependencyProperty.Register("AutoGenerateDigitalStates", typeof(bool),
            typeof(MultiState), new PropertyMetadata(false, OnAutoGenerateDigitalStatesChanged));

        protected static void OnAutoGenerateDigitalStatesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ms = obj as MultiState;
            if (obj != null)
            {
                ms.RegenerateDataStates();
            }
        }

        protected void RemoveAutoGeneratedStates()
        {
            // The loop runs backwards so that removing an item does not shift the indexes still to
            // be visited.
            for (int i = this.DataStates.Count - 1; i >= 0; i--)
            {
                DataState tempData = this.DataStates[i];
                if (tempData.autoGenerated)
                {
                    this.DataStates.Remove(tempData);
                }
            }
        }

        protected void RegenerateDataStates()
        {
            //reset the maximum value to the range of numbers.
            if (AutoGenerateDigitalStates && this.Target != null && this.Target.DataType == DataType.Digital)
            {
                // The handlers are unhooked so that removing and adding states does not run
                // UpdateStates and the position calculation once per item. Both run once at the
                // end instead.
                this.DataStates.CollectionChanged -= this.DataStates_CollectionChanged;
                this.DataStates.OnDataStateChanged -= this.DataStates_CollectionChanged;

                this.RemoveAutoGeneratedStates();

                // There is one state per integer code, inclusive. For example, Minimum 0 and
                // Maximum 3 gives 4 states.
                int count = (int)((Maximum - Minimum) + 1);
                ColorsCollection colorColl = this.DataStatesColors;
                // If no colours are configured, a deep copy of the shared defaults is used, so the
                // shared default collection itself is not changed.
                if (this.DataStatesColors == null)
                {
                    //create a copy of the default colorslist
                    colorColl = new ColorsCollection();
                    colorColl.DeepCopy(SymbolResources.DefaultColorsCollection);
                }

                // Only the missing states are created. States added by the user count towards the
                // total and keep their own brushes.
                if (count > this.DataStates.Count)
                {
                    for (int i = this.DataStates.Count, j = 0; i < count; i++)
                    {
                        var tempData = new DataState();
                        tempData.autoGenerated = true;
                        if (colorColl.Count > 0)
                            tempData.Brush = colorColl[j++];
                        this.DataStates.Add(tempData);

                        //Reset the counter if all colors are exhausted
                        if (j == colorColl.Count)
                        {
                            j = 0;
                        }
                    }
                }

                // Each bound sits halfway between codes, so code n falls in the state whose
                // Maximum is n + 0.5. For example, with Minimum 0 the bounds are 0.5, 1.5, 2.5 and
                // so on. This loop overwrites the Maximum of the first count states, whether or
                // not they were generated automatically.
                double start = this.Minimum + .5;
                for (int i = 0; i < count; i++)
                {
                    DataStates[i].Maximum = start;
                    start++;
                }
                this.DataStates.CollectionChanged += this.DataStates_CollectionChanged;
                this.DataStates.OnDataStateChanged += this.DataStates_CollectionChanged;

                // The handlers are called directly, once, so that the state and positions are
                // refreshed after the batch of changes.
                DataStates_CollectionChanged(null, null);
            }
            else
            {
                // When digital auto-generation does not apply, only the generated states are
                // removed. User-defined states are left unchanged.
                this.DataStates.CollectionChanged -= this.DataStates_CollectionChanged;
                this.DataStates.OnDataStateChanged -= this.DataStates_CollectionChanged;

                this.RemoveAutoGeneratedStates();

                this.DataStates.CollectionChanged += this.DataStates_CollectionChanged;
                this.DataStates.OnDataStateChanged += this.DataStates_CollectionChanged;

                DataStates_CollectionChanged(null, null);
            }
        }

        /// <summary>
        /// Gets or sets a dataState colors to be used when the AutoGenerateDigitalStates is
        /// set to true, and Target property is set to digital
        /// </summary>
        public ColorsCollection DataStatesColors
        {
            get { return (ColorsCollection)GetValue(DataStatesColorsProperty); }
            set { SetValue(DataStatesColorsProperty, value); }
        }

        /// <summary>
        /// Using a DependencyProperty as the backing store for DataStatesColors.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty DataStatesColorsProperty =
            DependencyProperty.Register("DataStatesColors", typeof(ColorsCollection), typeof(MultiState), null);

        /// <summary>
        /// Get or set the AreCustomStatesEnabled
        /// </summary>        
        public bool AreCustomStatesEnabled
        {
            get { return (bool)GetValue(AreCustomStatesEnabledProperty); }
            set { SetValue(AreCustomStatesEnabledProperty, value); }
        }

        private static void OnCurrentStateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // CurrentState has a private setter. This helper is passed the cached curState so it
            // can check changes against the value that was actually set.
            Utility.ReadOnlyPropertyChangedHandler<MultiState>(
                obj,
                MultiState.CurrentStateProperty,
                () => { return ((MultiState)obj).curState; },
                "CurrentState");
        }

        private static void OnAreCustomStatesEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var sravms = obj as MultiState;
            if (sravms != null)
            {
                sravms.UpdateStates();
            }
        }

        private static void OnAttached(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldvalue = e.OldValue as MultiState;
            if (oldvalue != null)
            {
                oldvalue.Detach();
            }

            var ms = e.NewValue as MultiState;

            if (ms != null)
            {
                ms.Attach(sender as DependencyObject);
            }
        }

        private static void ErrorStateUpdated(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Whichever ErrorState is assigned, it is renamed to the fixed visual-state name for
            // its slot. This keeps the GoToState calls matching the template.
            ErrorState errorState = e.NewValue as ErrorState;
            
            if (errorState != null)
            {
                if (e.Property == BadDataStateProperty)
                    errorState.StateName = BadData;
                else if (e.Property == UnderRangeStateProperty)
                    errorState.StateName = UnderRange;
                else if (e.Property == OverRangeStateProperty)
                    errorState.StateName = OverRange;
                else if (e.Property == BadMinMaxStateProperty)
                    errorState.StateName = BadMinMax;
            }
        }

        private static void OnTargetValueChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MultiState sravms = sender as MultiState;
            if (sravms != null)
            {
                EventDataVisual eData = e.NewValue as EventDataVisual;
                sravms.OnTargetValueChanged( eData);
            }
        }

        private static void WeakEventListenerOnEventAction(MultiState instance, object source, PropertyChangedEventArgs eventArgs)
        {
            instance.Target_PropertyChanged(source, eventArgs);
        }

        private static void WeakEventListenerOnOnDetachAction(WeakEventListener<MultiState, EventDataVisual, PropertyChangedEventArgs> weakEventListener, EventDataVisual source)
        {
            source.PropertyChanged -= weakEventListener.OnEvent;
        }

        private WeakEventListener<MultiState, EventDataVisual, PropertyChangedEventArgs> weakArchiveValueDataResultEventListener;

        private void OnTargetValueChanged(EventDataVisual newData)
        {
            // The listener for the old target is detached before a new one is made. Otherwise the
            // old EventDataVisual would keep raising updates.
            if (weakArchiveValueDataResultEventListener != null)
            {
                weakArchiveValueDataResultEventListener.Detach();
                weakArchiveValueDataResultEventListener = null;
            }
            if (newData != null)
            {
                // A weak listener is used so that a long-lived data object does not keep this
                // MultiState alive.
                weakArchiveValueDataResultEventListener = new WeakEventListener<MultiState, EventDataVisual, PropertyChangedEventArgs>(this, newData);
                weakArchiveValueDataResultEventListener.OnEventAction = WeakEventListenerOnEventAction;
                weakArchiveValueDataResultEventListener.OnDetachAction = WeakEventListenerOnOnDetachAction;
                newData.PropertyChanged += weakArchiveValueDataResultEventListener.OnEvent;
            }
            OnTargetChanged();
        }
        private void OnTargetChanged()
        {
            // PrevTarget is a copy taken at the last update, so this compares against a snapshot
            // rather than a live object.
            if (PrevTarget != this.Target)
            {
                // Data states are regenerated only on the first target or when the data type
                // changes, for example between digital and analog. A plain value change only
                // refreshes the state.
                if ((PrevTarget == null) || (this.Target != null && PrevTarget.DataType != this.Target.DataType))
                {
                    RegenerateDataStates();
                }
                UpdateStates();
                // A copy is stored so that later changes made in place to Target still show as a
                // difference. The DisplayValue comparison in UpdateStates depends on this.
                PrevTarget = new EventDataVisual(this.Target);
            }
        }
        private void Target_PropertyChanged(object sender, PropertyChangedEventArgs e)

        {
            OnTargetChanged();
        }

        private static void OnMappingModeChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MultiState sravms = sender as MultiState;
            if (sravms != null)
            {
                sravms.UpdateStates();
            }
        }

        private static void OnMinMaxChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MultiState sravms = sender as MultiState;
            // Changing the range changes the number of generated digital states and their bounds,
            // so regeneration must come before the match and the positions are recomputed.
            sravms.RegenerateDataStates();
            sravms.UpdateStates();
            sravms.UpdateDataStateScalePositions();
        }
        
        private void UpdateStates()
        {
            Control control = this.AttachedObject as Control;
            // Pending data shows the Pending state and skips matching entirely, so CurrentState is
            // left as it was.
            if (control != null && this.Target != null && this.Target.IsPendingData())
            {
                VisualStateManager.GoToState(control, MultiState.Pending, true);
                return;
            }
            else if (control != null && PrevTarget != null && Target != null && string.CompareOrdinal(Target.DisplayValue, PrevTarget.DisplayValue) != 0)
            {
                // Moving to ClearValue and then NewValue restarts any new-value animation each
                // time the displayed text changes.
                VisualStateManager.GoToState(control, MultiState.ClearValueState, true);
                VisualStateManager.GoToState(control, MultiState.NewValueState, true);
            }
            if(Target!=null)
            { 
                IState prevState = CurrentState;

                IState match;

                match = GetMatch(Target, Minimum, Maximum, this.MappingMode);

                this.CurrentState = match;

                if (control != null)
                {
                    // With custom states off, only the BadData and GoodData visuals are used.
                    // ClearState and NewState fire only when moving into or out of BadData.
                    if (!AreCustomStatesEnabled)
                    {
                        VisualStateManager.GoToState(control, MultiState.NeutralState, true);
                        // CurrentState cannot be null here when it comes from GetMatch's error
                        // states or a DataState. It could be null if those properties were set to
                        // null, or when DataStates is empty and the fallback is null.
                        if (CurrentState.StateName == BadData)
                        {
                            if (prevState != null && prevState.StateName != BadData)
                            {
                                VisualStateManager.GoToState(control, MultiState.ClearState, true);
                                VisualStateManager.GoToState(control, MultiState.NewState, true);
                            }
                            VisualStateManager.GoToState(control, MultiState.BadData, true);
                            if (CurrentState.Blink)
                            {
                                VisualStateManager.GoToState(control, MultiState.BlinkOn, true);
                            }
                            else
                            {
                                VisualStateManager.GoToState(control, MultiState.BlinkOff, true);
                            }
                        }
                        else
                        {
                            if (prevState != null && prevState.StateName == BadData)
                            {
                                VisualStateManager.GoToState(control, MultiState.ClearState, true);
                                VisualStateManager.GoToState(control, MultiState.NewState, true);
                            }
                            VisualStateManager.GoToState(control, MultiState.GoodData, true);
                            VisualStateManager.GoToState(control, MultiState.BlinkOff, true);
                        }
                    }
                    else
                    {
                        VisualStateManager.GoToState(control, MultiState.CustomStatesEnabled, true);

                        // The check is on reference, so a change to a different DataState object
                        // restarts the Clear and New transition even if it has the same StateName.
                        if (!object.ReferenceEquals(prevState, CurrentState) && prevState != null)
                        {
                            VisualStateManager.GoToState(control, MultiState.ClearState, true);

                            VisualStateManager.GoToState(control, MultiState.NewState, true);

                            // A DataState with no StateName uses the generic GoodData visual.
                            // ClearData is applied on the transition into it.
                            if (String.IsNullOrEmpty(CurrentState.StateName))
                            {
                                VisualStateManager.GoToState(control, MultiState.ClearData, true);
                            }
                        }

                        if (String.IsNullOrEmpty(CurrentState.StateName))
                        {
                            VisualStateManager.GoToState(control, MultiState.GoodData, true);
                        }
                        else
                        {
                            VisualStateManager.GoToState(control, CurrentState.StateName, true);
                        }

                        if (CurrentState.Blink)
                        {
                            VisualStateManager.GoToState(control, MultiState.BlinkOn, true);
                        }
                        else
                        {
                            VisualStateManager.GoToState(control, MultiState.BlinkOff, true);
                        }
                    }
                }
            }
        }

        void DataStates_CollectionChanged(object sender, EventArgs e)
        {
            this.UpdateStates();
            this.UpdateDataStateScalePositions();
        }

        void DataStates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateStates();
            this.UpdateDataStateScalePositions();
        }

        private void AttachedCtrl_LayoutUpdated(object sender, EventArgs e)
        {
            Control control = this.AttachedObject as Control;

            if (control != null)
            {
                // The handler is removed on first use, so this runs only once after attaching. By
                // then the template exists and GoToState can find its visual states.
                control.LayoutUpdated -= AttachedCtrl_LayoutUpdated;
                UpdateStates();
            }
        }

        //Gets the gradient stops that are used for example by bar symbols to
        //render the state colors and their boundaries.
        private GradientStopCollection GradientStops
        {
            get
            {
                GradientStopCollection collection = new GradientStopCollection();

                // Each state adds a stop at the previous state's Maximum and another at its own
                // Maximum, using the same colour. This gives hard colour bands instead of blends.
                DataState prevState = null;

                foreach (DataState dataState in DataStates)
                {
                    if (prevState != null)
                        AddGradientStop(collection, dataState.Brush, prevState.Maximum);

                    AddGradientStop(collection, dataState.Brush, dataState.Maximum);
                    prevState = dataState;
                }

                return collection;
            }
        }

        private void AddGradientStop(GradientStopCollection collection, Brush brush, double Max)
        {
            GradientStop stop = new GradientStop();
            SolidColorBrush solidColorBrush = brush as SolidColorBrush;

            if (solidColorBrush != null)
            {
                stop.Color = solidColorBrush.Color;
            }

            //Calculate the relative position.
            if ((Maximum - Minimum) != 0)
            {
                // The offset is Max divided by the span and does not subtract Minimum. For
                // example, with range 0..200 and Max 50 the offset is 0.25. A zero span gives
                // offset 0 instead of dividing by zero.
                stop.Offset = (Max / (Maximum - Minimum));
            }
            else
            {
                stop.Offset = 0;
            }

            collection.Add(stop);
        }

        /// <summary>
        /// Updates all of the DataState objects with the proper scaleposition
        /// for relative placment in display.
        /// </summary>
        internal void UpdateDataStateScalePositions()
        {
            // An inverted range skips all positioning, so positions from the last valid range stay
            // in place.
            if (Maximum < Minimum)
            {
                return;
            }
            int index = 0; //index to iterate through every DataState in Data State Collection
            double prevScalePos = 0.0;//Initial previous scalePosition is zero.
            double prevMax = 0.0;

            //Get the scale to determine which scale object we are attached to.
            Scale scale = this.AttachedObject as Scale;

            // Positions are calculated only once the control's template is applied. Before that
            // the scale calculations cannot place anything.
            if (scale != null && this._AttachedObject.Template != null)
            {
                //Default calcs
                ScaleCalc actualCalculations = scale.Calculations;
                //number of degrees the Scale will travel.
                double travelDegrees = 0;
                double scaleMin = this.Minimum;
                double scaleMax = this.Maximum;
                //Special case to remap the MultiState Definition scales to
                //a gauge which might not map at values 0 and 360.
                Gauge gauge = this.AttachedObject as Gauge;
                if (gauge != null)
                {
                    //Calculate the degrees the Scale will travel.
                    travelDegrees = 360 - gauge.StartAngle;
                    actualCalculations = gauge.DigitalCalculations;
                    // With centred scale items, the gauge's actual data extent is used instead of
                    // Minimum and Maximum.
                    if (gauge.CenterScaleItems)
                    {
                        scaleMin = actualCalculations.ActualDataMinimum;
                        scaleMax = actualCalculations.ActualDataMaximum;
                    }
                }
                // The first scalePosition is set to min if not do the special mappings 
                prevScalePos = actualCalculations.GetScalePosition(scaleMin);
                if (MappingMode == MappingMode.Absolute)
                {
                    prevMax = scaleMin;
                }

                foreach (DataState dataState in DataStates)
                {
                    if (dataState != null)
                    {
                        bool outOfRange = false;

                        if (MappingMode == MappingMode.Absolute)
                        {
                            if (dataState.Maximum < scaleMin || dataState.Maximum > scaleMax)
                            {
                                outOfRange = true;
                            }
                        }
                        else if (dataState.Maximum < 0 || dataState.Maximum > 1)
                        {
                            outOfRange = true;
                        }

                        // A state is drawn only if its bound is within the range and greater than
                        // the last drawn bound. Out-of-order or out-of-range states are collapsed,
                        // and each visible band starts where the previous one ended.
                        if ((dataState.Maximum > prevMax) && !outOfRange)
                        {
                            double dsScalePos = 0.0;

                            if (MappingMode == MappingMode.Absolute)
                            {
                                dsScalePos = actualCalculations.GetScalePosition(dataState.Maximum);
                            }
                            else
                            {
                                // The relative fraction is mapped onto the scale range. For
                                // example, 0.5 on 0..200 gives 100. A non-finite result falls back
                                // to 0.
                                double val = ((scaleMax - scaleMin) * dataState.Maximum) + scaleMin;
                                if (!ScaleCalc.IsValidDouble(val))
                                {
                                    val = 0;
                                }

                                dsScalePos = actualCalculations.GetScalePosition(val);
                            }

                            dataState.SetPosition(travelDegrees, dsScalePos, Visibility.Visible, prevScalePos);
                            prevScalePos = dataState.Position;
                            prevMax = dataState.Maximum;
                        }
                        else
                        {
                            dataState.SetPosition(travelDegrees, 0, Visibility.Collapsed, 0);
                        }
                        index++;
                    }
                }

                // This walks back from the end, skipping states whose bounds are outside the
                // range, to find the last state inside it. If that state ends before the top of
                // the scale, its end is stretched to the scale maximum.
                int lastIndex = this.DataStates.Count;
                bool found = false;

                while (!found)
                {
                    bool outOfRange = true;

                    // An empty collection, or one where every state is out of range, ends the
                    // search without changing anything.
                    if (lastIndex == 0)
                    {
                        found = true;
                    }
                    else
                    {
                        DataState tempData = this.DataStates[lastIndex - 1];

                        if (tempData != null)
                        {
                            if (MappingMode == MappingMode.Absolute)
                            {
                                if (tempData.Maximum < scaleMin || tempData.Maximum > scaleMax)
                                {
                                    outOfRange = false;
                                    lastIndex--;
                                }
                            }
                            else if (tempData.Maximum < 0 || tempData.Maximum > 1)
                            {
                                outOfRange = false;
                                lastIndex--;
                            }

                            if (outOfRange)
                            {
                                if (MappingMode == MappingMode.Absolute)
                                {
                                    if (tempData.Maximum < scaleMax)
                                    {
                                        tempData.SetPosition(travelDegrees, actualCalculations.GetScalePosition(scaleMax), tempData.Visibility, tempData.PreviousPosition);
                                    }
                                }
                                else if (tempData.Maximum < 1)
                                {
                                    tempData.SetPosition(travelDegrees, actualCalculations.GetScalePosition(1), tempData.Visibility, tempData.PreviousPosition);
                                }
                                found = true;
                            }
                        }
                        else
                        {
                            found = true;
                        }

                        if (lastIndex == 0)
                        {
                            found = true;
                        }
                    }
                }
            }
        }
    }
}

/*
 * A WPF control that plots the data of a bindable collection of trace builders on a trend chart,
 * all through one TrendDataShaper shared with piTrend. When the TraceBuilders property or its
 * contents change, the control subscribes to each builder's DataAdded event and adds each
 * builder's TraceData to the shaper's results. It then fires the shaper's update events so the
 * chart redraws. The scale mode decides the chart's trace definitions: one definition matching
 * every trace, or one per builder position with its own value axis. Zooming makes every builder
 * refetch data for the zoomed range, and Revert restores the original data.
 */
using OSIsoft.AF.Time;
using OSIsoft.Context.Cog;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess;
using OSIsoft.PISymbols.DataLibrary;
using OSIsoft.PISymbols.Symbols;
using ScaleRange = OSIsoft.PISymbols.Symbols.Scale.ScaleRange;
using OSIsoft.PISymbols.SymbolsLite;
using OSIsoft.PISymbols.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Interaction logic for ANTrendView.xaml
	/// </summary>
	internal partial class ANTrendView : UserControl
	{
        private const string CoresightTemplateName = "Coresight";
        public static readonly DependencyProperty TitleProperty =
                                DependencyProperty.Register(
                                        "Title",
                                        typeof(string),
                                        typeof(ANTrendView),
                                        new PropertyMetadata(null, OnTitleChanged));

        /// <summary>
        /// The default collection is created once by the metadata, so every instance that never
        /// sets this property starts with the same collection object.
        /// </summary>
        public static readonly DependencyProperty TraceBuildersProperty =
                                DependencyProperty.Register(
                                        "TraceBuilders",
                                        typeof(ObservableCollection<ANTraceBuilder>),
                                        typeof(ANTrendView),
                                        new FrameworkPropertyMetadata(new ObservableCollection<ANTraceBuilder>(), OnTraceBuildersPropertyChanged));

        public static readonly DependencyProperty WarningMessageTextProperty =
                                DependencyProperty.Register(
                                        "WarningMessageText",
                                        typeof(string),
                                        typeof(ANTrendView),
                                        new FrameworkPropertyMetadata(string.Empty, OnWarningMessageTextPropertyChanged));
        public static readonly DependencyProperty CanDisplayWarningProperty =
                                DependencyProperty.Register(
                                        "CanDisplayWarning",
                                        typeof(bool),
                                        typeof(ANTrendView),
                                        new FrameworkPropertyMetadata(false, OnCanDisplayWarningPropertyChanged));





        /// <summary>
        /// Chooses which branch SetTraceDefs takes: one shared axis when true, one axis per builder
        /// when false.
        /// </summary>
        bool _isSingleScale = false;
		/// <summary>
		/// Applied as both the Minimum and the Maximum of every value scale that SetTraceDefs
		/// builds; the shown code only ever sets it to Autorange.
		/// </summary>
		ScaleRange _scaleMinMax = ScaleRange.Autorange;
		/// <summary>
		/// The shaper handed to piTrend. Results are added and cleared with the transaction
		/// variants, and each batch is followed by explicit FireUpdatesCompleteEvent and FireEvents
		/// calls.
		/// </summary>
		TrendDataShaper _shaper = new TrendDataShaper() { UseTransactions = true };
		/// <summary>
		/// Used only in Display_OnZoom to test whether a zoom range is an actual range, using the
		/// current AF time zone and the current culture.
		/// </summary>
		AFTimeZoneFormatProvider _formatProvider = new AFTimeZoneFormatProvider(AFTimeZone.CurrentAFTimeZone, CultureInfo.CurrentCulture);
		/// <summary>
		/// False until the first handled zoom and reset by Revert; it is passed to each builder's
		/// SetDataToRange.
		/// </summary>
		bool _inZoom = false;
		/// <summary>
		/// Builders whose DataAdded event this control is subscribed to, kept so they can be
		/// unsubscribed even after the bound collection has been replaced or reset.
		/// </summary>
		List<ANTraceBuilder> _attachedBuilders = new List<ANTraceBuilder>();


        public ANTrendView()
		{
			InitializeComponent();



			// Sets a process-wide static time-zone instance to the machine's local zone, so it
			// affects every user of PITimeZoneInfo, not only this control.
			PITimeZoneInfo.Instance = PITimeZoneInfo.ConvertTimeZoneInfo(TimeZoneInfo.Local);


			
			
			// If the chart has no dependent range scale yet, this returns without setting
			// definitions, which is why Trend_Loaded applies them again.
			SetToSingleScale();
			_shaper.Display.OnZoom += Display_OnZoom;
			piTrend.Shaper = _shaper;
			_scaleMinMax = ScaleRange.Autorange;
			piTrend.Style = ResourceHelper.CoresightTrend;           
			Loaded += Trend_Loaded;
		}




		/// <summary>
		/// Reapplies the trace definitions once the template parts exist, then unsubscribes so a
		/// later reload does not run it again.
		/// </summary>
		private void Trend_Loaded(object sender, RoutedEventArgs e)
		{
			SetTraceDefs();
			this.Loaded -= this.Trend_Loaded;
		}

        /// <summary>
        /// Start and end come from the first result's event data set as UTC seconds converted to
        /// local time. With no results, or a null set, it falls back to midnight today through now.
        /// </summary>
        public Range DisplayRange
        {
            get
            {
                if (piTrend.Shaper.Results != null && piTrend.Shaper.Results.Count > 0 )
                {
                    var eventSet = piTrend.Shaper.Results[0].EventDataSet;
                    if (eventSet != null)
                    {
                        DateTime startTime = TimeUtilities.FromUtcSeconds(eventSet.StartTime).ToLocalTime();
                        DateTime endTime = TimeUtilities.FromUtcSeconds(eventSet.EndTime).ToLocalTime();
                        return new Range(startTime, endTime);
                    }

                }
                return new Range(DateTime.Today, DateTime.Now);
            }
        }



        public string Title
        {

            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }
        public string WarningMessageText
        {
            get
            {
                return (string)GetValue(WarningMessageTextProperty);
            }
            set
            {
                SetValue(WarningMessageTextProperty, value);
            }
        }
        public bool CanDisplayWarning
        {
            get
            {
                return (bool)GetValue(CanDisplayWarningProperty);
            }
            set
            {
                SetValue(CanDisplayWarningProperty, value);
            }
        }

        public ObservableCollection<ANTraceBuilder> TraceBuilders
        {
            get
            {
                return (ObservableCollection<ANTraceBuilder>)GetValue(TraceBuildersProperty);
            }
            set
            {
                SetValue(TraceBuildersProperty, value);
            }
        }

        /// <summary>
        /// A null or non-string value is not forwarded, so the chart keeps its previous title.
        /// </summary>
        static void OnTitleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ANTrendView instance = obj as ANTrendView;
            if (instance != null && e.NewValue != null && e.NewValue is string)
            {
                instance.piTrend.Title = (string)e.NewValue;
            }
        }
        /// <summary>
        /// Moves the CollectionChanged subscription from the old collection to the new one. Setting
        /// the property to null leaves the control collapsed, and any non-null collection makes it
        /// visible. It then re-subscribes to every builder and rebuilds all traces from scratch.
        /// </summary>
        static void OnTraceBuildersPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ANTrendView instance = obj as ANTrendView;
            if (e.OldValue != null)
            {
                (e.OldValue as ObservableCollection<ANTraceBuilder>).CollectionChanged -= instance.TraceBuilders_CollectionChanged;
                if (instance != null)
                {
                    instance.Visibility = Visibility.Collapsed;
                }
            }
            if (e.NewValue != null)
            {
                (e.NewValue as ObservableCollection<ANTraceBuilder>).CollectionChanged += instance.TraceBuilders_CollectionChanged;
                if (instance != null)
                {
                    instance.Visibility = Visibility.Visible;
                }
            }
            if (instance != null)
            {
                instance.AttachBuilders();
                instance.RebuildTraces();
            }
        }
        /// <summary>
        /// A null value is ignored, so the text block keeps its old text.
        /// </summary>
        static void OnWarningMessageTextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ANTrendView instance = obj as ANTrendView;
            if (instance != null && e.NewValue != null)
            { 
                instance.warningMessageTextBlock.Text = (string)e.NewValue;
            }
        }
        static void OnCanDisplayWarningPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ANTrendView instance = obj as ANTrendView;
            if (instance != null)
            {
                instance.warningMessageTextBlockGrid.Visibility = ((bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed);
            }
        }
        /// <summary>
        /// Subscribed by Display_OnZoom and removed on the first move it sees. After each zoom it
        /// adds at most one cursor, at the mouse position, and only if none exists and the command
        /// allows it.
        /// </summary>
        void Trend_MouseMove( object sender, MouseEventArgs e )
		{
			if( piTrend.TrendCursors.Count == 0 ) {

				var args = new MouseEventArgsWrapper( e );

				if( piTrend.TrendCursors.AddTrendCursorCanExecute( args ) )
					piTrend.TrendCursors.AddTrendCursorExecute( args );

			}

            piTrend.MouseMove -= this.Trend_MouseMove;
		}

		/// <summary>
		/// Unsubscribing every tracked builder before subscribing the current ones ensures no
		/// builder receives the handler twice.
		/// </summary>
		private void AttachBuilders()
		{
			foreach( ANTraceBuilder builder in _attachedBuilders )
				builder.DataAdded -= this.TraceBuilder_DataAdded;
			_attachedBuilders.Clear();
			if( this.TraceBuilders != null ) {
				foreach( ANTraceBuilder builder in this.TraceBuilders ) {
					builder.DataAdded += this.TraceBuilder_DataAdded;
					_attachedBuilders.Add( builder );
				}
			}
		}

		private void TraceBuilders_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			// Reset carries no OldItems, so everything is resubscribed and rebuilt instead of
			// updated item by item.
			if( e.Action == NotifyCollectionChangedAction.Reset ) {
				AttachBuilders();
				RebuildTraces();
				return;
			}
			// Move and Replace supply both lists, so those items are taken out of the shaper and
			// then added back. Re-adding also recomputes their Index.
			if( e.OldItems != null ) {
				foreach( ANTraceBuilder builder in e.OldItems ) {
                    builder.DataAdded -= this.TraceBuilder_DataAdded;
                    _attachedBuilders.Remove( builder );
				}
				RemoveTraceDataFromTrend( e.OldItems );
			}
			if( e.NewItems != null && e.NewItems.Count > 0 ) {
				AddTraceDataToTrend( e.NewItems );
				foreach( ANTraceBuilder builder in e.NewItems ) {
                    builder.DataAdded += this.TraceBuilder_DataAdded;
                    _attachedBuilders.Add( builder );
				}

			}
       
		}


		/// <summary>
		/// Sorting by IndexOf keeps the collection's order (builders at positions 0, 1, 2 stay 0,
		/// 1, 2). The shaper results are cleared before re-adding, so no trace appears twice.
		/// </summary>
		void RebuildTraces()
		{
			if( this.TraceBuilders == null )
				return;

			var orderedBuilders =
				from builder in TraceBuilders.Cast<ANTraceBuilder>()
				orderby TraceBuilders.IndexOf( builder )
				select builder;
            _shaper.Results.ClearAsTransaction();
			AddTraceDataToTrend( orderedBuilders.ToList() );
			TraceLegend.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Each builder's Index is set to its position in the collection, which is the value the
		/// multiple-scale trace definitions match on. BuildData(null) runs before its TraceData is
		/// added, and the update events fire once after the whole batch.
		/// </summary>
		void AddTraceDataToTrend( IList builders )
		{
			if( builders != null ) {
				foreach( ANTraceBuilder builder in builders ) {
					builder.Index = this.TraceBuilders.IndexOf( builder );
					builder.BuildData( null );//to prime the pump, as it were.

					_shaper.Results.AddAsTransaction( builder.TraceData );

				}
				piTrend.Shaper.Results.FireUpdatesCompleteEvent();
				piTrend.Shaper.FireEvents();
				TraceLegend.Visibility = Visibility.Visible;
			}
		}

		void RemoveTraceDataFromTrend( IList removedItems )
		{
			if( removedItems != null ) {
				foreach( ANTraceBuilder builder in removedItems ) {
					_shaper.Results.Remove( builder.TraceData );
				}
				piTrend.Shaper.Results.FireUpdatesCompleteEvent();
				piTrend.Shaper.FireEvents();
			}
		}
		/// <summary>
		/// Expects ANTraceBuilderDataAddedEventArgs. Trace definitions are rebuilt only when the
		/// builder asks; the update events always fire.
		/// </summary>
		void TraceBuilder_DataAdded(object sender, EventArgs e)
		{
			if( ( e as ANTraceBuilderDataAddedEventArgs ).NeedToSetTraceDef )
				SetTraceDefs();
			//force update.
			piTrend.Shaper.Results.FireUpdatesCompleteEvent();
			piTrend.Shaper.FireEvents();

		}


		private void SingleScale_Checked(object sender, RoutedEventArgs e)
		{
			SetToSingleScale();
		}

		// Multiple trend's selected...
		private void MultiScale_Checked(object sender, RoutedEventArgs e)
		{
			SetToMultipleScale();
		}
        public void SetToSingleScale()
        {
            _isSingleScale = true;
            SetTraceDefs();
        }
        public void SetToMultipleScale()
        {
            _isSingleScale = false;
            SetTraceDefs();
        }

		/// <summary>
		/// In single-scale mode, the chart's own axis gets the range, and one definition with
		/// pattern ".*" on TagName puts every trace on it. This branch returns without changes
		/// while that axis is null. In multiple-scale mode, it builds one definition per builder,
		/// and a null collection leaves the old definitions in place.
		/// </summary>
		private void SetTraceDefs()
		{
			if( _isSingleScale ) {
				if( piTrend.DependentRangeScale == null )
					return;
				else {
					piTrend.DependentRangeScale.Minimum = _scaleMinMax;
					piTrend.DependentRangeScale.Maximum = _scaleMinMax;
				}
				TraceDefs defs = new TraceDefs();
				defs.Add(new TraceDef() { ShowDataMarkers = false, PatternBindRelativePath = "TraceDataResults.TagName", Pattern = ".*" });
				piTrend.TraceDefs = defs;

			}
			else {
				TraceDefs defs = new TraceDefs();
				if( TraceBuilders == null )
					return;
				int builderCount = this.TraceBuilders.Count();
				for( int i = 0; i < builderCount; i++ ) {

					AddMultisscaleTraceDefs( defs, i );
				}
				piTrend.TraceDefs = defs;
			}
		}
		/// <summary>
		/// The pattern is the index as text on TraceDataResults.Index, pairing with the Index set
		/// in AddTraceDataToTrend; for example, index 2 gives pattern "2". Only index 0 gets minor
		/// grid lines and the full inside style; the others use the min/max-only style. The
		/// minor-grid style is read from this control's Resources, while the axis style comes from
		/// a Binding whose path is the style name.
		/// </summary>
		private void AddMultisscaleTraceDefs( TraceDefs defs, int index )
		{

			TraceDef def = new TraceDef();
			def.PatternBindRelativePath = "TraceDataResults.Index";
			def.ShowDataMarkers = false;
			def.Pattern = index.ToString();
			var yAxisScale = new ValueScale();
			string valueStyleName;
			if( index == 0 ) {
				yAxisScale.MinorGridStyle = Resources["MinorGridStyle"] as Style;
				valueStyleName = "ValueScaleInsideStyle";
			}
			else
				valueStyleName = "ValueScaleInsideMinMaxOnlyStyle";
			yAxisScale.Minimum = _scaleMinMax;
			yAxisScale.Maximum = _scaleMinMax;
			yAxisScale.SetBinding( FrameworkElement.StyleProperty, new Binding { Path = new PropertyPath( valueStyleName ) } );

			def.DependentRangeScale = yAxisScale;
			defs.Add( def );
		}

		/// <summary>
		/// Resets the range to Autorange and rebuilds the definitions, so every axis picks it up.
		/// </summary>
		private void Autorange_Checked( object sender, RoutedEventArgs e )
		{
			_scaleMinMax = ScaleRange.Autorange;
			SetTraceDefs();
		}
        /// <summary>
        /// A zoom onto an existing actual range is ignored. Otherwise it arms the one-shot cursor
        /// handler and has each builder refetch for the range. Because _inZoom is passed before
        /// being set, the first zoom passes false and later ones pass true. It then fires the
        /// updates and enables Revert.
        /// </summary>
        private void Display_OnZoom(Range range)
        {
            Range zoomRange = range;

            var currentActualRange = ActualRangeDetails.CreateActualRange(zoomRange, _formatProvider);
            // avoid storing an "Actual Range" if already in it 
            if (currentActualRange != null)
            {
                return;
            }

            piTrend.MouseMove += Trend_MouseMove;

            //force data shaper to go get new events and data.
            foreach (var builder in this.TraceBuilders)
            {
                builder.SetDataToRange(zoomRange, _inZoom);
            }

            piTrend.Shaper.Results.FireUpdatesCompleteEvent();
            piTrend.Shaper.FireEvents();
            revertButton.IsEnabled = true;
            _inZoom = true;
        }

		/// <summary>
		/// Reverts the display and restores each builder's original data, then clears _inZoom so
		/// the next zoom counts as a first zoom again.
		/// </summary>
		private void Revert_Click( object sender, RoutedEventArgs e )
		{
			_shaper.Display.Revert();
			foreach( var builder in this.TraceBuilders ) {
				builder.RestoreOriginalDataSet();
			}
			piTrend.Shaper.Results.FireUpdatesCompleteEvent();
			piTrend.Shaper.FireEvents();
			revertButton.IsEnabled = false;
			_inZoom = false;
		}
	}
}

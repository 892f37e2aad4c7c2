/*
 * Wraps a private view model in a user control that exposes the template list and the selected
 * template as dependency properties. Changes made by the owner reach the view model through the
 * static property-changed callbacks, with _raiseViewModelUpdatedEvent cleared around each push.
 * Every view-model PropertyChanged is copied back into SelectedEventFrameTemplate.
 * SelectedEventFrameTemplateChanged bubbles only while the flag is set, so the routed event
 * reports changes that start inside the control and not ones its owner made.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
	/// <summary>
	/// Interaction logic for ANEventFrameTemplateControl.xaml
	/// </summary>
	public sealed partial class ANEventFrameTemplateControl : UserControl
	{
		/// <summary>
		/// False while a dependency-property change is being pushed into the view model, so the
		/// echo of that push raises no routed event.
		/// </summary>
		private bool _raiseViewModelUpdatedEvent = true;
		/// <summary>
		/// Routed Event Handler is fired when SelectedEventFrameTemplate is Changed.
		/// </summary>
		public event RoutedEventHandler SelectedEventFrameTemplateChanged
		{
			add { AddHandler(SelectedEventFrameTemplateChangedEvent, value); }
			remove { RemoveHandler(SelectedEventFrameTemplateChangedEvent, value); }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public ANEventFrameTemplateControl()
		{
			// InitializeComponent has to run first, because the ViewModel setter writes to _grid,
			// which it creates.
			InitializeComponent();
			ViewModel = new ANEventFrameTemplateControlViewModel();
		}

		/// <summary>
		/// EventFrameTemplates can be an array of event frame templates.
		/// </summary>
		public IEnumerable EventFrameTemplates
		{
			get { return (IEnumerable)GetValue(EventFrameTemplatesProperty); }
			set { SetValue(EventFrameTemplatesProperty, value); }
		}

		/// <summary>
		/// The selected event frame template.
		/// </summary>
		public object SelectedEventFrameTemplate
		{
			get { return GetValue(SelectedEventFrameTemplateProperty); }
			set { SetValue(SelectedEventFrameTemplateProperty, value); }
		}

		private ANEventFrameTemplateControlViewModel ViewModel
		{
			// The view model lives in _grid.DataContext rather than in a field, so bindings inside
			// the grid and this code see the same object.
			get { return _grid.DataContext as ANEventFrameTemplateControlViewModel; }
			set
			{
				// Unhooking the old view model before the swap and hooking the new one after keeps
				// the handler attached only to the current view model.
				if (ViewModel != null)
				{
					ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
				}

				_grid.DataContext = value;

				if (ViewModel != null)
				{
					ViewModel.PropertyChanged += ViewModel_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Called when [selected event frame changed].
		/// </summary>
		/// <param name="newValue">The new value.</param>
		public void SelectedEventFrameChanged(object newValue)
		{
			// Suppresses the routed event for the notifications this assignment triggers, since
			// they report a value the owner has already set.
			_raiseViewModelUpdatedEvent = false;
			ViewModel.SelectedEventFrameTemplate = newValue;
			_raiseViewModelUpdatedEvent = true;
		}

		/// <summary>
		/// Called when [event frame templates changed].
		/// </summary>
		/// <param name="newValue">The new value.</param>
		public void EventFrameTemplatesChanged(IEnumerable newValue)
		{
			_raiseViewModelUpdatedEvent = false;
			ViewModel.EventFrameTemplates = newValue;
			_raiseViewModelUpdatedEvent = true;
		}

		private static void OnSelectedEventFrameTemplateChanaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as ANEventFrameTemplateControl).SelectedEventFrameChanged(e.NewValue);
		}

		private static void OnEventFrameTemplatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as ANEventFrameTemplateControl).EventFrameTemplatesChanged(e.NewValue as IEnumerable);
		}

		/// <summary>
		/// Runs for any property name, including EventFrameTemplates. Writing an unchanged value
		/// back into the dependency property does not fire OnSelectedEventFrameTemplateChanaged
		/// again, because WPF calls the change callback only when the value differs. A new
		/// selection made in the grid does fire it, which re-enters SelectedEventFrameChanged with
		/// the flag cleared.
		/// </summary>
		void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			SelectedEventFrameTemplate = ViewModel.SelectedEventFrameTemplate;

			if (_raiseViewModelUpdatedEvent)
			{
				RaiseEvent(new RoutedEventArgs(SelectedEventFrameTemplateChangedEvent, sender));
			}
		}

		/// <summary>
		/// EventFrame Template DependencyProperty.
		/// </summary>
		public static readonly DependencyProperty EventFrameTemplatesProperty =
				DependencyProperty.Register("EventFrameTemplates", typeof(IEnumerable), typeof(ANEventFrameTemplateControl), new PropertyMetadata(null, OnEventFrameTemplatesChanged));

		/// <summary>
		/// SelectedEventFrameTemplate DependencyProperty.
		/// </summary>
		public static readonly DependencyProperty SelectedEventFrameTemplateProperty =
				DependencyProperty.Register("SelectedEventFrameTemplate", typeof(object), typeof(ANEventFrameTemplateControl), new PropertyMetadata(null, OnSelectedEventFrameTemplateChanaged));

		/// <summary>
		/// SelectedEventFrameTemplateChanged RoutedEvent.
		/// </summary>
		public static readonly RoutedEvent SelectedEventFrameTemplateChangedEvent =
				EventManager.RegisterRoutedEvent("SelectedEventFrameTemplateChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ANEventFrameTemplateControl));

		private class ANEventFrameTemplateControlViewModel : ANNotifyPropertyChanged
		{
			private object _selectedEventFrameTemplate;
			private IEnumerable _eventFrameTemplates;

			public ANEventFrameTemplateControlViewModel()
			{
			}

			public object SelectedEventFrameTemplate
			{
				get { return _selectedEventFrameTemplate; }

				set 
				{ 
					// EventFrameTemplateIsValid has no field of its own, so it is announced
					// whenever the selection it is derived from changes.
					_selectedEventFrameTemplate = value;
					OnPropertyChanged("EventFrameTemplateIsValid");
					OnPropertyChanged("SelectedEventFrameTemplate");
				}
			}

			public IEnumerable EventFrameTemplates
			{
				get { return _eventFrameTemplates; }
				set 
				{
					_eventFrameTemplates = value;
					OnPropertyChanged("EventFrameTemplates");
				}
			}

			public bool EventFrameTemplateIsValid
			{
				// True for any non-null selection.
				get { return SelectedEventFrameTemplate != null; }
			}
		}
	}
}

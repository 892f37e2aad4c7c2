using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI.WPF
{
	/// <summary>
	/// Represents a base class for user controls that expose editors attached to an <see cref="AFAnalysisRule"/>
	/// </summary>
	public class AFAnalysisRuleEditor : UserControl
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AFAnalysisRuleEditor"/> class.
		/// </summary>
		public AFAnalysisRuleEditor()
		{

		}

		#region Context targeting

		/// <summary>
		/// Identifies the <see cref="AnalysisRule"/> dependency property
		/// </summary>
		public static readonly DependencyProperty AnalysisRuleProperty = DependencyProperty.RegisterAttached
		(
			"AnalysisRule",
			typeof(AFAnalysisRule),
			typeof(AFAnalysisRuleEditor),
			new FrameworkPropertyMetadata
			(
				(AFAnalysisRule)null,
				FrameworkPropertyMetadataOptions.Inherits,
				new PropertyChangedCallback(ContextChangedCallback)
			)
		);

		/// <summary>
		/// Gets the AF analysis rule for the specified <see cref="UIElement"/>.
		/// </summary>
		/// <param name="element">The UIElement from which to read the AF analysis rule.</param>
		/// <returns>The AF analysis rule of the specified <see cref="UIElement"/>.</returns>
		public static AFAnalysisRule GetAnalysisRule(UIElement element)
		{
			// The property inherits, so this returns a rule set on the element itself or on any
			// ancestor.
			return (AFAnalysisRule)element.GetValue(AnalysisRuleProperty);
		}

		/// <summary>
		/// Sets the AF analysis rule of the specified <see cref="UIElement"/>
		/// </summary>
		/// <param name="element">The UIElement to set the AF analysis rule on.</param>
		/// <param name="analysisRule">The AF analysis rule value.</param>
		public static void SetAnalysisRule(UIElement element, AFAnalysisRule analysisRule)
		{
			// The callback runs for every editor whose effective value changes, including editors
			// that only inherit it. Each of those editors reloads and drops its unsaved edits.
			element.SetValue(AnalysisRuleProperty, analysisRule);
		}

		/// <summary>
		/// The AF analysis rule being edited
		/// </summary>
		public AFAnalysisRule AnalysisRule
		{
			get { return AFAnalysisRuleEditor.GetAnalysisRule(this); }
			set { AFAnalysisRuleEditor.SetAnalysisRule(this, value); }
		}

		/// <summary>
		/// Identifies the <see cref="TargetOverride"/> dependency property
		/// </summary>
		public static readonly DependencyProperty TargetOverrideProperty = DependencyProperty.RegisterAttached
		(
			"TargetOverride",
			typeof(AFObject),
			typeof(AFAnalysisRuleEditor),
			new FrameworkPropertyMetadata
			(
				(AFObject)null,
				FrameworkPropertyMetadataOptions.Inherits,
				new PropertyChangedCallback(ContextChangedCallback)
			)
		);

		/// <summary>
		/// Gets the value of the target override for evaluating the specified <see cref="UIElement"/>.
		/// </summary>
		/// <param name="element">The UIElement from which to read the analysis rule override target.</param>
		/// <returns>The target object of the specified <see cref="UIElement"/>.</returns>
		public static AFObject GetTargetOverride(UIElement element)
		{
			return (AFObject)element.GetValue(TargetOverrideProperty);
		}

		/// <summary>
		/// Sets the override target of evaluating the specified <see cref="UIElement"/>
		/// </summary>
		/// <param name="element">The UIElement to set the override target on.</param>
		/// <param name="target">The override target value.</param>
		public static void SetTargetOverride(UIElement element, AFObject target)
		{
			element.SetValue(TargetOverrideProperty, target);
		}

		/// <summary>
		/// An override target for evaluating the analysis rule
		/// </summary>
		/// <remarks>
		/// Pass null to target the analysis rule's configured target
		/// </remarks>
		public AFObject TargetOverride
		{
			// Overrides the target passed to Load and to the variable definitions. Null falls back
			// to Target.
			get { return AFAnalysisRuleEditor.GetTargetOverride(this); }
			set { AFAnalysisRuleEditor.SetTargetOverride(this, value); }
		}


		/// <summary>
		/// Read-only outside this class. Only Reload writes it, from the rule's own target, so
		/// callers choose another target through TargetOverride.
		/// </summary>
		private static readonly DependencyPropertyKey TargetKey = DependencyProperty.RegisterAttachedReadOnly
		(
			"Target",
			typeof(AFObject),
			typeof(AFAnalysisRuleEditor),
			new FrameworkPropertyMetadata((AFObject)null, FrameworkPropertyMetadataOptions.Inherits)
		);

		/// <summary>
		/// Identifies the <see cref="Target"/> dependency property
		/// </summary>
		public static readonly DependencyProperty TargetProperty = TargetKey.DependencyProperty;

		/// <summary>
		/// Gets the value of the analysis rule target for the specified <see cref="UIElement"/>.
		/// </summary>
		/// <param name="element">The UIElement from which to read the analysis rule target.</param>
		/// <returns>The target object of the specified <see cref="UIElement"/>.</returns>
		public static AFObject GetTarget(UIElement element)
		{
			return (AFObject)element.GetValue(TargetProperty);
		}

		/// <summary>
		/// The target to which the configured analysis rule applies (usually an element, attribute, event frame, or table).
		/// </summary>
		public AFObject Target
		{
			get { return AFAnalysisRuleEditor.GetTarget(this); }
		}

		#endregion
		#region Variables

		/// <summary>
		/// Identifies the <see cref="AnalysisRuleVariableDefinitions"/> dependency property
		/// </summary>
		public static readonly DependencyProperty AnalysisRuleVariableDefinitionsProperty = DependencyProperty.RegisterAttached
		(
			"AnalysisRuleVariableDefinitions",
			typeof(AFAnalysisRuleVariableDefinitions),
			typeof(AFAnalysisRuleEditor),
			new FrameworkPropertyMetadata
			(
				(AFAnalysisRuleVariableDefinitions)null,
				FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
				new PropertyChangedCallback(AnalysisRuleVariableDefinitionsChangedCallback)
			)
		);

		/// <summary>
		/// Gets the AF analysis rule variable definitions for the specified <see cref="UIElement"/>.
		/// </summary>
		/// <param name="element">The UIElement from which to read the AF analysis rule variable definitions.</param>
		/// <returns>The AF analysis rule variable definitions of the specified <see cref="UIElement"/>.</returns>
		public static AFAnalysisRuleVariableDefinitions GetAnalysisRuleVariableDefinitions(UIElement element)
		{
			// Binds two-way by default. Any change raises ConfigurationChanged unless the editor
			// is initializing.
			return (AFAnalysisRuleVariableDefinitions)element.GetValue(AnalysisRuleVariableDefinitionsProperty);
		}

		/// <summary>
		/// Sets the AF analysis rule variable definitions of the specified <see cref="UIElement"/>
		/// </summary>
		/// <param name="element">The UIElement to set the AF analysis rule variable definitions on.</param>
		/// <param name="analysisRuleVariableDefinitions">The AF analysis rule variable definitions value.</param>
		public static void SetAnalysisRuleVariableDefinitions(UIElement element, AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
		{
			element.SetValue(AnalysisRuleVariableDefinitionsProperty, analysisRuleVariableDefinitions);
		}

		/// <summary>
		/// Contains information about the configured variables of the target editor's <see cref="AFAnalysisRuleEditor.AnalysisRule"/>.
		/// </summary>
		public AFAnalysisRuleVariableDefinitions AnalysisRuleVariableDefinitions
		{
			get { return AFAnalysisRuleEditor.GetAnalysisRuleVariableDefinitions(this); }
			set { AFAnalysisRuleEditor.SetAnalysisRuleVariableDefinitions(this, value); }
		}

		#endregion
		#region Dependency properties

		/// <summary>
		/// Identifies the <see cref="EditorViewMode"/> dependency property
		/// </summary>
		public static readonly DependencyProperty EditorViewModeProperty = DependencyProperty.Register
		(
			"EditorViewMode",
			typeof(AFEditorViewMode),
			typeof(AFAnalysisRuleEditor),
			new PropertyMetadata(AFEditorViewMode.Full, new PropertyChangedCallback(EditorModeChangedCallback))
		);
		
		/// <summary>
		/// The level of edit functionality enabled for the control.
		/// </summary>
		/// <remarks>
		/// A <see cref="AFAnalysisRuleEditor"/> will respect the <see cref="IsReadOnly"/> setting regardless of the Edit View Mode.
		/// </remarks>
		public AFEditorViewMode EditorViewMode
		{
			// Not inherited. A change only calls OnEditorModeChanged and does not reload.
			get { return (AFEditorViewMode)GetValue(EditorViewModeProperty); }
			set { SetValue(EditorViewModeProperty, value); }
		}

		/// <summary>
		/// Identifies the <see cref="IsReadOnly"/> dependency property
		/// </summary>
		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register
		(
			"IsReadOnly",
			typeof(bool),
			typeof(AFAnalysisRuleEditor),
			new PropertyMetadata(false, new PropertyChangedCallback(IsReadOnlyChangedCallback))
		);

		/// <summary>
		/// Gets or sets a value indicating whether the editor is read only.
		/// </summary>
		/// <value><c>true</c> if the editor is read only; <c>false</c> otherwise.</value>
		public bool IsReadOnly
		{
			// A change reloads the editor, which also resets IsDirty to false.
			get { return (bool)GetValue(IsReadOnlyProperty); }
			set { SetValue(IsReadOnlyProperty, value); }
		}

		#endregion
		#region Events

		/// <summary>
		/// Identifies the <see cref="AFAnalysisRuleEditor.IsDirtyChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent IsDirtyChangedEvent = EventManager.RegisterRoutedEvent
		(	
			"IsDirtyChanged",
			RoutingStrategy.Bubble,
			typeof(EventHandler),
			typeof(AFAnalysisRuleEditor)
		);

		/// <summary>
		/// Occurs when the value of <see cref="AFAnalysisRuleEditor.IsDirty"/> changes
		/// </summary>
		public event EventHandler IsDirtyChanged
		{
			// Bubbles, so a container can listen once for all nested editors.
			add { AddHandler(IsDirtyChangedEvent, value); }
			remove { RemoveHandler(IsDirtyChangedEvent, value); }
		}

		/// <summary>
		/// Identifies the <see cref="AFAnalysisRuleEditor.AnalysisRuleVariableDefinitionsUpdating"/> routed event.
		/// </summary>
		public static readonly RoutedEvent AnalysisRuleVariableDefinitionsUpdatingEvent = EventManager.RegisterRoutedEvent
		(	
			"AnalysisRuleVariableDefinitions",
			RoutingStrategy.Bubble,
			typeof(EventHandler<AFAnalysisRuleVariableDefinitionsUpdatingEventArgs>),
			typeof(AFAnalysisRuleEditor)
		);

		/// <summary>
		/// Provides the ability to customize variable definitions of the editor's <see cref="AFAnalysisRuleEditor.AnalysisRule"/>
		/// </summary>
		public event EventHandler<AFAnalysisRuleVariableDefinitionsUpdatingEventArgs> AnalysisRuleVariableDefinitionsUpdating
		{
			add { AddHandler(AnalysisRuleVariableDefinitionsUpdatingEvent, value); }
			remove { RemoveHandler(AnalysisRuleVariableDefinitionsUpdatingEvent, value); }
		}

		/// <summary>
		/// Identifies the <see cref="AFAnalysisRuleEditor.ConfigurationChanged"/> routed event.
		/// </summary>
		public static readonly RoutedEvent ConfigurationChangedEvent = EventManager.RegisterRoutedEvent
		(	
			"ConfigurationChanged",
			RoutingStrategy.Bubble,
			typeof(EventHandler),
			typeof(AFAnalysisRuleEditor)
		);

		/// <summary>
		/// Occurs after the editor's <see cref="AFAnalysisRuleEditor.AnalysisRule"/> has been modified
		/// </summary>
		public event EventHandler ConfigurationChanged
		{
			add { AddHandler(ConfigurationChangedEvent, value); }
			remove { RemoveHandler(ConfigurationChangedEvent, value); }
		}

		#endregion
		#region IsDirty

		/// <summary>
		/// A plain field, not a dependency property. Only the IsDirty setter changes it and raises
		/// IsDirtyChanged.
		/// </summary>
		bool mIsDirty = false;

		/// <summary>
		/// Gets or sets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; <c>false</c> otherwise.</value>
		public bool IsDirty
		{
			get
			{
				return mIsDirty;
			}
			protected set
			{
				// Writes made while Load runs are ignored, so populating controls never marks the
				// editor dirty.
				if (IsInitializing)
					return;

				// The event fires only on an actual transition, not when the same value is written
				// again.
				if (value != mIsDirty)
				{
					mIsDirty = value;

					// Notify everyone we've changed
					RoutedEventArgs args = new RoutedEventArgs(IsDirtyChangedEvent);
					this.RaiseEvent(args);
				}
			}
		}

		#endregion
		#region Editing

		/// <summary>
		/// Saves changes made to the current configuration back to the library.
		/// </summary>
		/// <returns><c>true</c> if the save was successful, <c>false</c> otherwise.</returns>
		/// <remarks>
		/// Delegates to <see cref="Save(AFAnalysisRule)"/> and clears the dirty state on success.
		/// </remarks>
		public bool Save()
		{
			// Returns false without calling the derived Save.
			if (IsReadOnly)
				return false;

			if (AnalysisRule != null)
			{
				// Mappings are refreshed against the rule's own target, not TargetOverride,
				// whether or not the save succeeded. The dirty flag is cleared only on success.
				bool retVal = Save(AnalysisRule);
				if (AnalysisRule.VariableMap != null)
					AnalysisRule.VariableMap.RefreshMappings(AFAnalysisRule.GetTarget(AnalysisRule));
				if (retVal)
					IsDirty = false;

				return retVal;
			}

			return false;
		}

		/// <summary>
		/// Refreshes the property panel and all child controls
		/// </summary>
		/// <remarks>
		/// By default this will refresh all the cached information.  This will replace
		/// anything that was changed in the current edit set.
		/// </remarks>
		public void Refresh()
		{
			// Refresh the property controls
			Reload();
			// Reload runs first so that Target is set before EffectiveTarget is read for the
			// variable definitions.
			if (AnalysisRule != null)
			{
				// Without DefineVariables support, the previous AnalysisRuleVariableDefinitions
				// value stays in place.
				if (((AFAnalysisRuleSupportedBehaviors)AnalysisRule.SupportedBehaviors & AFAnalysisRuleSupportedBehaviors.DefineVariables) == AFAnalysisRuleSupportedBehaviors.DefineVariables)
					UpdateAnalysisRuleVariableDefinitions();
			}
		}

		/// <summary>
		/// Clears the current analysis rule and all cached information
		/// </summary>
		public virtual void Clear()
		{
			// Each assignment fires its own callback. The first two reload the editor, and the
			// third raises ConfigurationChanged if a value was set. Because the rule is cleared
			// first, the reload for the override runs with no rule.
			this.AnalysisRule = null;
			this.TargetOverride = null;
			this.AnalysisRuleVariableDefinitions = null;
		}

		#endregion
		#region Helper

		/// <summary>
		/// Gets or sets the indication if the editor is under initialization.
		/// To be used by derived classes that want to suppress execution of regular code path during initialization, i.e. <i>RefreshPropertyList</i>
		/// </summary>
		/// <value><c>true</c> if the editor is initializing; <c>false</c> otherwise.</value>
		protected bool IsInitializing
		{
			get;
			set;
		}

		/// <summary>
		/// Notifies analysis rule variable definitions have changed
		/// </summary>
		protected void UpdateAnalysisRuleVariableDefinitions()
		{
			// The order matters: the derived editor defines variables, ancestors can then adjust
			// them through the bubbling event, and only then is the result published. A new
			// instance is assigned every time, so the property callback always runs and
			// ConfigurationChanged fires unless the editor is initializing.
			AFAnalysisRuleVariableDefinitions variableDefinitions = new AFAnalysisRuleVariableDefinitions(AnalysisRule, this.EffectiveTarget);
			this.DefineVariables(variableDefinitions);

			AFAnalysisRuleVariableDefinitionsUpdatingEventArgs updatingArgs = new AFAnalysisRuleVariableDefinitionsUpdatingEventArgs(variableDefinitions);
			this.RaiseEvent(updatingArgs);

			this.AnalysisRuleVariableDefinitions = variableDefinitions;
		}

		/// <summary>
		/// Notifies the editor's configuration has been modified
		/// </summary>
		protected void RaiseConfigurationChanged()
		{
			// Suppressed while Load runs so that populating controls does not look like a user
			// edit.
			if (IsInitializing)
				return;

			RoutedEventArgs args = new RoutedEventArgs(ConfigurationChangedEvent);
			this.RaiseEvent(args);
		}
		#endregion

		#region Private Methods

		private static void ContextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AFAnalysisRuleEditor panel = d as AFAnalysisRuleEditor;

			// The attached properties can sit on any element, but only editors react.
			if (panel != null)
				panel.Refresh();
		}

		private static void AnalysisRuleVariableDefinitionsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AFAnalysisRuleEditor panel = d as AFAnalysisRuleEditor;

			if (panel != null)
				panel.RaiseConfigurationChanged();
		}

		private static void EditorModeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			AFAnalysisRuleEditor panel = d as AFAnalysisRuleEditor;

			if (panel != null)
				panel.OnEditorModeChanged();
		}

		private static void IsReadOnlyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			AFAnalysisRuleEditor panel = o as AFAnalysisRuleEditor;

			if (panel != null)
				panel.Reload();
		}

		void Reload()
		{
			// The flag stays set for the whole load and is cleared in finally even if Load throws.
			this.IsInitializing = true;
			try
			{
				// The read-only Target can only be written through its key.
				AFObject target = AFAnalysisRule.GetTarget(this.AnalysisRule);
				this.SetValue(TargetKey, target);
				// EffectiveTarget reads the Target value set just above.
				Load(this.AnalysisRule, this.EffectiveTarget, this.EffectiveIsReadOnly);
			}
			finally
			{
				this.IsInitializing = false;
			}
			// Set after the flag is cleared, since the setter ignores writes during
			// initialization. If Load throws, this line is not reached.
			this.IsDirty = false;
		}


		/// <summary>
		/// With no rule, or with a rule that cannot be checked out, the editor loads read-only even
		/// when IsReadOnly is false.
		/// </summary>
		private bool EffectiveIsReadOnly
		{
			get
			{
				//Only show the editor in editable mode if the parent Analysis is also checked out
				bool canEdit = false;
				if (this.AnalysisRule != null)
				{
					//Check if the Analysis Rule can check out, otherwise the code will error out
					canEdit = AFHelper.CanCheckOut(AnalysisRule);
				}

				return this.IsReadOnly || !canEdit;
			}
		}

		/// <summary>
		/// Gets the effective target, which may be an override read from <see cref="AFAnalysisRuleEditor.TargetOverride"/>
		/// or the analysis rule's target read from <see cref="AFAnalysisRuleEditor.Target"/>.
		/// </summary>
		/// <returns>The target of this editor.</returns>
		protected AFObject EffectiveTarget
		{
			get
			{
				// A non-null override always wins over the rule's own target.
				if (this.TargetOverride != null)
					return this.TargetOverride;

				return this.Target;
			}
		}

		#endregion

		#region AnalysisRuleEditor Methods

		/// <summary>
		/// Called when the value of the <see cref="AFAnalysisRuleEditor.EditorViewMode"/> dependency property changes.
		/// </summary>
		/// <remarks>
		/// Override this method to customize how the editor mode is changed.
		/// </remarks>
		protected virtual void OnEditorModeChanged()
		{
		}

		/// <summary>
		/// Populates the editor with the current configuration
		/// </summary>
		/// <param name="analysisRule">The analysis rule to load the editor with.</param>
		/// <param name="effectiveTarget">The edit target for this editor.</param>
		/// <param name="isReadOnly">Indicates if edits are allowed.</param>
		/// <remarks>
		/// Override this method to populate the editor's controls.
		/// </remarks>
		protected virtual void Load(AFAnalysisRule analysisRule, AFObject effectiveTarget, bool isReadOnly)
		{
		}

		/// <summary>
		/// Saves changes made an <see cref="AFAnalysisRule"/>
		/// </summary>
		/// <remarks>
		/// Implement this method to save changes and return the success or failure.
		/// </remarks>
		protected virtual bool Save(AFAnalysisRule analysisRule)
		{
			// The base returns false, so an editor that does not override this never clears
			// IsDirty through Save().
			return false;
		}

		/// <summary>
		/// Prompts the editor to define variables by using the editor context and other configuration settings.
		/// </summary>
		/// <param name="analysisRuleVariableDefinitions">Manages variables associated with an <see cref="AFAnalysisRule"/>.</param>
		protected virtual void DefineVariables(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
		{
		}

		#endregion
	}

	/// <summary>
	/// Provides data for the <see cref="AFAnalysisRuleEditor.AnalysisRuleVariableDefinitionsUpdating"/> event.
	/// </summary>
	public class AFAnalysisRuleVariableDefinitionsUpdatingEventArgs : RoutedEventArgs
	{
		/// <summary>
		/// Gets the variable definitions to populate
		/// </summary>
		public AFAnalysisRuleVariableDefinitions AnalysisRuleVariableDefinitions
		{
			get;
			private set;
		}

		/// <summary>
		/// Tied to the updating event so that RaiseEvent routes these args as that event.
		/// </summary>
		internal AFAnalysisRuleVariableDefinitionsUpdatingEventArgs(AFAnalysisRuleVariableDefinitions variableDefinitions)
			: base(AFAnalysisRuleEditor.AnalysisRuleVariableDefinitionsUpdatingEvent)
		{
			this.AnalysisRuleVariableDefinitions = variableDefinitions;
		}
	}
}

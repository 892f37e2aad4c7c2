/*
 * A Windows Forms combo-box picker that lists AF analyses and lets the user browse, pick, or
 * create one. Setting Target drives loading: it may switch AFDatabase, then calls GetCollection,
 * which reads an element's own Analyses or searches the database for analyses with that target.
 * The search result is capped at UserSettings.MaximumQueryCount. The list and new actions open
 * AFOperations dialogs, put the chosen or created analysis into AFSelection and raise the
 * selection-committed notification.
 */
#region
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
#endregion

namespace OSIsoft.AF.UI
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using System.Windows.Forms;
  using Properties;

  /// <summary>
  /// Represents a list of AF Analysis objects through a combo box.
  /// </summary>
  public class AFAnalysisPicker : AFBasePicker
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the AFAnalysisPicker class.
    /// </summary>
    public AFAnalysisPicker()
    {
      // This call is required by the Component Designer.
      this.InitializeComponent();
      // Correctly set this.MaximumQueryCount
      UserSettings.UpdateMaximumQueryCount();
    }

    #region Dispose

    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then lets the base class
    /// release its own resources.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
        if( this.components != null )
          this.components.Dispose();

      base.Dispose( disposing );
    }

    #endregion

    #endregion

    #region Properties

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public override AFIdentity PickerIdentity
    {
      get { return AFIdentity.Analysis; }
      // The identity is fixed to Analysis, so any attempt to change it throws.
      set { throw new InvalidOperationException( Resources.ERR_NotValidOperationForThisControl ); }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public override AFDatabase AFDatabase
    {
      get { return this.mAFDatabase; }
      set
      {
        // Event handlers on the old database are removed before the base stores the new one. The
        // check at the end avoids a second subscription when the same database is assigned again.
        if ( this.mAFDatabase != value )
          this.RemoveObjectEvent( this.mAFDatabase, true );

        base.AFDatabase = value;

        if ( !this.AlreadyContainsEvent( value ) )
          this.AddObjectEvent( value );
      }
    }

    [DefaultValue( false )]
    [Bindable( true )]
    [Browsable( true )]
    [Description(
      "If set only templates that contain AF analysis rules that support model analysis are displayed when a new analysis is created."
      )]
    public bool ModelAnalysisRulesOnly
    {
      get { return this.mModelAnalysisRulesOnly; }
      set { this.mModelAnalysisRulesOnly = value; }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFObject Target
    {
      get { return this.mTarget; }
      set
      {
        // Compared before mTarget is overwritten, so a reload happens only when a different object
        // is assigned.
        bool collectionchange = value != this.mTarget;
        AFDatabase tDatabase = AFHelper.GetDatabase( value );
        this.mTarget = value;
        try
        {
          // The flag is raised only around the database switch and is cleared in finally even if
          // that assignment throws.
          this.IgnoreGetCollection = true;
          // set database only if necessary
          if ( tDatabase != this.AFDatabase )
            this.AFDatabase = tDatabase;
        }
        finally
        {
          this.IgnoreGetCollection = false;
        }

        // Assigning the same target again does not reload the list.
        if ( collectionchange )
          this.GetCollection();
      }
    }

    protected bool IgnoreGetCollection
    {
      get
      {
        return this.mIgnoreGetCollection;
      }
      set
      {
        this.mIgnoreGetCollection = value;
      }
    }

    #endregion

    #region Methods

    public override void ExecuteRefreshAll()
    {
      try
      {
        // The current selection is saved before the list is rebuilt and restored in finally, so it
        // comes back even if the refresh throws.
        this.SaveSelection();
        this.GetCollection();
        base.ExecuteRefreshAll();
      }
      finally
      {
        this.RestoreSelection();
      }
    }

    protected override void GetCollection()
    {
      try
      {
        // The old list and combo-box items are cleared inside an initializing state, which is
        // restored in finally before the new list is loaded.
        this.SaveInitializingState( true );
        this.AFList = null;

        if ( this.comboBox != null )
          this.ClearComboBox( true );
      }
      finally
      {
        this.RestoreInitializingState();
      }

      // Stays true when there is no database or nothing was found; in that case a selection change
      // is issued so listeners see the empty state.
      bool nocollection = true;

      if ( this.AFDatabase != null )
      {
        {
          IAFList tempcollection;
          AFElement element = this.Target as AFElement;

          // An element target uses its own Analyses collection directly, and the query cap is not
          // applied to it.
          if ( element != null )
            tempcollection = element.Analyses;
          else
          {
            var query = new List<AFSearchTokenBase>( 1 );
            // With no target the query stays empty and the search covers every analysis in the
            // database; with a target it matches the target's path relative to this database.
            if ( this.Target != null )
              query.Add( new AFSearchFilterToken( AFSearchFilter.Target,
                this.Target.GetPath( this.AFDatabase ), AFSearchOperator.Equal ) );

            using ( var search = new AFAnalysisSearch( this.AFDatabase, String.Empty, query ) )
            {
              search.CacheTimeout = TimeSpan.FromMinutes( 5 );
              // The result list is parented to the target, or to the database when there is no
              // target.
              tempcollection = new AFNamedCollectionList<AFAnalysis>( this.Target ?? this.AFDatabase );

              foreach ( AFAnalysis item in search.FindObjects( 0, false, 0 ) )
              {
                tempcollection.Add( item );

                // Stops once the cap is reached; with a cap of 1000, the loop breaks right after
                // adding the 1000th analysis.
                if ( tempcollection.Count >= UserSettings.MaximumQueryCount )
                  break;
              }
            }
          }

          // An empty result is not handed to the control and is treated like no collection.
          if ( tempcollection.Count > 0 )
          {
            this.SetAFCollection( tempcollection );
            nocollection = false;
          }
        }
      }

      if ( nocollection )
        this.IssueSelectionChange();
    }

    #region AFAnalysis

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFAnalysis AFAnalysis
    {
      get { return this.AFSelection as AFAnalysis; }
      set
      {
        // The caller's suspend flag is saved and restored, so nested assignments keep the outer
        // state. The change event is raised once, after the restore, and only when the value
        // differs.
        bool suspendChange = this.SuspendSelectionChange;
        bool internalChange = true;
        try
        {
          this.SuspendSelectionChange = true;
          internalChange = ( this.mAFAnalysis != value );

          if ( internalChange )
          {
            this.mAFAnalysis = value;
            this.AFSelection = value;
          }
        }
        finally
        {
          this.SuspendSelectionChange = suspendChange;

          if ( internalChange )
            this.OnSelectionChange( new SelectionChangeEventArgs( this.mAFAnalysis ) );
        }
      }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFNamedCollectionList<AFAnalysis> AFAnalyses
    {
      get
      {
        // Rebuilt on every read from the combo-box items, skipping items whose tag is not an
        // AFAnalysis.
        this.mAFAnalyses = new AFNamedCollectionList<AFAnalysis>();

        for ( int index = 0; index < this.comboBox.Items.Count; index++ )
        {
          AFAnalysis val = this.GetTag( this.comboBox.Items[ index ] ) as AFAnalysis;
          if ( val != null )
            this.mAFAnalyses.Add( val );
        }

        return this.mAFAnalyses;
      }
    }

    #endregion

    #region Simulate

    public override void SimulateListAction()
    {
      // Loads the list on demand; if there is still no collection, nothing is shown.
      if ( this.Collection == null && this.AFDatabase != null )
        this.GetCollection();

      if ( this.Collection == null )
        return;

      try
      {
        this.Cursor = Cursors.WaitCursor;
        // IMPORTANT!  allows list to find selection
        object tMember = this.AFSelection;

        if ( DialogResult.OK == AFOperations.ShowList( this, Resources.TITLE_Analyses, this.Collection,
          this.ListContext, null, null, false, this.ReadOnly, ref tMember ) )
          if ( !this.ReadOnly && tMember != null && tMember is AFAnalysis )
          {
            this.AFSelection = tMember;
            this.IssueSelectionCommitted();
          }
      }
      catch ( Exception ex )
      {
        this.DisplayErrorMessage( null, ex );
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    public override void SimulateNewAction()
    {
      try
      {
        this.Cursor = Cursors.WaitCursor;
        if ( this.AFDatabase != null )
        {
          // Creates the analysis under the current target and passes ModelAnalysisRulesOnly to
          // restrict the offered templates. A null result leaves the list and selection unchanged.
          object instance = AFOperations.NewAnalysis( this, this.AFDatabase, this.Target, null, null, null, true, true,
            this.ModelAnalysisRulesOnly );

          if ( instance != null )
          {
            if ( this.Collection == null )
              this.GetCollection();

            if ( this.Collection != null )
            {
              // The contains check keeps an analysis from being listed twice.
              if ( !this.Collection.Contains( instance ) )
                this.Collection.Add( instance );
              this.AFSelection = instance;
              this.IssueSelectionCommitted();
            }
          }
          // Runs whether or not an analysis was created.
          this.UpdateNoEntries();
        }
      }
      catch ( Exception ex )
      {
        this.DisplayErrorMessage( null, ex );
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    #endregion

    #endregion

    #region Design

    /// <summary>
    /// Applies localized resources and tooltips to the inherited buttons and combo box while layout
    /// is suspended. btnBegin and btnPrevious receive only tooltips.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager( typeof ( AFAnalysisPicker ) );
      this.SuspendLayout();
      //
      // btnBegin
      //
      this.toolTip.SetToolTip( this.btnBegin, resources.GetString( "btnBegin.ToolTip" ) );
      //
      // btnPrevious
      //
      this.toolTip.SetToolTip( this.btnPrevious, resources.GetString( "btnPrevious.ToolTip" ) );
      //
      // btnList
      //
      resources.ApplyResources( this.btnList, "btnList" );
      this.toolTip.SetToolTip( this.btnList, resources.GetString( "btnList.ToolTip" ) );
      //
      // btnProperties
      //
      resources.ApplyResources( this.btnProperties, "btnProperties" );
      this.toolTip.SetToolTip( this.btnProperties, resources.GetString( "btnProperties.ToolTip" ) );
      //
      // btnNew
      //
      resources.ApplyResources( this.btnNew, "btnNew" );
      this.toolTip.SetToolTip( this.btnNew, resources.GetString( "btnNew.ToolTip" ) );
      //
      // btnDelete
      //
      resources.ApplyResources( this.btnDelete, "btnDelete" );
      this.toolTip.SetToolTip( this.btnDelete, resources.GetString( "btnDelete.ToolTip" ) );
      //
      // btnFind
      //
      resources.ApplyResources( this.btnFind, "btnFind" );
      this.toolTip.SetToolTip( this.btnFind, resources.GetString( "btnFind.ToolTip" ) );
      //
      // btnNext
      //
      resources.ApplyResources( this.btnNext, "btnNext" );
      this.toolTip.SetToolTip( this.btnNext, resources.GetString( "btnNext.ToolTip" ) );
      //
      // btnEnd
      //
      resources.ApplyResources( this.btnEnd, "btnEnd" );
      this.toolTip.SetToolTip( this.btnEnd, resources.GetString( "btnEnd.ToolTip" ) );
      //
      // comboBox
      //
      resources.ApplyResources( this.comboBox, "comboBox" );
      //
      // AFAnalysisPicker
      //
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "AFAnalysisPicker";
      this.ResumeLayout( false );
    }

    #endregion

    #region Fields

    #region Common

    /// <summary>
    /// Holds the last value assigned through the AFAnalysis setter; the getter reads AFSelection
    /// instead, so the two can differ.
    /// </summary>
    protected AFAnalysis mAFAnalysis;
    protected AFNamedCollectionList<AFAnalysis> mAFAnalyses;
    protected AFObject mTarget;
    private bool mModelAnalysisRulesOnly;
    private bool mIgnoreGetCollection;

    #endregion

    #region Design

#pragma warning disable 414
    /// <summary>
    /// Stays null unless designer components are added; Dispose checks for that.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
#pragma warning restore 414

    #endregion

    #endregion
  }
}

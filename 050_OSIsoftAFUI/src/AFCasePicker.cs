/*
 * A Windows Forms combo-box picker that lists the AF cases of one analysis. Assigning AFAnalysis
 * subscribes to that analysis's events and builds or reuses an AFCaseSearch. It loads the search's
 * persisted criteria, saves them again, and calls GetCollection. GetCollection runs the search and
 * preselects the case with the latest start time, breaking ties by the later end time. The find
 * action lets the user edit the criteria in a dialog and shows the matching cases.
 * UseAnalysisNameAsSearchName is copied into the search before each criteria load, so a later
 * change to it takes effect on the next load.
 */
#region
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
#endregion

namespace OSIsoft.AF.UI
{
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using Properties;

  /// <summary>
  /// Represents a list of AF Case objects through an Analysis through a combo box.
  /// </summary>
  public class AFCasePicker : AFBasePicker
  {
    #region Constructor

    /// <summary>
    /// Initializes a new instance of the AFCasePicker class.
    /// </summary>
    public AFCasePicker()
    {
      // This call is required by the Component Designer.
      this.InitializeComponent();
      // Correctly set this.MaximumQueryCount
      UserSettings.UpdateMaximumQueryCount();
    }

    #region Dispose

    /// <summary>
    /// Disposes the designer container only on an explicit dispose, then calls the base dispose.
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
      get { return AFIdentity.Case; }
      // The identity is fixed to Case, so any attempt to change it throws.
      set { throw new InvalidOperationException( Resources.ERR_NotValidOperationForThisControl ); }
    }

    [DefaultValue( false )]
    [Bindable( true )]
    [Browsable( true )]
    [Description( "If true, case search information is saved using the analysis's name." )]
    [Category( "AF" )]
    public bool UseAnalysisNameAsSearchName
    {
      get { return this.mUseAnalysisNameAsSearchName; }
      set { this.mUseAnalysisNameAsSearchName = value; }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    protected AFCaseSearch AFCaseSearch
    {
      get { return this.mAFCaseSearch; }
      set
      {
        // Only this setter copies the name flag. The AFAnalysis setter writes mAFCaseSearch
        // directly and relies on GetCollection and the find action to copy the flag again.
        this.mAFCaseSearch = value;

        if ( this.mAFCaseSearch != null )
          this.mAFCaseSearch.UseAnalysisNameAsSearchName = this.UseAnalysisNameAsSearchName;
      }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public override AFDatabase AFDatabase
    {
      get { return this.mAFDatabase; }
      set
      {
        // Old database handlers are removed before the base stores the new value. The final check
        // prevents a duplicate subscription when the same database is assigned again.
        if ( this.mAFDatabase != value )
          this.RemoveObjectEvent( this.mAFDatabase, true );

        base.AFDatabase = value;

        if ( !this.AlreadyContainsEvent( value ) )
          this.AddObjectEvent( value );
      }
    }

    #endregion

    #region Methods

    public override void ExecuteRefreshAll()
    {
      try
      {
        // The current selection is saved and then restored in finally around the reload.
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
        // Clears the previous list and combo-box items under an initializing state, which is
        // restored even if clearing throws.
        this.SaveInitializingState( true );
        this.AFList = null;

        if ( this.comboBox != null )
          this.ClearComboBox( true );
      }
      finally
      {
        this.RestoreInitializingState();
      }

      bool nocollection = true;

      // Without a search, which happens when no analysis is assigned, nothing is loaded and only a
      // selection change is issued.
      if ( this.AFCaseSearch != null )
      {
        this.AFCaseSearch.UseAnalysisNameAsSearchName = this.UseAnalysisNameAsSearchName;
        // Criteria are reloaded on each call, so criteria saved by the find dialog or another
        // picker are used.
        this.AFCaseSearch.LoadPersistedCriteria();

        AFNamedCollectionList<AFCase> tempcollection = this.AFCaseSearch.FindCases();

        if ( tempcollection != null )
        {
          // Set the initial selection to the most recent event frame
          if ( tempcollection.Count > 0 )
          {
            // Default to the first element
            AFCase selection = tempcollection[0];

            // Check for a more recent event frame
            foreach ( AFCase case1 in tempcollection )
            {
              // The first case stays the default even if it fails AFValid; only valid cases can
              // replace it. For example, given A (start 10:00, end 11:00), B (10:00, 12:00) and C
              // (09:00, 13:00), B wins because it ties A on start and ends later. A case with
              // equal start and end keeps the earlier one.
              if ( AFValid( case1 ) && selection.StartTime <= case1.StartTime )
              {
                  // If start times are the same check to see if the new end time is greater
                  if ( selection.StartTime < case1.StartTime )
                  {
                      selection = case1;
                      continue;
                  }
                  else if ( selection.EndTime < case1.EndTime )
                  {
                      selection = case1;
                      continue;
                  }                  
              }
            }

            // Set the initial selection
            this.InitialSelection = selection;
          }

          // Unlike the analysis picker, an empty but non-null result is still handed to the
          // control.
          this.SetAFCollection( tempcollection );
          nocollection = false;
        }
      }

      if ( nocollection )
        this.IssueSelectionChange();
    }

    #endregion

    #region AFAnalysis

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFAnalysis AFAnalysis
    {
      get { return this.mAFAnalysis; }
      set
      {
        // Changing the analysis first detaches handlers from the old one; assigning the same
        // analysis again does nothing.
        bool internalChange = this.mAFAnalysis != value;

        if ( internalChange )
          this.RemoveObjectEvent( this.mAFAnalysis, true );

        this.mAFAnalysis = value;

        if ( internalChange )
        {
          if ( this.mAFAnalysis != null )
          {
            this.AddObjectEvent( this.mAFAnalysis );

            if ( this.mAFCaseSearch != null )
            {
              this.mAFCaseSearch.UseAnalysisNameAsSearchName = this.UseAnalysisNameAsSearchName;

              // If no criteria are persisted for the new analysis, the current search is cloned.
              // Otherwise a new search is built for the analysis. Either way the search is then
              // pointed at the new analysis and its persisted criteria are loaded.
              if ( !this.mAFCaseSearch.CriteriaPersisted( this.mAFAnalysis ) )
                this.mAFCaseSearch = this.AFCaseSearch.Clone();
              else
                this.mAFCaseSearch = new AFCaseSearch( this.mAFAnalysis, false );
            }
            else
              this.mAFCaseSearch = new AFCaseSearch( this.mAFAnalysis, false );

            if ( this.mAFCaseSearch != null )
            {
              this.mAFCaseSearch.Analysis = this.mAFAnalysis;
              this.mAFCaseSearch.LoadPersistedCriteria();
            }
          }
          else
            this.mAFCaseSearch = null;

          // The find button's enabled state is updated only while it is visible.
          if ( this.btnFind.Visible )
            this.EnableFind = ( this.mAFCaseSearch != null );

          // Saves the criteria, which makes them persisted for this analysis on the next
          // assignment.
          if ( this.mAFCaseSearch != null )
            this.AFCaseSearch.PersistCriteria();

          // If AFAnalysis == null, AFCollection should be cleared
          this.GetCollection();
        }
      }
    }

    #endregion

    #region  AFCase

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFCase AFCase
    {
      get { return this.AFSelection as AFCase; }
      set
      {
        bool suspendChange = this.SuspendSelectionChange;
        bool internalChange = true;
        try
        {
          this.SuspendSelectionChange = true;
          internalChange = ( this.mAFCase != value );

          if ( internalChange )
          {
            this.mAFCase = value;
            this.AFSelection = value;
          }
        }
        finally
        {
          this.SuspendSelectionChange = suspendChange;

          if ( internalChange )
            this.OnSelectionChange( new SelectionChangeEventArgs( this.mAFCase ) );
        }
      }
    }

    [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
    [Bindable( false )]
    [Browsable( false )]
    public AFNamedCollectionList<AFCase> AFCases
    {
      get
      {
        this.mAFCases = new AFNamedCollectionList<AFCase>();

        // Rebuilt on every read from the combo-box items, keeping only items whose tag is an
        // AFCase.
        for ( int index = 0; index < this.comboBox.Items.Count; index++ )
        {
          AFCase val = this.GetTag( this.comboBox.Items[ index ] ) as AFCase;
          if ( val != null )
            this.mAFCases.Add( val );
        }

        return this.mAFCases;
      }
    }

    #endregion

    #region Simulate

    public override void SimulateListAction()
    {
      // The on-demand load here depends on AFDatabase, which the AFAnalysis setter does not
      // assign.
      if ( this.Collection == null && this.AFDatabase != null )
        this.GetCollection();

      if ( this.Collection == null )
        return;

      try
      {
        this.Cursor = Cursors.WaitCursor;
        // IMPORTANT!  allows list to find selection
        object tMember = this.AFSelection;

        if ( DialogResult.OK == AFOperations.ShowList( this, Resources.TITLE_Cases, this.Collection,
          this.ListContext, null, null, false, this.ReadOnly, ref tMember ) )
          if ( !this.ReadOnly && tMember != null && tMember is AFCase )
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
        // A case can be created only when a list, a database and a search are all present;
        // otherwise the action does nothing.
        if ( this.Collection != null &&
             this.AFDatabase != null &&
               this.AFCaseSearch != null )
        {
          // The new case is built from the current search, so it belongs to the search's analysis.
          object tMember = AFOperations.NewCase( this, this.AFCaseSearch, null, true );

          if ( tMember != null )
          {
            // The contains check keeps a case from being added twice.
            if ( !this.Collection.Contains( tMember ) )
              this.Collection.Add( tMember );
            this.AFSelection = tMember;
            this.IssueSelectionCommitted();
          }

          // Runs whether or not a case was created.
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

    public override void SimulateFindAction()
    {
      // Without an assigned analysis there is no search, and the find action is ignored.
      if ( this.mAFCaseSearch == null )
        return;

      try
      {
        this.Cursor = Cursors.WaitCursor;

        this.mAFCaseSearch.UseAnalysisNameAsSearchName = this.UseAnalysisNameAsSearchName;
        this.mAFCaseSearch.LoadPersistedCriteria();

        // Criteria are saved only when the dialog is confirmed.
        if ( AFOperations.ShowCaseSearchDialog( this, this.mAFCaseSearch, false ) )
        {
          this.mAFCaseSearch.PersistCriteria();

          // When the dialog found exactly one case, the full search runs again so the whole list
          // is shown with that case selected. For example, one match and five found cases shows
          // five and selects the match. If the rerun returns nothing, the single match is shown
          // alone.
          if ( this.mAFCaseSearch.Cases.Count != 1 )
            this.SetAFCollection( this.mAFCaseSearch.Cases );
          else
          {
            AFNamedCollectionList<AFCase> cases = this.mAFCaseSearch.FindCases();

            if ( cases != null && cases.Count > 0 )
            {
              this.SetAFCollection( cases );
              this.AFSelection = this.mAFCaseSearch.Cases[ 0 ];
            }
            else
              this.SetAFCollection( this.mAFCaseSearch.Cases );
          }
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

    #region Design

    /// <summary>
    /// Applies localized resources and tooltips to the inherited buttons and combo box; btnBegin
    /// and btnPrevious receive only tooltips.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager( typeof ( AFCasePicker ) );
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
      // AFCasePicker
      //
      resources.ApplyResources( this, "$this" );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "AFCasePicker";
      this.ResumeLayout( false );
    }

    #endregion

    #region Fields

    #region Common

    /// <summary>
    /// Holds the last value assigned through the AFCase setter, while the getter reads AFSelection.
    /// </summary>
    protected AFCase mAFCase;
    protected AFNamedCollectionList<AFCase> mAFCases;
    /// <summary>
    /// Null whenever no analysis is assigned; the find and new actions check for that.
    /// </summary>
    protected AFCaseSearch mAFCaseSearch;
    protected AFAnalysis mAFAnalysis;
    protected bool mUseAnalysisNameAsSearchName;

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

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.DirectoryServices.AccountManagement;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ADODB;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.UI.Properties;








namespace OSIsoft.AF.UI
{
  /// <summary>
  /// Contains methods required to do standard tasks like open PI, add to and/or remove from built-in lists
  /// </summary>
  public static partial class AFOperations
  {
    private static DateTime lastOperation = DateTime.UtcNow;
    private static DateTime lastDragDropTime = DateTime.MinValue;
    private static Guid lastDrag = Guid.Empty;
    private static Guid lastDrop = Guid.Empty;

    private static Type mDefaultAttributeType = typeof(Double);
    private static object mDefaultAttributeTypeQualifier = null;
    private static AFElementTemplate mDefaultElementTemplate = null;
    private static AFAnalysisTemplate mDefaultAnalysisTemplate = null;
    private static AFElementTemplate mDefaultModelElementTemplate = null;
    private static AFElementTemplate mDefaultTransferElementTemplate = null;
    private static AFElementTemplate mDefaultEventFrameElementTemplate = null;
    private static AFReferenceType mDefaultReferenceType = null;
    private static AFReferenceType mDefaultEventFrameReferenceType = null;

    private static OSIsoft.AF.UI.ConnectionsDialog mConnectionsDlg = null;

    private static int mShowTrend = 0;

    internal static object AddNewObject(IWin32Window window, object list, string name, bool bDisplayProperties,
    bool bChooseTemplate, bool bNewModel, string childName, string parentName, AFElementTemplate elementTemplate,
    AFReferenceType referenceType, AFCategory category, object copyFrom)
    {
      object newObject = null;

      // Dispatches on the kind of collection passed in. Kinds with an empty case, and any kind not
      // listed, return null, so callers must treat null as "nothing created".
      switch (AFHelper.GetIdentity(list))
      {
        case AFIdentity.Attributes:
          newObject = NewAttribute(window, list as AFAttributes, name, bDisplayProperties, category);
          break;
        case AFIdentity.AttributeTemplates:
          newObject = NewAttributeTemplate(window, list as AFAttributeTemplates, name, bDisplayProperties, category);
          break;
        case AFIdentity.CategoriesAnalysis:
        case AFIdentity.CategoriesAttribute:
        case AFIdentity.CategoriesElement:
        case AFIdentity.CategoriesReferenceType:
        case AFIdentity.CategoriesTable:
          newObject = NewCategory(window, list as AFCategories, name, bDisplayProperties);
          break;
        case AFIdentity.Databases:
          newObject = NewDatabase(window, list as AFDatabases, name, bDisplayProperties);
          break;
        case AFIdentity.ElementTemplates:
          // When copying an element template, the new template takes the copied template's base
          // template, not the copied template itself. The new item is a sibling of the source, not
          // derived from it.
          AFElementTemplate theTemplate = copyFrom as AFElementTemplate;
          if (theTemplate != null)
            newObject = NewElementTemplate(window, list as AFElementTemplates, name, theTemplate.BaseTemplate, bDisplayProperties);
          else
            newObject = NewElementTemplate(window, list as AFElementTemplates, name, null, bDisplayProperties);
          break;
        case AFIdentity.Elements:
        {
          // Takes the model path when a new model is requested or the source object is an AFModel.
          // Otherwise a plain element is made, and the source element's template wins over the
          // elementTemplate argument.
          if (!bNewModel && !(copyFrom is AFModel))
          {
            AFElement theElement = copyFrom as AFElement;
            if (theElement != null)
              newObject = NewElement(window, list as AFElements, name, theElement.Template, referenceType, category, bDisplayProperties, bChooseTemplate);
            else
              newObject = NewElement(window, list as AFElements, name, elementTemplate, referenceType, category, bDisplayProperties, bChooseTemplate);
          }
          else
          {
            AFModel model = copyFrom as AFModel;
            if (model != null)
              newObject = NewModel(window, list as AFElements, name, model.Template, referenceType, category, bDisplayProperties, bChooseTemplate);
            else
              newObject = NewModel(window, list as AFElements, name, elementTemplate, referenceType, category, bDisplayProperties, bChooseTemplate);
          }
          break;
        }
        case AFIdentity.EnumerationSet:
          newObject = NewEnumerationValue(window, list as AFEnumerationSet, name, bDisplayProperties);
          break;
        case AFIdentity.EnumerationSets:
          newObject = NewEnumerationSet(window, list as AFEnumerationSets, name, bDisplayProperties);
          break;
        case AFIdentity.Layers:
          newObject = NewLayer(window, list as AFLayers, name, bDisplayProperties);
          break;
        case AFIdentity.Ports:
          newObject = NewPort(window, list as AFPorts, name, bDisplayProperties);
          break;
        case AFIdentity.ReferenceTypes:
          // A copied reference type passes on its child and parent names. These override the
          // childName and parentName arguments.
          AFReferenceType theType = copyFrom as AFReferenceType;
          if (theType != null)
            newObject = NewReferenceType(window, list as AFReferenceTypes, name, theType.ChildName, theType.ParentName, bDisplayProperties);
          else
            newObject = NewReferenceType(window, list as AFReferenceTypes, name, childName, parentName, bDisplayProperties);
          break;
        case AFIdentity.AFRoles:
          break;
        case AFIdentity.SecurityIdentities:
          newObject = NewSecurityIdentity(window, list as AFSecurityIdentities, name, bDisplayProperties);
          break;
        case AFIdentity.SecurityMappings:
          newObject = NewSecurityMapping(window, list as AFSecurityMappings, null, name, bDisplayProperties);
          break;
        case AFIdentity.System:
          newObject = NewPISystem(window, list as PISystems, name, bDisplayProperties);
          break;
        case AFIdentity.AFCrawlerRules:
          break;
        case AFIdentity.AFCustomEvents:
          break;
        case AFIdentity.DataReferences:
          break;
        case AFIdentity.AFDistributions:
          break;
        case AFIdentity.AFGroupMembers:
          break;
        case AFIdentity.FormatStrings:
          // Format strings are created as a category, but only when the PI System reports support
          // for this feature. Otherwise nothing is created and null is returned.
          if (AFHelper.GetPISystem(list).Supports((PISystemFeatures)0x10000000))
            newObject = NewCategory(window, list as AFCategories, name, bDisplayProperties);
          break;
        case AFIdentity.Tables:
          newObject = NewTable(window, list as AFTables, name, bDisplayProperties);
          break;
        case AFIdentity.TableConnections:
          newObject = NewTableConnection(window, list as AFTableConnections, name, bDisplayProperties);
          break;
        case AFIdentity.AFPortConnections:
          break;
        default:
          break;
      }

      return newObject;
    }

    internal static void RemoveMultipleFromCase(IWin32Window window, IList list, AFCase theCase, bool prompt)
    {
        // A null or deleted list, or a null case, is a silent no-op.
        if (list == null || AFHelper.IsAFListAndIsDeleted(list) || theCase == (AFCase)null)
            return;

        if (prompt)
        {
            string name = string.Empty;
            // Element collections get the generic elements label in the prompt instead of the
            // collection's own name.
            if( list is AFBaseElements || list is AFNamedCollectionList<AFBaseElement>)
                name = AFIdentity.Elements.ToString();
            else
                name = AFHelper.GetName(list);

            // Falls back to a resource name so the prompt never shows a blank collection name.
            if (string.IsNullOrEmpty(name))
                name = Properties.Resources.FMT_DefaultCollectionName;
            string disPlayMsg = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_RemoveAll,
                list.Count, name, AFIdentity.Case, theCase);
            // A single confirmation covers the whole batch. The per-item calls below pass
            // prompt=false so the user is not asked again for each item.
            if (MessageBox.Show(window, disPlayMsg, Properties.Resources.TITLE_RemoveFromCase, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
        }

        // Walks backwards so indexes still ahead stay valid if removing an item from the case also
        // shrinks this list, as when the list is one of the case's own collections.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            object objToRemove = list[i];
            RemoveFromCase(window, objToRemove, theCase, false);
        }
    }

    internal static void RemoveFromCase(IWin32Window window, object objToRemove, AFCase theCase, bool prompt)
    {
        // With no case there is nothing to remove from, so this is a no-op.
        if (theCase == (AFCase)null)
            return;

        // Connections are checked first, then base elements. An object that is neither is ignored
        // without a message.
        AFConnection connection = objToRemove as AFConnection;
        if (connection != (AFConnection)null)
        {
            if (prompt)
            {
                string disPlayMsg = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_RemoveFrom,
                    AFIdentity.Connection, connection.ToString(), AFIdentity.Case, theCase);
                DialogResult dlgResult;
                using (AFMessageBox msg = new AFMessageBox())
                {
                    msg.ShowHelp = false;
                    msg.Message = disPlayMsg;
                    msg.Text = Properties.Resources.TITLE_RemoveFromCase;
                    msg.SetStandardIcon(MessageBoxIcon.Question);
                    msg.YesNo = true;
                    msg.HelpButton = false;
                    dlgResult = msg.ShowDialog(window);
                }
                if (dlgResult != DialogResult.Yes)
                    return;
            }
            // Runs only after a Yes answer, or when no prompt was asked for.
            theCase.Connections.Remove(connection);
        }
        else
        {
            AFBaseElement be = objToRemove as AFBaseElement;
            if (be != (AFBaseElement)null)
            {
                if (prompt)
                {
                    string disPlayMsg = string.Format(CultureInfo.CurrentCulture, Properties.Resources.Q_RemoveFrom,
                        AFIdentity.BaseElement, be.ToString(), AFIdentity.Case, theCase);
                    DialogResult dlgResult;
                    using (AFMessageBox msg = new AFMessageBox())
                    {
                        msg.ShowHelp = false;
                        msg.Message = disPlayMsg;
                        msg.Text = Properties.Resources.TITLE_RemoveFromCase;
                        msg.SetStandardIcon(MessageBoxIcon.Question);
                        msg.YesNo = true;
                        msg.HelpButton = false;
                        dlgResult = msg.ShowDialog(window);
                    }
                    if (dlgResult != DialogResult.Yes)
                        return;
                }
                theCase.Elements.Remove(be);
            }
        }
    }

    /// <summary>
    /// Runs a modal picker for PI Systems
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPISystem">The PISystem selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI system</param>
    public static object ShowPISystems(IWin32Window window, PISystem initialPISystem, bool readOnly)
    {
      return ShowPISystems(window, initialPISystem, readOnly,
      string.Empty,
      string.Empty);
    }
    /// <summary>
    /// Runs a modal picker for PI Systems
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPISystem">The PISystem selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI system</param>
    /// <param name="helpFile">The help file to use for help commands in this dialog</param>
    /// <param name="helpTopic">The help topic inside the help file to use for help commands in this dialog</param>
    public static object ShowPISystems(IWin32Window window, PISystem initialPISystem, bool readOnly, string helpFile, string helpTopic)
    {
      Object retObject = null;

      // Refreshes the known PI Systems before the picker reads its list, so the dialog shows the
      // current set.
      new PISystems().Refresh(false);

      PISystemPicker dlg = new PISystemPicker();

      try
      {

        // With no valid list there is nothing to pick, so this returns null without showing a
        // dialog.
        if (!AFValid(dlg.PISystems))
        { return null; }

        if (AFHelper.AFValid(initialPISystem))
          dlg.AFSelection = initialPISystem;

        if (!string.IsNullOrEmpty(helpFile) &&
        !string.IsNullOrEmpty(helpTopic))
        {
          dlg.ListHelpFile = helpFile;
          dlg.ListHelpTopic = helpTopic;
        }

        dlg.ReadOnly = readOnly;

        dlg.SimulateListAction();

        // The selection is returned whatever button closed the dialog. The PI server picker below
        // returns it only on OK.
        retObject = dlg.AFSelection; // might return a list full of PISystems
      }
      catch (Exception e)
      {
        // Errors are shown to the user and not rethrown. The caller then gets null.
        DrawingHelper.DisplayErrorMessage(window, null, null, e);
      }
      finally
      {
        // The picker is always disposed here, including on the early return above.
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retObject;
    }

    /// <summary>
    /// Shows the audit trail dialog - or informs the user if the audit trail was not enabled.  In the case
    /// where you provide a specific AFDatabase that has the audit trail not enabled, the error message
    /// prompts the user to navigate to the Management Console to enable on the specified database.
    /// </summary>
    public static void ShowAuditTrail(IWin32Window window, PISystem piSystem, string helpFile, string helpTopic)
    {
      AFAuditBasicDialog nextDlg = null;
      try
      {
        nextDlg = new AFAuditBasicDialog(piSystem);
        if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
        {
          nextDlg.SetHelp(helpFile, helpTopic);
        }
        nextDlg.ReadOnly = true;

        // The wait cursor covers Init, which may be slow. The finally block turns it off again on
        // every path, including when Init returns false and no dialog is shown.
        User32.ShowWaitCursor(window, true);
        // A false result from Init means no dialog is shown and nothing else happens.
        if (nextDlg.Init())
        {
          User32.ShowWaitCursor(window, false);
          nextDlg.ShowDialog(window);
        }
      }
      catch (Exception ex)
      {
        // The exception Source "AuditNotEnabled" marks the case where the audit trail is turned
        // off. Its message is shown as plain text in place of the generic error dialog.
        if (String.Compare(ex.Source, "AuditNotEnabled", StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ex.Message), Properties.Resources.TITLE_AuditTrail);
        }
        else
        {
          DrawingHelper.DisplayErrorMessage(window, null, null, ex);
        }
      }
      finally
      {
        User32.ShowWaitCursor(window, false);
        if (nextDlg != null)
        {
          nextDlg.Dispose();
          nextDlg = null;
        }
      }
    }

    /// <summary>
    /// Shows the audit trail dialog - or informs the user if the audit trail was not enabled.  In the case
    /// where you provide a specific AFDatabase that has the audit trail not enabled, the error message
    /// prompts the user to navigate to the Management Console to enable on the specified database.
    /// </summary>
    public static void ShowAuditTrailEvents(IWin32Window window, object afObject, PISystem piSystem, string helpFile, string helpTopic)
    {
      AFAuditBasicDialog nextDlg = null;
      try
      {
        nextDlg = new AFAuditBasicDialog(piSystem);
        if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
        {
          nextDlg.SetHelp(helpFile, helpTopic);
        }
        nextDlg.ReadOnly = true;

        User32.ShowWaitCursor(window, true);
        // Same flow as ShowAuditTrail, but the trail is limited to the given object.
        if (nextDlg.Init(afObject))
        {
          User32.ShowWaitCursor(window, false);
          nextDlg.ShowDialog(window);
        }
      }
      catch (Exception ex)
      {
        if (String.Compare(ex.Source, "AuditNotEnabled", StringComparison.CurrentCultureIgnoreCase) == 0)
        {
          MessageBox.Show(string.Format(CultureInfo.CurrentCulture, ex.Message), Properties.Resources.TITLE_AuditTrail);
        }
        else
        {
          DrawingHelper.DisplayErrorMessage(window, null, null, ex);
        }
      }
      finally
      {
        User32.ShowWaitCursor(window, false);
        if (nextDlg != null)
        {
          nextDlg.Dispose();
          nextDlg = null;
        }
      }
    }

    /// <summary>
    /// Displays the UOM groups associated with an AFUnitOfMeasureDatabase.
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog.</param>
    /// <param name="uomDatabase">The UOMDatabase whose UOM groups need to be displayed.</param>
    public static void ShowUOMGroups(IWin32Window window, UOMDatabase uomDatabase)
    {
      object currentObject = null;
      // These commands are hidden so the groups can only be viewed, not added, deleted or edited,
      // from this list.
      List<AFMenu.MenuCommand> menuCommandsToIgnore = new List<AFMenu.MenuCommand>()
        { AFMenu.MenuCommand.NewUOMGroup, AFMenu.MenuCommand.Delete, AFMenu.MenuCommand.Properties };

      ShowList(window, Properties.Resources.TITLE_UOMGroups, uomDatabase.UOMGroups, uomDatabase, null, null, true, false, ref currentObject,
      defaultName: null,
      toolStrip: null,
      attachment: null,
      isModal: true, // should always be modal
      deleteIncludesDependants: true,
      helpFile: null,
      helpTopic: null,
      wrapIt: true,
            menuCommandsToIgnore);
    }

    /// <summary>
    /// Runs a modal picker for PI servers.
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPIServer">The PIServer selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI server</param>
    /// <param name="helpFile">The help file to use for help commands in this dialog</param>
    /// <param name="helpTopic">The help topic inside the help file to use for help commands in this dialog</param>
    public static object ShowPIServers(IWin32Window window, PIServer initialPIServer, bool readOnly, string helpFile, string helpTopic)
    {
      Object retObject = null;

      // Explicitly do a full PIServers refresh because the instance in the PISystems collection is dirty and not refreshed
      // This refresh has a disadvantage of a performance hit if PI server managemnt is opened several times in the same session 
      // because we would be refreshing everytime. If we want to optimize we can get the renamed flag from the PISystems and detect
      // if a refresh is necessary 
      PIServers piServers = new PIServers();
      // A fresh PIServers instance is refreshed on every call, so each opening costs a full
      // refresh.
      piServers.Refresh();
      PIServerPicker dlg = new PIServerPicker();

      try
      {
        if (!AFValid(dlg.PIServers))
        { return null; }

        if (AFHelper.AFValid(initialPIServer))
          dlg.AFSelection = initialPIServer;

        if (!string.IsNullOrEmpty(helpFile) &&
        !string.IsNullOrEmpty(helpTopic))
        {
          dlg.ListHelpFile = helpFile;
          dlg.ListHelpTopic = helpTopic;
        }

        dlg.ReadOnly = readOnly;

        dlg.SimulateListAction();

        // Unlike the PI System picker, the selection is returned only when the dialog ends with
        // OK. Cancel yields null.
        if (dlg.SimulateListActionResult == DialogResult.OK)
        {
          retObject = dlg.AFSelection; // might return a list full of PIServers
        }
      }
      catch (Exception e)
      {
        DrawingHelper.DisplayErrorMessage(window, null, null, e);
      }
      finally
      {
        if (dlg != null)
        {
          dlg.Dispose();
          dlg = null;
        }
      }

      return retObject;
    }

    /// <summary>
    /// Runs a modal picker for PI servers.
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPIServer">The PIServer selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI server</param>
    public static object ShowPIServers(IWin32Window window, PIServer initialPIServer, bool readOnly)
    {
      return ShowPIServers(window, initialPIServer, readOnly,
      string.Empty,
      string.Empty);
    }

    /// <summary>
    /// Runs a modal picker for custom connections to PI Systems.
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPICommon">The object selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI system</param>
    public static object ShowPIConnections(IWin32Window window, AFObject initialPICommon, bool readOnly)
    {
        return ShowPIConnections(window, initialPICommon, readOnly, false);
    }

    /// <summary>
    /// Runs a modal picker for custom connections to PI Systems.
    /// </summary>
    /// <param name="window">A window to use as an owner for this modal dialog</param>
    /// <param name="initialPICommon">The object selected when the dialog opens</param>
    /// <param name="readOnly">Indicates whether the user is allowed to edit any PI system</param>
    /// <param name="treatDoubleClickAsShowProperties">if <c>true</c> a double-click is treated as PI Connections ("Show Properties")</param>
    public static object ShowPIConnections(IWin32Window window, AFObject initialPICommon, bool readOnly, bool treatDoubleClickAsShowProperties)
    {
        Object retObject = null;

        new PISystems().Refresh(false);

        PICommonPicker dlg = new PICommonPicker();

        try
        {

            if (!AFValid(dlg.PICommonList))
            { return null; }

            if (AFHelper.AFValid(initialPICommon))
                dlg.AFSelection = initialPICommon;

            dlg.ReadOnly = readOnly;
            dlg.TreatDoubleClickAsShowProperties = treatDoubleClickAsShowProperties;
            // The OK button is hidden, and the current selection is returned however the dialog
            // closes.
            dlg.HideOKButton = true;

            dlg.ListHelpFile = "AF.chm";
            dlg.ListHelpTopic = "GUID-30778756-9BA7-4AE5-96A7-08134613038B.html";


            dlg.SimulateListAction();

            retObject = dlg.AFSelection; // might return a list full of PISystems
        }
        catch (Exception e)
        {
            DrawingHelper.DisplayErrorMessage(window, null, null, e);
        }
        finally
        {
            if (dlg != null)
            {
                dlg.Dispose();
                dlg = null;
            }
        }

        return retObject;
    }

    private static ToolStripItem AddToolBarButton(ToolStrip toolStrip, AFMenu.MenuCommand command, object tag)
    {
      if (toolStrip == null)
        { return null; }

      ToolStripItem retItem = null;
      try
      {
        // The button text comes from the command's menu text. The tag lets click handlers tell the
        // buttons apart.
        retItem = toolStrip.Items.Add(AFMenu.GetMenuText(command, false));
        if (retItem != null)
        {
          retItem.Tag = tag;
          int index = (int)command;
          // Only the low 8 bits of the command value select the image. For example, a value of
          // 0x0105 uses image 5.
          index = index & 0xFF;
          // An index past the end of the image list gives a text-only button instead of a wrong or
          // missing image.
          if ((index >= 0) && (index < toolStrip.ImageList.Images.Count))
          {
            retItem.ImageIndex = index;
            retItem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
          }
          else
          {
            retItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
          }
        }
      }
      catch (Exception)
      {
      }

      return retItem;
    }

    private static string kExludedOptionRegistryPath = string.Empty;
    private static OSIsoft.AF.UI.Dialog.AFTrendDialog mAFTrendDlg = null;
    private static AFIdentity mCategorizeItemIdentity = AFIdentity.Invalid;

    private static AFPropertySheet mRecycleDlg = null;
    private static AFPropertySheet mShowAttributeDataDlg = null;

    private static bool mDisableEventsDuringImport = false;
    private static bool mCreateConfigInProgress = false;
    private static bool mDeleteCollectiveInProgress = false;
    private static bool mApplyCollectiveInProgress = false;
    private static bool mOnlyShowUndoCheckoutDialogIfShiftPressed = false;
    private static bool mOnlyShowCheckInDialogIfShiftPressed = false;

    private static bool mDisplayPISystemPathInTitleBar = true;
    private static bool mUseSourceUOMInAttributeDisplay = false;
    private static bool mSortEnumerationValuesByValue = false;
    private static bool mInitialShowUndoCheckoutDialog = true;
    private static bool mInitialShowCheckInDialog = true;
    private static bool mInitialDisplayPISystemPathInTitleBar = true;
    private static bool mInitialUseSourceUOMInAttributeDisplay = true;
    private static bool mInitialExcludedAttributes = true;
    private static bool mInitialSortEnumerationValues = true;

    private static bool mShowExcludedAttributes = false;
    private static bool mExcludedAttributesRecentChange = false;

    private static bool mServerSupportsExcludedAndHidden = false;

    private static bool? mServerSupportsTraits = null;
    private static bool? mServerSupportsBaseTemplateOnly = null;
    private static bool mServerSupportsModifyAttributeDescription = false;

    /// <summary>
    /// Sets parameters used to determine whether to show trait builder (i.e. excluded attributes)
    /// Sets the path to the registry location for any option settings, and sets the display value for the show excluded attributes
    /// template dialog builder.
    /// </summary>
    public static void SetShowExcludedAttributes(string registryPath, Boolean? defaultIfNotSet = null)
    {
      // An empty path keeps whatever registry path was set before.
      if (!string.IsNullOrEmpty(registryPath))
        { kExludedOptionRegistryPath = registryPath; }

      // A null default only updates the path. Otherwise the stored value is read now, and the lazy
      // first read is marked as done.
      if (defaultIfNotSet != null)
      {
        // Goes through the ShowExcludedAttributes property, so any logic in its setter also runs.
        ShowExcludedAttributes = UserSettings.GetBool(kExludedOptionRegistryPath, kExcludedAttributesKey, (Boolean)defaultIfNotSet);
        mInitialExcludedAttributes = false;
      }
    }

    /// <summary>
    /// Getting the scaling factor from a temporary image
    /// </summary>
    public static float getScalingFactor(Image temp)
    {
      // The factor is the horizontal DPI over 96. For example, at 120 DPI it is 1.25, and at 144
      // DPI it is 1.5. It is also stored in the shared scaleFactor.
      using (Graphics g = Graphics.FromImage(temp))
      {
        const float referenceDPI = 96f;
        scaleFactor = (float)(g.DpiX / referenceDPI);
      }
      return scaleFactor;
    }

    /// <summary>
    /// Resize the image to fit the size requested
    /// </summary>
    /// <param name="image"></param> 
    /// <param name="widthDbl"></param> 
    /// <param name="heightDbl"></param> 
    /// <param name="forceResize">only resize an image of 20 pix or less, unless this option is set to true</param> 
    /// <returns>Bitmap img, resized to fit requested size</returns>
    /// <remarks>This resamples the image if sizes differ. 
    /// Only set the width to 0 to resize the height to be relative
    /// Only set the height to 0 to resize the width to be relative
    /// Set both to 0 to resize the size to be 72dpi if this method
    /// is called with an image <c>TAG: </c>
    /// </remarks>
    public static Bitmap ResizeImage(Image image, double widthDbl = 0, double heightDbl = 0, bool forceResize = false)
    {
      // The doubles are floored, so 15.9 becomes 15. The simple, non-transform resize path is
      // always used.
      return ResizeImage(image, (int)Math.Floor(widthDbl), (int)Math.Floor(heightDbl), false, forceResize);
    }

    /// <summary>
    /// Returns the size after applying <see cref="scaleFactor"/>
    /// </summary>
    /// <param name="valueIn">Value before applying scaling.</param> 
    /// <returns>rounded value </returns>
    public static int ScaleInt(int valueIn)
    {
      // Check if we are using a non-default scale
      if (scaleFactor == 0f)
      {
        // A scaleFactor of 0 means it has not been worked out yet. It is computed once from a 1x1
        // bitmap's DPI, then scaling goes ahead. For example, 16 at factor 1.5 becomes 24. The
        // result is floored, so 15 at 1.25 gives 18.
        getScalingFactor(new Bitmap(1, 1));
      }
      else if (scaleFactor == 1f)
          return valueIn;

      // That's it-- no need to 'check limits'
      // Always want what was passed if no scaling (or something went wrong, in which case scalingFactor is 1)

      return (int)Math.Floor(valueIn * scaleFactor);
    }

    /// <summary>
    /// Uses <see cref="ScaleInt"/> to scale and return size obj
    /// </summary>
    /// <param name="sizeIn">Value before applying scaling.</param> 
    /// <returns>rounded size </returns>
    public static Size ScaleSize(Size sizeIn)
    {
      // Check if we are using a non-default scale
      if (scaleFactor == 0f)
      {
        // Same lazy setup as ScaleInt. Each side is scaled and floored on its own.
        getScalingFactor(new Bitmap(1, 1));
      }
      else if (scaleFactor == 1f)
          return sizeIn;

      // That's it-- no need to 'check limits'
      // Always want what was passed if no scaling (or something went wrong, in which case scalingFactor is 1)

      return new Size(ScaleInt(sizeIn.Width), ScaleInt(sizeIn.Height));
    }



    /// <summary>
    /// Resize the image to fit the size requested
    /// </summary>
    /// <param name="image"></param> 
    /// <param name="width"></param> 
    /// <param name="height"></param> 
    /// <param name="transform">use transformations which are not as reliable, but keep the graphics of the image</param> 
    /// <param name="forceResize">only resize an image of 20 pix or less, unless this option is set to true</param> 
    /// <returns>Bitmap img, resized to fit requested size</returns>
    /// <remarks>This resamples the image if sizes differ. 
    /// Only set the width to 0 to resize the height to be relative
    /// Only set the height to 0 to resize the width to be relative
    /// Set both to 0 to resize the size to be 72dpi if this method
    /// is called with an image <c>TAG: </c>
    /// </remarks>
    public static Bitmap ResizeImage(Image image, int width, int height, bool transform = false, bool forceResize = false)
    {
      // A null image gives null, not an exception.
      if (image == null)
      {
        return null;
      }

      // A width of 0 asks for DPI-based sizing, and any height passed in is ignored. Only square
      // images, and images whose sides divide evenly, are scaled. For example, at factor 1.25 a
      // 16x16 image becomes 20x20, and a 32x16 image becomes 40x20. A 20x30 image keeps its size.
      if (width == 0)
      {
        // Check if we are using a non-default scale
        if (scaleFactor == 0f)
        {
          getScalingFactor(image);
        }

        width = image.Width;
        height = image.Height;

        // Resize width and height where aspect ratio is not constant.
        if (image.Height == image.Width)
        {
          height = ScaleInt(image.Height);
          width = height;
        }
        else if (image.Width % image.Height == 0)
        {
          height = ScaleInt(image.Height);
          width = (image.Width / image.Height) * height;
        }
        else if (image.Height % image.Width == 0)
        {
          width = ScaleInt(image.Width);
          height = (image.Height / image.Width) * width;
        }

        // If size is more than 20px do not resize this image unless forced
        if (image.Height > 20 && !forceResize)
        {
          return new Bitmap(image);
        }
      }

      if (height == 0)
      {
        height = (int)Math.Round((double)image.Height * width / image.Width);
      }

      // if size hasn't changed do not attempt to resize this image
      if (width == image.Width && height == image.Height)
      {
        return new Bitmap(image);
      }

      // Create a rect that represents the destination area
      System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(0, 0, width, height);
      // Create a destination bitmap
      Bitmap dest = new Bitmap(width, height);   

      if (transform)
      {
        // Have to do this for 32-bit images to avoid striping around the border (seems to cause gradients)
        dest.SetResolution(image.HorizontalResolution, image.VerticalResolution);

        using (Graphics graphics = Graphics.FromImage(dest))
        {
          // SourceCopy writes pixels, alpha included, directly without blending them onto the
          // blank background.
          graphics.CompositingMode = CompositingMode.SourceCopy;
          graphics.CompositingQuality = CompositingQuality.HighQuality;
          graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
          graphics.SmoothingMode = SmoothingMode.HighQuality;
          graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

          using (ImageAttributes wrapMode = new ImageAttributes())
          {
            // Flipped tiling gives the resampler mirrored pixels beyond the edges, so borders are
            // not blended with transparent black.
            wrapMode.SetWrapMode(WrapMode.TileFlipXY);

            graphics.DrawImage(image, sourceRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
          }
        }
      }
      else // simple graphics manipulations... will lose alpha chanel   
      {
        dest.Dispose();

        using (Bitmap bitmap = new Bitmap(width, height))
        {
          using (Graphics graphics = Graphics.FromImage(bitmap))
          {
            // Resize the image using the faster, less images quality method
            graphics.DrawImage(image, 0, 0, width, height);
          }

          // A further copy of the drawn bitmap is what gets returned.
          return new Bitmap(bitmap);
        }
      }

      return dest;
    }

    public static ArrayList GetSeverityOptions()
    {
      // The list is built once and cached, and every caller gets the same ArrayList instance.
      // Changes made by one caller are seen by all.
      if (severityList == null)
      {
        severityList = new ArrayList();
        severityList.AddRange(Enum.GetValues(typeof(AFSeverity)));
      }

      return severityList;
    }

    internal static ArrayList GetSeverityOptionsString()
    {
      // Built from GetSeverityOptions in the same order, so index i here is the text for entry i
      // there.
      if (severityListStrings == null)
      {
        severityListStrings = new ArrayList();

        foreach (AFSeverity nextSeverity in AFOperations.GetSeverityOptions())
        {
          severityListStrings.Add(AFHelper.GetEnumTypeString(nextSeverity));
        }
      }

      return severityListStrings;
    }

    public static AFSeverity GetAFSeverityFromString(string severityString)
    {
      foreach (AFSeverity nextSeverity in GetSeverityOptions())
      {
        // The match ignores case. Unknown, null or empty text falls through to AFSeverity.None.
        if (string.Compare(AFHelper.GetEnumTypeString(nextSeverity), severityString, true) == 0)
        {
          return nextSeverity;
        }
      }

      return AFSeverity.None;
    }

    public static bool SortEnumerationValuesByValue
    {
      get
      {
        // The stored setting is read only on the first get. After that the in-memory value is
        // used, and the current value serves as the default when nothing is stored.
        if (mInitialSortEnumerationValues)
        {
          mInitialSortEnumerationValues = false;
          mSortEnumerationValuesByValue = UserSettings.GetBool(kOptionsKey, kSortEnumerationValuesKey, mSortEnumerationValuesByValue);
        }
        return mSortEnumerationValuesByValue;
      }

      set
      {
        bool changed = (mSortEnumerationValuesByValue != value);
        mSortEnumerationValuesByValue = value;
        // The event is raised and the setting saved only on a real change. Setting the same value
        // again does nothing further.
        if (changed)
        {
          IssueOptionsUpdatedEvent();
          UserSettings.SaveBool(kOptionsKey, kSortEnumerationValuesKey, mSortEnumerationValuesByValue);
        }
      }
    }

    public partial class AttributeConversionChoice
    {
      private static Regex mFilterRegEx;
      private string mPathProceedingPointType;
      private string mPointTypePortion;
      private string mAttributesPortion;
      private bool mContainsDuplicatePointType;
      /// <summary>
      /// Matches a "pointtype = value;" piece with any spaces around it, where the value is letters
      /// and digits, and any number of semicolons follow.
      /// </summary>
      private const string kPointTypeFilter = @"\s*pointtype\s*=\s*[a-z0-9]*\s*;*";
      private AFAttribute mAttribute;
      private AFPlugIn mPlugIn;
      private string mOriginalConfigString;
      private AFBaseElement mElement;
      private AFElementTemplate mElementTemplate;
      private string mAttributePath;
      private AFOperations.ConvertToTemplateChoice mConversionChoice;
      private string mChangeString; // Displayable point type
      private string mSuggestionText;
    }

    internal static bool UpdateGridViewBaseRowSelectOnlyInTraitsDialog = false;
    /// <summary>
    /// 0 means not yet computed. ScaleInt, ScaleSize and ResizeImage compute it on first use, and
    /// getScalingFactor overwrites it each time it is called.
    /// </summary>
    public static float scaleFactor = 0;
    private static System.Collections.ArrayList severityList = null;
    private static System.Collections.ArrayList severityListStrings = null;
  }
}

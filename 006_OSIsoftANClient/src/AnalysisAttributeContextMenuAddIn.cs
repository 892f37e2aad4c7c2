/*
 * Adds a single context-menu entry to attributes or attribute templates, which either creates a
 * new analysis or jumps to the analysis that writes the attribute. The constructor subscribes to
 * the tab navigator's menu event, and all later work runs from that handler. On Opening, the
 * handler checks the clicked object and its owner against the identities fixed at construction,
 * then inserts a "go to" item for output attributes or a "new" item otherwise. On a click, the
 * item's MergeIndex selects the action. One lazily created ToolStripMenuItem is reused for both
 * kinds of entry, and Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    /// <summary>
    /// Listens to one ITabNavigation for its lifetime. The class holds one shared menu item, so at
    /// most one of its entries is present in a menu at a time.
    /// </summary>
    public sealed class AnalysisAttributeContextMenuAddIn : IDisposable
    {
        /// <summary>
        /// Supplies the default validator, identifier and output-mapper implementations to the
        /// internal constructor.
        /// </summary>
        public AnalysisAttributeContextMenuAddIn(ITabNavigation tabNavigator, AFIdentity forIdentity)
            : this
            (
                tabNavigator,
                new ANSecurityValidator(),
                new ANObjectIdentifier(),
                new ANConfigurationValidator(),
                new ANAnalysisOutputMapper(),
                forIdentity
            )
        {
        }

        /// <summary>
        /// The parent identity fixes which clicked objects qualify. An ElementTemplate parent
        /// targets attribute templates, and any other parent, such as Element, targets attributes.
        /// </summary>
        internal AnalysisAttributeContextMenuAddIn
        (
            ITabNavigation tabNavigator,
            IANSecurityValidator securityValidator,
            IANObjectIdentifier objectIdentifier,
            IANConfigurationValidator operationValidator,
            IANAnalysisOutputMapper outputMapper,
            AFIdentity parentIdentity
        )
        {
            _securityValidator = securityValidator;
            _objectIdentifier = objectIdentifier;
            _configurationValidator = operationValidator;
            _outputmapper = outputMapper;
            _tabNavigator = tabNavigator;
            _parentIdentity = parentIdentity;
            _forIdentity = parentIdentity == AFIdentity.ElementTemplate ? AFIdentity.AttributeTemplate : AFIdentity.Attribute;
            // This subscription is the only entry point. No menu work happens until the navigator
            // raises ViewerMenuActive.
            _tabNavigator.ViewerMenuActive += TabNavigator_ViewerMenuActive;
        }

        public void Dispose()
        {
            // Disposes only when the shared item was ever created and has not already been
            // disposed.
            if (_newAnalysisOrTemplateMenuItem != null && !_newAnalysisOrTemplateMenuItem.IsDisposed)
            {
                _newAnalysisOrTemplateMenuItem.Dispose();
            }
        }

        // ---------------------- Event Handler -----------------------------

        private void TabNavigator_ViewerMenuActive(object sender, MenuEventEventArgs e)
        {
            var menu = e.Menu;
            if (menu == null)
            {
                return;
            }

            // Ignores menus whose object does not match the identity chosen in the constructor,
            // for example an element when attributes are targeted.
            var objType = _objectIdentifier.GetIdentity(menu.AFObject);
            if (objType != _forIdentity)
            {
                return;
            }

            var ownerType = _objectIdentifier.GetIdentity(menu.AFOwner);
            // An element template owner passes only when its InstanceType is AFElement. Other
            // templates become None, which fails the parent check below.
            if (ownerType == AFIdentity.ElementTemplate && menu.AFOwner != null)
            {
                // for an element template, it is valid only when the template is for the parent (AFElement)
                ownerType = (menu.AFOwner as AFElementTemplate)?.InstanceType == typeof(AFElement) ? ownerType : AFIdentity.None;
            }

            if (ownerType != _parentIdentity)
            {
                return;
            }

            if (menu.AFObject is IAFList)
            {
                // Do not add new analysis menu item when attribute is an array of output of an analysis
                return;
            }

            // Computed for every qualifying event, both opening and click. The owning analysis
            // found here is what the go-to click navigates to.
            var isoutputattributeOrTemplate = IsOutputAttributeOrTemplate(objType, menu.AFObject, out var owningAnalysisOrTemplate);

            // On opening, an attribute that an analysis writes gets only the go-to entry. Any
            // other attribute gets only the new-analysis entry.
            if (e.MenuAction == MenuEventEventArgs.MenuActionEventType.Opening)
            {
                if (isoutputattributeOrTemplate)
                {
                    AddGoToAnalysisItemToContextMenu(menu);
                }
                else
                {
                    AddNewAnalysisItemToContextMenu(menu);
                }
            }
            else if (e.MenuAction == MenuEventEventArgs.MenuActionEventType.MenuItemClicked)
            {
                if (e.AFMenuEventArgs is MenuItemClickedEventArgs afmenuargs)
                {
                    // These values are the MergeIndex values that the two item getters assign: 18
                    // and 61 for new, 159 and 160 for go-to. Clicks on any other item fall through
                    // and leave the event unhandled.
                    if (afmenuargs.ClickedItem.MergeIndex == 18 || 
                        afmenuargs.ClickedItem.MergeIndex == 61 )
                    {
                        ExecuteNewAnalysisMenuItemClick(e);
                    }
                    else if (afmenuargs.ClickedItem.MergeIndex == 159 ||
                             afmenuargs.ClickedItem.MergeIndex == 160)
                    {
                        ExecuteGoToAnalysisMenuItemClick(e, owningAnalysisOrTemplate);
                    }
                }
            }
        }

        // ---------------------- New Analyses -----------------------------

        private void ExecuteNewAnalysisMenuItemClick(MenuEventEventArgs e)
        {
            try
            {
                // The event is marked handled before anything else, so it stays handled even if
                // the factory lookup or creation later fails.
                e.Handled = true;
                var menu = e.Menu;
                var identity = _objectIdentifier.GetIdentity(menu.AFObject);
                if (identity == AFIdentity.Attribute)
                {
                    // The tab is switched first so that GetCurrentPlugInTabControl below returns
                    // the analyses or analysis-templates tab control.
                    _tabNavigator.SetCurrentPlugInTab(LocalizedResources.N_Analyses_String);
                }
                else if (identity == AFIdentity.AttributeTemplate)
                {
                    _tabNavigator.SetCurrentPlugInTab(LocalizedResources.N_AnalysisTemplates);
                }

                var AnalysisFactory = _tabNavigator.GetCurrentPlugInTabControl() as IANAnalysisFactory;
                if (AnalysisFactory != null)
                {
                    var newAnalysis = AnalysisFactory.CreateAnalysis(UITelemetry.ActionSource.Context_Menu);
                    // Passes the new analysis and the clicked object to the output mapper, then
                    // refreshes the rule editor so the editor reflects the mapper's changes.
                    _outputmapper.MapOutput(newAnalysis, menu.AFObject);
                    if (newAnalysis != null && newAnalysis.AnalysisRuleEditor != null)
                    {
                        newAnalysis.AnalysisRuleEditor.Refresh();
                    }
                }
                else
                {
                    ANTrace.TraceWarning("IANAnalysisFactory could not be obtained from the current plug-in tab control '{0}'.", _tabNavigator.GetCurrentPlugInTabControl().ToString());
                }
            }
            catch (Exception ex)
            {
                // Any failure is shown in an error message instead of escaping the menu event.
                ANDrawingHelper.DisplayErrorMessage(null, null, null, ex);
            }
        }

        private void AddNewAnalysisItemToContextMenu(AFMenu afmenu)
        {
            if (afmenu == null)
            {
                return;
            }

            // Placement for attributes falls back in three steps. The item first goes after New
            // Event Frame with no separator, then after New Attribute with a separator, and last
            // through the index-based insert with a separator. For attribute templates, it goes
            // after New Attribute Template, or otherwise through the index-based insert with a
            // separator.
            var curObjectIdentity = _objectIdentifier.GetIdentity(afmenu.AFObject);
            var menuItem = GetNewAnalysisOrTemplateMenuItem(curObjectIdentity, afmenu.AFObject);
            if (menuItem == null)
            {
                return;
            }

            if (curObjectIdentity == AFIdentity.Attribute)// i.e. if parent is element
            {
                var isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items,
                    menuItem,
                    AFMenu.MenuCommand.NewEventFrame);
                if (!isInserted)
                {
                    isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items, menuItem, AFMenu.MenuCommand.NewAttribute);
                    if (isInserted)
                    {
                        AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                    }
                }
                if (!isInserted)
                {
                    // The value passed matches the item's MergeIndex and image index for new
                    // analyses.
                    AFMenu.InsertTheMenuItem(afmenu.Items, menuItem, 18); 
                    AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                }
            }
            else if (curObjectIdentity == AFIdentity.AttributeTemplate)// i.e. if parent is element template
            {
                var isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items,
                    menuItem,
                    AFMenu.MenuCommand.NewAttributeTemplate);//insert after Attribute Template

                if (!isInserted)
                {
                    AFMenu.InsertTheMenuItem(afmenu.Items, menuItem, 61);
                    AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                }
            }
        }

        // ---------------------- Analysis Operations -----------------------------

        private void AddGoToAnalysisItemToContextMenu(AFMenu afmenu)
        {
            if (afmenu == null)
            {
                return;
            }

            // Placement mirrors the new-analysis entry and uses the same fallbacks. Only the index
            // passed to the last-resort insert differs: 159 or 160.
            var curObjectIdentity = _objectIdentifier.GetIdentity(afmenu.AFObject);
            var menuItem = GetGoToAnalysisOrTemplateMenuItem(curObjectIdentity);
            if (menuItem == null)
            {
                return;
            }

            if (curObjectIdentity == AFIdentity.Attribute) // i.e. if parent is element
            {
                var isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items,
                    menuItem,
                    AFMenu.MenuCommand.NewEventFrame);
                if (!isInserted)
                {
                    isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items, menuItem, AFMenu.MenuCommand.NewAttribute);
                    if (isInserted)
                    {
                        AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                    }
                }
                if (!isInserted)
                {
                    AFMenu.InsertTheMenuItem(afmenu.Items, menuItem, 159);
                    AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                }
            }
            else if (curObjectIdentity == AFIdentity.AttributeTemplate) // i.e. if parent is element template
            {
                var isInserted = AFMenu.InsertTheMenuItemAfter(afmenu.Items,
                    menuItem,
                    AFMenu.MenuCommand.NewAttributeTemplate);//insert after Attribute Template

                if (!isInserted)
                {
                    AFMenu.InsertTheMenuItem(afmenu.Items, menuItem, 160);
                    AFMenu.InsertTheSeparatorBefore(afmenu.Items, menuItem);
                }
            }
        }

        private ToolStripMenuItem GetNewAnalysisOrTemplateMenuItem(AFIdentity identity, object source)
        {
            // Creates the shared item on first use. Every call then overwrites its text, image,
            // MergeIndex and enabled state, so the item always describes the most recent menu.
            if (_newAnalysisOrTemplateMenuItem == null)
            {
                _newAnalysisOrTemplateMenuItem = new ToolStripMenuItem();
                _newAnalysisOrTemplateMenuItem.ImageTransparentColor = Color.Magenta;
                _newAnalysisOrTemplateMenuItem.Visible = true;
            }

            if (identity == AFIdentity.Attribute)
            {
                _newAnalysisOrTemplateMenuItem.Text = LocalizedResources.N_NewAnalysis;
                _newAnalysisOrTemplateMenuItem.Image =
                        AFImageList.AFImageMenu.Images[18];
                _newAnalysisOrTemplateMenuItem.MergeIndex = 18;

                // The entry's enabled state and tooltip follow the validation of whether analyses
                // can be created for this attribute.
                var validationResult = ValidationHelper.CanCreateAnalyses(source, _objectIdentifier,
                    _configurationValidator, _securityValidator);
                ToolStripItemHelper.SetEnabledAndTooltip(_newAnalysisOrTemplateMenuItem, validationResult);
            }
            else if (identity == AFIdentity.AttributeTemplate)
            {
                _newAnalysisOrTemplateMenuItem.Text = LocalizedResources.N_NewAnalysisTemplate;
                _newAnalysisOrTemplateMenuItem.Image =
                    AFImageList.AFImageMenu.Images[61];
                _newAnalysisOrTemplateMenuItem.MergeIndex = 61;

                var validationResult = ValidationHelper.CanCreateAnalysisTemplates(source, _objectIdentifier,
                    _configurationValidator, _securityValidator);
                ToolStripItemHelper.SetEnabledAndTooltip(_newAnalysisOrTemplateMenuItem, validationResult);
            }
            // An identity other than Attribute or AttributeTemplate returns the item with its
            // previous settings unchanged.
            return _newAnalysisOrTemplateMenuItem;
        }

        private ToolStripMenuItem GetGoToAnalysisOrTemplateMenuItem(AFIdentity identity)
        {
            // Shares the same field as the new-analysis getter, so opening a menu for an output
            // attribute turns the one item into a go-to entry.
            if (_newAnalysisOrTemplateMenuItem == null)
            {
                _newAnalysisOrTemplateMenuItem = new ToolStripMenuItem();
                _newAnalysisOrTemplateMenuItem.ImageTransparentColor = Color.Magenta;
                _newAnalysisOrTemplateMenuItem.Visible = true;
            }

            if (identity == AFIdentity.Attribute)
            {
                // Navigating only reads, so the permission result is fixed and no security or
                // configuration check runs.
                var validationResult = ANValidationResult.HasPermissionResult; // Since it is read, we do not need any validation

                _newAnalysisOrTemplateMenuItem.Text = LocalizedResources.N_GoToAnalysis;
                _newAnalysisOrTemplateMenuItem.Image =
                        AFImageList.AFImageMenu.Images[18];
                // The image is shared with the new-analysis entry. MergeIndex 159, not 18, is the
                // value the click handler uses to tell the two actions apart.
                _newAnalysisOrTemplateMenuItem.MergeIndex = 159;

                ToolStripItemHelper.SetEnabledAndTooltip(_newAnalysisOrTemplateMenuItem, validationResult);
            }
            else if (identity == AFIdentity.AttributeTemplate)
            {
                var validationResult = ANValidationResult.HasPermissionResult; // Since it is read, we do not need any validation

                _newAnalysisOrTemplateMenuItem.Text = LocalizedResources.N_GoToAnalysisTemplate;
                _newAnalysisOrTemplateMenuItem.Image =
                    AFImageList.AFImageMenu.Images[61];
                _newAnalysisOrTemplateMenuItem.MergeIndex = 160;

                ToolStripItemHelper.SetEnabledAndTooltip(_newAnalysisOrTemplateMenuItem, validationResult);
            }
            return _newAnalysisOrTemplateMenuItem;
        }

        private void ExecuteGoToAnalysisMenuItemClick(MenuEventEventArgs e, AFObject owningAnalysisOrTemplate)
        {
            try
            {
                // Same pattern as the new-analysis click: mark handled, switch to the matching
                // tab, then act on that tab's control.
                e.Handled = true;
                var menu = e.Menu;
                var identity = _objectIdentifier.GetIdentity(menu.AFObject);
                if (identity == AFIdentity.Attribute)
                {
                    _tabNavigator.SetCurrentPlugInTab(LocalizedResources.N_Analyses_String);
                    NavigateToAnalysisOrTemplate(owningAnalysisOrTemplate);
                }
                else if (identity == AFIdentity.AttributeTemplate)
                {
                    _tabNavigator.SetCurrentPlugInTab(LocalizedResources.N_AnalysisTemplates);
                    NavigateToAnalysisOrTemplate(owningAnalysisOrTemplate);
                }
            }
            catch (Exception ex)
            {
                ANDrawingHelper.DisplayErrorMessage(null, null, null, ex);
            }
        }

        private void NavigateToAnalysisOrTemplate(AFObject owningAnalysisOrTemplate)
        {
            // Asks the current tab control to wrap the owning analysis. If the control is not an
            // IANAnalysisFactory, a warning is traced and null is passed on. The control is
            // fetched again for each check, so both checks see the tab selected just before.
            IANAnalysisConfigurable anAnalysis = null;
            if (_tabNavigator.GetCurrentPlugInTabControl() is IANAnalysisFactory AnalysisFactory)
            {
                anAnalysis = AnalysisFactory.GetANAnalysis(owningAnalysisOrTemplate);
            }
            else
            {
                ANTrace.TraceWarning("IANAnalysisFactory could not be obtained from the current plug-in tab control '{0}'.", _tabNavigator.GetCurrentPlugInTabControl().ToString());
            }

            if (_tabNavigator.GetCurrentPlugInTabControl() is IANAnalysisConfigurationNavigator selectableView)
            {
                selectableView.NavigateTo(anAnalysis);
            }
        }

        // ---------------------- Private Methods -----------------------------

        private static bool AFValid(object afobject)
        {
            // Treats null and any type outside the six listed AF types as invalid. A listed object
            // is valid only while it is not deleted, so a deleted attribute, for example, gives
            // false.
            if (afobject == null)
            {
                return false;
            }

            switch (afobject)
            {
                case AFAttribute afAttribute:
                    return !afAttribute.IsDeleted;
                case AFAttributeTemplate afAttributeTemplate:
                    return !afAttributeTemplate.IsDeleted;
                case AFElement afElement:
                    return !afElement.IsDeleted;
                case AFElementTemplate afElementTemplate:
                    return !afElementTemplate.IsDeleted;
                case AFAnalysis afAnalysis:
                    return !afAnalysis.IsDeleted;
                case AFAnalysisTemplate afAnalysisTemplate:
                    return !afAnalysisTemplate.IsDeleted;
                default:
                    return false;
            }
        }

        private static bool IsOutputAttributeOrTemplate(AFIdentity identity, object source, out AFObject owningAnalysisOrTemplate)
        {
            // The out value starts as null, so every early return leaves no owning analysis.
            owningAnalysisOrTemplate = null;
            if (!AFValid(source))
            {
                return false;
            }

            // For an attribute, the owning element must be a valid AFElement with analyses. The
            // outputs of all its analyses are then mapped, and the attribute is looked up in that
            // map.
            if (identity == AFIdentity.Attribute)
            {
                var attr = source as AFAttribute;
                if (!(attr.Element is AFElement elem) || !AFValid(elem))
                {
                    return false;
                }
                if (!elem.HasAnalyses)
                {
                    return false;
                }
                // The full output map is rebuilt on every qualifying menu event.
                IDictionary<AFAttribute, AFAnalysis> dict = AFAnalysisRule.GetOutputsForAnalyses(elem.Analyses).Results;
                dict.TryGetValue(attr, out var aen);
                // An attribute missing from the map leaves the value null, and AFValid then
                // returns false. A found but deleted analysis is still returned through the out
                // value, while the method returns false.
                var ret = AFValid(aen);
                owningAnalysisOrTemplate = aen;
                return ret;

            }
            else if (identity == AFIdentity.AttributeTemplate)
            {
                // The attribute-template branch follows the same steps using the element
                // template's analysis templates.
                var attr = source as AFAttributeTemplate;
                var temp = attr.ElementTemplate;
                if (!(AFValid(temp)))
                {
                    return false;
                }
                if (!temp.HasAnalyses)
                {
                    return false;
                }
                IDictionary<AFAttributeTemplate, AFAnalysisTemplate> dict = AFAnalysisRule.GetOutputsForAnalysisTemplates(temp.AnalysisTemplates).Results;
                dict.TryGetValue(attr, out var aen);
                var ret = AFValid(aen);
                owningAnalysisOrTemplate = aen;
                return ret;
            }
            // Any other identity is never treated as an output.
            return false;
        }

        private ITabNavigation _tabNavigator;
        /// <summary>
        /// The single menu item reused for both the new and go-to entries. It is null until the
        /// first menu opens.
        /// </summary>
        private ToolStripMenuItem _newAnalysisOrTemplateMenuItem;
        private IANSecurityValidator _securityValidator;
        private IANConfigurationValidator _configurationValidator;
        private IANObjectIdentifier _objectIdentifier;
        private IANAnalysisOutputMapper _outputmapper;
        /// <summary>
        /// The identity the clicked object must have. It is derived from the parent identity in the
        /// constructor.
        /// </summary>
        private AFIdentity _forIdentity;
        /// <summary>
        /// The identity the menu's owner must have, after the element template's instance type has
        /// been checked.
        /// </summary>
        private AFIdentity _parentIdentity;
    }
}

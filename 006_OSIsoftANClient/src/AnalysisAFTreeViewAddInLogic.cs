/*
 * Adds "new analysis" and "new analysis template" entries to the New submenu when the menu's
 * object is identified as the analyses or analysis-templates collection. Each entry is enabled, or
 * disabled with a reason as its tooltip, according to configuration and security validation. The
 * command is stored in the item's MergeIndex. On click, the code reads it back, switches the host
 * to the matching tab and asks that tab's control, as an IANAnalysisFactory, to create an
 * analysis.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Client
{
    internal class AnalysisAFTreeViewAddInLogic : IAnalysisTreeViewAddInLogic
    {
        private readonly IANObjectIdentifier _objectIdentifier;
        private readonly IANSecurityValidator _securityValidator;
        private readonly IANConfigurationValidator _configurationValidator;

        public AnalysisAFTreeViewAddInLogic() : this(new ANObjectIdentifier(), new ANSecurityValidator(), new ANConfigurationValidator())
        {
        }

        /// <summary>
        /// All three collaborators are required; each null throws ArgumentNullException.
        /// </summary>
        internal AnalysisAFTreeViewAddInLogic(IANObjectIdentifier objectIdentifier, IANSecurityValidator securityValidator, IANConfigurationValidator operationValidator)
        {
            if (objectIdentifier == null)
            {
                throw new ArgumentNullException(nameof(objectIdentifier));
            }
            if (securityValidator == null)
            {
                throw new ArgumentNullException(nameof(securityValidator));
            }
            if (operationValidator == null)
            {
                throw new ArgumentNullException(nameof(operationValidator));
            }

            _objectIdentifier = objectIdentifier;
            _securityValidator = securityValidator;
            _configurationValidator = operationValidator;
        }

        public IANObjectIdentifier ObjectIdentifier => _objectIdentifier;

        public IANSecurityValidator SecurityValidator => _securityValidator;

        public void AddMenuItems(AFMenu menu)
        {
            if (menu == null)
            {
                return;
            }

            // The identity of the menu's AF object chooses which entry, if any, is added.
            AFIdentity afIdentity = _objectIdentifier.GetIdentity(menu.AFObject);

            ToolStripMenuItem createMenuItem = null;

            try
            {
                if (afIdentity == AFIdentity.Analyses)
                {
                    // Nothing is added when the menu has no New item.
                    ToolStripMenuItem newMenuItem = menu.FindMenuItem(AFMenu.MenuCommand.New);
                    if (newMenuItem != null)
                    {
                        // The image is taken by index from the shared menu image list.
                        createMenuItem = CreateMenuItem(LocalizedResources.N_NewAnalysis, AFImageList.AFImageMenu.Images[18], AFMenu.MenuCommand.NewAnalysis);
                        newMenuItem.DropDownItems.Add(createMenuItem);

                        // Configuration support is checked first; security is checked only when
                        // configuration passes, and a failure's reason becomes the tooltip.
                        ANValidationResult result = ValidationHelper.CanCreateAnalyses(menu.AFObject, _objectIdentifier, _configurationValidator, _securityValidator);
                        createMenuItem.SetEnabledAndTooltip(result);
                    }
                }
                else if (afIdentity == AFIdentity.AnalysisTemplates)
                {
                    ToolStripMenuItem newMenuItem = menu.FindMenuItem(AFMenu.MenuCommand.New);
                    if (newMenuItem != null)
                    {
                        createMenuItem = CreateMenuItem(LocalizedResources.N_NewAnalysisTemplate, AFImageList.AFImageMenu.Images[61], AFMenu.MenuCommand.NewAnalysisTemplate);

                        // The template entry goes right after New Element Template when that item
                        // exists; otherwise it is appended.
                        if (!AFMenu.InsertTheMenuItemAfter(newMenuItem.DropDownItems, createMenuItem, AFMenu.MenuCommand.NewElementTemplate))
                        {
                            newMenuItem.DropDownItems.Add(createMenuItem);
                        }

                        ANValidationResult result = ValidationHelper.CanCreateAnalysisTemplates(menu.AFObject, _objectIdentifier, _configurationValidator, _securityValidator);
                        createMenuItem.SetEnabledAndTooltip(result);
                    }
                }
            }
            catch
            {
                // If anything fails after the item was created, the item is disposed and the
                // exception is rethrown to the add-in, which displays it.
                createMenuItem?.Dispose();
                throw;
            }
        }

        public void ExecuteMenuCommand(AFMenu menu, MenuItemClickedEventArgs menuItemClickedArgs, IPlugInNavigation navigation)
        {
            if (menu == null)
            {
                return;
            }

            AFIdentity afIdentity = _objectIdentifier.GetIdentity(menu.AFObject);
            if (afIdentity == AFIdentity.Analyses || afIdentity == AFIdentity.AnalysisTemplates)
            {
                // The command is read back from the MergeIndex that CreateMenuItem stored.
                AFMenu.MenuCommand afMenuCommand = (AFMenu.MenuCommand)menuItemClickedArgs.ClickedItem.MergeIndex;
                if (afMenuCommand == AFMenu.MenuCommand.NewAnalysis || afMenuCommand == AFMenu.MenuCommand.NewAnalysisTemplate)
                {
                    // The click is marked handled before navigation is checked, so a missing
                    // navigation only logs a warning.
                    menuItemClickedArgs.Handled = true;

                    if (navigation != null)
                    {
                        // switch to Analysis tab first
                        string tabName = (afMenuCommand == AFMenu.MenuCommand.NewAnalysisTemplate) ? LocalizedResources.N_AnalysisTemplates : LocalizedResources.N_Analyses_String;
                        navigation.SetCurrentPlugInTab(tabName);

                        // try to create an analysis
                        IANAnalysisFactory factory = navigation.GetCurrentPlugInTabControl() as IANAnalysisFactory;
                        if (factory != null)
                        {
                            factory.CreateAnalysis(UITelemetry.ActionSource.EditorAnalysesTab);
                        }
                        else
                        {
                            ANTrace.TraceWarning("IANAnalysisFactory could not be obtained from the current plugin tab control '{0}'.", navigation.GetCurrentPlugInTabControl());
                        }
                    }
                    else
                    {
                        ANTrace.TraceWarning("IPlugInNavigation was not provided.");
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = ".")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope.", Justification = "The ownership of this graphic is handed over to the callers.")]
        private static ToolStripMenuItem CreateMenuItem(string text, Image image, AFMenu.MenuCommand command)
        {
            ToolStripMenuItem menuItem = null;
            try
            {
                menuItem = new ToolStripMenuItem(text, image)
                           {
                               MergeIndex = (int)command,
                               ImageTransparentColor = Color.Magenta
                           };
                return menuItem;
            }
            catch
            {
                menuItem?.Dispose();
                throw;
            }
        }
    }
}

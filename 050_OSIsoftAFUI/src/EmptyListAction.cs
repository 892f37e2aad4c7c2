/*
 * Supplies the menu items and help text shown when a list of AF objects is empty. A static
 * dictionary, built once on first use by CreateMappings, maps each item identity to an
 * EmptyListAction that holds the menu commands for creating or adding such items. Three further
 * shared instances cover extended properties, annotations and traits. Callers fetch an instance
 * and call one of the Allowable... methods with an AFMenu; each call sets the cached help text as
 * a side effect and returns the enabled menu items that match the instance's commands, in command
 * order. The static help-text methods choose resource strings from the list's item identity and
 * the identity of its parent or owner, and can be used without an instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Each instance pairs an item identity with a list of distinct menu commands. It caches the
    /// help text from the last Allowable... call, so HelpText reflects whichever arguments were
    /// passed most recently.
    /// </summary>
    internal class EmptyListAction
    {
        /// <summary>
        /// Shared by all instances and null until CreateMappings first runs, which makes null the
        /// not-built-yet flag. Keys are the explicitly mapped identities plus the singular
        /// identities that AddEmptyListIdentities adds.
        /// </summary>
        private static Dictionary<AFIdentity, EmptyListAction> mEmptyListActions;
        private bool mReadOnly;
        private AFIdentity mIdentity;
        /// <summary>
        /// Written by each Allowable... call and by SetHelpText, and read through HelpText, which
        /// turns null into an empty string.
        /// </summary>
        private string mHelpText;
        /// <summary>
        /// Not null after construction, because the MenuCommands setter swaps null for an empty
        /// list; the order here is the order of the returned menu items.
        /// </summary>
        private List<AFMenu.MenuCommand> mMenuCommands;
        /// <summary>
        /// Created lazily by the matching Get...EmptyListAction method and returned on every later
        /// call. Any change made to these shared instances, such as a command appended by an
        /// Allowable... method, therefore stays for all callers.
        /// </summary>
        private static EmptyListAction mExtendedPropertiesEmptyListAction;
        private static EmptyListAction mAnnotationsEmptyListAction;
        private static EmptyListAction mTraitEmptyListAction;

        /// <summary>
        /// Initialize runs first so the shared mapping exists before any instance is used; while
        /// CreateMappings is running, the dictionary is already assigned, so the constructor calls
        /// it makes do not rebuild it.
        /// </summary>
        public EmptyListAction(AFIdentity identity, List<AFMenu.MenuCommand> menuCommands)
        {
            Initialize();
            Identity = identity;
            MenuCommands = menuCommands;
        }

        private void Initialize()
        {
            // Instances built inside CreateMappings come back through this check and find it
            // false, because CreateMappings assigns the dictionary before creating any entry; that
            // ordering is what stops unbounded recursion.
            if (mEmptyListActions == null)
            {
                CreateMappings();
            }
        }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set { mReadOnly = value; }
        }

        /// <summary>
        /// Set by the constructor; the instance GetHelpText passes it on as the item identity when
        /// choosing messages, and the three shared special-purpose instances carry Unknown.
        /// </summary>
        public AFIdentity Identity
        {
            get { return mIdentity; }
            set { mIdentity = value; }
        }

        public string HelpText
        {
            get
            {
                // Lazy normalization, so callers get a non-null string even before any
                // Allowable... call has set the text.
                if(mHelpText == null)
                {
                    mHelpText = string.Empty;
                }
                return mHelpText;
            }
        }

        /// <summary>
        /// Routing writes through here keeps the field from holding null, so HelpText returns the
        /// same value it was given, or an empty string for null.
        /// </summary>
        internal void SetHelpText(string text)
        {
            if (text == null)
            {
                text = string.Empty;
            }
            mHelpText = text;
        }

        /// <summary>
        /// Sets the extended-properties help text and returns the enabled items of afmenu that
        /// match this instance's commands. The menu is not populated here, so afmenu must already
        /// hold its items, and an empty menu yields an empty list. A null afmenu returns an empty
        /// list and leaves the help text unchanged.
        /// </summary>
        public List<ToolStripMenuItem> AllowableExtendedPropertiesMenuCommands(object afobject, object afcontext, object affilter, object afowner, string afpath, bool readOnly, AFMenu afmenu)
        {
            List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();
            if (afmenu == null) { return menus; }

            // The help text is set before the command check, so it is updated even when no items
            // are returned.
            mHelpText = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ExtendedProperties, OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_ExtendedProperties);

            if (mMenuCommands != null && mMenuCommands.Count > 0)
            {
                // ReadOnly is applied before the lookup so that the enabled state of each item
                // found reflects the caller's read-only flag.
                afmenu.ReadOnly = readOnly;
                if (afmenu.Items.Count <= 0) { return menus; }

                // The loop walks commands rather than menu items, so results follow the order of
                // mMenuCommands, and commands that are missing from the menu or disabled are
                // dropped. For example, commands [NewExtendedProperty] with that item disabled
                // give an empty list.
                foreach (AFMenu.MenuCommand command in mMenuCommands)
                {
                    ToolStripMenuItem menu = afmenu.FindMenuItem(command);
                    if (menu != null && menu.Enabled)
                    {
                        menus.Add(menu);
                    }
                }
            }
            return menus;
        }

        /// <summary>
        /// Same flow as AllowableExtendedPropertiesMenuCommands, except that it first makes sure
        /// AddTrait is one of this instance's commands.
        /// </summary>
        public List<ToolStripMenuItem> AllowableTraitMenuCommands(object afobject, object afcontext, object affilter, object afowner, string afpath, bool readOnly, AFMenu afmenu)
        {
            // The Contains check keeps repeated calls from adding AddTrait twice. The addition
            // stays in mMenuCommands, so on the shared trait instance it lasts for every later
            // caller. It runs before the null-menu check, so it happens even when afmenu is null.
            if (!mMenuCommands.Contains(AFMenu.MenuCommand.AddTrait))
            {
                mMenuCommands.Add(AFMenu.MenuCommand.AddTrait);
            }
            List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();
            if (afmenu == null) { return menus; }

            // The help text comes from a fixed pair of resource strings joined with the empty-link
            // format; none of the object arguments affect it.
            mHelpText = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_Forecasts, OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Forecasts);

            if (mMenuCommands != null && mMenuCommands.Count > 0)
            {
                afmenu.ReadOnly = readOnly;
                if (afmenu.Items.Count <= 0) { return menus; }

                foreach (AFMenu.MenuCommand command in mMenuCommands)
                {
                    ToolStripMenuItem menu = afmenu.FindMenuItem(command);
                    if (menu != null && menu.Enabled)
                    {
                        menus.Add(menu);
                    }
                }
            }
            return menus;
        }
        /// <summary>
        /// Same flow as the trait variant, but it ensures NewAnnotation is present, and the help
        /// text depends on afobject.
        /// </summary>
        public List<ToolStripMenuItem> AllowableAnnotationsMenuCommands(object afobject, object afcontext, object affilter, object afowner, string afpath, bool readOnly, AFMenu afmenu)
        {
            if (!mMenuCommands.Contains(AFMenu.MenuCommand.NewAnnotation))
            {
                mMenuCommands.Add(AFMenu.MenuCommand.NewAnnotation);
            }
            List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();
            if (afmenu == null) { return menus; }

            // The inner Format puts the identity string of afobject into the annotations
            // description; the outer format then joins that with the link text.
            mHelpText = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_Annotations, string.Format(OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Annotations, AFHelper.GetIdentityString(afobject)));

            if (mMenuCommands != null && mMenuCommands.Count > 0)
            {
                afmenu.ReadOnly = readOnly;
                if (afmenu.Items.Count <= 0) { return menus; }

                foreach (AFMenu.MenuCommand command in mMenuCommands)
                {
                    ToolStripMenuItem menu = afmenu.FindMenuItem(command);
                    if (menu != null && menu.Enabled)
                    {
                        menus.Add(menu);
                    }
                }
            }
            return menus;
        }

        /// <summary>
        /// General entry point for the identity-mapped instances. Unlike the three specialized
        /// variants, it fills afmenu for the empty list before searching it, and it derives the
        /// help text from the collection, object, owner, filter and error status through
        /// GetHelpText.
        /// </summary>
        public List<ToolStripMenuItem> AllowableMenuCommands(object afobject, object collection, object afcontext, object affilter, object afowner, string afpath, bool readOnly, AFMenu afmenu, string errorStatus)
        {
            List<ToolStripMenuItem> menus = new List<ToolStripMenuItem>();
            if (afmenu == null) { return menus; }

            // Menu actions target the selected object when there is one, and otherwise the
            // collection itself.
            object target = collection;
            if (afobject != null) { target = afobject; }

            // This is computed before the collection check, so the help text is refreshed even
            // when no menu items will be offered.
            mHelpText = GetHelpText(afobject, collection, afowner, affilter, errorStatus);

            // Without a collection no menu items are offered, even if afobject is set.
            if (collection != null && mMenuCommands != null && mMenuCommands.Count > 0)
            {
                afmenu.ReadOnly = readOnly;
                // Fills afmenu with the entries for target; if that produces nothing, the
                // Items.Count check that follows returns an empty list.
                afmenu.SetMenuForEmptyList(target, afcontext, affilter, afowner, afpath);
                if (afmenu.Items.Count <= 0) { return menus; }

                foreach (AFMenu.MenuCommand command in mMenuCommands)
                {
                    // FindMenuItem can return null for commands the populated menu lacks; those
                    // are skipped, and so are disabled items.
                    ToolStripMenuItem menu = afmenu.FindMenuItem(command);
                    if (menu != null && menu.Enabled)
                    {
                        menus.Add(menu);
                    }
                }
            }              
            return menus;
        }

        /// <summary>
        /// Private, so the commands are fixed by the constructor, apart from the appends made by
        /// the trait and annotation methods.
        /// </summary>
        private List<AFMenu.MenuCommand> MenuCommands
        {
            get { return mMenuCommands; }
            set {
                // Clear empties the old list object in place before the field is replaced, so any
                // other reference to that list sees it empty afterwards.
                if (mMenuCommands != null) { mMenuCommands.Clear(); }
                if (value == null) { mMenuCommands = new List<AFMenu.MenuCommand>(); return; }
                // Distinct copies the commands into a new list without duplicates, so the caller's
                // list is not shared and each command appears once; for example, [NewSearch,
                // NewSearch, NewTransfer] becomes two commands.
                mMenuCommands = value.Distinct().ToList();
            }
        }

        /// <summary>
        /// Returns the shared extended-properties instance and creates it on the first call with
        /// NewExtendedProperty. Its identity is Unknown and it is kept apart from the dictionary,
        /// but constructing it also builds the dictionary if needed.
        /// </summary>
        public static EmptyListAction GetExtendedPropertiesEmptyListAction()
        {
            if (mExtendedPropertiesEmptyListAction != null) { return mExtendedPropertiesEmptyListAction; }

            List<AFMenu.MenuCommand> commands = new List<AFMenu.MenuCommand>
            {
                AFMenu.MenuCommand.NewExtendedProperty
            };
            AddDefaultMenuOptions(commands);

            mExtendedPropertiesEmptyListAction = new EmptyListAction(AFIdentity.Unknown, commands);
            return mExtendedPropertiesEmptyListAction;
        }

        /// <summary>
        /// Returns the shared annotations instance, which starts with NewAnnotation, is kept apart
        /// from the dictionary and is created only once.
        /// </summary>
        public static EmptyListAction GetAnnotationsEmptyListAction()
        {
            if (mAnnotationsEmptyListAction != null) { return mAnnotationsEmptyListAction; }

            List<AFMenu.MenuCommand> commands = new List<AFMenu.MenuCommand>
            {
                AFMenu.MenuCommand.NewAnnotation
            };
            AddDefaultMenuOptions(commands);

            mAnnotationsEmptyListAction = new EmptyListAction(AFIdentity.Unknown, commands);
            return mAnnotationsEmptyListAction;
        }
        /// <summary>
        /// Returns the shared trait instance, which starts with AddTrait, is kept apart from the
        /// dictionary and is created only once.
        /// </summary>
        public static EmptyListAction GetTraitEmptyListAction()
        {
            if (mTraitEmptyListAction != null) { return mTraitEmptyListAction; }

            List<AFMenu.MenuCommand> commands = new List<AFMenu.MenuCommand>
            {
                AFMenu.MenuCommand.AddTrait
            };
            AddDefaultMenuOptions(commands);

            mTraitEmptyListAction = new EmptyListAction(AFIdentity.Unknown, commands);
            return mTraitEmptyListAction;
        }
        /// <summary>
        /// Returns the shared instance for an identity, or null when there is no entry.
        /// CreateMappings returns at once after the first build, so calling it here only guarantees
        /// that the dictionary exists even if no instance has been made yet.
        /// </summary>
        public static EmptyListAction GetEmptyListAction(AFIdentity identity)
        {
            CreateMappings();
            if (mEmptyListActions == null || mEmptyListActions.Count <= 0) { return null; }
            // The key check returns null for unmapped identities instead of letting the dictionary
            // indexer throw KeyNotFoundException.
            if (!mEmptyListActions.ContainsKey(identity)) { return null; }

            return mEmptyListActions[identity];
        }

        /// <summary>
        /// Gives identities without an explicit mapping a default instance with no extra commands.
        /// Each enum value that has no entry is reduced to its singular form, and an entry is added
        /// under that singular key if none exists there. The unmapped value itself is not added as
        /// a key, so looking it up still returns null.
        /// </summary>
        private static void AddEmptyListIdentities()
        {
            if (mEmptyListActions == null) { return; }

            Array identities = Enum.GetValues(typeof(AFIdentity));
            if (identities == null || identities.Length <= 0) { return; }

            foreach (AFIdentity identity in identities)
            {
                if (!mEmptyListActions.ContainsKey(identity))
                {
                    // The singular form is computed only for identities without an entry, so an
                    // explicitly mapped identity is never replaced.
                    AFIdentity singularIdentity = AFHelper.GetSingularIdentity(identity);
                    if (!mEmptyListActions.ContainsKey(singularIdentity))
                    {
                        List<AFMenu.MenuCommand> commands = new List<AFMenu.MenuCommand>();
                        AddDefaultMenuOptions(commands);
                        // Indexer assignment can add or overwrite, but the check above means this
                        // line only adds.
                        mEmptyListActions[singularIdentity] = new EmptyListAction(singularIdentity, commands);
                    }
                }
            }
        }

        private static void AddDefaultMenuOptions(List<AFMenu.MenuCommand> list)
        {

        }

        /// <summary>
        /// Builds the identity-to-action dictionary once, and the null check makes later calls
        /// no-ops. Each identity gets its own command list, and the list's order sets the order of
        /// the menu items offered for that kind of empty list. The explicit entries come first so
        /// that AddEmptyListIdentities, which runs last, fills in only identities still unmapped.
        /// </summary>
        private static void CreateMappings()
        {
            if (mEmptyListActions != null) { return; }
            // Assigned before any EmptyListAction is constructed below, because each constructor
            // calls Initialize, which would otherwise call back into this method.
            mEmptyListActions = new Dictionary<AFIdentity, EmptyListAction>();

            List<AFMenu.MenuCommand> commands = null;

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewLayer
                            };
            AddDefaultMenuOptions(commands);
            //Layer
            mEmptyListActions[AFIdentity.Layer] = new EmptyListAction(AFIdentity.Layer, commands);
            
            // Element lists offer creating a new element or model as well as adding an existing
            // element.
            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewElement,
                                AFMenu.MenuCommand.NewModel,
                                AFMenu.MenuCommand.AddElement
                            };
            AddDefaultMenuOptions(commands);
            //element
            mEmptyListActions[AFIdentity.Element] = new EmptyListAction(AFIdentity.Element, commands);

            // Event frame lists put the two search commands ahead of the create and add commands.
            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewSearch,
                                AFMenu.MenuCommand.NewAttributeSearch,
                                AFMenu.MenuCommand.NewEventFrame,
                                AFMenu.MenuCommand.AddEventFrame
                            };
            AddDefaultMenuOptions(commands);
            //eventframe
            mEmptyListActions[AFIdentity.EventFrame] = new EmptyListAction(AFIdentity.EventFrame, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewSearch,
                                AFMenu.MenuCommand.NewAttributeSearch,
                                AFMenu.MenuCommand.NewAttribute
                            };
            AddDefaultMenuOptions(commands);
            //attribute
            mEmptyListActions[AFIdentity.Attribute] = new EmptyListAction(AFIdentity.Attribute, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewAttributeTemplate
                            };
            AddDefaultMenuOptions(commands);
            //attribute template
            mEmptyListActions[AFIdentity.AttributeTemplate] = new EmptyListAction(AFIdentity.AttributeTemplate, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewPort
                            };
            AddDefaultMenuOptions(commands);
            //port
            mEmptyListActions[AFIdentity.Port] = new EmptyListAction(AFIdentity.Port, commands);

            // Each of the six category identities gets its own list holding only NewCategory, so
            // an append to one instance's commands does not reach the others.
            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category analysis template
            mEmptyListActions[AFIdentity.CategoryAnalysisTemplate] = new EmptyListAction(AFIdentity.CategoryAnalysisTemplate, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category attribute
            mEmptyListActions[AFIdentity.CategoryAttribute] = new EmptyListAction(AFIdentity.CategoryAttribute, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category element
            mEmptyListActions[AFIdentity.CategoryElement] = new EmptyListAction(AFIdentity.CategoryElement, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category notification rule
            mEmptyListActions[AFIdentity.CategoryNotificationRule] = new EmptyListAction(AFIdentity.CategoryNotificationRule, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category reference type
            mEmptyListActions[AFIdentity.CategoryReferenceType] = new EmptyListAction(AFIdentity.CategoryReferenceType, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewCategory
                            };
            AddDefaultMenuOptions(commands);
            //category table 
            mEmptyListActions[AFIdentity.CategoryTable] = new EmptyListAction(AFIdentity.CategoryTable, commands);

            // Analysis template lists also offer element template and generic template creation
            // after NewAnalysisTemplate.
            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewAnalysisTemplate,
                                AFMenu.MenuCommand.NewElementTemplate,
                                AFMenu.MenuCommand.NewTemplate
                            };
            AddDefaultMenuOptions(commands);
            //analysis template
            mEmptyListActions[AFIdentity.AnalysisTemplate] = new EmptyListAction(AFIdentity.AnalysisTemplate, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewElementTemplate,
                                AFMenu.MenuCommand.NewTemplate
                            };
            AddDefaultMenuOptions(commands);
            //element template
            mEmptyListActions[AFIdentity.ElementTemplate] = new EmptyListAction(AFIdentity.ElementTemplate, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewEnumerationSet
                            };
            AddDefaultMenuOptions(commands);
            //enumeration set
            mEmptyListActions[AFIdentity.EnumerationSet] = new EmptyListAction(AFIdentity.EnumerationSet, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewEnumerationValue
                            };
            AddDefaultMenuOptions(commands);
            //enumeration value
            mEmptyListActions[AFIdentity.EnumerationValue] = new EmptyListAction(AFIdentity.EnumerationValue, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewReferenceType
                            };
            AddDefaultMenuOptions(commands);
            //reference type
            mEmptyListActions[AFIdentity.ReferenceType] = new EmptyListAction(AFIdentity.ReferenceType, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewTable
                            };
            AddDefaultMenuOptions(commands);
            //table
            mEmptyListActions[AFIdentity.Table] = new EmptyListAction(AFIdentity.Table, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewTableConnection
                            };
            AddDefaultMenuOptions(commands);
            //table connection
            mEmptyListActions[AFIdentity.TableConnection] = new EmptyListAction(AFIdentity.TableConnection, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewDatabase
                            };
            AddDefaultMenuOptions(commands);
            //database
            mEmptyListActions[AFIdentity.Database] = new EmptyListAction(AFIdentity.Database, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewPISystem
                            };
            AddDefaultMenuOptions(commands);
            //pi system
            mEmptyListActions[AFIdentity.System] = new EmptyListAction(AFIdentity.System, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewSearch,
                                AFMenu.MenuCommand.NewAttributeSearch,
                                AFMenu.MenuCommand.NewTransfer
                            };
            AddDefaultMenuOptions(commands);
            //transfer
            mEmptyListActions[AFIdentity.Transfer] = new EmptyListAction(AFIdentity.Transfer, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewConnection
                            };
            AddDefaultMenuOptions(commands);
            //connection
            mEmptyListActions[AFIdentity.Connection] = new EmptyListAction(AFIdentity.Connection, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewSecurityIdentity
                            };
            AddDefaultMenuOptions(commands);
            //configured security identities
            mEmptyListActions[AFIdentity.ConfiguredSecurityIdentity] = new EmptyListAction(AFIdentity.ConfiguredSecurityIdentity, commands);

            commands = new List<AFMenu.MenuCommand>
                            {
                                AFMenu.MenuCommand.NewSecurityMapping
                            };
            AddDefaultMenuOptions(commands);
            //configured security mappings
            mEmptyListActions[AFIdentity.ConfiguredSecurityMapping] = new EmptyListAction(AFIdentity.ConfiguredSecurityMapping, commands);

            // Runs last so the explicit mappings above take precedence over the defaults it adds.
            AddEmptyListIdentities();
        }

        /// <summary>
        /// Instance wrapper that passes this instance's Identity to the static overload as the item
        /// identity.
        /// </summary>
        private String GetHelpText(object afobject, object collection, object afowner, object affilter, string errorStatus)
        {
            return GetHelpText(afobject, collection, afowner, affilter, Identity, errorStatus);
        }

        /// <summary>
        /// Returns the not-supported message for security identity or security mapping lists,
        /// configured or not, and an empty string for any other identity.
        /// </summary>
        internal static string GetNotSupportedHelpText(AFIdentity identity)
        {
            string text = string.Empty;
            if (identity == AFIdentity.ConfiguredSecurityIdentity || identity == AFIdentity.SecurityIdentity)
            {
                text = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_AFServerDoesntSupportSecurityIdentities;
            }
            else if (identity == AFIdentity.ConfiguredSecurityMapping || identity == AFIdentity.SecurityMapping)
            {
                text = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_AFServerDoesntSupportSecurityMappings;
            }
            return text;
        }

        /// <summary>
        /// Static path for read-only lists, where no instance exists. The item identity and owner
        /// are taken from the collection itself, so a collection that is not an IAFList yields an
        /// empty string.
        /// </summary>
        internal static string GetReadOnlyHelpText(object afobject, object collection, object affilter, string errorStatus)
        {
            IAFList afList = collection as IAFList;
            if (afList == null)
            {
                return string.Empty;
            }
            AFIdentity identity = afList.ItemIdentity;
            object owner = afList.Parent;
            return GetHelpText(afobject, collection, owner, affilter, identity, errorStatus);
        }

        /// <summary>
        /// Finds the identity of whatever contains the empty list, then lets GetIdentityText choose
        /// the message for that pairing of item identity and container identity.
        /// </summary>
        private static string GetHelpText(object afobject, object collection, object afowner, object affilter, AFIdentity identity, string errorStatus)
        {
            // A collection that AFHelper.AFValid rejects produces no text at all.
            if (!AFHelper.AFValid(collection))
            {
                return string.Empty;
            }

            AFIdentity colIdentity = AFIdentity.Unknown;
            IAFList afList = collection as IAFList;
            // The container identity is taken, in priority order, from the list's parent; then
            // from afobject when it is a different object from the collection; then from afowner;
            // and lastly from the collection itself. For example, an attribute list whose parent
            // is an element gives Element even when afowner is something else.
            if (afList != null && afList.Parent != null)
            {
                colIdentity = AFHelper.GetIdentity(afList.Parent);
            }
            else if (afobject != null && !object.Equals(afobject, collection))
            {
                colIdentity = AFHelper.GetIdentity(afobject);
            }
            else if (afowner != null)
            {
                colIdentity = AFHelper.GetIdentity(afowner);
            }
            else
            {
                colIdentity = AFHelper.GetIdentity(collection);
            }

            object filter = affilter;
            // Special Case: Items in a collection defined by a Filter object, e.g SecurityIdenities or SecurityMappings that didn't meet the Filter condition
            if (identity == AFIdentity.ConfiguredSecurityIdentity && collection is AFNamedCollectionList<AFSecurityIdentity>)
            {
                // Using the collection as the filter makes the filter non-null, so GetIdentityText
                // picks the no-additional-identities message instead of the none-configured one.
                filter = collection;
            }

            return GetIdentityText(filter, identity, colIdentity, errorStatus);
        }

        /// <summary>
        /// Picks a status line and a description for an item identity. The status is refined by the
        /// container identity or, for template lists, by the Type passed as the filter. Identities
        /// with no case here, and container identities that match no branch, leave statusText
        /// empty.
        /// </summary>
        private static string GetIdentityText(object affilter, AFIdentity identity, AFIdentity parentIdentity, string errorStatus)
        {
            string statusText = string.Empty;
            string descriptionText = string.Empty;
            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_AnalysisTemplate;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAnalysisTemplatesConfiguredForThisDatabase;
                        break;
                    }
                // The attribute status depends on the container; a container not named in these
                // branches leaves the status empty, so an empty string is returned even though a
                // description is set.
                case AFIdentity.Attribute:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Attribute;
                        if (parentIdentity == AFIdentity.Element) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisElement; }
                        else if (parentIdentity == AFIdentity.EventFrame) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisEventFrame; }
                        else if (parentIdentity == AFIdentity.Case) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisCase; }
                        else if (parentIdentity == AFIdentity.Model) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisModel; }
                        else if (parentIdentity == AFIdentity.NotificationRule || parentIdentity == AFIdentity.NotificationRuleSubscriber) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisNotification; }
                        else if (parentIdentity == AFIdentity.Transfer) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributesConfiguredForThisTransfer; }
                        break;
                    }
                case AFIdentity.AttributeTemplate:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_AttributeTemplate;
                        // For attribute templates under an element template, a Type filter picks
                        // the template kind. A filter that is not a Type falls back to the
                        // element-template wording, while a Type not listed here leaves the status
                        // empty.
                        if (parentIdentity == AFIdentity.ElementTemplate)
                        {
                            Type type = affilter as Type;
                            if (type != null)
                            {
                                if (type == typeof(AFCase)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisCaseTemplate; }
                                else if (type == typeof(AFTransfer)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisTransferTemplate; }
                                else if (type == typeof(AFEventFrame)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisEventFrameTemplate; }
                                else if (type == typeof(AFModel)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisModelTemplate; }
                                else if (type == typeof(AFElement)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisElementTemplate; }
                            }
                            else { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisElementTemplate; }
                        }
                        else if (parentIdentity == AFIdentity.NotificationRuleTemplate)
                        {
                            statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoAttributeTemplatesConfiguredForThisNotificationTemplate;
                        }
                        break;
                    }
                case AFIdentity.CategoryAnalysisTemplate:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryAnalysis;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryAnalysis;
                        break;
                    }
                case AFIdentity.CategoryAttribute:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryAttribute;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryAttribute;
                        break;
                    }
                case AFIdentity.CategoryElement:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryElement;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryElement;
                        break;
                    }
                case AFIdentity.CategoryNotificationRule:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryNotificationRule;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryNotificationRule;
                        break;
                    }
                case AFIdentity.CategoryReferenceType:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryReferenceType;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryReferenceType;
                        break;
                    }
                case AFIdentity.CategoryTable:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_CategoryTable;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_CategoryTable;
                        break;
                    }
                // A connection status is set only inside a model; anywhere else the result is
                // empty, even though the description is set.
                case AFIdentity.Connection:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Connection;
                        if (parentIdentity == AFIdentity.Model) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoConnectionsConfiguredForThisModel; }
                        break;
                    }
                case AFIdentity.Database:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Database;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoDatabasesConfiguredForThisPiSystem;
                        break;
                    }
                case AFIdentity.Element:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Element;
                        if (parentIdentity == AFIdentity.Element) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoChildElementsConfiguredForThisElement; }
                        else if (parentIdentity == AFIdentity.Model) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoChildElementsConfiguredForThisModel; }
                        else if (parentIdentity == AFIdentity.EventFrame) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoReferencedElementsConfiguredForThisEventFrame; }
                        else if (parentIdentity == AFIdentity.Database) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoElementsConfiguredForThisDatabase; }
                        break;
                    }
                case AFIdentity.ElementTemplate:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_ElementTemplate;
                        // A null or non-Type filter means plain element templates; for example, a
                        // filter of typeof(AFEventFrame) selects the event-frame-template message.
                        Type type = affilter as Type;
                        if (type != null)
                        {
                            if (type == typeof(AFCase)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoCaseTemplatesConfiguredForThisDatabase; }
                            else if (type == typeof(AFTransfer)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoTransferTemplatesConfiguredForThisDatabase; }
                            else if (type == typeof(AFEventFrame)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoEventFrameTemplatesConfiguredForThisDatabase; }
                            else if (type == typeof(AFModel)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoModelTemplatesConfiguredForThisDatabase; }
                            else if (type == typeof(AFElement)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoElementTemplatesConfiguredForThisDatabase; }
                        }
                        else { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoElementTemplatesConfiguredForThisDatabase; }
                        break;
                    }
                case AFIdentity.EnumerationSet:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_EnumerationSet;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoEnumerationSetsConfiguredForThisDatabase;
                        break;
                    }
                // No description is set here, so the result is the bare status without link
                // formatting, or an empty string outside an enumeration set.
                case AFIdentity.EnumerationValue:
                    {
                        if (parentIdentity == AFIdentity.EnumerationSet) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoEnumerationValuesConfiguredForThisEnumerationSet; }
                        break;
                    }
                // Any container other than an event frame, including Unknown, gets the generic
                // no-event-frames message.
                case AFIdentity.EventFrame:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_EventFrame;
                        if (parentIdentity == AFIdentity.EventFrame) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoChildEventFramesConfiguredForThisEventFrame; }
                        else { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoEventFramesFound; }
                        break;
                    }
                case AFIdentity.Layer:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Layer;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoLayersConfiguredForThisModel;
                        break;
                    }
                case AFIdentity.PIServer:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPiServersConfigured;
                        break;
                    }
                // The port status follows the container. As with attribute templates, a Type
                // filter splits element-template ports by template kind, but only the transfer,
                // model and element types have messages here.
                case AFIdentity.Port:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Port;
                        if (parentIdentity == AFIdentity.Element) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisElement; }
                        else if (parentIdentity == AFIdentity.ElementTemplate)
                        {
                            Type type = affilter as Type;
                            if (type != null)
                            {
                                if (type == typeof(AFTransfer)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisTransferTemplate; }
                                else if (type == typeof(AFModel)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisModelTemplate; }
                                else if (type == typeof(AFElement)) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisElementTemplate; }
                            }
                            else { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisElementTemplate; }
                        }
                        else if (parentIdentity == AFIdentity.Model) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisModel; }
                        else if (parentIdentity == AFIdentity.NotificationRule || parentIdentity == AFIdentity.NotificationRuleSubscriber) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisNotification; }
                        else if (parentIdentity == AFIdentity.NotificationRuleTemplate || parentIdentity == AFIdentity.NotificationSubscriberTemplate) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisNotificationTemplate; }
                        else if (parentIdentity == AFIdentity.Transfer) { statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPortsConfiguredForThisTransfer; }
                        break;
                    }
                case AFIdentity.ReferenceType:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoReferenceTypesConfiguredForThisDatabase;
                        break;
                    }
                // A null filter means the whole list is empty. A filter, including a collection
                // set as the filter by GetHelpText, means only that nothing beyond the filter was
                // found.
                case AFIdentity.ConfiguredSecurityIdentity:
                    {
                        statusText = affilter == null ? OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoSecurityIdentitiesConfiguredForThisPISystem : OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_NoAdditionalSecurityIdentitiesFound;
                        break;
                    }
                case AFIdentity.SecurityIdentity:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoSecurityIdentitiesConfiguredForThisPISystem;
                        break;
                    }
                // Configured and plain security mappings share one message.
                case AFIdentity.ConfiguredSecurityMapping:
                case AFIdentity.SecurityMapping:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoSecurityMappingsConfiguredForThisPISystem;
                        break;
                    }
                case AFIdentity.System:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoPiSystemsConfigured;
                        break;
                    }
                case AFIdentity.Table:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Table;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoTablesConfiguredForThisDatabase;
                        break;
                    }
                case AFIdentity.TableConnection:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_TableConnection;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoTableConnectionsConfiguredForThisDatabase;
                        break;
                    }
                case AFIdentity.Transfer:
                    {
                        descriptionText = OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Transfer;
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoTransfersFound;
                        break;
                    }
                case AFIdentity.UOM:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoUomsFoundForThisDatabase;
                        break;
                    }
                case AFIdentity.UOMClass:
                    {
                        statusText = OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ThereAreNoUomClassesConfiguredForThisDatabase;
                        break;
                    }
            }

            // Formatting applies only when both parts exist; otherwise statusText is returned as
            // set, possibly empty, and errorStatus is ignored.
            if (!string.IsNullOrEmpty(statusText) && !string.IsNullOrEmpty(descriptionText))
            {
                // Without an error, the two parts go into the shared empty-link format.
                if (string.IsNullOrEmpty(errorStatus))
                {
                    statusText = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, statusText, descriptionText);
                }
                else
                {
                    // With an error, the parts are stacked on three lines as status, error and
                    // description; for example, status S, error E and description D give S, a
                    // newline, E, a newline, D.
                    statusText = string.Format("{0}{1}{2}{3}{4}",
                        statusText,
                        Environment.NewLine,
                        errorStatus,
                        Environment.NewLine,
                        descriptionText);
                }
            }
            return statusText;
        }

        /// <summary>
        /// Returns the same text that AllowableExtendedPropertiesMenuCommands stores as help text,
        /// without needing an instance or a menu.
        /// </summary>
        public static string GetExtendedPropertiesSecurityText()
        {
            return string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_ExtendedProperties, OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_ExtendedProperties);
        }

        /// <summary>
        /// Returns the same text that AllowableAnnotationsMenuCommands stores for the given object,
        /// without needing an instance or a menu.
        /// </summary>
        public static string GetAnnotationsSecurityText(object afobject)
        {
            return string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_EmptyLinkWithDescription, OSIsoft.AF.UI.Properties.Resources.EMPTYLIST_Annotations, string.Format(OSIsoft.AF.UI.Properties.Resources.DESCRIPTION_Annotations, OSIsoft.AF.UI.AFHelper.GetIdentityString(afobject)));
        }


    }
}

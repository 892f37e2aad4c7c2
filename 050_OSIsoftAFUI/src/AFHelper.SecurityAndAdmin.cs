/*
 * Maps AF objects and collections to the AFSecurityItem category that governs them, finds the
 * securable and SDDL for an object, finds the owner of an AF list, checks whether a local
 * UAC-filtered administrator would be a PI administrator, and decides which item identities a
 * collection identity accepts. GetSDDL calls the private object overload of GetSecurityItem, which
 * runs the identity switch in InternalGetSecurityItem and falls back to the IAFList overload when
 * the object is a valid list. CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC chains
 * IsNotLocalAdminBecauseOfUAC, IsPISystemLocal and LocalAdminsArePIAdmins. The methods share no
 * state beyond their arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
	public static partial class AFHelper
	{
        /// <summary>
        /// Returns the AFSecurityItem corresponding to an AF List
        /// </summary>
        /// <param name="aflist">AF List to examine</param>
        /// <param name="bItemSet">returns true if the item is set, false otherwise</param>
        internal static AFSecurityItem GetSecurityItem(IAFList aflist, out bool bItemSet)
        {
            // The flag is cleared before the validity check, so an invalid list returns Locals
            // with bItemSet false. Callers can then tell "no mapping" apart from a real mapping to
            // Locals.
            bItemSet = false;

            if (!AFValid(aflist))
                return AFSecurityItem.Locals;

            // Starts from Locals and assumes a match. Every mapped case below leaves bItemSet
            // true, and only the default case clears it.
            AFSecurityItem item = AFSecurityItem.Locals;
            bItemSet = true;
            // The switch reads the identity of the items the list holds, not the identity of the
            // list. For example, a list whose ItemIdentity is Model maps to Elements.
            switch (aflist.ItemIdentity)
            {
                case AFIdentity.Analysis:
                    item = AFSecurityItem.Analyses;
                    break;
                case AFIdentity.AnalysisTemplate:
                    item = AFSecurityItem.AnalysisTemplates;
                    break;
                // All six category flavours (element, attribute, element attribute and event frame
                // variants) share the single Categories security item.
                case AFIdentity.Category:
                case AFIdentity.CategoryElement:
                case AFIdentity.ElementAttributeCategory:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.EventFrameAttributeCategory:
                case AFIdentity.EventFrameCategory:
                    item = AFSecurityItem.Categories;
                    break;
                case AFIdentity.Contact:
                    item = AFSecurityItem.Contacts;
                    break;
                case AFIdentity.Database:
                    item = AFSecurityItem.Databases;
                    break;
                // Models are secured as elements, so both identities give Elements.
                case AFIdentity.Element:
                case AFIdentity.Model:
                    item = AFSecurityItem.Elements;
                    break;
                // Event frame templates are secured with element templates, not with EventFrames.
                case AFIdentity.ElementTemplate:
                case AFIdentity.EventFrameTemplate:
                    item = AFSecurityItem.ElementTemplates;
                    break;
                case AFIdentity.EnumerationSet:
                    item = AFSecurityItem.EnumerationSets;
                    break;
                case AFIdentity.Transfer:
                    item = AFSecurityItem.Transfers;
                    break;
                case AFIdentity.Notification:
                    item = AFSecurityItem.Notifications;
                    break;
                case AFIdentity.NotificationRule:
                    item = AFSecurityItem.NotificationRules;
                    break;
                case AFIdentity.NotificationContactTemplate:
                    item = AFSecurityItem.NotificationContactTemplates;
                    break;
                case AFIdentity.ReferenceType:
                    item = AFSecurityItem.ReferenceTypes;
                    break;
                case AFIdentity.Table:
                    item = AFSecurityItem.Tables;
                    break;
                case AFIdentity.TableConnection:
                    item = AFSecurityItem.TableConnections;
                    break;
                case AFIdentity.EventFrame:
                    item = AFSecurityItem.EventFrames;
                    break;
                // An item identity of None keeps Locals and leaves bItemSet true. It is therefore
                // reported as a real mapping to Locals.
                case AFIdentity.None:
                    break;
                // Any identity not listed, such as Attribute, returns Locals with bItemSet false.
                default:
                    bItemSet = false;
                    break;
            }
            return item;
        }

        #region Security

        /// <summary>
        /// Only an object that implements IAFSecurable, has a non-null Security and reports
        /// HasAdmin gives true. Collections and other non-securable objects give false.
        /// </summary>
        internal static bool HasAdmin(object afobject)
        {
	        return (afobject is IAFSecurable securable) && securable.Security != null && securable.Security.HasAdmin;
        }

        /// <summary>
        /// Makes the same check as HasAdmin, with no separate right for undoing a check-out.
        /// </summary>
        internal static bool HasUndoCheckOutAdmin(object afobject)
        {
            return HasAdmin(afobject);
        }

        /// <summary>
        /// Always uses the identity-based lookup. Because the parameter is typed object, GetSDDL
        /// binds to this overload, while a variable typed IAFList binds to the public list
        /// overload.
        /// </summary>
        private static AFSecurityItem GetSecurityItem(object afobject, out bool bItemSet)
        {
            return InternalGetSecurityItem(afobject, true, out bItemSet);
        }

	    /// <summary>
	    /// Two strategies are used. With useIdentities the object's AFIdentity is switched on, with
	    /// a list fallback; otherwise the object's runtime collection type is tested. A null object
	    /// returns Locals with bItemSet false.
	    /// </summary>
	    internal static AFSecurityItem InternalGetSecurityItem(object afobject, bool useIdentities, out bool bItemSet)
        {
            bItemSet = false;

            if (afobject == null)
                return AFSecurityItem.Locals;

            // Same optimistic start as the list overload. In the type-test branch nothing clears
            // the flag, so an object that matches no type returns Locals with bItemSet true.
            AFSecurityItem item = AFSecurityItem.Locals;
            bItemSet = true;

            if (useIdentities)
            {
                // The identity switch covers collection, list and search identities. Single-item
                // identities reach default and go to the list fallback below.
                switch (GetIdentity(afobject))
                {
                    // Cases are secured under the Analyses item.
                    case AFIdentity.Analyses:
                    case AFIdentity.Cases:
                        item = AFSecurityItem.Analyses;
                        break;
                    case AFIdentity.AnalysisTemplates:
                        item = AFSecurityItem.AnalysisTemplates;
                        break;
                    case AFIdentity.Categories:
                    case AFIdentity.CategoriesElement:
                    case AFIdentity.ElementAttributeCategories:
                    case AFIdentity.CategoriesAttribute:
                    case AFIdentity.EventFrameAttributeCategories:
                    case AFIdentity.EventFrameCategories:
	                // CategoryList joins the six category collection identities on Categories.
	                case AFIdentity.CategoryList:
		                item = AFSecurityItem.Categories;
                        break;
                    case AFIdentity.Databases:
                        item = AFSecurityItem.Databases;
                        break;
                    // Plain element collections, element lists and element searches all map to
                    // Elements.
                    case AFIdentity.Elements:
                    case AFIdentity.ElementList:
                    case AFIdentity.ElementSearch:
                        item = AFSecurityItem.Elements;
                        break;
                    case AFIdentity.ElementTemplates:
                        item = AFSecurityItem.ElementTemplates;
                        break;
                    case AFIdentity.EnumerationSets:
                        item = AFSecurityItem.EnumerationSets;
                        break;
                    case AFIdentity.NotificationContactTemplates:
                        item = AFSecurityItem.NotificationContactTemplates;
                        break;
                    case AFIdentity.Notifications:
                        item = AFSecurityItem.Notifications;
                        break;
                    case AFIdentity.ReferenceTypes:
                        item = AFSecurityItem.ReferenceTypes;
                        break;
                    case AFIdentity.Tables:
		                item = AFSecurityItem.Tables;
                        break;
                    case AFIdentity.Transfers:
                    case AFIdentity.TransferList:
                    case AFIdentity.TransferSearch:
                        item = AFSecurityItem.Transfers;
                        break;
                    case AFIdentity.NotificationRules:
                        item = AFSecurityItem.NotificationRules;
                        break;
                    case AFIdentity.SecurityIdentities:
                        item = AFSecurityItem.SecurityIdentities;
                        break;
                    case AFIdentity.SecurityMappings:
                        item = AFSecurityItem.SecurityMappings;
                        break;
                    case AFIdentity.TableConnections:
                        item = AFSecurityItem.TableConnections;
                        break;
                    // A search result takes its security from the kind of object it contains.
                    case AFIdentity.SearchResult:
                        if (afobject is AFSearchResult searchResult)
                        {
                            // Event frame contents map straight to EventFrames. Other contents
                            // recurse on the value GetPluralIdentity returns for them, and that
                            // call also sets bItemSet.
                            if (searchResult.SearchContentsIdentity != AFIdentity.EventFrame)
                            {
                                item = InternalGetSecurityItem(GetPluralIdentity(searchResult.SearchContentsIdentity), useIdentities, out bItemSet);
                            }
                            else
                            {
                                item = AFSecurityItem.EventFrames;
                            }
                        }
                        else
                        {
                            // A SearchResult identity that is not an AFSearchResult reports no
                            // mapping.
                            bItemSet = false;
                        }
                        break;
                    // Both event frame and base element searches are secured as event frames.
                    case AFIdentity.EventFrameSearch:
                    case AFIdentity.BaseElementSearch:
                        item = AFSecurityItem.EventFrames;
                        break;
	                default:
                        // The default case clears the flag so that the list fallback below gets a
                        // chance.
                        bItemSet = false;
                        break;
                }

                // The fallback runs only when the identity switch found nothing. For example, a
                // contact list has no case above, so it is resolved here through its ItemIdentity
                // Contact to Contacts.
                if (!bItemSet)
                {
                    // The variable is typed IAFList, so the call below binds to the list overload
                    // and not to the private object overload, which would recurse.
                    var list = afobject as IAFList;
                    if (AFValid(list))
                    {
                        // The list overload decides bItemSet here. An unrecognised item identity
                        // leaves Locals with bItemSet false.
                        item = GetSecurityItem(list, out bItemSet);
                    }
                }
            }
            else
            {
                // Type tests only. There are no branches for transfers, notifications,
                // notification rules or event frames, so those collections fall through to Locals.
                if (afobject is AFAnalyses)
                {
                    item = AFSecurityItem.Analyses;
                }
                else if (afobject is AFAnalysisTemplates)
                {
                    item = AFSecurityItem.AnalysisTemplates;
                }
                else if ((afobject is AFCategories) || (afobject is AFCategoriesCollection))
                {
                    item = AFSecurityItem.Categories;
                }
                else if (afobject is AFNamedCollectionList<AFContact>)
                {
                    item = AFSecurityItem.Contacts;
                }
                else if (afobject is AFDatabases)
                {
                    item = AFSecurityItem.Databases;
                }
                else if (afobject is AFElements)
                {
                    item = AFSecurityItem.Elements;
                }
                else if ((afobject is AFElementTemplates) || (afobject is AFTemplateType))
                {
                    item = AFSecurityItem.ElementTemplates;
                }
                else if (afobject is AFEnumerationSets)
                {
                    item = AFSecurityItem.EnumerationSets;
                }
                else if (afobject is AFNotificationContactTemplates)
                {
                    item = AFSecurityItem.NotificationContactTemplates;
                }
                else if (afobject is AFReferenceTypes)
                {
                    item = AFSecurityItem.ReferenceTypes;
                }
                else if (afobject is AFSecurityIdentities)
                {
                    item = AFSecurityItem.SecurityIdentities;
                }
                else if (afobject is AFSecurityMappings)
                {
                    item = AFSecurityItem.SecurityMappings;
                }
                else if (afobject is AFTables)
                {
                    item = AFSecurityItem.Tables;
                }
                else if (afobject is AFTableConnections)
                {
                    item = AFSecurityItem.TableConnections;
                }
            }
            // The result is Locals for a null or unmatched object; otherwise it is the mapped
            // category.
            return item;
        }

        /// <summary>
        /// Gets the IAFSecurable object of an object that implements IAFSecurity
        /// If the object doesn't implement IAFSecurity directly, it returns the next
        /// best object in the AF hierarchy
        /// <p class="message warning"> This method is deprecated.</p>
        /// </summary>
        /// <param name="afobject">Object to look up the hierarchy and return the IAFSecurable</param>
        /// <param name="sddl">SDDL for the corresponding IAFSecurable</param>
        /// <param name="bItemSet">Returns if the IAFSecurable is set</param>
        /// <param name="item">Security item of the object</param>
        public static IAFSecurable GetSDDL(object afobject, out string sddl, out bool bItemSet,
                                                        out AFSecurityItem item)
        {
            // The defaults are returned when nothing is found: null SDDL, flag false and item
            // Elements.
            sddl = null;
            bItemSet = false;
            // A directly securable object never changes item, so it is reported as Elements
            // whatever its real type.
            item = AFSecurityItem.Elements;

            var securable = afobject as IAFSecurable;

            // A non-securable object, such as a collection, has its security held by an owning
            // database or PI system under the collection's category.
            if (securable == null)
            {
                item = GetSecurityItem(afobject, out bItemSet);

                // With no mapping, the method returns a null securable and a null SDDL.
                if (bItemSet)
                {
                    // The database is preferred. The PI system is tried only when no database is
                    // found.
                    securable = GetDatabase(afobject);

	                securable ??= GetPISystem(afobject);

	                if (securable != null)
                    {
                        bItemSet = true;
                        // Reads the security for the mapped category from the owner. A null result
                        // leaves sddl null but still returns the owner as the securable.
                        var afsecurity = securable.GetSecurity(item);
                        if (afsecurity != null)
                        {
                            sddl = afsecurity.GetAccessControl();
                        }
                    }
                }
            }
            else
            {
                // A securable object carries its own security, so its SDDL is read directly and
                // item is left at its default.
                sddl = securable.Security.GetAccessControl();
            }

            return securable;
        }

	    #endregion

        #region Notification

        /// <summary>
        /// Get the owner for the provided AF List
        /// </summary>
		/// <param name="afList">AF list containing items</param>
        /// <returns>Owner object</returns>
	    public static object GetListOwner(object afList)
        {
            // Stays null when the identity is not handled or when the object's runtime type does
            // not match the one its identity implies.
            object owner = null;
            // Each case needs the identity and the type test to agree before an owner is read.
            AFIdentity iden = GetIdentity(afList);

            switch (iden)
            {
                case AFIdentity.Adjustments:
                    // Adjustment and result collections are both owned by their case.
                    if (afList is OSIsoft.AF.Analysis.AFAdjustments afa)
                    {
                        owner = afa.Case;
                    }
                    break;
                case AFIdentity.AnalysisRules:
                    if (afList is OSIsoft.AF.Analysis.AFAnalysisRules afau)
                    {
                        // The parent rule is tried first, then the analysis, then the analysis
                        // template. The cast to object lets the null-coalescing chain mix these
                        // different types.
                        owner = afau.Parent ?? afau.Analysis ?? (object)afau.AnalysisTemplate;
                    }
                    break;
                case AFIdentity.AnalysisTemplates:
	                if (afList is AFAnalysisTemplates templates)
                    {
	                    owner = templates.PISystem;
                    }
                    break;
                case AFIdentity.Elements:
                    if (afList is OSIsoft.AF.Asset.AFElements afe)
                    {
                        owner = afe.Parent;
                    }
                    break;
                case AFIdentity.AttributeList:
                    // An attribute list reports its database as the owner through the general
                    // IAFList interface.
                    if (afList is IAFList afl)
                    {
                        owner = afl.Database;
                    }
                    break;
                case AFIdentity.AttributeTemplates:
                    if (afList is AFAttributeTemplates afat)
                    {
                        owner = afat.Parent;
                    }
                    break;
                case AFIdentity.Attributes:
                    if (afList is AFAttributes afa2)
                    {
                        owner = afa2.Parent;
                    }
                    break;
                // Every category collection flavour below is owned by its database.
                case AFIdentity.Categories:
                    if (afList is AFCategories afc)
                    {
                        owner = afc.Database;
                    }
                    break;
                case AFIdentity.CategoriesElement:
                    if (afList is AFCategories afec)
                    {
                        owner = afec.Database;
                    }
                    break;
                case AFIdentity.ElementAttributeCategories:
                    if (afList is AFCategories afeac)
                    {
                        owner = afeac.Database;
                    }
                    break;
                case AFIdentity.EventFrameCategories:
                    // The event frame category collection gets an owner only when the database's
                    // PI system supports event frames; otherwise the owner stays null.
                    if (afList is AFCategories afefc && afefc.Database.PISystem.Supports(PISystemFeatures.EventFrames))
                    {
                        owner = afefc.Database;
                    }
                    break;
                case AFIdentity.CategoriesAttribute:
                    if (afList is AFCategories afatc)
                    {
                        owner = afatc.Database;
                    }
                    break;
                case AFIdentity.EventFrameAttributeCategories:
                    if (afList is AFCategories afefac)
                    {
                        owner = afefac.Database;
                    }
                    break;
                // Connections, like layers further down, are owned by a model.
                case AFIdentity.Connections:
                    if (afList is AFConnections afcs)
                    {
                        owner = afcs.Model;
                    }
                    break;
                case AFIdentity.Databases:
	                // Databases, libraries, analysis templates, all four plug-in kinds and the
	                // security identities and mappings are owned by the PI system.
	                if (afList is AFDatabases databases)
                    {
	                    owner = databases.PISystem;
                    }
                    break;
                case AFIdentity.ElementTemplates:
                    if (afList is AFElementTemplates afex)
                    {
                        owner = afex.Database;
                    }
                    break;
                case AFIdentity.BaseElements:
                    if (afList is OSIsoft.AF.Asset.AFBaseElements baseElements)
                    {
                        owner = baseElements.Parent;
                    }
                    break;
                case AFIdentity.EnumerationSets:
                    if (afList is AFEnumerationSets afexx)
                    {
                        owner = afexx.Database;
                    }
                    break;
                case AFIdentity.Layers:
                    if (afList is AFLayers l)
                    {
                        owner = l.Model;
                    }
                    break;
                case AFIdentity.Libraries:
	                if (afList is AFLibraries libraries)
                    {
	                    owner = libraries.PISystem;
                    }
                    break;
                // Each of the four plug-in identities uses the same AFPlugIns type and owner, and
                // differs only by identity.
                case AFIdentity.PlugInsAnalysisRule:
	                if (afList is AFPlugIns plugIns)
                    {
	                    owner = plugIns.PISystem;
                    }
                    break;
                case AFIdentity.PlugInsDeliveryChannel:
	                if (afList is AFPlugIns deliveryChannelPlugIns)
                    {
	                    owner = deliveryChannelPlugIns.PISystem;
                    }
                    break;
                case AFIdentity.PlugInsTimeRule:
                    if (afList is AFPlugIns timeRulePlugIns)
                    {
                        owner = timeRulePlugIns.PISystem;
                    }
                    break;
                case AFIdentity.PlugInsDataReference:
	                if (afList is AFPlugIns dataReferencePlugIns)
                    {
	                    owner = dataReferencePlugIns.PISystem;
                    }
                    break;
                case AFIdentity.Ports:
                    if (afList is OSIsoft.AF.Modeling.AFPorts p)
                    {
                        // Ports on an element report that element; otherwise they report the
                        // element template that defines them.
                        owner = p.Element ?? (object)p.ElementTemplate;
                    }
                    break;
                case AFIdentity.ReferenceTypes:
                    if (afList is OSIsoft.AF.Asset.AFReferenceTypes r3)
                    {
                        owner = r3.Database;
                    }
                    break;
                case AFIdentity.Results:
                    if (afList is OSIsoft.AF.Analysis.AFResults afa3)
                    {
                        owner = afa3.Case;
                    }
                    break;
                case AFIdentity.SecurityIdentities:
	                if (afList is AFSecurityIdentities identities)
                    {
	                    owner = identities.PISystem;
                    }
                    break;
                case AFIdentity.SecurityMappings:
	                if (afList is AFSecurityMappings mappings)
                    {
	                    owner = mappings.PISystem;
                    }
                    break;
                case AFIdentity.Tables:
                    if (afList is AFTables afta)
                    {
                        owner = afta.Database;
                    }
                    break;
                case AFIdentity.TableConnections:
                    if (afList is AFTableConnections afxtc)
                    {
                        owner = afxtc.Database;
                    }
                    break;
                case AFIdentity.SearchResult:
                    // This is an unchecked cast, so a SearchResult object that is not an
                    // AFSearchResult throws. The owner comes from the wrapped result list,
                    // resolved recursively.
                    owner = GetListOwner(((AFSearchResult)afList).SearchResults);
                    break;
                case AFIdentity.UOMBaseClasses:
                    if (afList is UOMBaseClasses afc1)
                    {
                        owner = afc1.Database;
                    }
                    break;
                case AFIdentity.UOMClasses:
                    if (afList is UOMClasses afxc)
                    {
                        owner = afxc.Database;
                    }
                    break;
                // Units of measure are owned by their UOM class, while the other UOM collections
                // are owned by the database.
                case AFIdentity.UOMs:
                    if (afList is UOMs s)
                    {
                        owner = s.Class;
                    }
                    break;
                case AFIdentity.UOMGroups:
                    if (afList is UOMGroups afug)
                    {
                        owner = afug.Database;
                    }
                    break;
                // These identities have no owner. They end with a null owner, the same result as
                // identities missing from the switch.
                case AFIdentity.NamedCollectionList:
                case AFIdentity.AttributeSearch:
                case AFIdentity.EventFrameList:
                case AFIdentity.CaseList:
                case AFIdentity.EventFrameSearch:
                case AFIdentity.UOMList:
                    break;
            }
            return owner;
        }

        /// <summary>
        /// Check if the current user is an administrator on the local PI Machine, but is not acknowledged as an admin on the PI Server due to UAC.
        /// <p class="message warning"> This method is deprecated.</p>
        /// </summary>
        /// <param name="system">PISystem object to check</param>
        /// <returns>True if user is an administrator but not acknowledged as such on the PI Server, false if otherwise.</returns>
        public static bool CurrentUserWouldBeAnAdminButIsNotBecauseOfUAC(PISystem system)
        {
            // Connects as a side effect when not already connected, because the later checks read
            // the connection host and the server's security.
            if (!system.ConnectionInfo.IsConnected) system.Connect();

            // Short-circuit order runs the local token check first, then DNS lookups, then the
            // read of the Locals SDDL, and HasAdmin last. Each step runs only if the earlier ones
            // were true.
            return IsNotLocalAdminBecauseOfUAC() && IsPISystemLocal(system) && LocalAdminsArePIAdmins(system) && !system.Security.HasAdmin;
        }

        internal static bool IsNotLocalAdminBecauseOfUAC()
        {
            // The defaults mean that a failure before the token read reports "not limited", and
            // the method then returns false.
            var tokenHandle = IntPtr.Zero;
            var elevType = TOKEN_ELEVATION_TYPE.TokenElevationTypeDefault;
            // A four-byte buffer receives the elevation type, which is read back as a 32-bit enum
            // value.
            var typePointer = Marshal.AllocHGlobal(4);

            try
            {
                // Access mask 8 is the Win32 TOKEN_QUERY right, which is enough to read token
                // information.
                OpenProcessToken(GetCurrentProcess(), 8, out tokenHandle);
                // Asks Windows for the token's elevation type. Return values are not checked, and
                // only exceptions are caught below.
                GetTokenInformation(tokenHandle,TOKEN_INFORMATION_CLASS.TokenElevationType, typePointer, 4, out uint returnLength);
                elevType = (TOKEN_ELEVATION_TYPE)Marshal.ReadInt32(typePointer);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The unmanaged buffer is freed on every path, including after a caught exception.
                Marshal.FreeHGlobal(typePointer);
            }

            // Limited is the Windows elevation type of an administrator running with the
            // UAC-filtered token. Full and Default both give false.
            if (elevType == TOKEN_ELEVATION_TYPE.TokenElevationTypeLimited)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the application is running in administrator mode.
        /// </summary>
        /// <returns>True if the application is running in administrator mode, false if otherwise</returns>
        public static bool ApplicationIsInAdministratorMode()
        {
	        // Checks the Administrators role on the current process token. Under UAC an unelevated
	        // administrator's group is deny-only, so this returns false until the process is
	        // elevated.
	        var currentId = WindowsIdentity.GetCurrent();
	        var currentPrincipal = currentId == null ? null : new WindowsPrincipal(currentId);
	        return currentPrincipal != null && currentPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        internal static bool IsPISystemLocal(PISystem system)
        {
            try 
            {
                string pihost = system.ConnectionInfo.Host;
                string machine = System.Net.Dns.GetHostName();
                // Compares names without regard to case, so a host of "PISRV" matches a machine
                // named "pisrv".
                if (string.Equals(pihost, machine, StringComparison.OrdinalIgnoreCase))
		        {
			        return true;
		        } 
                else 
                {
                    // Both names are resolved so that aliases and fully qualified names still
                    // count as local when they share an address.
                    System.Net.IPAddress[] piIPs = System.Net.Dns.GetHostAddresses(pihost);
                    System.Net.IPAddress[] machineIPs = System.Net.Dns.GetHostAddresses(machine);

                    foreach (System.Net.IPAddress ipa in piIPs)
                    {
                        if (System.Net.IPAddress.IsLoopback(ipa)) return true;
                        foreach (System.Net.IPAddress ipb in machineIPs)
                        {
                            if (ipa.Equals(ipb)) return true;
                        }
                    }
                }
            }
            catch {}
            
            return false;
        }

        // Private methods to figure out UAC difference

        private static bool LocalAdminsArePIAdmins(PISystem system)
        {
            // Reads the SDDL of the PI system's Locals item and looks for an allow ACE that grants
            // Builtin Administrators the admin right.
            string sddl = system.GetSecurity(AFSecurityItem.Locals).GetAccessControl();

            // Builtin Administrators can appear as the "BA" alias or as the well-known SID
            // S-1-5-32-544. The SID form is tried only when no ";BA" is found, and it must close
            // the ACE.
            int indexOfAdmin = sddl.IndexOf(";BA", StringComparison.OrdinalIgnoreCase);
            if (indexOfAdmin < 0)
            {
                indexOfAdmin = sddl.IndexOf(";S-1-5-32-544)", StringComparison.OrdinalIgnoreCase);
            }
            // Only the first match is examined, so a later ACE for the same trustee is never
            // looked at.
            if (indexOfAdmin > 0)
            {
                // Searches backwards from the trustee to the "(" that opens the same ACE. The
                // character after it is the ACE type.
                int startOfAceType = sddl.LastIndexOf("(", indexOfAdmin, StringComparison.OrdinalIgnoreCase);
                if (startOfAceType >= 0)
                {
                    var aceType = sddl[startOfAceType + 1];
                    if ((aceType.Equals('A')) || (aceType.Equals('a')))  // check to see if it is an allow ACE, not an audit or alarm
                    {
                        //Possible ACE flags: IO ID SA FA
                        //where IO-inherit-only, ID-inherited, SA-Successful Access, FA-Failded Access
                        int startOfFlags = sddl.IndexOf(';', startOfAceType, indexOfAdmin - startOfAceType);
                        if (startOfFlags >= 0) startOfFlags = sddl.IndexOf(';', startOfFlags + 1, indexOfAdmin - startOfFlags);
                        if (startOfFlags >= 0)
                        {
                            // The text between the second and third semicolons is the rights
                            // field. For "(A;;RPWP;;;BA)" the semicolons fall at 2, 3 and 8, so
                            // the text is "RPWP".
                            int endOfFlags = sddl.IndexOf(';', startOfFlags + 1, indexOfAdmin - startOfFlags);
                            if (endOfFlags >= startOfFlags)
                            {
                                var aceFlags = sddl.Substring(startOfFlags + 1, endOfFlags - startOfFlags - 1);
                                // Continuing the example, "RPWP" contains "RP" and returns true.
                                if (aceFlags.Contains("RP")) return true; // ReadProperty flag is the PIAdmin flag
                                // Hex rights such as "0x10" parse to 16, and 16 & 16 is nonzero,
                                // giving true. "0x20" parses to 32, and 32 & 16 is zero.
                                if ((aceFlags.StartsWith("0x", StringComparison.OrdinalIgnoreCase)) && (int.TryParse(aceFlags.Substring(2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out int numericFlags)) && ((numericFlags & 16) != 0)) // Bit 4 corresponds to read/write properties.
                                {
                                    return true;
                                }
                                // Decimal rights are parsed the same way. "48" gives 48 & 16 = 16
                                // and returns true, while "32" falls through.
                                if ((aceFlags.Length > 0) && (char.IsNumber(aceFlags[0])) && (int.TryParse(aceFlags, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int numericFlags2)) && ((numericFlags2 & 16) != 0)) // Bit 4 corresponds to read/write properties.
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            // A missing trustee, a non-allow ACE, a malformed ACE or rights without the bit all
            // give false.
            return false;
        }

        /// <summary>
        /// Determines whether one AFIdentity should be added to the other specified AFIdentity.
        /// <p class="message warning"> This method is deprecated.</p>
        /// </summary>
        /// <param name="collectionIdentity">The AFIdentity where the other AFIdentity may reside.</param>
        /// <param name="identity">The AFIdentity that currently is being considered to be added to the specified AFIdentity.</param>
        /// <returns>True if the two specified AFIdentity objects are considered to be a match, false if otherwise</returns>
	    public static bool BelongsInCollection(AFIdentity collectionIdentity, AFIdentity identity)
        {
            // Stays false for any collection identity the switch does not list.
            bool belongs =false;

            switch (collectionIdentity)
            {
                case AFIdentity.Adjustments: belongs = (identity == AFIdentity.Adjustment);
                    break;
                case AFIdentity.Analyses: belongs = (identity == AFIdentity.Analysis);
                    break;
                case AFIdentity.AnalysisRules: belongs = (identity == AFIdentity.AnalysisRule);
                    break;
                case AFIdentity.AnalysisTemplates: belongs = (identity == AFIdentity.AnalysisTemplate);
                    break;
                // Element collections accept models as well as elements, matching how both are
                // secured as Elements.
                case AFIdentity.Elements: belongs = (identity == AFIdentity.Element);
                    if (!belongs) { belongs = (identity == AFIdentity.Model); }
                    break;
                case AFIdentity.Transfers: belongs = (identity == AFIdentity.Transfer);
                    break;
                // An attribute list accepts only attributes, while the Attributes collection below
                // also accepts attribute templates.
                case AFIdentity.AttributeList: belongs = (identity == AFIdentity.Attribute);
                    break;
                case AFIdentity.AttributeTemplates: belongs = (identity == AFIdentity.AttributeTemplate);
                    break;
                case AFIdentity.Attributes: belongs = (identity == AFIdentity.Attribute)
                                                        || (identity == AFIdentity.AttributeTemplate);
                    break;
                case AFIdentity.CaseList: belongs = (identity == AFIdentity.Case);
                    break;
                case AFIdentity.Categories: belongs = (identity == AFIdentity.Category);
                    break;
                case AFIdentity.CategoriesElement: belongs = (identity == AFIdentity.CategoryElement);
                    break;
                case AFIdentity.ElementAttributeCategories: belongs = (identity == AFIdentity.ElementAttributeCategory);
                    break;
                case AFIdentity.EventFrameCategories: belongs = (identity == AFIdentity.EventFrameCategory);
                    break;
                case AFIdentity.CategoriesAttribute: belongs = (identity == AFIdentity.CategoryAttribute);
                    break;
                case AFIdentity.EventFrameAttributeCategories: belongs = (identity == AFIdentity.EventFrameAttributeCategory);
                    break;
                case AFIdentity.Connections: belongs = (identity == AFIdentity.Connection);
                    break;
                case AFIdentity.Contacts: belongs = (identity == AFIdentity.Contact);
                    break;
                case AFIdentity.Databases: belongs = (identity == AFIdentity.Database);
                    break;
                case AFIdentity.ElementTemplates:
                    {
                        // Element template collections also accept event frame templates, matching
                        // the shared ElementTemplates security item.
                        belongs = (identity == AFIdentity.ElementTemplate);
                        if (!belongs) { belongs = (identity == AFIdentity.EventFrameTemplate); }
                        break;
                    }
                // Base element collections accept elements, models, event frames and
                // notifications.
                case AFIdentity.BaseElements: belongs = (identity == AFIdentity.Element);
                    if (!belongs) { belongs = (identity == AFIdentity.Model); }
                    if (!belongs) { belongs = (identity == AFIdentity.EventFrame); }
                    if (!belongs) { belongs = (identity == AFIdentity.Notification); }
                    break;
                // Enumeration set collections accept both sets and their values.
                case AFIdentity.EnumerationSets: belongs = (identity == AFIdentity.EnumerationSet)
	                                                         || (identity == AFIdentity.EnumerationValue);
                    break;
                case AFIdentity.Layers: belongs = (identity == AFIdentity.Layer);
                    break;
                case AFIdentity.Libraries: belongs = (identity == AFIdentity.Library);
                    break;
                case AFIdentity.NoteTemplates: belongs = (identity == AFIdentity.NoteTemplate);
                    break;
                case AFIdentity.PlugInsAnalysisRule: belongs = (identity == AFIdentity.PlugInAnalysisRule);
                    break;
                case AFIdentity.PlugInsDeliveryChannel: belongs = (identity == AFIdentity.PlugInDeliveryChannel);
                    break;
                case AFIdentity.PlugInsTimeRule: belongs = (identity == AFIdentity.PlugInTimeRule);
                    break;
                case AFIdentity.PlugInsDataReference: belongs = (identity == AFIdentity.PlugInDataReference);
                    break;
                case AFIdentity.Ports: belongs = (identity == AFIdentity.Port);
                    break;
                case AFIdentity.ReferenceTypes: belongs = (identity == AFIdentity.ReferenceType);
                    break;
                case AFIdentity.Results: belongs = (identity == AFIdentity.Result);
                    break;
                case AFIdentity.SecurityIdentities: belongs = (identity == AFIdentity.SecurityIdentity);
                    break;
                case AFIdentity.SecurityMappings: belongs = (identity == AFIdentity.SecurityMapping);
                    break;
                // A generic List accepts only list items.
                case AFIdentity.List: belongs = (identity == AFIdentity.ListItem);
                    break;
                case AFIdentity.Tables: belongs = (identity == AFIdentity.Table);
                    break;
                case AFIdentity.TableConnections: belongs = (identity == AFIdentity.TableConnection);
                    break;
                case AFIdentity.TimeRules: belongs = (identity == AFIdentity.TimeRule);
                    break;
                // The UOM list accepts both UOM list items and UOM class list items.
                case AFIdentity.UOMList: belongs = (identity == AFIdentity.UOMListItem)
                                                   || (identity == AFIdentity.UOMClassListItem);
                    break;
                // Search and list identities accept the single item identity their results are
                // made of.
                case AFIdentity.AttributeSearch: belongs = (identity == AFIdentity.Attribute);
                    break;
                case AFIdentity.EventFrameSearch: belongs = (identity == AFIdentity.EventFrame);
                    break;
                case AFIdentity.EventFrameList: belongs = (identity == AFIdentity.EventFrame);
                    break;
                case AFIdentity.UOMBaseClasses: belongs = (identity == AFIdentity.UOMBaseClass);
                    break;
                case AFIdentity.UOMClasses: belongs = (identity == AFIdentity.UOMClass);
                    break;
                case AFIdentity.UOMs: belongs = (identity == AFIdentity.UOM);
                    break;
                case AFIdentity.UOMGroups: belongs = (identity == AFIdentity.UOMGroup);
                    break;
                default: belongs = false;
                    break;
            }
            return belongs;
        }
        #endregion
    }
}

/*
 * Gives the AF UI shared static entry points that open modal dialogs for AF objects and apply
 * their results. These cover acknowledging event frames, editing annotations and traits, picking
 * security principals, editing search criteria, resolving name patterns, capturing values and
 * categorizing. Most entry points follow the same path: validate or cast the input, configure a
 * dialog, show it modally on the given window, dispose it in a finally block, and report whether
 * the user confirmed. Categorize records the identity being categorized in a shared static field
 * and clears it afterwards. Another static flag governs new event frame updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.ActiveDirectory;

namespace OSIsoft.AF.UI
{
    public static partial class AFOperations
    {
        #region Acknowledgement handling

        /// <summary>
        /// This method will acknowledge an eventframe.
        /// Assumption is that input won't be null and will be correct eventframe.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="eventFrame"></param>
        public static void AcknowledgeEventFrame(System.Windows.Forms.IWin32Window window, OSIsoft.AF.EventFrame.AFEventFrame eventFrame)
        {
            // Nothing happens for a null event frame or when the current user lacks acknowledge
            // permission, so the confirmation dialog is never shown in those cases.
            if (eventFrame != null && AFHelper.HasAcknowledgePermission(eventFrame))
            {
                DialogResult dr = DialogResult.None;
                // The message box is disposed as soon as it closes; only its result is kept for
                // the acknowledge decision below.
                using (AFMessageBox cmb = new AFMessageBox())
                {
                    cmb.ShowHelp = true;
                    // The resource message is a format string that receives the event frame name
                    // as its first argument.
                    cmb.Message = String.Format(OSIsoft.AF.UI.Properties.Resources.MSG_Acknowledge, eventFrame.Name);
                    cmb.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_Acknowledge;
                    cmb.SetStandardIcon(MessageBoxIcon.Exclamation);
                    cmb.YesNo = true;
                    cmb.HelpButton = false;
                    cmb.HelpFile = "AF.chm";
                    cmb.HelpTopic = "GUID-13CB0E42-D181-47D9-B3FE-E39B72D4383B.html";
                    dr = cmb.ShowDialog(window);
                }
                // Acknowledgement only happens on an explicit Yes; closing the box any other way
                // leaves the event frame untouched.
                if (dr == DialogResult.Yes)
                    eventFrame.Acknowledge("", null);
            }
        }

        /// <summary>
        /// This method will count the number of Event Frames that can be acknowledged.
        /// </summary>
        /// <param name="eventFrames"></param>
        /// <returns></returns>
        private static List<OSIsoft.AF.EventFrame.AFEventFrame> CountOfAcknowledgableEventFrames(IList eventFrames)
        {
            // Returns null for a null or empty list. Callers that pass a non-empty list always get
            // a list back, possibly empty.
            if (eventFrames == null || eventFrames.Count <= 0)
                return null;

            List<OSIsoft.AF.EventFrame.AFEventFrame> aefList = new List<OSIsoft.AF.EventFrame.AFEventFrame>();
            foreach (var item in eventFrames)
            {
                OSIsoft.AF.EventFrame.AFEventFrame ef = item as OSIsoft.AF.EventFrame.AFEventFrame;
                // Items that are not event frames are skipped silently, as are event frames the
                // user has no permission to acknowledge.
                if (ef != null && AFHelper.HasAcknowledgePermission(ef))
                {
                    // Only frames that allow acknowledgement and are not yet acknowledged are
                    // kept, so acknowledging the result twice does not repeat work.
                    if (ef.CanBeAcknowledged && !ef.IsAcknowledged)
                        aefList.Add(ef);
                }
            }
            return aefList;
        }


        /// <summary>
        /// This method will acknowledge a collection of eventframes.
        /// Assumption is that input won't be null and will be correct eventframes.
        /// </summary>
        /// <param name="window"></param>
        /// <param name="eventFrames"></param>
        public static bool AcknowledgeEventFrames(System.Windows.Forms.IWin32Window window, IList eventFrames)
        {
            // The empty check here guarantees that the filtering helper below returns a list, not
            // null.
            if (eventFrames == null || eventFrames.Count <= 0)
                return false;

            bool cancel = false;
            DialogResult dr = DialogResult.None;

            // The filtered list decides both the message and which frames are acknowledged, so
            // frames without permission never receive an Acknowledge call.
            List<OSIsoft.AF.EventFrame.AFEventFrame> aefList = CountOfAcknowledgableEventFrames(eventFrames);
            string message = String.Format(OSIsoft.AF.UI.Properties.Resources.MSG_AcknowledgeAll, aefList.Count);
            // When some items cannot be acknowledged, the partial message reports both counts. For
            // example, 3 eligible out of 5 selected formats the partial message with 3 and 5; 5
            // out of 5 uses the all message with 5.
            if (aefList.Count != eventFrames.Count)
                message = String.Format(OSIsoft.AF.UI.Properties.Resources.MSG_AcknowledgePartial, aefList.Count, eventFrames.Count);

            using (AFMessageBox cmb = new AFMessageBox())
            {
                cmb.ShowHelp = true;
                cmb.Message = message;
                cmb.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_Acknowledge;
                cmb.SetStandardIcon(MessageBoxIcon.Exclamation);
                cmb.YesNo = true;
                cmb.HelpButton = false;
                cmb.HelpFile = "AF.chm";
                cmb.HelpTopic = "GUID-13CB0E42-D181-47D9-B3FE-E39B72D4383B.html";
                dr = cmb.ShowDialog(window);
            }
            // Any answer other than Yes ends the operation before any frame is touched.
            if (dr != DialogResult.Yes)
                return false;

            foreach (OSIsoft.AF.EventFrame.AFEventFrame afe in aefList)
            {
                // A failure on one frame is swallowed so the remaining frames in the list are
                // still acknowledged.
                try
                {
                    afe.Acknowledge("", null);
                }
                catch (Exception)
                {
                }
            }

            return cancel;
        }
        #endregion Acknowledgement handling

        #region Annotations Handling

        /// <summary>
        /// Builds a multi-line tooltip from an object's annotations. A non-AF object yields an
        /// empty string, and an object with no annotations to read yields the not-annotated
        /// message. Otherwise each line holds one annotation value, truncated, with an attachment
        /// name where present, capped at nine entries.
        /// </summary>
        internal static string GenerateAnnotatedToolTip(object afobject)
        {
            AFObject afo = afobject as AFObject;
            if (afo == null)
            {
                return string.Empty;
            }

            IList<AFAnnotation> annotations = null;
            OSIsoft.AF.EventFrame.AFEventFrame eventFrame = afo as OSIsoft.AF.EventFrame.AFEventFrame;
            AFBaseElement element = afo as AFBaseElement;
            AFTransfer transfer = afo as AFTransfer;
            AFCase analysis = afo as AFCase;
            AFModel model = afo as AFModel;
            // The branches are tried in order and only the first matching annotated type supplies
            // annotations. If no branch matches, the list stays null and the not-annotated message
            // is returned.
            if (eventFrame != null && eventFrame.IsAnnotated)
            {
                annotations = eventFrame.GetAnnotations();
            }
            else if (element != null && element.IsAnnotated)
            {
                annotations = element.GetAnnotations();
            }
            else if (transfer != null && (transfer as EventFrame.AFEventFrame).IsAnnotated)
            {
                annotations = (transfer as EventFrame.AFEventFrame).GetAnnotations();
            }
            else if (analysis != null && (analysis as EventFrame.AFEventFrame).IsAnnotated)
            {
                annotations = (analysis as EventFrame.AFEventFrame).GetAnnotations();
            }
            else if (model != null && (model as OSIsoft.AF.Asset.AFBaseElement).IsAnnotated)
            {
                annotations = (model as OSIsoft.AF.Asset.AFBaseElement).GetAnnotations();
            }

            StringBuilder tip = new StringBuilder();
            if (annotations == null)
            {
                return OSIsoft.AF.UI.Properties.Resources.MSG_IsNotAnnotated;
            }
            else
            {
                // Each value is cut to at most 252 characters. For example, a 300-character value
                // keeps its first 252 characters and gets the ellipsis appended, while a
                // 100-character value is used unchanged.
                const int MaximumLength = 252;
                int count = 0;

                foreach (AFAnnotation annotation in annotations)
                {
                    string full = annotation.Value.ToString();
                    string truncated = full.Substring(0, Math.Min(full.Length, MaximumLength));
                    if (annotation.Value.ToString().Length > MaximumLength)
                    {
                        truncated += Properties.NonTranslatable.TT_Ellipses;
                    }

                    // An annotation with an attachment is always listed, with the attachment name,
                    // even when its text is empty. An annotation without an attachment is listed
                    // only when its text is non-empty.
                    if (annotation.Attachment != null)
                    {
                        tip.AppendLine(String.Format(Properties.NonTranslatable.TT_AnnotationSeperator, truncated, annotation.Attachment.Name));
                        count++;
                    }
                    else if (!String.IsNullOrEmpty(truncated))
                    {
                        tip.AppendLine(truncated);
                        count++;
                    }

                    // The count only grows for lines actually written. After the ninth such line a
                    // single ellipsis line is added and the loop stops, so the tip never lists
                    // more than nine annotations.
                    if (count >= 9)
                    {
                        tip.AppendLine(Properties.NonTranslatable.TT_Ellipses);
                        break;
                    }
                }

                // If every annotation was skipped, the object is still annotated, so the generic
                // annotated message replaces the empty text.
                if (string.IsNullOrEmpty(tip.ToString()))
                {
                    tip = new StringBuilder();
                    tip.AppendLine(OSIsoft.AF.UI.Properties.Resources.MSG_IsAnnotated);
                }
            }

            return tip.ToString();
        }

        // annotationsParent needs to be castable to OSIsoft.AF.AFObject
        internal static bool EditAnnotations(System.Windows.Forms.IWin32Window window, object annotationsParent, bool readOnly)
        {
            // Returns false without any dialog for a null parent, for identities other than the
            // five listed, or when the PI System lacks user-requested annotation support.
            if (annotationsParent == null)
                return false;

            bool showAnnotationsDialog = false;
            AFAnnotationsDialog dlg = null;
            try
            {
                // The identity is resolved from the object itself; only elements, cases, event
                // frames, transfers and models can carry annotations here.
                AFIdentity id = AFHelper.GetIdentity(annotationsParent);
                switch (id)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Case:
                    case AFIdentity.EventFrame:
                    case AFIdentity.Transfer:
                    case AFIdentity.Model:
                        AFObject parentObject = annotationsParent as AFObject;
                        if (parentObject != null && parentObject.PISystem.Supports(PISystemFeatures.UserRequestedAnnotations))
                        {
                            IAFTransactable transParent = parentObject as IAFTransactable;
                            if (transParent != null)
                            {
                                // Transactable parents are refreshed first so that an object
                                // deleted elsewhere is detected. In that case an error is shown
                                // and no dialog opens.
                                transParent.Refresh();
                                if (parentObject.IsDeleted)
                                {
                                    DrawingHelper.ShowErrorMessage(window, OSIsoft.AF.UI.Properties.Resources.ERR_AnnotationsDialogDeletedObjectTitle, null, String.Format(OSIsoft.AF.UI.Properties.Resources.ERR_AnnotationsDialogDeletedObjectMSG, parentObject.ToString()));
                                    return false;
                                }
                            }
                            // The dialog receives the original object and the read-only flag; it
                            // performs the editing itself, and this method only reports whether it
                            // closed with OK.
                            dlg = new AFAnnotationsDialog();
                            dlg.AnnotationsParent = annotationsParent;
                            dlg.ReadOnly = readOnly;
                            showAnnotationsDialog = (DialogResult.OK == dlg.ShowDialog(window));
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The dialog is disposed in the finally block, so it is released even when showing
                // it throws. Any exception is swallowed and leaves the result false.
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return showAnnotationsDialog;

        }
        #endregion Annotations Handling

        #region Attribute Traits + Object Traits

        /// <summary>
        /// Opens the traits dialog for one attribute and returns true only when it closes with OK.
        /// Returns false without showing anything for a null attribute or an incompatible trait
        /// class.
        /// </summary>
        internal static bool EditAttributeTraits(System.Windows.Forms.IWin32Window  window, IAFAttribute attribute, bool readOnly, AFAttributeTraitClass traitClass)
        {
            bool showTraitsDialog = false;
            AFAttributeTraitsDialog dlg = null;
            if (attribute == null) return showTraitsDialog;
            // Trait classes that require a numeric value are refused for attributes whose type is
            // not numeric.
            if (AFHelper.AttributeTraitClassRequiresNumeric(traitClass) && !AFHelper.IsNumeric(attribute.Type))
            {
                return showTraitsDialog;
            }

            try
            {
                dlg = new AFAttributeTraitsDialog(traitClass);
                dlg.ReadOnly = readOnly;
                dlg.TraitClass = traitClass;
                dlg.TraitParent = attribute;
                showTraitsDialog = (DialogResult.OK == dlg.ShowDialog(window));
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return showTraitsDialog;
        }
        
        /// <summary>
        /// Opens the traits dialog against an element, element template or attribute, with an
        /// optional trait context string. Returns true only when the dialog closes with OK.
        /// </summary>
        internal static bool EditObjectsTraits(System.Windows.Forms.IWin32Window window, object parent, bool readOnly, AFAttributeTraitClass traitClass, string mTraitContext = null)
        {
            bool showTraitsDialog = false;
            AFAttributeTraitsDialog dlg = null;
            if (parent == null) return showTraitsDialog;
            // Any other object type is rejected before a dialog is created.
            if (!(parent is AFBaseElement || parent is AFElementTemplate || parent is IAFAttribute)) return showTraitsDialog;

            try
            {
                dlg = new AFAttributeTraitsDialog(traitClass);
                dlg.ReadOnly = readOnly;
                dlg.TraitClass = traitClass;
                dlg.TraitContext = mTraitContext;
                dlg.AFObject = parent;
                showTraitsDialog = (DialogResult.OK == dlg.ShowDialog(window));
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return showTraitsDialog;

        }
        #endregion Attribute Traits + Object Traits

        #region Plotting Helpers
        /// <summary>
        /// Helper function that will  try to extract AFData and plot it into the TrendHost. 
        /// </summary>
        /// <param name="afobject"></param>
        /// <param name="identity"></param>
        private static void PlotTheValue(object afobject, AFIdentity identity)
        {
            // Looks for plottable data in this order: the object itself as AFData, then an
            // attribute's data, then, only for PI point identities, the data of an attribute
            // obtained for that point.
            AFData afData = afobject as AFData;
            AFAttribute attribute = null;
            if (afData == null)
            {
                attribute = afobject as AFAttribute;
                if (attribute != null)
                {
                    afData = attribute.Data;
                }
                if (attribute == null && identity == AFIdentity.PIPoint)
                {
                    PIPoint point = afobject as PIPoint;
                    if (point != null)
                    {
                        attribute = AFBaseDataPage.GetAttribute(point);
                        if (attribute != null)
                        {
                            afData = attribute.Data;
                        }
                    }
                }
            }

            // Plotting happens only when data was found and a trend host is available; otherwise
            // the call does nothing.
            if (afData != null)
            {
                ITrendHost trend = AFBaseDataPage.FindPSETrendHost();
                if (trend != null)
                { 
                    trend.PlotAttribute(attribute, false); 
                }
            }
        }

        #endregion Plotting Helpers

        #region Security helpers

        /// <summary>
        /// Single-selection wrapper around the shared picker. On success it returns the first
        /// selected name and SID; otherwise both stay empty strings.
        /// </summary>
        internal static bool PickSecurityPrincipal(IWin32Window window, PISystem ps, out string hostMachineName, out string selectedName, out string selectedSID, bool userOnly = false)
        {
            string[] names = null;
            string[] selectedSIDs = null;

            //initialize
            selectedName = string.Empty;
            selectedSID = string.Empty;

            // Multi-select is turned off here, so at most one principal is expected. userOnly
            // restricts the picker to domain users.
            bool showPickerDialog = InternalPickSecurityPrincipals(window, ps, false, out hostMachineName, out names, out selectedSIDs, userOnly);
            if (showPickerDialog)
            {
                // A confirmed pick can still leave the arrays null or empty, so both are checked
                // before index zero is read.
                if (names != null && names.Length > 0 && selectedSIDs != null && selectedSIDs.Length > 0)
                {
                    selectedName = names[0];
                    selectedSID = selectedSIDs[0];
                }
            }

            return showPickerDialog;
        }

        /// <summary>
        /// Multi-selection variant: the arrays are returned as they come from the shared picker,
        /// null when nothing usable was selected.
        /// </summary>
        internal static bool PickSecurityPrincipals(IWin32Window window, PISystem ps, out string hostMachineName, out string[] selectedNames, out string[] selectedSIDs)
        {
            //initialize
            selectedNames = null;
            selectedSIDs = null;

            return InternalPickSecurityPrincipals(window, ps, true, out hostMachineName, out selectedNames, out selectedSIDs);
        }

        /// <summary>
        /// Shows the directory picker and converts each returned ADsPath into an account name and a
        /// SID string. The result is true when at least one entry yields both a name and a SID.
        /// hostMachineName is set only when a name had to be resolved on the target computer.
        /// </summary>
        internal static bool InternalPickSecurityPrincipals(IWin32Window window, PISystem ps, bool multiSelect, out string hostMachineName, out string[] selectedNames, out string[] selectedSIDs, bool domainUserOnly = false)
        {
            bool showPickerDialog = false;
            hostMachineName = null;
            selectedNames = null;
            selectedSIDs = null;

            // Pick a system user
            ADPicker adp = null;
            try
            {
                adp = new ADPicker();
                if (adp != null)
                {
                    adp.ShowUsers = true;
                    adp.IncludeUsers = true;
                    // When domainUserOnly is set, groups, computers, well-known principals,
                    // service accounts and target computer selection are all hidden, leaving users
                    // only.
                    adp.ShowGroups = !domainUserOnly;
                    adp.IncludeGroups = !domainUserOnly;
                    adp.ShowComputers = !domainUserOnly;
                    adp.IncludeComputers = false;
                    adp.ShowWellKnownSecurityPrincipals = !domainUserOnly;
                    adp.IncludeWellKnownSecurityPrincipals = !domainUserOnly;
                    adp.ShowServiceAccounts = !domainUserOnly;
                    adp.IncludeServiceAccounts = false;
                    adp.UseSimplePropertyInitialization = true;
                    adp.AllowTargetComputer = !domainUserOnly;
                    if (multiSelect)
                    {
                        adp.Options |= adPickerOptions.MULTISELECT;
                    }
                    string machine = null;
                    // The picker targets the PI System's host when its connection info names one,
                    // and otherwise the local machine.
                    if (ps != null)
                    {
                        AFConnectionInfo cstr = ps.ConnectionInfo;
                        if (cstr != null)
                        {
                            machine = cstr.Host;
                        }
                    }
                    // DNS lookup turns the machine name into its full host name. If the lookup
                    // fails, the raw name is used instead.
                    try
                    {
                        if (!string.IsNullOrEmpty(machine))
                        {
                            adp.TargetComputer = System.Net.Dns.GetHostEntry(machine).HostName;
                        }
                        else
                        {
                            adp.TargetComputer = System.Net.Dns.GetHostEntry(Environment.MachineName).HostName;
                        }
                    }
                    catch (Exception)
                    {

                        // Just use the PI System machine
                        if (!string.IsNullOrEmpty(machine))
                        {
                            adp.TargetComputer = machine;
                        }
                        else
                        {
                            adp.TargetComputer = Environment.MachineName;
                        }
                    }
                    // Each returned value is then an ADsPath string, which the loop below parses
                    // in one of two forms: with an embedded SID or as a path of names.
                    adp.ReturnFormat = adPickerReturnFormat.ADsPath;
                    if (adp.ShowDialog(window) == DialogResult.OK)
                    {
                        object[] returnValues = adp.ReturnValues;
                        // The name and SID arrays are sized to the number of returned values.
                        // Entries that fail to resolve remain null in both arrays.
                        if (returnValues != null && returnValues.Length > 0)
                        {
                            selectedNames = new string[returnValues.Length];
                            selectedSIDs = new string[returnValues.Length];
                            for (int i = 0; i < returnValues.Length; i++)
                            {
                                StringBuilder sb = new StringBuilder();
                                sb.AppendLine();
                                string accountName = returnValues[i].ToString();
                                // The embedded SID is a hex string that runs from after "SID=" up
                                // to, but not including, the last character of the path.
                                int index = accountName.IndexOf("SID=");
                                if (index != -1)
                                {
                                    // For example, "<SID=0A0B>" has the marker at index 1, so the
                                    // substring starts at 5 with length 10 - 6 = 4, giving "0A0B".
                                    accountName = accountName.Substring(index + 4, accountName.Length - (index + 4 + 1));
                                    // An odd number of digits is padded with a leading zero so
                                    // every byte has two digits. For example, "ABC" becomes
                                    // "0ABC", which parses to bytes 0x0A and 0xBC.
                                    if (accountName.Length % 2 == 1)
                                    {
                                        accountName = "0" + accountName;
                                    }

                                    byte[] sidBuffer = new byte[accountName.Length / 2];
                                    for (int j = 0; j < sidBuffer.Length; j++)
                                    {
                                        sidBuffer[j] = Convert.ToByte(accountName.Substring(j * 2, 2), 16);
                                    }
                                    try
                                    {
                                        System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(sidBuffer, 0);
                                        // The account name is looked up first without a target
                                        // computer. If the lookup only echoes back the SID string,
                                        // the name is treated as unresolved.
                                        selectedNames[i] = AFSecurity.GetAccountNameForSID(sid, true);
                                        if (string.Equals(selectedNames[i], sid.Value, StringComparison.OrdinalIgnoreCase))
                                        {
                                            // Unresolved SIDs are retried against the target
                                            // computer. A hit is qualified as computer\name and
                                            // records that computer as the host; a miss leaves the
                                            // name null.
                                            string local = AFSecurity.GetAccountNameForSID(sid, true, adp.TargetComputer);
                                            if (!string.IsNullOrEmpty(local))
                                            {
                                                selectedNames[i] = $@"{adp.TargetComputer}\{local}";
                                                hostMachineName = adp.TargetComputer;
                                            }
                                            else
                                            {
                                                selectedNames[i] = null;
                                            }
                                        }
                                        selectedSIDs[i] = sid.Value;
                                        // Only an entry with both a name and a SID counts toward a
                                        // true result.
                                        if (!string.IsNullOrEmpty(selectedNames[i]) && !string.IsNullOrEmpty(selectedSIDs[i]))
                                        {
                                            showPickerDialog = true;
                                        }
                                    }
                                    catch (System.Security.Principal.IdentityNotMappedException)
                                    {
                                        // A SID that cannot be mapped leaves that entry's name and
                                        // SID null and moves on to the next value.
                                        continue;
                                    }
                                    catch (Exception ex2)
                                    {
                                        throw ex2;
                                    }
                                }
                                else
                                {
                                    if (accountName.Contains(":"))
                                    {
                                        accountName = accountName.Substring(accountName.IndexOf(':') + 1);
                                    }
                                    while (accountName.StartsWith(@"//"))
                                    {
                                        accountName = accountName.Substring(2);
                                    }
                                    int lastSlash = accountName.LastIndexOf('/');
                                    if (lastSlash != -1)
                                    {
                                        int prevIndex = accountName.LastIndexOf('/', lastSlash - 1, lastSlash);
                                        if (prevIndex != -1)
                                        {
                                            accountName = accountName.Substring(prevIndex + 1);
                                        }
                                    }
                                    accountName = accountName.Replace('/', '\\');
                                    try
                                    {
                                        // Constructing an NTAccount normalizes the account string.
                                        // Its SID is then looked up through AFSecurity, and if no
                                        // SID is found the entry's SID stays null.
                                        System.Security.Principal.NTAccount acc = new System.Security.Principal.NTAccount(accountName);
                                        selectedNames[i] = acc.ToString();
                                        System.Security.Principal.SecurityIdentifier sid = AFSecurity.GetSIDForAccountName(selectedNames[i]);
                                        if (sid == null)
                                        {
                                            sid = AFSecurity.GetSIDForAccountName(selectedNames[i]);
                                        }
                                        if (sid != null)
                                        {
                                            selectedSIDs[i] = sid.Value;
                                        }
                                        if (!string.IsNullOrEmpty(selectedNames[i]) && !string.IsNullOrEmpty(selectedSIDs[i]))
                                        {
                                            showPickerDialog = true;
                                        }
                                    }
                                    catch (System.Security.Principal.IdentityNotMappedException)
                                    {
                                    }
                                    catch (Exception ex4)
                                    {
                                        throw ex4;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The picker is disposed in every case. Exceptions from the parsing above are
                // caught by the outer handler, which keeps whatever result was reached before the
                // failure.
                if (adp != null)
                {
                    adp.Dispose();
                    adp = null;
                }
            }
            return showPickerDialog;
        }
        #endregion Security helpers

        #region Search helpers
        /// <summary>
        /// Searches SearchBase objects
        /// </summary>
        /// <param name="window"></param>
        /// <param name="afobject"></param>
        /// <param name="afcontext"></param>
        /// <returns></returns>
        internal static object ShowSearchBaseProperties(System.Windows.Forms.IWin32Window window, object afobject, object afcontext)
        {
            // Returns null for a null object, for internal-use search objects, and for any object
            // that is not one of the five search types handled below. Otherwise it returns the
            // boxed bool from the matching criteria dialog.
            if (afobject == null)
                return null;

            if (AFSearchBase.IsSpecialInternalUse(afobject))
                return null;

            object retValue = null;

            // Each search type follows the same steps: find the database from the object or else
            // from the context, reset the dialog-list flag, show the criteria dialog, and on
            // confirmation store the criteria, persist them and refresh the results.
            AFAttributeSearch attributeSearch = afobject as AFAttributeSearch;
            if (attributeSearch != null)
            {
                AFDatabase db = AFHelper.GetDatabase(afobject);
                if (db == null)
                    db = AFHelper.GetDatabase(afcontext);
                AFAttributeCriteria afac = null;
                if (attributeSearch != null)
                {
                    afac = attributeSearch.AFAttributeCriteria;
                }
                else
                {
                    afac = new AFAttributeCriteria(db);
                }
                // The flag is cleared before the dialog opens so that a stale list from an earlier
                // dialog is never taken as this dialog's result.
                afac.ReturnedListFromSearchDialogValid = false;
                // The criteria are passed by reference, so the dialog can replace them; the
                // possibly new instance is what gets assigned back to the search.
                retValue = GetAttributeSearchCriteria(window, db, ref afac, true);
                if (attributeSearch != null && (bool)retValue)
                {
                    attributeSearch.AFAttributeCriteria = afac;
                    attributeSearch.PersistCriteria();
                    // If the dialog already produced a result list, it is installed directly and
                    // listeners are notified. Otherwise the search runs again with the new
                    // criteria.
                    if (afac.ReturnedListFromSearchDialogValid)
                    {
                        AFNamedCollectionList<AFAttribute> attributes = afac.ReturnedListFromSearchDialog as AFNamedCollectionList<AFAttribute>;
                        attributeSearch.Attributes = attributes;
                        attributeSearch.InvokeSearchUpdated(null);
                    }
                    else
                    {
                        attributeSearch.DoSearch(true, null);
                    }
                }

                return retValue;
            }

            // Element searches repeat the attribute steps with element criteria; the extra boolean
            // arguments configure the element criteria dialog.
            AFElementSearch elementSearch = afobject as AFElementSearch;
            if (elementSearch != null)
            {
                AFDatabase db = AFHelper.GetDatabase(afobject);
                if (db == null)
                    db = AFHelper.GetDatabase(afcontext);
                AFElementCriteria afec = null;
                if (elementSearch != null)
                {
                    afec = elementSearch.AFElementCriteria;
                }
                else
                {
                    afec = new AFElementCriteria(db);
                }
                afec.ReturnedListFromSearchDialogValid = false;
                retValue = GetElementSearchCriteria(window, db, ref afec, true, false, true, false);
                if (elementSearch != null && (bool)retValue)
                {
                    elementSearch.AFElementCriteria = afec;
                    elementSearch.PersistCriteria();
                    if (afec.ReturnedListFromSearchDialogValid)
                    {
                        AFNamedCollectionList<AFElement> elements = afec.ReturnedListFromSearchDialog as AFNamedCollectionList<AFElement>;
                        elementSearch.Elements = elements;
                        elementSearch.InvokeSearchUpdated(null);
                    }
                    else
                    {
                        elementSearch.DoSearch(true, null);
                    }
                }
                return retValue;
            }

            // PI point searches differ: persistence depends on the search's AllowPersistence
            // property, and the current point results are copied into the criteria instead of
            // running the search again.
            PIPointSearch pipointSearch = afobject as PIPointSearch;
            if (pipointSearch != null)
            {
                AFDatabase db = AFHelper.GetDatabase(afobject);
                if (db == null)
                    db = AFHelper.GetDatabase(afcontext);
                PIPointCriteria afpc = null;
                if (pipointSearch != null)
                {
                    afpc = pipointSearch.PIPointCriteria;
                }
                else
                {
                    afpc = new PIPointCriteria(db);
                }
                afpc.ReturnedListFromSearchDialogValid = false;
                retValue = GetPIPointSearchCriteria(window, db, ref afpc, true);
                if (pipointSearch != null && (bool)retValue)
                {
                    pipointSearch.PIPointCriteria = afpc;
                    // AllowPersistence is read by reflection with public and non-public instance
                    // binding. A missing or non-bool value counts as false and skips persisting.
                    System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
                    object hasPersistence = AFHelper.GetPropertyValue(pipointSearch, "AllowPersistence", bf);
                    if ((hasPersistence is bool ? (bool)hasPersistence : false))
                    {
                        pipointSearch.PersistCriteria();
                    }
                    afpc.TotalPIPointsFound = pipointSearch.PIPoints;
                    pipointSearch.InvokeSearchUpdated(null);
                }
                return retValue;
            }

            // Transfer searches follow the same steps as attribute and element searches, using
            // transfer criteria.
            AFTransferSearch transferSearch = afobject as AFTransferSearch;
            if (transferSearch != null)
            {
                AFDatabase db = AFHelper.GetDatabase(afobject);
                if (db == null)
                    db = AFHelper.GetDatabase(afcontext);
                AFTransferCriteria afec = null;
                if (transferSearch != null)
                {
                    afec = transferSearch.AFTransferCriteria;
                }
                else
                {
                    afec = new AFTransferCriteria(db);
                }
                afec.ReturnedListFromSearchDialogValid = false;
                retValue = GetTransferSearchCriteria(window, db, ref afec, true);
                if (transferSearch != null && (bool)retValue)
                {
                    transferSearch.AFTransferCriteria = afec;
                    transferSearch.PersistCriteria();
                    if (afec.ReturnedListFromSearchDialogValid)
                    {
                        AFNamedCollectionList<AFTransfer> transfers = afec.ReturnedListFromSearchDialog as AFNamedCollectionList<AFTransfer>;
                        transferSearch.Transfers = transfers;
                        transferSearch.InvokeSearchUpdated(null);
                    }
                    else
                    {
                        transferSearch.DoSearch(true, null);
                    }
                }
                return retValue;
            }

            // Event frame searches follow the same steps, using event frame criteria and their own
            // dialog options.
            AFEventFrameSearch eventFrameSearch = afobject as AFEventFrameSearch;
            if (eventFrameSearch != null)
            {
                AFDatabase db = AFHelper.GetDatabase(afobject);
                if (db == null)
                    db = AFHelper.GetDatabase(afcontext);
                AFEventFrameCriteria afec = null;
                if (eventFrameSearch != null)
                {
                    afec = eventFrameSearch.AFEventFrameCriteria;
                }
                else
                {
                    afec = new AFEventFrameCriteria(db, true);
                }
                afec.ReturnedListFromSearchDialogValid = false;
                retValue = GetEventFrameSearchCriteria(window, db, ref afec, true, true, false, true, false);
                if (eventFrameSearch != null && (bool)retValue)
                {
                    eventFrameSearch.AFEventFrameCriteria = afec;
                    eventFrameSearch.PersistCriteria();
                    if (afec.ReturnedListFromSearchDialogValid)
                    {
                        AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> eventFrames = afec.ReturnedListFromSearchDialog as AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame>;
                        eventFrameSearch.EventFrames = eventFrames;
                        eventFrameSearch.InvokeSearchUpdated(null);
                    }
                    else
                    {
                        eventFrameSearch.DoSearch(true, null);
                    }
                }
                return retValue;
            }

            return retValue;
        }
        #endregion

        #region Categorize Item Id Tracking Method
        /// <summary>
        /// The shared static identity is set only while it is Unknown, so the first categorize
        /// operation in progress keeps its identity until it is cleared.
        /// </summary>
        private static void AddCategorizeItemIdentity(AFIdentity identity)
        {
            if (mCategorizeItemIdentity == AFIdentity.Unknown)
            {
                mCategorizeItemIdentity = identity;
            }
        }

        /// <summary>
        /// The field is cleared only by a caller passing the same identity it holds, so a
        /// mismatched clear leaves it unchanged.
        /// </summary>
        private static void ClearCategorizeItemIdentity(AFIdentity identity)
        {
            if (identity == mCategorizeItemIdentity)
            {
                mCategorizeItemIdentity = AFIdentity.Unknown;
            }
        }

        /// <summary>
        /// Unknown never matches, on either side, so nothing matches when no categorize operation
        /// is active.
        /// </summary>
        internal static bool MatchesCategorizeItemIdentity(AFIdentity identity)
        {
            if (identity == AFIdentity.Unknown || mCategorizeItemIdentity == AFIdentity.Unknown)
            {
                return false;
            }

            return mCategorizeItemIdentity == identity;
        }
        #endregion

        #region Resolve Name Patterns
        /// <summary>
        /// Shows the name-pattern dialog for one object, a list, or a search's results. It returns
        /// false when the object is invalid, unsupported or yields an empty collection, and true
        /// once the dialog has been shown or an error has been displayed.
        /// </summary>
        internal static bool ResolveNamePatterns(IWin32Window window, object afobject, object afowner, object afcontext)
        {
            if (!AFValid(afobject)) return false;

            Control ctrl = null;
            AFIdentity identity = AFIdentity.Unknown;
            try
            {
                // A wait cursor is set on the control behind the window handle and reset in the
                // finally block on every exit path, including the early returns.
                if (window != null)
                {
                    ctrl = Control.FromHandle(window.Handle);
                    if (ctrl != null)
                    {
                        ctrl.Cursor = Cursors.WaitCursor;
                    }
                }

                // A search object stands for its current results, so the operation applies to what
                // the search found.
                AFSearchBase afsb = afobject as AFSearchBase;
                if (afsb != null)
                {
                    afobject = afsb.SearchResults;
                }

                // The identity is that of a single item, even when the object is a collection.
                identity = AFHelper.GetSingularIdentity(afobject);

                if (!AFHelper.SupportsNamePattern(afobject)) return false;

                // A single object is wrapped in a new named collection for its identity and
                // database, so the dialog always receives a list.
                IList container = afobject as IList;
                if (container == null)
                {
                    container = AFHelper.GetNamedCollection(identity, AFHelper.GetDatabase(afobject)) as IList;
                    if (container != null)
                    {
                        container.Add(afobject);
                        afobject = container;
                    }
                }

                // A null or empty collection means there is nothing to resolve, so no dialog is
                // shown.
                if (container == null || container.Count <= 0)
                {
                    return false;
                }
                ShowResolveNamePatternsDialog(window, container);

                return true;
            }
            catch (Exception ex)
            {
                // Errors are reported to the user here and not thrown to the caller.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (ctrl != null)
                {
                    ctrl.Cursor = Cursors.Default;
                }
            }
            return true;
        }
        #endregion
        #region Capture Values
        /// <summary>
        /// Prepares input for the capture-values dialog the same way name patterns do: search
        /// results replace the search, single objects are wrapped in a collection, and the wait
        /// cursor is reset on exit. The capability check is made on the identity here, not on the
        /// object.
        /// </summary>
        internal static bool CaptureValues(IWin32Window window, object afobject)
        {
            if (!AFValid(afobject)) return false;

            Control ctrl = null;
            AFIdentity identity = AFIdentity.Unknown;
            try
            {
                if (window != null)
                {
                    ctrl = Control.FromHandle(window.Handle);
                    if (ctrl != null)
                    {
                        ctrl.Cursor = Cursors.WaitCursor;
                    }
                }
                AFSearchBase afsb = afobject as AFSearchBase;
                if (afsb != null)
                {
                    afobject = afsb.SearchResults;
                }
                identity = AFHelper.GetSingularIdentity(afobject);
                // Identities that do not support capture return false before any collection is
                // built.
                if (!AFHelper.SupportsCapture(identity))
                {
                    return false;
                }
                IList container = afobject as IList;

                if (container == null)
                {
                    container = AFHelper.GetNamedCollection(identity, AFHelper.GetDatabase(afobject)) as IList;
                    if (container != null)
                    {
                        container.Add(afobject);
                        afobject = container;
                    }
                }
                if (container == null || container.Count <= 0)
                {
                    return false;
                }
                // True is returned after the dialog closes, whatever the user chose in it.
                ShowCaptureValuesDialog(window, container);
                return true;
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (ctrl != null)
                {
                    ctrl.Cursor = Cursors.Default;
                }
            }
            return true;
        }
        #endregion

        #region Categorize Handling
        /// <summary>
        /// Opens the categories dialog in categorize mode for one object, a list, or a search's
        /// results. It returns true only when the dialog closes with OK; invalid or unsupported
        /// input and errors give false.
        /// </summary>
        internal static bool Categorize(IWin32Window window, object afobject, object afowner, object afcontext)
        {
            if (!AFValid(afobject)) return false;
            CategoriesListDlg cdlg = null;
            Control ctrl = null;
            AFIdentity identity = AFIdentity.Unknown;
            DialogResult okay = DialogResult.None;
            try
            {
                if (window != null)
                {
                    ctrl = Control.FromHandle(window.Handle);
                    if (ctrl != null)
                    {
                        ctrl.Cursor = Cursors.WaitCursor;
                    }
                }

                AFSearchBase afsb = afobject as AFSearchBase;
                if (afsb != null)
                {
                    afobject = afsb.SearchResults;
                }

                identity = AFHelper.GetSingularIdentity(afobject);

                if (!AFHelper.SupportsCategorize(identity)) return false;
                // The identity is recorded before the dialog opens so other code can check it with
                // MatchesCategorizeItemIdentity while categorizing is in progress. The finally
                // block clears it again.
                AddCategorizeItemIdentity(identity);
                IList container = afobject as IList;
                // A single object is wrapped in a named collection as in the other operations. If
                // no collection can be built, the object itself is passed on.
                if (container == null)
                {
                    container = AFHelper.GetNamedCollection(identity, AFHelper.GetDatabase(afobject)) as IList;
                    if (container != null)
                    {
                        container.Add(afobject);
                        afobject = container;
                    }
                }

                cdlg = new CategoriesListDlg();
                if (afowner != null)
                {
                    cdlg.Database = AFHelper.GetDatabase(afowner);
                }
                // The context's database is assigned after the owner's, so when both are given the
                // context wins.
                if (afcontext != null)
                {
                    cdlg.Database = AFHelper.GetDatabase(afcontext);
                }
                cdlg.CategorizeOperation = true;
                cdlg.SetObject(afobject, identity, false, true);
                okay = cdlg.ShowDialog(window);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (cdlg != null)
                {
                    cdlg.Dispose();
                    cdlg = null;
                }
                if (ctrl != null)
                {
                    ctrl.Cursor = Cursors.Default;
                }
                // Clearing runs even after early returns or errors. It only resets the shared
                // field if this call's identity is the one stored.
                ClearCategorizeItemIdentity(identity);
            }
            return (okay == DialogResult.OK);
        }        
        #endregion

        /// <summary>
        /// Process-wide static switch backed by mAllowNewEventFrame; every caller reads and writes
        /// the same value.
        /// </summary>
        internal static bool AllowNewEventFrameUpdate
        {
            get
            {
                return mAllowNewEventFrame;
            }
            set
            {
                mAllowNewEventFrame = value;
            }
        }
    }
}

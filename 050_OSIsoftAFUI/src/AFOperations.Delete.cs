using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements database operations that need to be performed from within the user interface.
	/// </summary>
	public static partial class AFOperations
	{
		/// <summary>
		/// Deletes the specified <c>AFObject</c>.
		/// </summary>
		/// <remarks>
		/// If <paramref name="prompt"/> is <c>true</c>, the user is shown a
		/// dialog asking for confirmation before the <c>AFObject</c> is deleted.
		/// </remarks>
		/// <param name="window">The window.</param>
		/// <param name="afobject">The <c>AFObject</c> being deleted.</param>
		/// <param name="afcontext">The AF database context.</param>
		/// <param name="prompt">
		/// true to prompt the user for confirmation
		/// </param>
		/// <returns>
		/// A <c>bool</c> whose value is true if <paramref name="afobject"/>
		/// was deleted, and false otherwise.
		/// </returns>
		public static bool Delete(
			IWin32Window window,
			object afobject, object afcontext,
			bool prompt)
		{
			const string KAppHelpFile = "AF.chm";
			const string KHelpSecIdentity = "GUID-304D5FD3-35B1-4550-A37E-A167311EE415.html";
			const string KHelpSecMapping = "GUID-CA5D5F42-FFCD-49CB-A33F-CE246DDADF6D.html";
			const string KHelpDatabase = "GUID-BE7C4F27-EA10-4890-9B18-2C22A5C76687.html";
			const string KHelpElement = "GUID-F813E0A2-A16A-4EFF-9899-4CB00FE85161.html";

			try
			{
				bool fCheckIn = false;
				string helpFile = String.Empty, helpTopic = String.Empty;
				if (!AFValid(afobject))
					return false;

				// Avoid popping up a dialog asking for confirmation if there is nothing to delete
				IAFList list = afobject as IAFList;
				// An empty AF list returns false without showing any dialog, so callers cannot
				// tell "nothing to delete" apart from a refusal.
				if (list != null && list.Count <= 0)
					return false;

				// An AFObject that also implements IList is deleted as a single object here. Only
				// plain lists go to DeleteAll, which receives the same prompt flag.
				var container = afobject as IList;
				if (container != null && !(afobject is AFObject))
					return DeleteAll(window, container, afcontext, prompt);

				if (afobject is UOM)
				{
					UOM uom = (UOM)afobject;
					// The canonical unit of a class cannot be removed while the class exists. This
					// check runs even when prompt is false, so silent deletes are refused too,
					// with an error box.
					if (uom.Equals(uom.Class.CanonicalUOM))
					{
						string msg = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.ERR_CannotDeleteCanonicalUOM,
							uom.Name, uom.Class.Name);

						MessageBox.Show(
							window,
							msg,
							Properties.Resources.TITLE_Delete,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return false;
					}
				}

				// Ask for an explicit indication of delete mode when operating
				// directly on an AFCollective
				bool deleteCollectiveMembers =
					afobject is AF.Collective.AFCollective ||
					afobject is AF.Collective.AFCollectiveMember;

				// Set the intial value of the return ('Yes') to the default (false/0)
				OSIsoft.AF.UI.AFOperations.DeleteType deleteType = OSIsoft.AF.UI.AFOperations.DeleteType.Default;
				// With prompt false, deleteType stays Default and the object is always deleted the
				// normal way; the permanent path can only be chosen through the dialog.
				if (prompt)
				{
					string prompting;

					string title = Properties.Resources.TITLE_Delete;
					bool hasBulkDeleteOption = HasBulkDeleteOption(afobject);
					MessageBoxButtons buttons = MessageBoxButtons.YesNo;
					MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;

					// A PI system or PI server is removed from the known list rather than deleted,
					// so it takes the Remove title.
					if (afobject is PISystem)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_Remove,
							AFHelper.GetIdentityString(AFIdentity.System),
							AFHelper.GetName(afobject));
						title = Properties.Resources.TITLE_Remove;
					}
					else if (afobject is PI.PIServer)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_Remove,
							AFHelper.GetIdentityString(AFIdentity.PIServer),
							AFHelper.GetName(afobject));
						title = Properties.Resources.TITLE_Remove;
					}
					else if (afobject is AF.Collective.AFCollectiveMember)
					{
						prompting = CollectiveDeletePrompt(
							(AF.Collective.AFCollectiveMember)afobject, false, ref buttons);
					}
					else if (afobject is AFDatabase)
					{
						helpFile = KAppHelpFile;
						helpTopic = KHelpDatabase;

						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteDatabase,
							AFHelper.GetName(afobject));
						// Database deletion defaults to No. This only affects the standard message
						// box, because the YesNo path uses AFMessageBox, which ignores
						// defaultButton.
						defaultButton = MessageBoxDefaultButton.Button2;
					}
					else if (afobject is AFElement)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteElement,
							AFHelper.GetName(afobject));
						helpFile = KAppHelpFile;
						helpTopic = KHelpElement;
					}
					else if (afobject is UOMClass)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteUOMClass,
							AFHelper.GetName(afobject));
					}
					else if (afobject is UOM)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteUOM,
							AFHelper.GetName(afobject));
					}
					else if (afobject is UOMGroup)
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteUOMGroup,
							AFHelper.GetName(afobject));
					}
					else if (afobject is AFSearchBase)
					{
						AFSearchBase search = (AFSearchBase)afobject;
						// Internal searches are never offered for deletion. The method returns
						// false before any dialog appears, and DeleteInternal guards the same
						// case.
						if (AFSearchBase.IsSpecialInternalUse(search))
							return false;
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_DeleteSearch,
							search.Text);
					}
					else if (afobject is OSIsoft.AF.Asset.AFEnumerationValue)
					{
						// change the prompt if it is for an enumeration
						prompting = Properties.Resources.MSG_ConfirmEnumerationValueChange;
					}
					else if (afobject is AFElementTemplate) // NOTE: This code should appear after checks for derived types of AFElementTemplate, i.e. ProcessTemplate, EquipmentTemplate, CameraTemplate, etc.
					{
						// Element templates are named by the type of instance they create, not by
						// their own identity, so derived template kinds read correctly.
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_Delete,
							AFHelper.GetIdentityString(AFHelper.GetTemplateTypeIdentity(((AFElementTemplate)afobject).InstanceType)),
							AFHelper.GetName(afobject));
					}
					else
					{
						prompting = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.Q_Delete,
							AFHelper.GetIdentityString(AFHelper.GetIdentity(afobject)),
							AFHelper.GetName(afobject));
					}

					// For objects with the extended delete form, the plain question is replaced by
					// the Q_DeleteMethod text, which asks how to delete rather than whether to.
					// The security warnings below are built on this replaced text.
					if (hasBulkDeleteOption)
					{
						// if it's a template, we want it to use the derived template type name
						if (afobject is AFElementTemplate) // NOTE: This code should appear after checks for derived types of AFElementTemplate, i.e. ProcessTemplate, EquipmentTemplate, CameraTemplate, etc.
						{
							prompting = String.Format(
								CultureInfo.CurrentCulture,
								Properties.Resources.Q_DeleteMethod,
								AFHelper.GetIdentityString(AFHelper.GetTemplateTypeIdentity(((AFElementTemplate)afobject).InstanceType)),
								AFHelper.GetName(afobject));
						}
						else
						{
							prompting = String.Format(
								CultureInfo.CurrentCulture,
								Properties.Resources.Q_DeleteMethod,
								AFHelper.GetIdentityString(AFHelper.GetIdentity(afobject)),
								AFHelper.GetName(afobject));
						}
					}

					MessageBoxIcon icon = MessageBoxIcon.Question;

					// Template items get the attributes-and-ports warning instead of the security
					// check. The two branches are exclusive, so the order decides which warning
					// applies.
					if (AFHelper.IsElementTemplateItemIdentity(AFHelper.GetIdentity(afobject)))
					{
						var temp = new StringBuilder();
						temp.AppendLine(prompting);
						string extraPrompting = Properties.Resources.WARNING_DeletingTemplateWillDeleteAttributesAndPorts;
						temp.Append(extraPrompting);
						prompting = temp.ToString();
						icon = MessageBoxIcon.Warning;
					}
					else if (afobject is AFSecurityIdentity)
					{
						// Security identity and mapping deletes are committed with CheckIn further
						// down, even when no extra warning text is returned.
						string extraPrompt = GetSecurityObjectDeletionPrompt(afobject, prompting);
						if (!String.IsNullOrEmpty(extraPrompt))
						{
							prompting = extraPrompt;
							icon = MessageBoxIcon.Warning;
						}
						helpFile = KAppHelpFile;
						helpTopic = KHelpSecIdentity;
						fCheckIn = true;
					}
					else if (afobject is AFSecurityMapping)
					{
						string extraPrompt = GetSecurityObjectDeletionPrompt(afobject, prompting);
						if (!String.IsNullOrEmpty(extraPrompt))
						{
							prompting = extraPrompt;
							icon = MessageBoxIcon.Warning;
						}
						helpFile = KAppHelpFile;
						helpTopic = KHelpSecMapping;
						fCheckIn = true;
					}

					if (hasBulkDeleteOption)
					{
						// Show the dialog asking how to perform the delete -- Regular, Permanent Delete, or Cancel
						AFObject afo = afobject as AFObject;
						// Objects that are not AFObject pass None, so neither the permanent option
						// nor the last flag applies to them. Cases get the permanent option but
						// not the last flag.
						AFIdentity id = (afo != null) ? afo.Identity : AFIdentity.None;
						// We can only permanently delete an Analysis or Case
						deleteType = AskWhichDeleteType(window, title, prompting, false,
							id == AFIdentity.Analysis || id == AFIdentity.Case,
							id != AFIdentity.Case);

						// Assuming the user did not click Cancel, proceed with the delete based on the return value
						if (deleteType == OSIsoft.AF.UI.AFOperations.DeleteType.Cancel)
						{
							return false;
						}
					}
					else
					{
						DialogResult result = DialogResult.None;

						// Only a collective-member prompt can change buttons away from YesNo,
						// through the ref argument of CollectiveDeletePrompt.
						if (buttons == MessageBoxButtons.YesNo)
						{
							using (var messageBox = new AFMessageBox())
							{
								// add the help button
								messageBox.ShowHelp = true;

								// set the message
								messageBox.Message = prompting;

								// set the title
								messageBox.Text = title;

								// set the standard icon
								messageBox.SetStandardIcon(icon);

								// set the Yes No buttons
								messageBox.YesNo = true;
								// The help button in the caption bar stays off. Help is offered
								// through ShowHelp only when a help file was chosen above.
								messageBox.HelpButton = false;

								// set the help
								if (String.IsNullOrEmpty(helpFile))
								{
									// None, don't show help
									messageBox.ShowHelp = false;
								}
								else
								{
									// Use a specific help file and topic
									messageBox.ShowHelp = true;
								}
								messageBox.HelpFile = helpFile;
								messageBox.HelpTopic = helpTopic;

								result = messageBox.ShowDialog(window);
							}
						}
						else
						{
							// Use the more standard message box with the controls other than Yes/No
							result = MessageBox.Show(window, prompting, title, buttons, icon, defaultButton);
						}

						// With three buttons, Cancel aborts and No still deletes, but without
						// members. Yes sets deleteCollectiveMembers. The Yes or No answer
						// replaces the initial value for a collective or member.
						if (buttons == MessageBoxButtons.YesNoCancel)
						{
							if (result == DialogResult.Cancel)
								return false;
							if (result == DialogResult.Yes || result == DialogResult.No)
								deleteCollectiveMembers = result == DialogResult.Yes;
						}
						else if (result != DialogResult.Yes)
						{
							return false;
						}
					}
				}

				if (deleteType == OSIsoft.AF.UI.AFOperations.DeleteType.PermanentlyDelete)
				{
					// A permanent delete skips DeleteInternal, the commit below and the
					// LastOperation update; DeletePermanentInternal's result is returned as is.
					return DeletePermanentInternal(afobject);
				}
				else
				{
					DeleteInternal(window, afobject, afcontext, deleteCollectiveMembers);

					// The commit runs after the in-memory delete, so changes are not persisted
					// until this point. Security objects are checked in, and everything else only
					// has its changes applied.
					var transactable = afobject as IAFTransactable;
					if (transactable != null)
					{
						if (fCheckIn)
							transactable.CheckIn();
						else
							transactable.ApplyChanges();
					}
					LastOperation = DateTime.UtcNow;
					return true;
				}
			}
			catch (Exception ex)
			{
				DrawingHelper.DisplayErrorMessage(
					window, Properties.Resources.TITLE_Delete, null, ex);
			}
			return false;
		}

		#region AFOperations delete implementation
		/// <summary>
		/// Gets a warning prompt describing how the deletion impacts security objects.
		/// </summary>
		/// <param name="objToDelete">
		/// Security object to be deleted
		/// </param>
		/// <param name="originalMessage">
		/// Original prompt before we add the warning
		/// </param>
		/// <returns>
		/// Warning prompt, or null if no warning needed
		/// </returns>
		private static string GetSecurityObjectDeletionPrompt(object objToDelete, string originalMessage)
		{
			// This returns null for any other type, and for empty identity or mapping lists, so
			// callers keep their original prompt and icon.
			string prompt = null;

			AFSecurityIdentity idToDelete = objToDelete as AFSecurityIdentity;
			if (idToDelete != null)
			{
				prompt = GetSecurityIdentityDeletionPrompt(idToDelete, originalMessage);
			}
			else
			{
				AFNamedCollectionList<AFSecurityIdentity> idListToDelete = objToDelete as AFNamedCollectionList<AFSecurityIdentity>;
				if (idListToDelete != null && idListToDelete.Count > 0)
				{
					prompt = GetSecurityIdListDeletionPrompt(idListToDelete, originalMessage);
				}
				else
				{
					AFSecurityMapping mappingToDelete = objToDelete as AFSecurityMapping;
					if (mappingToDelete != null)
					{
						prompt = GetSecurityMappingDeletionPrompt(mappingToDelete, originalMessage);
					}
					else
					{
						AFNamedCollectionList<AFSecurityMapping> mappingListToDelete = objToDelete as AFNamedCollectionList<AFSecurityMapping>;
						if (mappingListToDelete != null && mappingListToDelete.Count > 0)
						{
							prompt = GetSecurityMappingListDeletionPrompt(mappingListToDelete, originalMessage);
						}
					}
				}
			}

			return prompt;
		}

		/// <summary>
		/// Gets a warning prompt describing how the deletion impacts a single security identity.
		/// </summary>
		/// <param name="idToDelete">
		/// Security identity to be deleted
		/// </param>
		/// <param name="originalMessage">
		/// Original prompt before we add the warning
		/// </param>
		/// <returns>
		/// Warning prompt, or null if no warning needed
		/// </returns>
		private static string GetSecurityIdentityDeletionPrompt(AFSecurityIdentity idToDelete, string originalMessage)
		{
			string prompt = null;
			if (idToDelete != null && idToDelete.PISystem != null)
			{
				// Warn if we're about to delete one of the current user identities.
				IList<AFSecurityIdentity> myIdentities = idToDelete.PISystem.CurrentUserIdentities;
				// Membership is tested against the current user's identities as reported by the PI
				// system, using the list's Contains equality.
				if (myIdentities != null && myIdentities.Contains(idToDelete))
				{
					// We're trying to delete one of our IDs.  Let's warn the admin
					// that deleting the last mapping could make them unable to delete the needed mappings later.
					var temp = new StringBuilder();
					temp.AppendLine(originalMessage);
					string extraPrompting = String.Format(
						CultureInfo.CurrentCulture,
						Properties.Resources.FMT_WarningDeletingMyMappedIdentity,
						AFHelper.GetIdentityString(AFIdentity.SecurityIdentity),
						idToDelete.Name);
					temp.Append(extraPrompting);
					prompt = temp.ToString();
				}
			}

			return prompt;
		}

		/// <summary>
		/// Gets a warning prompt describing how the deletion impacts a list of security identities.
		/// </summary>
		/// <param name="idListToDelete">
		/// List of security identities to be deleted
		/// </param>
		/// <param name="originalMessage">
		/// Original prompt before we add the warning
		/// </param>
		/// <returns>
		/// Warning prompt, or null if no warning needed
		/// </returns>
		private static string GetSecurityIdListDeletionPrompt(AF.AFNamedCollectionList<AFSecurityIdentity> idListToDelete, string originalMessage)
		{
			string prompt = null;

			if (idListToDelete != null && idListToDelete.Count > 0)
			{
				// A single-item list reuses the single-identity wording, so the plural text
				// appears only for two or more names.
				if (idListToDelete.Count == 1)
				{
					// Kind of silly to be in here, but...
					return GetSecurityIdentityDeletionPrompt(idListToDelete[0], originalMessage);
				}

				// The PI system of the first item stands for the whole list; the items are assumed
				// to share one system.
				AF.PISystem pi = idListToDelete[0].PISystem;
				if (pi != null)
				{
					// Warn if we're about to delete any of the current user identities.
					IList<AFSecurityIdentity> myIdentities = pi.CurrentUserIdentities;
					if (myIdentities != null)
					{
					    var deletedIdentities = new System.Collections.Generic.List<string>();
					    // Warn if we're about to delete one of our IDs.  Let's warn the admin
						// that deleting the last identity could make them unable to delete the needed identities later.
						foreach (var id in idListToDelete)
						{
							if (myIdentities.Contains(id))
							{
								deletedIdentities.Add(id.Name);
							}
						}

						if (deletedIdentities.Count > 0)
						{
							var temp = new StringBuilder();
							temp.AppendLine(originalMessage);
							String extraPrompting;
							if (deletedIdentities.Count == 1)
							{
								extraPrompting = String.Format(
									CultureInfo.CurrentCulture,
									Properties.Resources.FMT_WarningDeletingMyMappedIdentity,
									AFHelper.GetIdentityString(AFIdentity.SecurityIdentity),
									deletedIdentities[0]);
							}
							else
							{
								// Names are joined with the culture's list separator plus a space.
								// For example, with a comma separator, "A" and "B" become "A, B".
								String separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
								String identityNamesString = String.Join(separator, deletedIdentities.ToArray());
								extraPrompting = String.Format(
									CultureInfo.CurrentCulture,
									Properties.Resources.FMT_WarningDeletingMyMappedIdentities,
									AFHelper.GetIdentityString(AFIdentity.SecurityIdentities),
									identityNamesString);
							}

							temp.Append(extraPrompting);
							prompt = temp.ToString();
						}
					}
				}
			}

			return prompt;
		}

		/// <summary>
		/// Gets a warning prompt describing how the deletion impacts a single mapping.
		/// </summary>
		/// <param name="mappingToDelete">
		/// Mapping about to be deleted
		/// </param>
		/// <param name="originalMessage">
		/// Original prompt before we add the warning
		/// </param>
		/// <returns>
		/// Warning prompt, or null if no warning needed
		/// </returns>
		private static string GetSecurityMappingDeletionPrompt(AFSecurityMapping mappingToDelete, string originalMessage)
		{
			string prompt = null;
			if (mappingToDelete != null &&
				mappingToDelete.PISystem != null &&
				mappingToDelete.SecurityIdentity != null)
			{
				// A null constant means no warning. IsNullOrEmpty below then leaves prompt null.
				const string KNoMappingsLeftPrompt = null;
				string tempWarning = KNoMappingsLeftPrompt;

				AFSecurityIdentity secIdentity = mappingToDelete.SecurityIdentity;
				IList<AFSecurityIdentity> myIdentities = mappingToDelete.PISystem.CurrentUserIdentities;
				// Removing a mapping of the user's own identity takes precedence over the
				// last-mapping warning; only one of the two is shown.
				if (myIdentities != null && myIdentities.Contains(secIdentity))
				{
					// We're trying to delete one of our IDs.  Let's warn the admin
					// that deleting the last mapping could make them unable to create mappings later.
					tempWarning = String.Format(
						CultureInfo.CurrentCulture,
						Properties.Resources.FMT_WarningDeletingMyMapping,
						AFHelper.GetIdentityString(AFIdentity.SecurityIdentity),
						secIdentity.Name);
				}
				else
				{
					AFNamedCollectionList<AFSecurityMapping> mappings = secIdentity.GetSecurityMappings();
					// A count of exactly 1 means the mapping being deleted is the identity's last
					// one. This assumes it is among the returned mappings.
					if (mappings != null && mappings.Count == 1)
					{
						// We're about to delete the last mapping.  Let's warn the admin
						// that deleting the last mapping could break identity assignment on mapped models.
						tempWarning = String.Format(
							CultureInfo.CurrentCulture,
							Properties.Resources.FMT_WarningDeletingLastMappingForSecurityIdentity,
							AFHelper.GetIdentityString(AFIdentity.SecurityIdentity),
							secIdentity.Name);
					}
				}

				if (!String.IsNullOrEmpty(tempWarning))
				{
					var temp = new StringBuilder();
					temp.AppendLine(originalMessage);
					temp.Append(tempWarning);
					prompt = temp.ToString();
				}
			}

			return prompt;
		}

		/// <summary>
		/// Gets a warning prompt describing how the deletion impacts a list of mappings.
		/// </summary>
		/// <param name="mappingListToDelete">
		/// List of mappings about to be deleted
		/// </param>
		/// <param name="originalMessage">
		/// Original prompt before we add the warning
		/// </param>
		/// <returns>
		/// Warning prompt, or null if no warning needed
		/// </returns>
		private static string GetSecurityMappingListDeletionPrompt(AF.AFNamedCollectionList<AFSecurityMapping> mappingListToDelete, string originalMessage)
		{
			string prompt = null;

			if (mappingListToDelete != null && mappingListToDelete.Count > 0)
			{
				if (mappingListToDelete.Count == 1)
				{
					// Kind of silly to be in here, but...
					return GetSecurityMappingDeletionPrompt(mappingListToDelete[0], originalMessage);
				}

				AF.PISystem pi = mappingListToDelete[0].PISystem;
				if (pi != null)
				{
					const string KNoMappingsLeftPrompt = null;
					string tempWarning = KNoMappingsLeftPrompt;
					IList<AFSecurityIdentity> myIdentities = pi.CurrentUserIdentities;
					if (myIdentities != null)
					{
						var deletedMappings = new System.Collections.Generic.List<string>();
                        var identitiesOfDeletedMappings = new System.Collections.Generic.List<string>();
                        foreach (var mappingToDelete in mappingListToDelete)
						{
							// A mapping is added once for every current identity that holds it. If
							// two identities list the same mapping, its name appears twice, while
							// identity names are deduplicated.
							foreach (var myIdentity in myIdentities)
							{
								var mappings = myIdentity.GetSecurityMappings();
								if (mappings != null && mappings.Contains(mappingToDelete))
								{
									deletedMappings.Add(mappingToDelete.Name);
									if (!identitiesOfDeletedMappings.Contains(myIdentity.Name))
									{
										identitiesOfDeletedMappings.Add(myIdentity.Name);
									}
								}
							}
						}

						if (deletedMappings.Count > 0 && identitiesOfDeletedMappings.Count > 0)
						{
							String extraPrompting;
							// When one mapping matches, only the first identity is named. Several
							// identities can reach this branch only if the same mapping counts
							// more than once, and that goes through the plural branch.
							if (deletedMappings.Count == 1)
							{
								extraPrompting = String.Format(CultureInfo.CurrentCulture,
									Properties.Resources.FMT_WarningDeletingMyMappingLong,
									AFHelper.GetIdentityString(AFIdentity.SecurityMapping),
									deletedMappings[0],
									AFHelper.GetIdentityString(AFIdentity.SecurityIdentity),
									identitiesOfDeletedMappings[0]);
							}
							else
							{
								String separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator + " ";
								String identitiesOfDeletedMappingsString = String.Join(
									separator, identitiesOfDeletedMappings.ToArray());
								String deletedMappingsString = String.Join(
									separator, deletedMappings.ToArray());

								// The word for identities goes plural only when more than one
								// distinct identity is involved.
								var secIdsIdentity = identitiesOfDeletedMappings.Count > 1 ? AFIdentity.SecurityIdentities : AFIdentity.SecurityIdentity;
								extraPrompting = String.Format(
									CultureInfo.CurrentCulture,
									Properties.Resources.FMT_WarningDeletingMyMappings,
									AFHelper.GetIdentityString(AFIdentity.SecurityMappings),
									deletedMappingsString,
									AFHelper.GetIdentityString(secIdsIdentity),
									identitiesOfDeletedMappingsString);
							}
							tempWarning = extraPrompting;
						}
					}

					if (!String.IsNullOrEmpty(tempWarning))
					{
						var temp = new StringBuilder();
						temp.AppendLine(originalMessage);
						temp.Append(tempWarning);
						prompt = temp.ToString();
					}
				}
			}

			return prompt;
		}

		/// <summary>
		/// Internal delete implementation.
		/// </summary>
		/// <param name="window">
		/// Current UI window.
		/// </param>
		/// <param name="afobject">
		/// Object deleted.
		/// </param>
		/// <param name="afcontext">
		/// Database context.
		/// </param>
		private static void DeleteInternal(IWin32Window window, object afobject, object afcontext, bool force)
		{
			if (afobject == null)
				return;

			// Use the Delete() method if the object has one
			if (!(afobject is IList))
			{
				// Reflection picks any public parameterless Delete on the object's runtime type
				// and returns at once, so every typed branch below is reached only for types
				// without one. An object whose Delete takes arguments falls through to the
				// owning-collection path instead.
				var t = afobject.GetType().GetMethod("Delete", new Type[] { });
				if (t != null)
				{
					t.Invoke(afobject, null);
					return;
				}
			}

			// Anything left must be deleted from the parent collection
			IList collection = AFHelper.GetOwningCollection(afobject);
			// The owning collection was looked up before this branch for every object, even for
			// types that never use it.
			if (afobject is AFDatabase)
			{
				// NOTE: Database objects are stand alone.
				var database = afobject as AFDatabase;
				PISystem pi = database.PISystem;
				string key = database.Name;
				// The database is removed by name from its PI system's collection; no Delete
				// method is called on it.
				pi.Databases.Remove(key);
			}
			else if (afobject is AFSearchBase)
			{
				if (!AFSearchBase.IsSpecialInternalUse(afobject))
				{
					var search = (AFSearchBase)afobject;
					search.Delete();
				}
			}
			else if (afobject is AFElement)
			{
				((AFElement)afobject).Delete();
			}
			else if (afobject is AFModel)
			{
				((AFModel)afobject).Delete();
			}
			else if (afobject is AFEventFrame)
			{
				((AFEventFrame)afobject).Delete();
			}
			else if (afobject is AFContact)
			{
				((AFContact)afobject).Delete();
			}
			else if (afobject is AFVersion)
			{
				((AFVersion)afobject).Delete();
			}
			else if (afobject is AF.Collective.AFCollectiveMember)
			{
				var member = afobject as AF.Collective.AFCollectiveMember;
				// Collectives are deleted through a dialog. force carries the caller's choice to
				// include members.
				ShowDeleteCollectiveDialog(window, member, force);
			}
			else if (afobject is AF.Collective.AFCollective)
			{
				var coll = afobject as AF.Collective.AFCollective;
				ShowDeleteCollectiveDialog(window, coll, force);
			}
			else if (afobject is AFAnalysis)
			{
				((AFAnalysis)afobject).Delete();
			}
			else if (collection != null)
			{
				bool parentAlreadyDeleted = false;
				// When the parent element or template is already being deleted, removing the
				// attribute separately is skipped, since it goes with the parent.
				if (afobject is AFAttribute)
				{
					parentAlreadyDeleted =
						ParentAlreadyDeleted(afobject as AFAttribute);
				}
				else if (afobject is AFAttributeTemplate)
				{
					parentAlreadyDeleted =
						ParentAlreadyDeleted(afobject as AFAttributeTemplate);
				}

				if (!parentAlreadyDeleted)
				{
					collection.Remove(afobject);
					// once we have removed either UOM, UOMClass or UOMGroup we 
					// need to call ApplyChanges in order to sync attributes which depends on the deleted items.
					// I have not found a generic way to identify the DB so for now
					// I call different DB according to input type

					var uom = afobject as UOM;
					// Removing a UOM, UOM class or UOM group must be followed by ApplyChanges on
					// its UOM database, so that attributes depending on it are synced. Each type
					// gets its own branch because the database is found differently.
					if (uom != null)
					{
						uom.Database.ApplyChanges();
					}
					else
					{
						var uomClass = afobject as UOMClass;
						if (uomClass != null)
						{
							uomClass.Database.ApplyChanges();
						}
						else
						{
							var uomGroup = afobject as UOMGroup;
							if (uomGroup != null)
							{
								uomGroup.Database.ApplyChanges();
							}
						}
					}
				}
			}
			else
			{
				// Types with no Delete method, no known branch and no owning collection fail here.
				// The outer catch in Delete reports this to the user.
				throw new InvalidOperationException("Not Implemented: Delete");
			}
			LastOperation = DateTime.UtcNow;
		}
		#endregion // AFOperations delete implementation

		#region Helper functions
		/// <summary>
		/// Check whether the object has a delete option to decide whether to show the extended options form.
		/// </summary>
		/// <param name="afobject">AF object to check.</param>
		/// <returns><c>true</c> if the extended delete options apply; <c>false</c> otherwise.</returns>
		private static bool HasBulkDeleteOption(object afobject)
		{
			// Only these types get the three-way delete form. Other types, including databases and
			// UOMs, use the Yes/No confirmation.
			return afobject is AFAnalysis ||
				afobject is AFAnalysisTemplate ||
				afobject is AFCase ||
				afobject is AFCategory ||
				afobject is AFContact ||
				afobject is AFElement ||
				afobject is AFElementTemplate ||
				afobject is AFEnumerationSet ||
				afobject is AFEventFrame ||
				afobject is AFNotificationContactTemplate ||
				afobject is AFNotificationRule ||
				afobject is AFNotificationRuleTemplate ||
				afobject is AFReferenceType ||
				afobject is AFSecurityIdentity ||
				afobject is AFSecurityMapping ||
				afobject is AFTable ||
				afobject is AFTableConnection ||
				afobject is AFTransfer;
		}

		/// <summary>
		/// Returns whether the object can be deleted without deleting the parent that owns the
		/// child object.
		/// </summary>
		/// <param name="afOwner">The owner.</param>
		/// <param name="afObject">The afobject.</param>
		/// <returns><c>true</c> if the object can be deleted; <c>false</c> otherwise.</returns>
		private static bool CanDeleteObject(object afOwner, object afObject)
		{
			// Precedence makes this (not Case and not Model) or not element. So an element owned
			// by a case or model is the only combination refused.
			AFIdentity ownerIdentity = AFHelper.GetIdentity(afOwner);

			// An element cannot be deleted through a case or model that owns it
			return ((ownerIdentity != AFIdentity.Case) &&
				(ownerIdentity != AFIdentity.Model) || !(afObject is AFElement));
		}
		#endregion
	}
}

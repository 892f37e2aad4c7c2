using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.PI;

// The explorer program turns AllowViewPageAdditions on at its start.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("AFExplorer, PublicKey=002400000480000094000000060200000024000052534131000400000100010011cc7c4a7945aeeba555a326a43068ab0a9800341cbd1d3988b595a34a50eb50b8ae6fe84b50d6cad00127833d310b514e9ae22ebbef7c12da6132ee537ce3c587674e79c62c879e4c75ff31e4cdcf8b08df826546cf3b72f0ec4c29961fb2c2a0db420b8c01a007d14ab63c2a524464bdaf39003ab4495d496cf6e76be9438b")]

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// The static class supports convenience operations across UI components.
	/// </summary>
	public static partial class AFOperations
	{
		/// <summary>
		/// Holds the singleton AFControlEventManager object, don't use this member directly, use the AFControlEventManager property
		/// instead.
		/// </summary>
		private static AFControlEventManager mAFControlEventManager;

        // User options settings keys
		private const string kOptionsKey = "Options";
		private const string kShowCheckInDialogKey = "ShowCheckInDialog";
		private const string kExcludedAttributesKey = "ShowExcludedAttributes";
		private const string kDisplayPISystemPathInTitleBarKey = "DisplayPISystemPathInTitleBar";
		private const string kUseSourceUOMInAttributeDisplay = "UseSourceUOMInAttributeDisplay";
		private const string kShowUndoCheckoutDialogDialogKey = "ShowUndoCheckOutDialog";
		private const string kSortEnumerationValuesKey = "SortEnumerationValues";
		private const string kAlwaysAskFileKey = "AlwaysAskFileKey";

		/// <summary>
        /// Returns true if the trend control is supported.
        /// </summary>
        public static bool SupportsTrend
        {
            // mShowTrend caches a three-state answer: 0 means not yet checked, 1 means the DLL is
            // present and -1 means it is absent. The file system is therefore probed only once.
            get
            {
                if (mShowTrend == 0)
                {
                    try
                    {
                        // The trend DLL is looked for beside the entry assembly. GetEntryAssembly
                        // can be null when called from unmanaged hosts, and the resulting
                        // exception is caught below as "not supported".
                        mShowTrend = (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), kAFTrendDll))) ? 1 : -1;
                    }
                    catch
                    {
                        mShowTrend = -1;
                    }
                }

                return mShowTrend == 1;
            }
        }
		private const string kAFTrendDll = "OSIsoft.AFTrend.dll";

		/// <summary>
		/// The preference for binary or HTTP connection to AF Server.
		/// </summary>
		public static AFConnectionPreference AFServerConnectionPreference
		{
			get
			{
				return ServerOptionsPage.AFServerConnectionPreference;
			}
		}

		/// <summary>
		/// The preference for binary or HTTP connection to PI Server.
		/// </summary>
		public static AFConnectionPreference PIServerConnectionPreference
		{
			get
			{
				return ServerOptionsPage.PIServerConnectionPreference;
			}
		}

		const string kUseTemplateNamingPattern = @"*";

		#region Security Warning Support

		private static System.Collections.Generic.HashSet<string> mIgnoreExtensions;
		private static bool mAlreadyLoadedIgnoreExtensions = false;

		private static System.Collections.Generic.HashSet<string> mExtensionsToCheck;

		internal static bool IgnoreExtensionsExist
		{
			get
			{
				LoadIgnoreExtensions();
				return mIgnoreExtensions != null && mIgnoreExtensions.Count > 0;
			}
		}

		/// <summary>
		/// The extension is added to the in-memory set, and the whole set is written back under
		/// kAlwaysAskFileKey. Adding a duplicate is harmless because the set ignores repeats.
		/// Failures while saving are swallowed.
		/// </summary>
		internal static void AddIgnoreExtension(string extension)
		{
			if (string.IsNullOrEmpty(extension))
				return;

			if (mIgnoreExtensions == null)
			{
				// The case-insensitive comparer must match the one in LoadIgnoreExtensions, so
				// that "EXE" and "exe" count as the same entry.
				mIgnoreExtensions = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
			}

			try
			{
				mIgnoreExtensions.Add(extension);

				UserSettings.SaveEntries(kAlwaysAskFileKey, mIgnoreExtensions.ToList(), true);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// This changes only the in-memory set; nothing is written to user settings here.
		/// </summary>
		internal static void RemoveIgnoreExtension(string extension)
		{
			if (string.IsNullOrEmpty(extension))
				return;

			if (mIgnoreExtensions == null || mIgnoreExtensions.Count <= 0)
				return;

			if (mIgnoreExtensions.Contains(extension))
			{
				mIgnoreExtensions.Remove(extension);
			}
		}

		/// <summary>
		/// A null list clears every saved extension. Otherwise only the listed extensions are
		/// removed, and the key is deleted once the set becomes empty, so no empty entry is saved.
		/// </summary>
		internal static void ClearExtensions(List<string>extensions)
		{
			try
			{
				if (extensions == null)
				{
					mIgnoreExtensions = null;
					UserSettings.DeleteAllKeys(kAlwaysAskFileKey, true);
				}
				else
				{
					// The saved entries are loaded first, so the removal and the save that follows
					// work on the full persisted set rather than only on additions made in this
					// session.
					LoadIgnoreExtensions();
					if (mIgnoreExtensions == null || mIgnoreExtensions.Count <= 0)
						return;

					foreach (string extension in extensions)
					{
						if (mIgnoreExtensions.Contains(extension))
						{
							mIgnoreExtensions.Remove(extension);
						}
					}

					if (mIgnoreExtensions.Count > 0)
					{
						UserSettings.SaveEntries(kAlwaysAskFileKey, mIgnoreExtensions.ToList(), true);
					}
					else
					{
						mIgnoreExtensions = null;
						UserSettings.DeleteAllKeys(kAlwaysAskFileKey, true);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The settings store is read at most once per process. The flag is set only after a
		/// successful read, so a read that throws is retried on the next call.
		/// </summary>
		private static void LoadIgnoreExtensions()
		{
			if (mAlreadyLoadedIgnoreExtensions)
				return;

			try
			{
				List<string>extensions = UserSettings.GetRegistryEntries(kAlwaysAskFileKey, true);
				// With no saved entries, mIgnoreExtensions is left as it is. An in-memory set
				// built by AddIgnoreExtension before the first load is therefore not overwritten.
				if (extensions != null && extensions.Count > 0)
				{
					mIgnoreExtensions = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
					foreach (string extension in extensions)
					{
						mIgnoreExtensions.Add(extension);
					}
				}

				mAlreadyLoadedIgnoreExtensions = true;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// This answers whether the user has opted out of the warning for this extension. An empty
		/// extension counts as ignored. An exception also returns true, which suppresses the
		/// warning.
		/// </summary>
		private static bool IgnoreExtension(string extension)
		{
			try
			{
				if (string.IsNullOrEmpty(extension))
					return true;

				LoadIgnoreExtensions();

				if (mIgnoreExtensions == null || mIgnoreExtensions.Count <= 0)
					return false;

				// The lookup ignores case because the set uses OrdinalIgnoreCase. The stored form
				// depends on what was passed to AddIgnoreExtension.
				return mIgnoreExtensions.Contains(extension);
			}
			catch (Exception)
			{
			}

			return true;
		}

		/// <summary>
		/// Embed the extentions that we should check for.  Originally we had checked for all of 
		/// http://www.fileinfo.com/filetypes/executable.  However, they all do not really make sense
		/// so we shortened the list to just these below.
		/// </summary>
		private static void BuildExtensionsToCheck()
		{
			// The set is built once and reused. The lookup ignores case, so "EXE" matches "exe".
			// Entries are stored without a leading dot.
			if (mExtensionsToCheck != null)
				return;

			mExtensionsToCheck = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);

			mExtensionsToCheck.Add("ade");         //  147Microsoft Office Access project extension
			mExtensionsToCheck.Add("adp");         //  147Microsoft Office Access project
			mExtensionsToCheck.Add("app");         //  1   Executable
			mExtensionsToCheck.Add("asp");         //  68Active Server Page
			mExtensionsToCheck.Add("bas");         //  90   	BASIC source code
			mExtensionsToCheck.Add("bat");         //  142Batch file
			mExtensionsToCheck.Add("cer");         //  1   Internet security certificate
			mExtensionsToCheck.Add("chm");         //  687Compiled HTML help file
			mExtensionsToCheck.Add("cmd");         //  169Windows command script
			mExtensionsToCheck.Add("com");         //  1246MS-DOS application
			mExtensionsToCheck.Add("cpl");         //  82   Control panel extension
			mExtensionsToCheck.Add("crt");         //  1   Security certificate
			mExtensionsToCheck.Add("csh");         //  45   UNIX shell script
			mExtensionsToCheck.Add("exe");         //  2298Executable file
			mExtensionsToCheck.Add("fxp");         //  351Microsoft FoxPro compiled source code
			mExtensionsToCheck.Add("gadget");      //  3839    Windows gadget
			mExtensionsToCheck.Add("hlp");         //  368Windows help file
			mExtensionsToCheck.Add("hta");         //  122HTML application
			mExtensionsToCheck.Add("inf");         //  799Setup Information
			mExtensionsToCheck.Add("ins");         //  1   Internet communication settings
			mExtensionsToCheck.Add("isp");         //  1   Internet communication settings
			mExtensionsToCheck.Add("its");         //  681Internet Document Set, International Train Sequence
			mExtensionsToCheck.Add("jpg");         //          Image
			mExtensionsToCheck.Add("js");          //  368Java Source code
			mExtensionsToCheck.Add("jse");         //  65   JScript Encoded Script file
			mExtensionsToCheck.Add("ksh");         //  18   Unix Shell Script
			mExtensionsToCheck.Add("lnk");         //  445Windows shortcut
			mExtensionsToCheck.Add("mad");         //  223Microsoft Access Module Shortcut
			mExtensionsToCheck.Add("maf");         //  127Microsoft Access
			mExtensionsToCheck.Add("mag");         //  95   Microsoft Access diagram
			mExtensionsToCheck.Add("mam");         //  68Microsoft Access Macro
			mExtensionsToCheck.Add("maq");         //  60Microsoft Access Query
			mExtensionsToCheck.Add("mar");         //  27Microsoft Access Report
			mExtensionsToCheck.Add("mas");         //  27Microsoft Access Stored Procedure
			mExtensionsToCheck.Add("mat");         //  63Microsoft Access Table
			mExtensionsToCheck.Add("mau");         //  30Microsoft Access Macro
			mExtensionsToCheck.Add("mav");         //  55Microsoft Access View
			mExtensionsToCheck.Add("maw");         //  38Microsoft Access Data Access Page
			mExtensionsToCheck.Add("mda");         //  127Microsoft Access Add-in
			mExtensionsToCheck.Add("mdb");         //  1423Microsoft Access Database
			mExtensionsToCheck.Add("mde");         //  639Microsoft Access program
			mExtensionsToCheck.Add("mdt");         //  63Microsoft Access Add-in data
			mExtensionsToCheck.Add("mdw");         //  27Microsoft Access Workgroup
			mExtensionsToCheck.Add("mdz");         //  60Access wizard template
			mExtensionsToCheck.Add("msc");         //  603Microsoft Management Console snap in control file
			mExtensionsToCheck.Add("msi");         //  1303Windows installer package
			mExtensionsToCheck.Add("msp");         //  733Windows Installer patch installation file
			mExtensionsToCheck.Add("mst");         //  211Windows SDK setup transform script
			mExtensionsToCheck.Add("ops");         //  20Microsoft Office system profile
			mExtensionsToCheck.Add("pcd");         //  49Photo CD image, Microsoft Visual test
			mExtensionsToCheck.Add("pdf");         //  145Adobe Acrobat document
			mExtensionsToCheck.Add("pif");         //  268Windows program information file
			mExtensionsToCheck.Add("prf");         //  151Windows system file
			mExtensionsToCheck.Add("prg");         //  267Program file
			mExtensionsToCheck.Add("pst");         //  33Microsoft Outlook personal folder file
			mExtensionsToCheck.Add("reg");         //  1340Registration file
			mExtensionsToCheck.Add("scf");         //  4184Windows Explorer command
			mExtensionsToCheck.Add("scr");         //  45   Screen saver
			mExtensionsToCheck.Add("sct");         //  32   Windows screen saver
			mExtensionsToCheck.Add("shb");         //  14   Windows shortcut into a document
			mExtensionsToCheck.Add("shs");         //  60   Shell Scrap Object
			mExtensionsToCheck.Add("tmp");         //  33   Temporary file
			mExtensionsToCheck.Add("url");         //  320Internet shortcut
			mExtensionsToCheck.Add("vb");          //  251VBScript file or Visual Basic source code
			mExtensionsToCheck.Add("vbe");         //  178VBScript Encoded script file
			mExtensionsToCheck.Add("vbs");         //  134VBScript file
			mExtensionsToCheck.Add("vsmacros");
			mExtensionsToCheck.Add("vss");         //  286Microsoft Visio stencil
			mExtensionsToCheck.Add("vst");         //  263Microsoft Visio template
			mExtensionsToCheck.Add("vsw");         //  315Microsoft Visio workspace file
			mExtensionsToCheck.Add("ws");          //  47   Windows Script file
			mExtensionsToCheck.Add("wsc");         //  4225Windows Script Component(XML)
			mExtensionsToCheck.Add("wsf");         //  406Windows Script file
			mExtensionsToCheck.Add("wsh");         //  120Windows Script file
		}

		/// <summary>
		/// Checks that the digital state set of the attribute's PI point exists in the database,
		/// offering to create it when missing, and to assign it as the attribute's type qualifier.
		/// Returns the name of the state set if the user declined to create it.
		/// </summary>
		/// <param name="attribute"></param>
		/// <returns></returns>
		internal static string CheckAttributeDigitalState(AFAttribute attribute, Dictionary<AFAttribute, List<string>> _checkedAttributes)
		{
			string retval = null;
			try
			{
				// Only PI points of digital type are checked; a missing PI point makes the
				// null-conditional yield null, so attributes without a point fall through and
				// return null.
				if (attribute.PIPoint?.PointType == PIPointType.Digital)
				{
					AFEnumerationSet value = attribute.PIPoint.GetStateSet();
					AFEnumerationSet cfgPI;
					cfgPI = attribute.Database.EnumerationSets[value.Name];

					if (cfgPI == null)
					{
						// The user is asked unless _checkedAttributes records this attribute. An
						// entry with a non-empty list suppresses the prompt only when the list
						// holds this state set name; an entry with a null or empty list suppresses
						// it for any name.
						bool askFlag = true;
						if (_checkedAttributes != null)
						{
							if (_checkedAttributes.ContainsKey(attribute))
							{
								if (_checkedAttributes.ContainsKey(attribute) && _checkedAttributes[attribute] != null && _checkedAttributes[attribute].Count > 0)
								{
									// true if not found...
									askFlag = !_checkedAttributes[attribute].Contains(value.Name);
								}
								else
								{
									// we have seen this before, since the list is empty...
									askFlag = false;
								}
							}
						}

						// Declining the prompt is the only path that returns a non-null value.
						// Callers can use that name to record the set and avoid asking again.
						if (askFlag)
						{
							if (MessageBox.Show(string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_EnumerationSetNotFound, attribute.PIPoint.Name, value.Name), OSIsoft.AF.UI.Properties.Resources.TITLE_EnumerationSetNotFound, MessageBoxButtons.YesNo)
								== System.Windows.Forms.DialogResult.Yes)
							{
								// The new set copies every name and value pair from the point's
								// state set, so both sets use the same numeric codes. ApplyChanges
								// then commits the set to the database before it is assigned as a
								// type qualifier.
								cfgPI = attribute.Database.EnumerationSets.Add(value.Name);
								foreach (AFEnumerationValue ev in value)
									cfgPI.Add(ev.Name, ev.Value);
								cfgPI.ApplyChanges();

								// still problematic, since we may have multiple attributes
								if (attribute.Type == typeof(object))
								{
									attribute.TypeQualifier = cfgPI;
								}
								else if (attribute.TypeQualifier.GetType() == typeof(AFEnumerationSet) &&
								   attribute.TypeQualifier.ToString() != cfgPI.Name)
								{
									if (MessageBox.Show(string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_EnumerationSetMismatch, attribute.TypeQualifier.ToString()),
									OSIsoft.AF.UI.Properties.Resources.TITLE_EnumerationSetMismatch, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
									{
										attribute.TypeQualifier = cfgPI;
									}
								}
							}
							else
							{
								retval = value.Name;
							}
						}
					}
					else
					{
						// The set already exists in the database. Only attributes already typed as
						// an enumeration set are compared by name, and the user is asked before
						// the qualifier is replaced.
						if (attribute.Type == typeof(AFEnumerationSet))
						{
							string name = attribute.TypeQualifier.ToString();
							if (cfgPI != null && name != cfgPI.Name)
							{
								if (MessageBox.Show(string.Format(OSIsoft.AF.UI.Properties.Resources.MSG_EnumerationSetMismatch, attribute.TypeQualifier.ToString()),
								OSIsoft.AF.UI.Properties.Resources.TITLE_EnumerationSetMismatch, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
								{
									attribute.TypeQualifier = cfgPI;
								}
							}
						}
					}
				}
			}
			catch
			{ }

			// Any exception from the AF calls or dialogs is swallowed. In that case the result is
			// null, the same as when no prompt was needed.
			return retval;
		}

		/// <summary>
		/// Check the extension/file type against the extensions we want to check for.
		/// </summary>
		/// <param name="extension"></param>
		/// <returns></returns>
		private static bool CheckExtension(string extension)
		{
			try
			{
				if (string.IsNullOrEmpty(extension))
					return false;

				BuildExtensionsToCheck();

				// A bare "." is left unchanged, so it fails the lookup and returns false. For
				// example, ".vbs" becomes "vbs".
				if (extension.StartsWith(".") && extension.Length > 1)
					extension = extension.Substring(1);

				return mExtensionsToCheck.Contains(extension);
			}
			catch (Exception)
			{
			}

			// Reached only when an exception is thrown. Treating the type as risky keeps the
			// warning in place rather than skipping it.
			return true;
		}

		/// <summary>
		/// This method uses the list of extensions that have been embedded and the embedded
		/// list of extensions that have been permitted by the user (and persisted) to determine
		/// if we will show the users a dialog to warn them about imported a potentially insecure
		/// file type.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		internal static bool AlwayAskAboutThisFileType(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return false;

			// Path.GetExtension returns the extension with its leading dot, for example ".exe" for
			// "setup.exe". CheckExtension strips the dot before the lookup.
			string extension = Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(extension))
				return false;

			if (!CheckExtension(extension))
				return false;

			return !IgnoreExtension(extension);
		}


		#endregion Security Warning Support


		#region OptionsUpdated Event

		/// <summary>
		/// The event raised when the user updates the options.
		/// </summary>
		public static event OptionsUpdatedHandler OptionsUpdated;

		private static void OnOptionsUpdated(EventArgs e)
		{
			// Handlers receive only the EventArgs, with no sender. Testing for null first avoids
			// an exception when nothing is subscribed.
			if (OptionsUpdated != null)
			{
				OptionsUpdated(e);
			}
		}

		/// <summary>
		/// Call the options updated event indirectly.
		/// </summary>
		internal static void IssueOptionsUpdatedEvent()
		{
			AFOperations.OnOptionsUpdated(EventArgs.Empty);
		}

		#endregion OptionsUpdated Event

		private static bool mAllowViewPageAdditions = false;

		/// <summary>
		/// Set this value to false to prevent addition of pages to the properties view.
		/// </summary>
		internal static bool AllowViewPageAdditions
		{
			get
			{
				return AFOperations.mAllowViewPageAdditions;
			}
			set { AFOperations.mAllowViewPageAdditions = value; }
		}

		/// <summary>
		/// Use the source UOM when displaying attribute values
		/// </summary>
		public static bool UseSourceUOMInAttributeDisplay
		{
			// The saved value is read once, on the first get. Later gets return the cached field,
			// with the field's initial value used as the default.
			get
			{
				if (mInitialUseSourceUOMInAttributeDisplay)
				{
					mInitialUseSourceUOMInAttributeDisplay = false;
					mUseSourceUOMInAttributeDisplay = UserSettings.GetBool(kOptionsKey, kUseSourceUOMInAttributeDisplay, mUseSourceUOMInAttributeDisplay);
				}
				return mUseSourceUOMInAttributeDisplay;
			}
			set
			{
				// The event is raised and the setting is saved only when the value actually
				// changes, so setting the same value twice does nothing. Handlers run before the
				// save.
				bool issueCheckoutEvent = (mUseSourceUOMInAttributeDisplay != value) ? true : false;
				mUseSourceUOMInAttributeDisplay = value;
				
				if (issueCheckoutEvent)
				{
					AFOperations.IssueOptionsUpdatedEvent();
					UserSettings.SaveBool(kOptionsKey, kUseSourceUOMInAttributeDisplay, mUseSourceUOMInAttributeDisplay);
				}
			}
		}

		/// <summary>
		/// Check the current user preference on displaying the selected PI System path along
		/// with the AF software name in title bars.
		/// </summary>
		public static bool DisplayPISystemPathInTitleBar
		{
			get
			{
				if (mInitialDisplayPISystemPathInTitleBar)
				{
					mInitialDisplayPISystemPathInTitleBar = false;
					mDisplayPISystemPathInTitleBar = UserSettings.GetBool(kOptionsKey, kDisplayPISystemPathInTitleBarKey, mDisplayPISystemPathInTitleBar);
				}
				return mDisplayPISystemPathInTitleBar;
			}
			set
			{
				// This follows the same pattern as UseSourceUOMInAttributeDisplay: the value is
				// saved and the event raised only on a change.
				bool issueDisplayPathEvent = (mDisplayPISystemPathInTitleBar != value) ? true : false;
				mDisplayPISystemPathInTitleBar = value;

				if (issueDisplayPathEvent)
				{
					AFOperations.IssueOptionsUpdatedEvent();
					UserSettings.SaveBool(kOptionsKey, kDisplayPISystemPathInTitleBarKey, mDisplayPISystemPathInTitleBar);
				}
			}
		}

		/// <summary>
		/// Only show the checkin dialog if the shift key has been pressed.
		/// </summary>
		public static bool OnlyShowCheckInDialogIfShiftPressed
		{
			get
			{
				if (mInitialShowCheckInDialog)
				{
					mInitialShowCheckInDialog = false;
					mOnlyShowCheckInDialogIfShiftPressed = UserSettings.GetBool(kOptionsKey, kShowCheckInDialogKey, mOnlyShowCheckInDialogIfShiftPressed);
				}
				return mOnlyShowCheckInDialogIfShiftPressed;
			}
			set
			{
				bool issueCheckinEvent = (mOnlyShowCheckInDialogIfShiftPressed != value) ? true : false;

				mOnlyShowCheckInDialogIfShiftPressed = value;

				if (issueCheckinEvent)
				{
					AFOperations.IssueOptionsUpdatedEvent();
					UserSettings.SaveBool(kOptionsKey, kShowCheckInDialogKey, mOnlyShowCheckInDialogIfShiftPressed);
				}
			}
		}

		/// <summary>
		/// Only show the undo checkout dialog if the shift key has been pressed.
		/// </summary>
		public static bool OnlyShowUndoCheckoutDialogIfShiftPressed
		{
			get
			{
				if (mInitialShowUndoCheckoutDialog)
				{
					mInitialShowUndoCheckoutDialog = false;
					mOnlyShowUndoCheckoutDialogIfShiftPressed = UserSettings.GetBool(kOptionsKey, kShowUndoCheckoutDialogDialogKey, mOnlyShowUndoCheckoutDialogIfShiftPressed);
				}
				return mOnlyShowUndoCheckoutDialogIfShiftPressed;
			}
			set
			{
				bool issueUndoCheckoutEvent = (mOnlyShowUndoCheckoutDialogIfShiftPressed != value) ? true : false;

				mOnlyShowUndoCheckoutDialogIfShiftPressed = value;

				if (issueUndoCheckoutEvent)
				{
					AFOperations.IssueOptionsUpdatedEvent();
					UserSettings.SaveBool(kOptionsKey, kShowUndoCheckoutDialogDialogKey, mOnlyShowUndoCheckoutDialogIfShiftPressed);
				}
			}
		}

		/// <summary>
		/// Flag to indicate whether template name patterns have been resolved by the 
		/// element tree or event frames tree before it was safe for the attributes tree to
		/// perform the same operation.  Should be set to false except when a template name
		/// pattern substitution is in progress in the application.
		/// </summary>
		public static bool ResolvingNamePatternsInProgress
		{
			get
			{
				return mResolvingNamePatternsInProgress;
			}
			set { mResolvingNamePatternsInProgress = value; }
		}
		private static bool mResolvingNamePatternsInProgress = false;

		/// <summary>
		/// Flag to indicate the specific "Take Snapshot" operation to gather historical values
		/// and store them into a new snapshot, is in progress.  This is a multi-threaded operation
		/// that should avoid some of the snapshot tree refresh.
		/// </summary>
		public static bool CaptureValuesInProgress
		{
			get
			{
				return mCaptureValuesInProgress;
			}
			set
			{ 
				mCaptureValuesInProgress = value; 
			}
		}
		private static bool mCaptureValuesInProgress = false;

		/// <summary>
		/// Flag to indicate whether the create element configurator is in progress.  Should be
		/// set to false except when the configurator is creating and is finished.
		/// </summary>
		public static bool CreateConfigInProgress
		{
			get
			{
				return mCreateConfigInProgress;
			}
			set { mCreateConfigInProgress = value; }
		}

		/// <summary>
		/// Flag to indicate whether the delete collective operation is in progress.  This should
		/// be initialized to false after the useful section of code has executed.
		/// </summary> 
		public static bool DeleteCollectiveInProgress
		{
			get
			{
				return mDeleteCollectiveInProgress;
			}
			set { mDeleteCollectiveInProgress = value; }
		}

		/// <summary>
		/// Flag to indicate whether the apply collective operation is in progress.  This should
		/// be initialized to false after the useful section of code has executed.
		/// </summary> 
		public static bool ApplyCollectiveInProgress
		{
			get
			{
				return mApplyCollectiveInProgress;
			}
			set { mApplyCollectiveInProgress = value; }
		}

		/// <summary>
		/// Flag to indicate whether we would like to suppress AF events in the clients (temporarily).
		/// </summary>
		public static bool DisableEventsDuringImport
		{
			get
			{
				return AFOperations.mDisableEventsDuringImport;
			}
			set { AFOperations.mDisableEventsDuringImport = value; }
		}

		#region Show Excluded / Hidden Attributes / Elements

		/// <summary>
		/// Turn on showing and viewing of excluded attributes and elements.
		/// </summary>
		public static bool ShowExcludedAttributes
		{
			get
			{
				if (mInitialExcludedAttributes)
				{
					mInitialExcludedAttributes = false;
					// When kExludedOptionRegistryPath is empty, the value is read under the
					// general Options key; otherwise it is read under that path. The setter writes
					// to the same location, so the two must stay matched.
					if (String.IsNullOrEmpty(kExludedOptionRegistryPath))
						mShowExcludedAttributes = UserSettings.GetBool(kOptionsKey, kExcludedAttributesKey, mShowExcludedAttributes);
					else
						mShowExcludedAttributes = UserSettings.GetBool(kExludedOptionRegistryPath, kExcludedAttributesKey, mShowExcludedAttributes);
					// The value is pushed into AFGlobalSettings on first load, so SDK-level
					// behaviour agrees with the saved user option.
					AFGlobalSettings.ShowExcludedAttributes = mShowExcludedAttributes;
				}
				return mShowExcludedAttributes;
			}
			set
			{
				bool issueShowExcludedEvent = (mShowExcludedAttributes != value) ? true : false;
				mShowExcludedAttributes = value;

				if (issueShowExcludedEvent)
				{
					AFOperations.IssueOptionsUpdatedEvent();
					if (String.IsNullOrEmpty(kExludedOptionRegistryPath))
						UserSettings.SaveBool(kOptionsKey, kExcludedAttributesKey, mShowExcludedAttributes);
					else
						UserSettings.SaveBool(kExludedOptionRegistryPath, kExcludedAttributesKey, mShowExcludedAttributes);
					AFGlobalSettings.ShowExcludedAttributes = value;
					// This is set only when the value really changed. Readers can then tell that
					// the option was just switched in this session.
					ShowExcludedAttributesRecentChange = true;
				}
			}
		}

		/// <summary>
		/// Captures the recent choice of the show excluded type option to specifially 
		/// avoid showing the permanently excluded hidden template script if the choice
		/// was just made - and thus the user is using this hidden template script designed
		/// to solve a problem.
		/// </summary>
		public static bool ShowExcludedAttributesRecentChange
		{
			get
			{
				return mExcludedAttributesRecentChange;
			}
			set
			{
				mExcludedAttributesRecentChange = value;
			}
		}

		/// <summary>
		/// Turn on supports excluded and hidden attributes/elements.
		/// </summary>
		public static bool ServerSupportsExcludedAndHidden
		{
			get
			{
				return mServerSupportsExcludedAndHidden;
			}
			set
			{
				mServerSupportsExcludedAndHidden = value;
			}
		}

		/// <summary>
		/// Set the property to true if the actual check to associate state is done
		/// and the server also supports traits
		/// </summary>
		public static bool ServerSupportsTraitsSet
		{
			get
			{
				// A null value means the server check has not run. The ServerSupportsTraits getter
				// replaces null with false, so reading that property first makes this property
				// return true.
				return mServerSupportsTraits != null;
			}
		}


		public static bool ServerSupportsTraits
		{
			get
			{
				// An unset value is treated as false and stored. After the first read,
				// ServerSupportsTraitsSet reports true.
				if (mServerSupportsTraits == null)
					mServerSupportsTraits = false;
				return mServerSupportsTraits.Value;
			}
			set
			{
				mServerSupportsTraits = value;
			}
		}

		/// <summary>
		/// Check to see if the server supports base template only
		/// This is used to check server status
		/// </summary>
		public static bool ServerSupportsBaseTemplateOnly
		{
			get
			{
				// An unset value is stored as false on the first read.
				if (mServerSupportsBaseTemplateOnly == null)
					mServerSupportsBaseTemplateOnly = false;
				return mServerSupportsBaseTemplateOnly.Value;
			}
			set
			{
				mServerSupportsBaseTemplateOnly = value;
			}
		}

		/// <summary>
		/// Set the server to support Modify Attribute Description
		/// </summary>
		public static bool ServerSupportsModifyAttributeDescription
		{
			get
			{
				return mServerSupportsModifyAttributeDescription;
			}
			set
			{
				mServerSupportsModifyAttributeDescription = value;
			}
		}

        #endregion

		public static AFControlEventManager AFControlEventManager
		{
			get
			{
				// The manager is created lazily on first access. There is no locking, so this
				// assumes access from the UI thread.
				if (mAFControlEventManager == null)
					mAFControlEventManager = new AFControlEventManager();
				return mAFControlEventManager;
			}
		}


		internal static Type DefaultAttributeType
		{
			get
			{
				return mDefaultAttributeType;
			}
			set { mDefaultAttributeType = value; }
		}

		internal static object DefaultAttributeTypeQualifier
		{
			get
			{
				return mDefaultAttributeTypeQualifier;
			}
			set { mDefaultAttributeTypeQualifier = value; }
		}

		internal static void SetDefaultAttributeType(AFType afType)
		{
			// A null afType leaves the current defaults unchanged.
			if (afType != null)
			{
				DefaultAttributeType = afType.VarType;
				DefaultAttributeTypeQualifier = afType.OriginalObject;
			}
		}

		private static void ClearDefaultAttributeType()
		{
			// The reset defaults are the string type with no qualifier.
			DefaultAttributeType = typeof(string);
			DefaultAttributeTypeQualifier = null;
		}

		/// <summary>
		/// This default analysis template is used to create AF Analysis nodes for PI Analysis service 
		/// analyses in the PI System Explorer and DataLink.
		/// </summary>
		internal static AFAnalysisTemplate DefaultAnalysisTemplate
		{
			get
			{
				return mDefaultAnalysisTemplate;
			}
			set { mDefaultAnalysisTemplate = value; }
		}

		/// <summary>
		/// This static object, when set, will be used to filter many of the selection actions within
		/// the AF Client applications.  For example, setting mDefaultElementTemplate to the 
        /// AFElementTemplate for Motor ensures that creating elements will use this template.
		/// </summary>
		internal static AFElementTemplate DefaultElementTemplate
		{
			get
			{
				return mDefaultElementTemplate;
			}
			set { mDefaultElementTemplate = value; }
		}

		internal static AFElementTemplate DefaultModelElementTemplate
		{
			get
			{
				return mDefaultModelElementTemplate;
			}
			set { mDefaultModelElementTemplate = value; }
		}

		internal static AFElementTemplate DefaultTransferElementTemplate
		{
			get
			{
				return mDefaultTransferElementTemplate;
			}
			set { mDefaultTransferElementTemplate = value; }
		}

		internal static AFElementTemplate DefaultEventFrameElementTemplate
		{
			get
			{
				return mDefaultEventFrameElementTemplate;
			}
			set { mDefaultEventFrameElementTemplate = value; }
		}


		/// <summary>
		/// This static item keeps track of the "context" which is the AF object we should be use as a search filter when we search
		/// </summary>
		internal static AFReferenceType DefaultElementReferenceType
		{
			get
			{
				return mDefaultReferenceType;
			}
			set { mDefaultReferenceType = value; }
		}

		internal static AFReferenceType DefaultEventFrameReferenceType
		{
			get
			{
				return mDefaultEventFrameReferenceType;
			}
			set { mDefaultEventFrameReferenceType = value; }
		}

		#region Methods

		/// <summary>
		/// Always sets the last operation to the current system time, use LastOperation to ensure that LastOperation is set to
		/// the last one that occured... (these should always be synced as long as LastOperation is only set through LastOperation)
		/// </summary>
		public static void SetLastOperationToNow()
		{
			AFOperations.LastOperation = System.DateTime.UtcNow;
		}

		/// <summary>
		/// Indicates the UTC time of the last operation that occured through the AF client components.  This allows 
		/// time based decisions to be made in lieu of companion interfaces.
		/// </summary>
		public static System.DateTime LastOperation
		{
			get
			{
				return lastOperation;
			}
			// The time only moves forward. An earlier value is ignored, so LastOperation is never
			// older than a time already recorded.
			set
			{
				if (value > lastOperation)
					lastOperation = value;
			}
		}

		/// <summary>
		/// Called whenever a drag operation occurs to keep track of it.
		/// </summary>
		internal static void DragStarted()
		{
			// Each drag gets a new Guid. A drop handled in this process copies it, while a drag
			// from elsewhere leaves lastDrop holding an older value.
			lastDrag = Guid.NewGuid();
		}

		/// <summary>
		/// Called whenever a drop operation occurrs to keep track of it.
		/// </summary>
		internal static void DropOccurred()
		{
			lastDrop = lastDrag;
			// The drop copies the current drag Guid, so DropOccuredInThisApplication is true until
			// the next DragStarted issues a new one. Both times are set to the same UtcNow value.
			AFOperations.LastDragDropTime = AFOperations.LastOperation = System.DateTime.UtcNow;
		}

		/// <summary>
		/// Set the drop time to know which drag drop just occurred, CommandManager
		/// needs this to know whether LastDrag/Drop occured in this application
		/// </summary>
		internal static System.DateTime LastDragDropTime
		{
			get
			{
				return lastDragDropTime;
			}
			set
			{
				lastDragDropTime = value;
			}
		}

		/// <summary>
		/// Used to track which item was dragged last, once this item is dropped we can be sure the drag-drop was in the same 
		/// application.
		/// </summary>
		internal static System.Guid LastDragDrop
		{
			get
			{
				return lastDrop;
			}
		}

		/// <summary>
		/// Requires that DropOccurred be called to be accurate... 
		/// </summary>
		internal static bool DropOccuredInThisApplication
		{
			get
			{
				// The result is true only when the latest drag seen here was also dropped here.
				// Before any drag, both Guids start equal.
				return lastDrop.Equals(lastDrag);
			}
		}

		private static OSIsoft.AF.UI.Dialog.AskWithRadioChoicesDialog.UserChoice mLastDeleteLinkUserChoice;

		/// <summary>
		/// Performs the menu command on the object (no context, path or filter), as the menu does.
		/// </summary>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject)
		{
			return PerformCommand(window, command, afobject, null, null);
		}

		/// <summary>
		/// Performs the menu command on the object in the context (for example the collection
		/// the object is shown in).
		/// </summary>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext)
		{
			return PerformCommand(window, command, afobject, afcontext, null);
		}

		/// <summary>
		/// Used to in conjunction with the PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject) to add a context
		/// to the command being run.
		/// </summary>
		/// <param name="window">
		/// </param>
		/// <param name="command">
		/// </param>
		/// <param name="afobject">
		/// </param>
		/// <param name="afcontext">
		/// </param>
		/// <param name="afpath">
		/// </param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, string afpath)
		{
			// The overloads default option to true and bReadOnly to false. All of them end in
			// InternalPerformCommand, with null passed for any filter or owner not given.
			return PerformCommand(window, command, afobject, afcontext, afpath, true);
		}

		/// <summary>
		/// Used to in conjunction with the PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject) to add a context
		/// to the command being run.
		/// </summary>
		/// <param name="window">
		/// </param>
		/// <param name="command">
		/// </param>
		/// <param name="afobject">
		/// </param>
		/// <param name="afcontext">
		/// </param>
		/// <param name="affilter">
		/// </param>
		/// <param name="afpath">
		/// </param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, object affilter, string afpath)
		{
			return PerformCommand(window, command, afobject, afcontext, affilter, afpath, true);
		}

		/// <summary>
		/// Perform commands
		/// </summary>
		/// <param name="window"></param>
		/// <param name="command"></param>
		/// <param name="afobject"></param>
		/// <param name="afcontext"></param>
		/// <param name="afpath"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, string afpath, bool option)
		{
			return PerformCommand(window, command, afobject, afcontext, afpath, option, false);
		}

		/// <summary>
		/// Perform commands
		/// </summary>
		/// <param name="window"></param>
		/// <param name="command"></param>
		/// <param name="afobject"></param>
		/// <param name="afcontext"></param>
		/// <param name="afpath"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, object affilter, string afpath, bool option)
		{
			return PerformCommand(window, command, afobject, afcontext, affilter, afpath, option, false);
		}

		/// <summary>
		/// Perform commands
		/// </summary>
		/// <param name="window"></param>
		/// <param name="command"></param>
		/// <param name="afobject"></param>
		/// <param name="afcontext"></param>
		/// <param name="afpath"></param>
		/// <param name="option"></param>
		/// <param name="bReadOnly"></param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, string afpath, bool option, bool bReadOnly)
		{
			return InternalPerformCommand(window, command, afobject, afcontext, null, afpath, null, option, bReadOnly);
		}

		/// <summary>
		/// Perform commands
		/// </summary>
		/// <param name="window"></param>
		/// <param name="command"></param>
		/// <param name="afobject"></param>
		/// <param name="afcontext"></param>
		/// <param name="afpath"></param>
		/// <param name="option"></param>
		/// <param name="bReadOnly"></param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, object affilter, string afpath, bool option, bool bReadOnly)
		{
			return InternalPerformCommand(window, command, afobject, afcontext, affilter, afpath, null, option, bReadOnly);
		}

		/// <summary>
		/// Perform commands
		/// </summary>
		/// <param name="window"></param>
		/// <param name="command"></param>
		/// <param name="afobject"></param>
		/// <param name="afcontext"></param>
		/// <param name="afpath"></param>
		/// <param name="option"></param>
		/// <param name="bReadOnly"></param>
		/// <returns></returns>
		public static object PerformCommand(IWin32Window window, AFMenu.MenuCommand command, object afobject, object afcontext, object affilter, string afpath, object afowner, bool option, bool bReadOnly)
		{
			return InternalPerformCommand(window, command, afobject, afcontext, affilter, afpath, afowner, option, bReadOnly);
		}

		private static bool mApplicationExitArmed = false;
		#endregion Methods

		#region PI Point Support
		private static string mLastPIServerName;
		private static PIPointCriteria mFindPIPointsCriteria;
		private const string kInternalPIPointsKey = "InternalPIPointsKey";
		#endregion PI Point Support

		/// <summary>
		/// This variable is set when we have detected a double-click event, and we use it when expanding template
		/// or AFDataPipe configuration objects.
		/// </summary>
		public static object DoubleClickSelection
		{
			get { return mDoubleClickSelection; }
		}
		private static object mDoubleClickSelection;

		/// <summary>
		/// Flag to enable and disable new event frame in event frame browser.
		/// </summary>
		private static bool mAllowNewEventFrame;

		/// <summary>
		/// Needed to support printing
		/// </summary>
		/// <param name="hdc"></param>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		[DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(
		IntPtr hdc,    // handle of the device context
		int nIndex   // device index value that specifies the item to 
		   // be returned
	   );
	}
}

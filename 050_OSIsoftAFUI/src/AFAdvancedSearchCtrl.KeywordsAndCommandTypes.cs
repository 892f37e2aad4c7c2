using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Permissions;
using System.Text;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Concurrent;
using System.Linq;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using System.Windows.Automation;
using OSIsoft.AF.Time;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{ 
		public enum SupportedKeyword
		{
			Name = 0,
			DataType,
			Description,
			Field,
			Sort,
			Order,
			PageSize,
			Remove,
			Identity,
			Search,
			Start,
			End,
			Category,
			Template,
			FullHierarchy,
			ElementName,		//  for Elements conversion: we need to search "name"
			Type,		//  for Elements conversion: we need to search "Template"
			Root,
			ValueSearch,
			PointSearch,
			Duration,
			PIServer,
			InProgress,
			AllDescendants,
			Severity,
			Value,
			TimeStamp,
			IsGood,
			Annotated,
			Questionable,
            Substituted,
            IncludeDescription
		}

		static private BindingFlags mQueryStringBindingFlags = (BindingFlags.Public | BindingFlags.Instance);

		// this method retrieves lists of attributes and classes from the PI servers
		// in a worker thread, and then when this newly created thread is ready to
		// report the results in chunks (ProgressSoFar), the method checks to see
		// if the search is still valid or the advanced search control has been
		// removed
		private void GetClasses(List<PIServer> piServers)
		{
			// if there are no PI Servers in the list, just return
			if (null == piServers || 0 >= piServers.Count) { return; }

			try
			{
                ConcurrentBag<PIServer> pisLocal = new ConcurrentBag<PIServer>();
                foreach (PIServer pis in piServers)
                {
                    if (null == pis) { continue; }
                    else
                    {
                        pisLocal.Add(pis);
                    }
                }

                // Every entry may have been null, in which case no thread is started.
                if (null == pisLocal || 0 >= pisLocal.Count) { return; }

				// Only the non-null servers are handed to the worker thread, and the thread
				// reference is kept in a static field.
				mGeneralSTAThread = new GeneralSTAThread(null, Worker, ProgressSoFar, null, pisLocal);
				mGeneralSTAThread.StartThread();
			}
			catch (Exception) { }
		}

		// it is important that the Worker does NOT access UI and SHOULD properly handles exceptions
		private void Worker(GeneralSTAThread.WorkerArguments args)
		{
			if (null == args) { return; }
			try
			{
				args.WorkOutput = null;

				// [A] we will call ProgressSoFar ourselves
				args.ProgressHandledByWorker = true;
				// [B] we will call MethodInvoker ourselves
				args.WorkCompletedHandledByWorker = true;

				// Input arrives as a ConcurrentBag; anything else, or an empty bag, ends the work.
				ConcurrentBag<PIServer> bag = args.InitialInput as ConcurrentBag<PIServer>;
				if (null == bag || 0 >= bag.Count) { return; }

				ConcurrentBag<string> consolidatedClasses = new ConcurrentBag<string>();
				ConcurrentBag<string> consolidatedAttributes = new ConcurrentBag<string>();

				// WorkOutput is either a list of classes and attributes, or a list of exceptions
				foreach (PIServer currentServer in bag)
				{
                    WorkerData workerData;

					try
					{
						// ExitThread is checked before each slow step so the worker stops soon
						// after a cancel request.
						if (args.ExitThread()) { return; }
						if (null == currentServer) { continue; }

						// PIServer is our object
						try
						{
							if (false == (currentServer.ConnectionInfo.IsConnected))
							{ currentServer.Connect(false, null); }
						}
						catch (Exception) { continue; }		// continue the loop if we couldn't connect to a specific PIServer
						// A failed connection attempt can leave the server disconnected without
						// throwing, so that case is checked too and the server is skipped.
						if (false == (currentServer.ConnectionInfo.IsConnected)) { continue; }

						if (args.ExitThread()) { return; }

						// The class and attribute bags are never cleared between servers, so each
						// report holds everything gathered so far, duplicates included.
						int total = currentServer.PointClasses.Count;
						// otherwise, check out each point, do not add any point twice
						for (int i = 0; i < total; i++)
						{
							if (args.ExitThread()) { return; }

							PIPointClass pc = currentServer.PointClasses[i];
							if (null == pc) { continue; }

							String pcName = AFValueTypedCell.GetString((Object)pc);
							if (false == (String.IsNullOrEmpty(pcName)))
							{
								if (args.ExitThread()) { return; }

								// thread-safe collection
								consolidatedClasses.Add(pcName);
							}
						}

						foreach (String attr in PIServerHelper.GetPICommonPointAttributes(currentServer))
						{
							if (false == (String.IsNullOrEmpty(attr)))
							{
								// thread-safe collection
								consolidatedAttributes.Add(attr);
							}
						}

					}
					catch (AggregateException e)
					{
						// The flattened exceptions are ignored, so a server that fails this way
						// adds nothing and the loop goes on.
						foreach (Exception exc in e.Flatten().InnerExceptions)
						{
							// we could not connect or use PI SDK for Points
						}
					}
					catch (Exception)
					{
						// any other failure on this server is skipped as well, and the loop goes on
					}

					if (args.ExitThread()) { return; }

					// if we actually got something from the current server, report it back
					workerData = null;

					if (null != consolidatedClasses && 0 < consolidatedClasses.Count)
					{
                        if (null == workerData) { workerData = new WorkerData(); }
                        workerData.Classes = consolidatedClasses;
					}

					if (null != consolidatedAttributes && 0 < consolidatedAttributes.Count)
					{
						if (null == workerData) { workerData = new WorkerData(); }
						workerData.Attributes = consolidatedAttributes;
					}

					// Nothing is reported for a pass that has collected nothing so far.
					if (null != workerData)
					{
						// make the handoff
                        args.WorkOutput = workerData;

						try
						{
							if (null != args.ThreadSTAParent && null != args.ThreadSTAParent.ProgressSoFarDelegate)
							{
								// NOTE: The ProgressSoFar (calling BeginInvoke which and returning right away - so we can continue with searching)
								args.ThreadSTAParent.ProgressSoFarDelegate(args);
							}
						}
						catch (Exception) { }
					}
                }
            }
            finally
            {
                // WorkerCompleted is set on every exit path, early returns and exceptions
                // included.
                args.WorkerCompleted = true;
            }
        }

        private static GeneralSTAThread mGeneralSTAThread = null;

		// This method is called to receive chunks of data found by the Worker
		private void ProgressSoFar(GeneralSTAThread.WorkerArguments args)
		{
			// do not call it if the thread has been flagged to exit - worker might be still alive
			if (null == args) { return; }
			// The worker may still be running after an exit request, so output that arrives late
			// is dropped here.
			if (args.ExitThread()) { return; }

			try
			{
				WorkerData workerData = args.WorkOutput as WorkerData;
				if (null == workerData) { return; }

				ConcurrentBag<String> cClasses = workerData.Classes;
				List<String> pClasses = null;
				if (null != cClasses && 0 < cClasses.Count)
				{
					// The bags are copied into lists before the UI update.
					pClasses = new List<string>(cClasses.ToArray<String>());
				}
				if (args.ExitThread()) { return; }

				ConcurrentBag<String> cAttributed = workerData.Attributes;
				List<String> pAttributed = null;
				if (null != cAttributed && 0 < cAttributed.Count)
				{
					pAttributed = new List<string>(cAttributed.ToArray<String>());
				}
				if (args.ExitThread()) { return; }

				// Either list may be null when that kind of data is missing.
				UpdatePointData(pClasses, pAttributed);
			}
			catch (Exception) { }
		}

		// class holds a list of classes and attributes found by a service
		internal class WorkerData
		{
			public ConcurrentBag<string> Classes
			{
				get
				{
					return mClasses;
				}
				set
				{
					mClasses = value;
				}
			}
			public ConcurrentBag<string> Attributes
			{
				get
				{
					return mAttributes;
				}
				set
				{
					mAttributes = value;
				}
			}
            #region Data Members

			private ConcurrentBag<string> mClasses;
			private ConcurrentBag<string> mAttributes;

            #endregion	// Data Members
        }
        #region protected class SearchMenuEventArgs : EventArgs

        public class SearchMenuEventArgs : EventArgs
		{
			bool mHandled;

			public SearchMenuEventArgs()
			{
			}

			public bool Handled
			{
				get
				{
					return mHandled;
				}
				set
				{
					mHandled = value;
				}

			}
        }

        #endregion	// SearchMenuEventArgs

        #region protected class LocalizedComparer : IEqualityComparer<string>

        internal class LocalizedComparer : IEqualityComparer<string>
		{
			public bool Equals(string x, string y)
			{
				return string.Equals(x, y, StringComparison.CurrentCultureIgnoreCase);
			}

			public int GetHashCode(string obj)
			{
				string s = obj;
				// Null and empty strings share hash 0, which agrees with Equals.
				if (String.IsNullOrEmpty(s)) { return 0; }
				// The lower-casing uses the same culture as the case-insensitive Equals, so
				// strings that compare equal also get equal hash codes.
				return s.ToLower(System.Globalization.CultureInfo.CurrentCulture).GetHashCode();
			}
		}

        #endregion	// LocalizedComparer

        #region protected class NonLocalizedComparer : IEqualityComparer<string>

        internal class NonLocalizedComparer : IEqualityComparer<string>
		{
			public bool Equals(string x, string y)
			{
				return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(string obj)
			{
				string s = obj;
				if (String.IsNullOrEmpty(s)) { return 0; }
				// ToLower without a culture uses the current culture, while Equals is ordinal; for
				// a few letters the two can disagree.
				return s.ToLower().GetHashCode();
			}
		}

        #endregion	// NonLocalizedComparer

        #region protected class NameOf<T>

        internal class NameOf<T>
		{
			public static string Property<TProp>(Expression<Func<T, TProp>> expression)
			{
				MemberExpression body = expression.Body as MemberExpression;

				// A value-type property is wrapped in a conversion node, so the body is not a
				// MemberExpression and an empty string is returned.
				if (body == null) // body is null for value types
				{
					return String.Empty;
				}

				return body.Member.Name;
			}
		}

        #endregion	// NameOf

        #region protected class TextLocation

        internal class TextLocation
		{
			private string mCommand;
			private int mPosition;
		
			public string Command
			{
				get
				{
					return mCommand;
				}
				set
				{
					mCommand = value;
				}
			}
			
			public int Position
			{
				get
				{
					return mPosition;
				}
				set
				{
					mPosition = value;
				}
			}
			
			public TextLocation(string command, int position)
			{
				Command = command;
				Position = position;
			}
		}

		#endregion	// TextLocation

		#region protected class TextLocations : List<TextLocation>

		internal class TextLocations : List<TextLocation>
		{
			/// <summary>
			/// Returns the last matching index, or -1; FindByCommand returns the first.
			/// </summary>
			public int FindLastByCommand(string command)
			{
				if (String.IsNullOrEmpty(command)) { return -1; }

				int index = -1;
				int count = this.Count;
				for (int i = 0; i < count; ++i)
				{
					TextLocation tleft = this[i];
					if ((null != tleft) &&
						(String.Equals(tleft.Command, command, StringComparison.OrdinalIgnoreCase)))
					{
						index = i;
					}
				}
				return index;
			}

			public int FindByCommand(string command)
			{
				if (String.IsNullOrEmpty(command)) { return -1; }

				int count = this.Count;
				for (int i = 0; i < count; ++i)
				{
					TextLocation tleft = this[i];
					if ((null != tleft) &&
						(String.Equals(tleft.Command, command, StringComparison.OrdinalIgnoreCase)))
					{
						return i;
					}
				}
				return -1;
			}

			public int FindByCommandStartingWith(string command)
			{
				if (String.IsNullOrEmpty(command)) { return -1; }

				int count = this.Count;
				for (int i = 0; i < count; ++i)
				{
					TextLocation tleft = this[i];
					if ((null != tleft) &&
						(tleft.Command.StartsWith(command, StringComparison.OrdinalIgnoreCase)))
					{
						return i;
					}
				}
				return -1;
			}

			public int FindByPosition(int position)
			{
				int count = this.Count;
				for (int i = 0; i < count; ++i)
				{
					TextLocation tleft = this[i];
					if ((null != tleft) && (tleft.Position == position))
					{
						return i;
					}
				}
				return -1;
			}
		}

		#endregion	// TextLocations

		private delegate void SetQueryDelegate(string query);
		private delegate string GetQueryDelegate();

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFAdvancedSearchCtrl));
            this.afSimpleSearchInputCtrl = new OSIsoft.AF.UI.AFSimpleSearchInputCtrl();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnAddSearchCriteria = new OSIsoft.AF.UI.AFDropDownButtonCtrl();
            this.toolStripSeparatorSearchIdentity = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparatorSearchFields = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // afSimpleSearchInputCtrl
            // 
            resources.ApplyResources(this.afSimpleSearchInputCtrl, "afSimpleSearchInputCtrl");
            this.afSimpleSearchInputCtrl.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.afSimpleSearchInputCtrl.Name = "afSimpleSearchInputCtrl";
            this.afSimpleSearchInputCtrl.Opened = false;
            this.afSimpleSearchInputCtrl.ShowOpenCloseButton = true;
            this.afSimpleSearchInputCtrl.OpenCloseButtonClicked += new OSIsoft.AF.UI.AFSimpleSearchInputCtrl.ButtonClickedEventHandler(this.afSimpleSearchInputCtrl_OpenCloseButtonClicked);
            this.afSimpleSearchInputCtrl.SearchCleared += new OSIsoft.AF.UI.AFSimpleSearchInputCtrl.SearchClearedEventHandler(this.afSimpleSearchInputCtrl_SearchCleared);
            this.afSimpleSearchInputCtrl.SearchChanged += new OSIsoft.AF.UI.AFSimpleSearchInputCtrl.SearchChangedEventHandler(this.afSimpleSearchInputCtrl_SearchChanged);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            // 
            // btnAddSearchCriteria
            // 
            resources.ApplyResources(this.btnAddSearchCriteria, "btnAddSearchCriteria");
            this.btnAddSearchCriteria.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnAddSearchCriteria.BackColor = System.Drawing.Color.Transparent;
            this.btnAddSearchCriteria.Image = global::OSIsoft.AF.UI.Properties.Resources.FindCriteria;
            this.btnAddSearchCriteria.Name = "btnAddSearchCriteria";
            this.btnAddSearchCriteria.TransparentColor = System.Drawing.Color.Magenta;
            this.btnAddSearchCriteria.Paint += new System.Windows.Forms.PaintEventHandler(this.btnAddSearchCriteria_Paint);
            // 
            // toolStripSeparatorSearchIdentity
            // 
            this.toolStripSeparatorSearchIdentity.Name = "toolStripSeparatorSearchIdentity";
            resources.ApplyResources(this.toolStripSeparatorSearchIdentity, "toolStripSeparatorSearchIdentity");
            // 
            // toolStripSeparatorSearchFields
            // 
            this.toolStripSeparatorSearchFields.Name = "toolStripSeparatorSearchFields";
            resources.ApplyResources(this.toolStripSeparatorSearchFields, "toolStripSeparatorSearchFields");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // AFAdvancedSearchCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.afSimpleSearchInputCtrl);
            this.Controls.Add(this.btnAddSearchCriteria);
            this.MinimumSize = new System.Drawing.Size(40, 21);
            this.Name = "AFAdvancedSearchCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}

	#region protected class AFDropDownButtons : List<AFDropDownButtonCtrl>

	public class AFDropDownButtons : System.Collections.Generic.List<AFDropDownButtonCtrl>
	{
		public AFDropDownButtonCtrl FindDropDownButton(string name)
		{
			int index = FindDropDownButtonIndex(name);
			AFDropDownButtonCtrl afddButton = null;
			if (index >= 0) { afddButton = this[index]; }
			return afddButton;
		}

		public int FindDropDownButtonIndex(string name)
		{
			return FindDropDownButtonIndex(name, 0);
		}

		public int FindDropDownButtonIndex(string name, int startingIndex)
		{
			if (string.IsNullOrEmpty(name)) { return -1; }
			if (startingIndex < 0) { startingIndex = 0; }

			int index = -1;
			for (int i = startingIndex; i < this.Count; ++i)
			{
				if (AFDropDownButtons.MatchesName(this[i], name))
				{
					index = i;
					break;
				}
			}

			return index;
		}

		public static bool MatchesName(AFDropDownButtonCtrl dropdownButton, string name)
		{
			if (string.IsNullOrEmpty(name)) { return false; }
			// Names are compared with the current culture, ignoring case, unlike the ordinal
			// matching used for commands.
			if ((null != dropdownButton) && (string.Equals(dropdownButton.Name, name, StringComparison.CurrentCultureIgnoreCase)))
			{
				return true;
			}
			return false;
		}

		public int FindDropDownButtonCount(string name)
		{
			if (string.IsNullOrEmpty(name)) { return 0; }
			int count = 0;
			for (int i = 0; i < this.Count; ++i)
			{
				AFDropDownButtonCtrl b = this[i];
				// Only visible buttons are counted.
				if (MatchesName(b, name) && b.Visible)
				{
					++count;
				}
			}
			return count;
		}
	}

	#endregion	// AFDropDownButtons

	#region protected class AFCommandAction

	public class AFCommandAction
	{
		const string ksSpace = " ";
		/// <summary>
		/// The commands separator must stay a single character, since it is compared as a char when
		/// a space is added.
		/// </summary>
		const char kCommandsSeparator = ' ';	// NOTE keep it using ' ' (space), more operators than a single char are already added in the code
		const string kCommandActionSeparator = ":";
		const string kActionStart = "\"";
		const string kActionEnd = "\"";
		const string kAlternativeActionStart = "'";
		const string kAlternativeActionEnd = "'";
		 
		private string mCommand;
		private string mAction;
		private object mTag;

		public AFCommandAction(string command, string action)
		{
			Command = command;
			Action = action;
		}

		public string Command
		{
			set
			{
				// A single trailing colon is removed, so "Name:" and "Name" store the same
				// command.
				mCommand = RemoveCommandActionSeparator(value);
			}
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mCommand;
			}
		}
		public string Action
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mAction;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					mAction = AFCommandAction.RemoveActionBoundaries(value);
				}
				else
				{
					mAction = string.Empty;
				}
					
			}
		}

		public override string ToString()
		{
			// Null fields are turned into empty strings first, so the result always has the form
			// command:action.
			if (null == mCommand) { mCommand = string.Empty; }
			if (null == mAction) { mAction = string.Empty; }
			return string.Format("{0}{1}{2}", Command, AFCommandAction.CommandActionSeparator, Action);
		}

		private static string RemoveActionBoundaries(string value)
		{
			string s = string.Empty;
			if (!string.IsNullOrEmpty(value))
			{
				// Quotes are kept when the text is an attribute value query, so its inner quoting
				// survives.
				if ((value[0] == kActionStart[0]) && (value[value.Length - 1] == kActionEnd[0]) && !AFAdvancedSearchCtrl.IsAttributeValueQuery(value))
				{
					// The number of characters between the quotes; for "\"ab\"" it is 2. A bare
					// pair of quotes gives 0, and so an empty action.
					int last = (value.Length - (kActionStart.Length + kActionEnd.Length));
					if (0 < last)
					{
						s = value.Substring(1, last);
					}
					else
					{
						s = string.Empty;
					} 
				}
				else
				{
					s = value;
				}
			}

			return s;
		}

		public object Tag
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mTag;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				mTag = value;
			}
		}

		public static char CommandsSeparator
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kCommandsSeparator;
			}
		}
		public static string CommandActionSeparator
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kCommandActionSeparator;
			}
		}
		public static string ActionStart
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kActionStart;
			}
		}
		public static string ActionEnd
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kActionEnd;
			}
		}
		public static string AlternativeActionStart
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kAlternativeActionStart;
			}
		}
		public static string AlternativeActionEnd
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return kAlternativeActionEnd;
			}
		}

		// if command does not have a format, we will return a re-formatted string
		public static string GetFullCommandWithSeparator(string command)
		{
			if (string.IsNullOrEmpty(command)) { return string.Empty; }

			// get re-formatted command if original doesn't have enough information
			if (HasCommandFormat(command))
			{
				return command;
			}
			else
			{
				return (command + AFCommandAction.CommandActionSeparator);
			}
		}

		public static string RemoveCommandActionSeparator(string command)
		{
			if (String.IsNullOrEmpty(command)) { return command; }

			if (command[command.Length - 1] == AFCommandAction.CommandActionSeparator[0])
			{
				command = command.Substring(0, command.Length - AFCommandAction.CommandActionSeparator.Length);
			}

			return command;
		}

		public static bool HasCommandFormat(string command)
		{
			if (string.IsNullOrEmpty(command)) { return false; }

			return (command[command.Length - 1] == AFCommandAction.CommandActionSeparator[0]);
		}

		public static string GetSearchCommand(string command)
		{
			// e.g. translate Category to category:
			if (AFCommandAction.HasCommandFormat(command))
			{
				return command;
			}
			else
			{
				return DrawingHelper.StripAmpersand(command).Replace(ksSpace, String.Empty);
			}
		}

		public static string GetCommandActionForward(int startingIndex, string search, string command, out int commandStartingIndex)
		{
			commandStartingIndex = -1;

			if (string.IsNullOrEmpty(search)) { return string.Empty; }
			if (startingIndex >= search.Length) { return string.Empty; }
			// A negative start is clamped to 0; a start past the end returns an empty string
			// before this point.
			if (startingIndex < 0) { startingIndex = 0; }

			// prepare inputs
			command = GetSearchCommand(command);
			if (!HasCommandFormat(command))
			{
				command += AFCommandAction.CommandActionSeparator;
			}

			// Unlike GetCommandAction this takes the first match at or after startingIndex, with
			// no whole-word check, so "Name:" also matches inside "ElementName:".
			int index = search.IndexOf(command, startingIndex, StringComparison.OrdinalIgnoreCase);
			if (index < 0) { return string.Empty; }
			// As in GetCommandAction, a trailing command with nothing after it returns only the
			// command and leaves commandStartingIndex at -1.
			if ((index + command.Length) >= search.Length) { return command; }

			// we found the matching command, now find the action associated with it
			string substr = GetAction(search.Substring(index + command.Length));

			commandStartingIndex = index;
			string commAction = command + substr;

			// append space if there is none
			if (commAction[commAction.Length - 1] != AFCommandAction.CommandsSeparator)
			{
				commAction += AFCommandAction.CommandsSeparator.ToString();
			}

			// Trim the string (either from the left, or from the right) a chars defined in an input array.
			// If the array is "empty" or null, Trim the string from both sides, removing whitespace chars.
			if (!string.IsNullOrEmpty(commAction)) { commAction = commAction.Trim(); }
			return commAction;
		}

		public static string GetCommandAction(string search, string command, out int startingIndex)
		{
			startingIndex = -1;

			if (string.IsNullOrEmpty(search)) { return string.Empty; }

			// e.g. translate Category to category:
			command = GetSearchCommand(command);

			if (!HasCommandFormat(command))
			{
				command += AFCommandAction.CommandActionSeparator;
			}

			// Splitting on spaces ignores quoting, so a quoted action that holds spaces is matched
			// here only by its first token; the full action is rebuilt later by GetAction from the
			// original text.
			string[] splitAction = search.Split(" ".ToArray(), StringSplitOptions.RemoveEmptyEntries);
			if (null == splitAction || 0 == splitAction.Length) { return string.Empty; }

			string result = string.Empty;

			// NOTE: we need to go the reverse direction
			// the last command has the highest order in the text
			for (Int32 i = (splitAction.Length - 1); i >= 0; --i)
			{
				string s = splitAction[i];
				if (s.StartsWith(command, StringComparison.OrdinalIgnoreCase))
				{
					result = s;
					break;
				}
			}

			if (string.IsNullOrEmpty(result))
			{
				return string.Empty;
			}

			// May return -1 if there is no command with an action; for example:  Name:The Name Description
			// Also return -1 if we cannot match to the whole command - for example:
			// the keyword is "alert", and our search is "alert:"
			// (So, if it finds "Emergency_Alert", this is not a match.)
			int index = FindMatchingCommandIndex(search, result);
			if (index < 0) { return string.Empty; }

			// A command at the very end with no action after it returns only the command with its
			// separator, and startingIndex stays -1.
			if ((index + command.Length) >= search.Length) { return command; }

			// we found the matching command, now find the action associated with it
			string substr = GetAction(search.Substring(index + command.Length));

			startingIndex = index;
			string commAction = command + substr;

			// append space if there is none
			if (commAction[commAction.Length - 1] != AFCommandAction.CommandsSeparator)
			{
				commAction += AFCommandAction.CommandsSeparator.ToString();
			}

			// Trim the string (either from the left, or from the right) a chars defined in an input array.
			// If the array is "empty" or null, Trim the string from both sides, removing whitespace chars.
			if (!string.IsNullOrEmpty(commAction)) { commAction = commAction.Trim(); }
			return commAction;

		}

		private static int FindMatchingCommandIndex(string search, string command)
		{
			if (string.IsNullOrEmpty(search) || string.IsNullOrEmpty(command)) { return -1; }

			// The search walks backwards from the last occurrence, so the right-most whole-word
			// command wins, which matches the rule that later commands take priority.
			int index = search.LastIndexOf(command, StringComparison.OrdinalIgnoreCase);

			while (index >= 0)
			{
				if (index == 0)
				{
					return index;
				}
				else
				{
					// check if before this instance there is a delimiter
					int before = index - 1;
					// get only proceeding whitespaces in |search|

					if (Char.IsWhiteSpace(search[before]))
					{
						return index;
					}
					else
					{
						// cut off part of |search|
						search = search.Substring(0, index);
					}
				}

				// recalculate the index
				index = search.LastIndexOf(command, StringComparison.OrdinalIgnoreCase);
			} // while

			// no matches
			return -1;
		}

		public static string SplitCommandAction(string fullCommand, out string action)
		{
			return SplitCommandAction(fullCommand, out action, true);
		}

		public static string SplitCommandAction(string fullCommand, out string action, bool stripActionMarkers)
		{
			action = string.Empty;

			if (string.IsNullOrEmpty(fullCommand)) { return string.Empty; }

			// according to the IndexOf (start searching from the Left to Right on the string - return first character matching the input string),
			// we will always have the command. This is important, since the user can have "=" sign in the text: e.g., Description:"name =" 
			int index = fullCommand.IndexOf(CommandActionSeparator);
			// A missing separator, or one in the last position, means there is no action, so the
			// whole input comes back as the command and action stays empty.
			if ((index < 0) || (index >= (fullCommand.Length - 1))) { return fullCommand; }

			string realCommand = fullCommand.Substring(0, index).Trim();
			if (string.IsNullOrEmpty(realCommand)) { return fullCommand; }

			// Get all characters starting from "index + 1" to the right.
			// Eliminate "=" and whitespaces.
			action = fullCommand.Substring(index + 1).TrimStart(new char[] { '=' }).Trim();
			if (string.IsNullOrEmpty(action)) { return fullCommand; }

			// drop 1st and last chars:  "text" -> text
			if (stripActionMarkers)
			{
				action = StripActionMarkers(action);
			}
			// When no command can be split off the whole input is returned, but action may still
			// hold the trimmed text at that point.
			if (string.IsNullOrEmpty(action)) { return fullCommand; }

			return realCommand;
		}

		public static string GetAction(string containingAction)
		{
			if (string.IsNullOrEmpty(containingAction)) { return containingAction; }

			StringBuilder sb = new StringBuilder();
			// This default copies everything; it is kept only when a quote opens the text but no
			// closing quote follows.
			int howMuch = containingAction.Length - 1;

			// doing "Start|End" checking
			bool hasStart = containingAction.StartsWith(ActionStart, StringComparison.OrdinalIgnoreCase);
			if (hasStart)
			{
				int actionStartIndex = ActionStart.Length;
				if (actionStartIndex < containingAction.Length)
				{
					// The search starts right after the opening marker, so the opening quote can
					// never count as its own closing quote.
					int endIndex = containingAction.IndexOf(ActionEnd, actionStartIndex, StringComparison.OrdinalIgnoreCase);
					if (endIndex >= 0)
					{
						// we will be copying over end as well
						howMuch = endIndex + ActionEnd.Length;
					}
				}
			}
			else
			{
				bool hasAltStart = containingAction.StartsWith(AlternativeActionStart, StringComparison.OrdinalIgnoreCase);
				if (hasAltStart)
				{
					int actionStartIndex = AlternativeActionEnd.Length;
					if (actionStartIndex < containingAction.Length)
					{
						int endIndex = containingAction.IndexOf(AlternativeActionEnd, actionStartIndex, StringComparison.OrdinalIgnoreCase);
						if (endIndex >= 0)
						{
							// we will be copying over end as well
							howMuch = endIndex + AlternativeActionEnd.Length;
						}
					}
				}
				else
				{
					// find the first space
					howMuch = containingAction.IndexOf(' '.ToString(), StringComparison.OrdinalIgnoreCase);
					if (howMuch < 0)
					{
						// copy over the whole stuff
						howMuch = containingAction.Length - 1;
					}
				}
			}

			// The found end index can point past the last character when the closing marker is the
			// final character, so the copy length is clamped to the last valid index.
			if (howMuch >= containingAction.Length)
			{
				howMuch = containingAction.Length - 1;
			}

			// The loop bound is inclusive, so howMuch is a last index and not a length.
			for (int i = 0; i <= howMuch; ++i)
			{
				sb.Append(containingAction[i]);
			}

			string result = sb.ToString();

			// Trim the string (either from the left, or from the right) a chars defined in an input array.
			// If the array is "empty" or null, Trim the string from both sides, removing whitespace chars.
			if (!string.IsNullOrEmpty(result)) { result = result.Trim(); }
			return result;
		}

		private static string StripActionMarkers(string text, string actionStart, string actionEnd, ref bool containsAction)
		{
			containsAction = false;
			if (string.IsNullOrEmpty(text)) { return text; }

			if (string.IsNullOrEmpty(actionStart)) { return text; }
			if (string.IsNullOrEmpty(actionEnd)) { return text; }

			string textNew = null;
			bool starts = text.StartsWith(actionStart);

			if (starts)
			{
				// NOTE: if starts and ends -> remove it
				textNew = text.Substring(actionStart.Length);
			}

			// Only one closing quote may remain after the opening one is cut, so "a"b" is left
			// untouched; the length test keeps a lone quote pair, or a bare opening quote, from
			// being reduced to nothing.
			if (starts && textNew.EndsWith(actionEnd) && (textNew.IndexOf(actionEnd) == textNew.LastIndexOf(actionEnd)) && (textNew.Length > actionEnd.Length))
			{
				containsAction = true;
				textNew = textNew.Substring(0, (textNew.Length - actionEnd.Length));
			}

			// The text changes only when both markers were found; a string that opens with a quote
			// but never closes it is returned with its opening quote intact.
			if (containsAction)
			{
				text = textNew;
			}

			return text;
		}

		public static bool ContainsStartAndEndMarkers(string text, string start, string end)
		{
			// Trim is called before any null check, so the text must not be null.
			text = text.Trim();
			// A marker can't both open and close a string shorter than the two markers together;
			// for example a single quote character gives false.
			if (text.Length < (start.Length + end.Length)) { return false; }
			if (string.IsNullOrEmpty(text)) { return false; }
			if (string.IsNullOrEmpty(start)) { return false; }
			if (string.IsNullOrEmpty(end)) { return false; }

			return (text.StartsWith(start) && text.EndsWith(end));
		}

		public static bool EnclosedWithActionMarkers(string text)
		{
			if (string.IsNullOrEmpty(text)) { return false; }

			// NOTE: be careful here: even if it ends with "" (a match) - text can be |:""" sa(""n")| (missing beginning quote) - and it can cause an exception

			if (text.StartsWith(AFCommandAction.ActionStart) && text.EndsWith(AFCommandAction.ActionEnd))
			{
				return true;
			}
			else
			{
				// The alternative form checks the start marker at both ends; this works only while
				// the start and end markers are the same character.
				if (text.StartsWith(AFCommandAction.AlternativeActionStart) && text.EndsWith(AFCommandAction.AlternativeActionStart))
				{
					return true;
				}
			}

			return false;
		}

		internal static bool StartsWithActionMarkers(string text)
		{
			if (string.IsNullOrEmpty(text)) { return false; }

			if (text.StartsWith(AFCommandAction.ActionStart))
			{
				return true;
			}
			else
			{
				if (text.StartsWith(AFCommandAction.AlternativeActionStart))
				{
	
					return true;
				}
			}

			return false;
		}

		public static string StripActionMarkers(string text)
		{
			// Null or empty input comes back as an empty string, never as null.
			if (string.IsNullOrEmpty(text)) { return string.Empty; }

			bool containsAction = false;

			// default quotes: single
			text = StripActionMarkers(text, AFCommandAction.ActionStart, AFCommandAction.ActionEnd, ref containsAction);

			// Can't mix 'Name"
			if (!containsAction)
			{
				// NOTE: quotes right and left must match
				text = StripActionMarkers(text, AFCommandAction.AlternativeActionStart, AFCommandAction.AlternativeActionEnd, ref containsAction);
			}

			return text;
		}

		public static string GetActionOnly(string text, string searchCommand)
		{
			if (string.IsNullOrEmpty(text)) { return string.Empty; }

			if (string.IsNullOrEmpty(searchCommand)) { return text; }

			// get rid of the whitespaces at the front
			text = text.TrimStart(new char[] { });

			// NOTE: use OrdinalIgnoreCase to match commands then:
			if (text.StartsWith(searchCommand, StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(searchCommand.Length);

				// remove semicolon:
				if (text.StartsWith(AFCommandAction.CommandActionSeparator))
				{
					text = text.Substring(AFCommandAction.CommandActionSeparator.Length);
				}
			}

			// Trim the string (either from the left, or from the right) a chars defined in an input array.
			// If the array is "empty" or null, Trim the string from both sides, removing whitespace chars.
			// We need to do that before stripping markers from the text.
			text = text.Trim();
			text = AFCommandAction.StripActionMarkers(text);

			return text;
		}

	}

	#endregion	// AFCommandAction

	#region protected class AFCommandActionCollection : List<AFCommandAction>

	public class AFCommandActionCollection : System.Collections.Generic.List<AFCommandAction>
	{
		public AFCommandAction FindCommandAction(string command)
		{
			int index = FindCommandActionIndex(command);
			AFCommandAction c = null;
			if (index >= 0) { c = this[index]; }
			return c;
		}

		public int FindCommandActionIndex(string command)
		{
			return FindCommandActionIndex(command, 0);
		}

		public int FindCommandActionIndex(string command, int startingIndex)
		{
			if (string.IsNullOrEmpty(command)) { return -1; }

			// A trailing colon is removed here to match the way Command is stored by its setter.
			command = AFCommandAction.RemoveCommandActionSeparator(command);
			if (startingIndex < 0) { startingIndex = 0; }

			int index = -1;
			for (int i = startingIndex; i < this.Count; ++i)
			{
				AFCommandAction ko = this[i];
				// NOTE: Ignore case: convert to uppercase, and do a straight compare
				if ((null != ko) && (string.Equals(ko.Command, command, StringComparison.OrdinalIgnoreCase)))
				{
					index = i;
					break;
				}
			}

			return index;
		}
	}

	#endregion	// AFCommandActionCollection

	#region protected class ValueOperation

	public class AFValueOperation
	{
		bool mValidOperator;
		string mLeftOperand;
		string mRightOperand;
		OSIsoft.AF.Search.AFSearchOperator mTheOperator;

		public AFValueOperation(OSIsoft.AF.Search.AFSearchOperator theOperator, string leftOperand, string rightOperand)
		{
			TheOperator = theOperator;
			LeftOperand = leftOperand;
			RightOperand = rightOperand;
		}

		public string LeftOperand
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mLeftOperand; }
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				mLeftOperand = value;
			}
		}
		public string RightOperand
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mRightOperand; }
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				mRightOperand = value;
			}
		}
		public OSIsoft.AF.Search.AFSearchOperator TheOperator
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mTheOperator; }
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				mTheOperator = value;
				// Setting any operator, the default value included, marks it valid; only the
				// ValidOperator setter can mark it invalid again.
				mValidOperator = true;
			}
		}
		public bool ValidOperator
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return mValidOperator; }
			[System.Diagnostics.DebuggerStepThrough]
			set
			{
				mValidOperator = value;
			}
		}
	}

	#endregion	// AFValueOperation

	#region public class ParsingErrorEventArgs : EventArgs

	public class ParsingErrorEventArgs : EventArgs
	{
		string mErrorMessage;

		public ParsingErrorEventArgs(string errorMessage)
		{
			ErrorMessage = errorMessage;
		}

		public string ErrorMessage
		{
			get
			{
				return mErrorMessage;
			}
			set
			{
				mErrorMessage = value;
			}
		}
	}

	#endregion	// ParsingErrorEventArgs
}

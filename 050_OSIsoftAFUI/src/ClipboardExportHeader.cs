/*
 * Writes and reads the text header that comes before exported object paths on the clipboard.
 * ToString emits "[", ksMagicNumber, then semicolon-separated key=value fields, then "[END]".
 * GetHeaderFields splits the text at the first "[END]", checks the magic token, and gathers the
 * object paths that follow the marker. InitializeExport resets the state, then sends each field to
 * a setter chosen by its key prefix. Name fields are resolved through AFHelper, and the database
 * lookup reads the PISystem already set, so the system field must be handled before the database
 * field.
 */
using System;
using OSIsoft.AF.Asset;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Holds one header's values; the constructor fills them for writing and InitializeExport fills
	/// them from clipboard text.
	/// </summary>
	internal class ClipboardExportHeader
	{
		/// <summary>
		/// Marks text as a header: GetHeaderFields accepts the text only when the first token,
		/// minus its leading "[", equals this value.
		/// </summary>
		protected const string ksMagicNumber = "E72FA8C3-933D-4a74-AA5E-22C7F60F0476";
		/// <summary>
		/// Written for a null system or database; the setters skip it, leaving the property as it
		/// was.
		/// </summary>
		protected const string ksUnspecified = "*";
		protected const string ksSystem = "PISystem";
		protected const string ksDatabase = "AFDatabase";
		protected const string ksParent = "Parent";
		protected const string ksIdentity = "AFIdentity";
		protected const string ksElementType = "AFElementType";
		protected const string ksCount = "Count";
		protected const string ksFieldSeparator = ";";
		protected const string ksAssignmentOperator = "=";
		protected const string ksHeaderStart = "[";
		protected const string ksHeaderEnd = "[END]";
		protected const string ksUsesPersistStrings = "UsesPersistStrings";
		/// <summary>
		/// Written when the parent has no persisted string; SetParent skips it case-insensitively.
		/// </summary>
		protected const string ksEmptyParent = "NULL";

		protected StringList mPaths;
		protected PISystem mPISystem;
		protected AFDatabase mDatabase;
		protected AFObject mParent;
		protected AFIdentity mIdentity;
		protected int mCount;
		protected bool mUsesPersistString;
		/// <summary>
		/// Cache for PersistedParent, filled on first use from Parent.
		/// </summary>
		protected string mPersistedParent;
		protected AFElementType mAFElementType;

		public ClipboardExportHeader()
		{}

		/// <summary>
		/// Sets every value needed by ToString; Paths is not set here.
		/// </summary>
		public ClipboardExportHeader(PISystem afSystem, AFDatabase database, AFObject parent, AFIdentity identity, AFElementType elementType, int count, bool bUsesPersistStrings)
		{
			this.PISystem = afSystem;
			this.AFDatabase = database;
			this.Parent = parent;
			this.AFIdentity = identity;
			this.AFElementType = elementType;
			this.Count = count;
			this.UsesPersistString = bUsesPersistStrings;
		}


		/// <summary>
		/// For example, it gives "[" + ksMagicNumber +
		/// ";PISystem=S1;AFDatabase=*;AFIdentity=3;Count=2;UsesPersistStrings=True;Parent=NULL;AFElementType=0[END]";
		/// the bool is written as True or False, which bool.TryParse reads back.
		/// </summary>
		public override string ToString()
		{
			string persistedParent = this.PersistedParent;
			if (String.IsNullOrEmpty(persistedParent))
				persistedParent = ksEmptyParent;

			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			// Enums are written as integers so ConvertToInt can parse them back.
			int idVal = (int) this.AFIdentity;
			int eVal = (int) this.AFElementType;

			// Argument {2} is the separator and {3} is "="; each "{2}{key}{3}{value}" group adds
			// ";key=value", and the system group has no leading separator because {2} already
			// follows the magic value.
			builder.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}{2}{4}{3}{5}{2}{6}{3}{7}{2}{8}{3}{9}{2}{10}{3}{11}{2}{12}{3}{13}{2}{14}{3}{15}{2}{16}{3}{17}{18}",
				ClipboardExportHeader.ksHeaderStart, ClipboardExportHeader.ksMagicNumber,
				ClipboardExportHeader.ksFieldSeparator,
				ClipboardExportHeader.ksAssignmentOperator,
				ClipboardExportHeader.ksSystem, (this.PISystem != null) ? this.PISystem.Name : ClipboardExportHeader.ksUnspecified,
				ClipboardExportHeader.ksDatabase, (this.AFDatabase != null) ? this.AFDatabase.Name : ClipboardExportHeader.ksUnspecified,
				ClipboardExportHeader.ksIdentity, idVal,
				ClipboardExportHeader.ksCount, this.Count,
				ClipboardExportHeader.ksUsesPersistStrings, this.UsesPersistString,
				ClipboardExportHeader.ksParent, persistedParent,
				ClipboardExportHeader.ksElementType, eVal,
				ClipboardExportHeader.ksHeaderEnd);

			return builder.ToString();
		}

		/// <summary>
		/// Returns the persisted Parent, or an empty string when Parent is null or persists to
		/// nothing.
		/// </summary>
		protected string PersistedParent
		{
			get
			{
				// Once a string is cached, it is returned even if Parent is changed later.
				if (mPersistedParent != null)
					return mPersistedParent;
				if (this.Parent != null)	
					mPersistedParent = AFHelper.AFPersist(this.Parent);
				
				if (!string.IsNullOrEmpty(mPersistedParent))
					return mPersistedParent;

				return String.Empty;
			}
		}

		protected void SetPISystem(string assignment)
		{
			if (!String.IsNullOrEmpty(assignment))
			{
				int nIndex = assignment.IndexOf(ClipboardExportHeader.ksAssignmentOperator);
				if (nIndex >= 0)
				{
					// The pre-increment skips the "=", so everything after the first "=" is kept,
					// including any further "=".
					string persistedPI = assignment.Substring(++nIndex);
					if (!String.IsNullOrEmpty(persistedPI) && !String.Equals(persistedPI, ClipboardExportHeader.ksUnspecified, StringComparison.CurrentCultureIgnoreCase))
						this.PISystem = AFHelper.FindPISystem(persistedPI);
				}
			}
		}

		protected void SetAFDatabase(string assignment)
		{
			if (!String.IsNullOrEmpty(assignment))
			{
				int nIndex = assignment.IndexOf(ClipboardExportHeader.ksAssignmentOperator);
				if (nIndex >= 0)
				{
					string persistedDatabase = assignment.Substring(++nIndex);
					if (!String.IsNullOrEmpty(persistedDatabase) && !String.Equals(persistedDatabase, ClipboardExportHeader.ksUnspecified, StringComparison.CurrentCultureIgnoreCase))
						this.AFDatabase = AFHelper.FindAFDatabase(this.PISystem, persistedDatabase);
				}
			}
		}

		protected void SetParent(string assignment)
		{
			if (!String.IsNullOrEmpty(assignment))
			{
				int nIndex = assignment.IndexOf(ClipboardExportHeader.ksAssignmentOperator);
				if (nIndex >= 0)
				{
					string persistedParent = assignment.Substring(++nIndex);
					if (!String.IsNullOrEmpty(persistedParent) && !String.Equals(persistedParent, ClipboardExportHeader.ksEmptyParent, StringComparison.CurrentCultureIgnoreCase))
						this.Parent = AFHelper.AFRestore(persistedParent) as AFObject;
				}
			}
		}

		protected string[] GetHeaderFields(string clipboard)
		{
			// Also stores the parsed paths in mPaths as a side effect.
			return GetHeaderFields(clipboard, out mPaths);
		}

		protected string[] GetHeaderFields(string clipboard, out StringList objectPaths)
		{
			// objectPaths is always a new list, even when null is returned.
			objectPaths = new StringList();
			if (!String.IsNullOrEmpty(clipboard))
			{
				clipboard = clipboard.Trim();
				string strHeader = null;
				// Only the first "[END]" splits the text; text after it is treated as object
				// paths.
				int nIndex = clipboard.IndexOf(ClipboardExportHeader.ksHeaderEnd, StringComparison.CurrentCulture);
				if (nIndex < 0)
					return null;
				
				string[] strHeaders = new string[2]
				{
					clipboard.Substring(0, nIndex),
					clipboard.Substring(nIndex + ClipboardExportHeader.ksHeaderEnd.Length)
				};

				string strObjectPaths = null;
				if (strHeaders != null && strHeaders.Length > 0)
				{
					strHeader = strHeaders[0];
					for (int i=1; i < strHeaders.Length; i++) 
						strObjectPaths+=strHeaders[i];
				}
				else
					strHeader = clipboard;
					
				if (!String.IsNullOrEmpty(strHeader))
				{
					string[] tokens = strHeader.Split(ClipboardExportHeader.ksFieldSeparator.ToCharArray());
					
					// Substring(1) drops the leading "[" from the first token before it is
					// compared with the magic value.
					if (tokens != null && tokens.Length > 0 && String.Equals(tokens[0].Substring(1), ClipboardExportHeader.ksMagicNumber, StringComparison.CurrentCulture)) 
					{
						if (!String.IsNullOrEmpty(strObjectPaths))
						{
							// Splits on each character of ClipboardHelper.ObjectSeparator; empty
							// pieces are dropped below.
							string [] paths = strObjectPaths.Split(ClipboardHelper.ObjectSeparator.ToCharArray());
							if (paths != null && paths.Length > 0)
							{
								for (int i=0; i < paths.Length; i++) 
								{
									string strPath = paths[i];
									if (!String.IsNullOrEmpty(strPath))
									{
										objectPaths.Add(strPath);
									}
								}
							}
						}

						// The returned tokens still include the magic token at index 0, so callers
						// start at index 1.
						return tokens;
					}
				}
			}

			return null;
		}

		internal bool UsesPersistString
		{
			get { return this.mUsesPersistString; }
			set { this.mUsesPersistString = value; }
		}

		internal StringList Paths
		{
			get { return this.mPaths; }
			set { this.mPaths = value; }
		}

		internal OSIsoft.AF.AFIdentity GetAFIdentityInHeader(string clipboard)
		{
			// Stays the default value when no identity field is found or the header is invalid.
			OSIsoft.AF.AFIdentity identity = default(OSIsoft.AF.AFIdentity);
			string[] headerFields = GetHeaderFields(clipboard);
			if (headerFields != null && headerFields.Length > 0) 
			{
				for (int i=1; i < headerFields.Length; i++)
				{
					if (headerFields[i].StartsWith(ksIdentity, StringComparison.Ordinal))
					{
						// For example, "AFIdentity=5" gives 5, and a field that does not parse
						// gives 0.
						identity = (OSIsoft.AF.AFIdentity) ConvertToInt(headerFields[i], 0);
						break;
					}
				}
			}

			return identity;
		}

		internal void InitializeExport(string clipboard)
		{
			// Absent fields keep these defaults. Parent and UsesPersistString are not reset, so
			// they keep earlier values when their fields are missing.
			this.PISystem = null;
			this.AFDatabase = null;
			this.AFIdentity = default(OSIsoft.AF.AFIdentity);
			this.AFElementType = default(AFElementType);
			this.Count = 0;

			string[] headerFields = GetHeaderFields(clipboard);
			if (headerFields != null && headerFields.Length > 0) 
			{
				for (int i=1; i < headerFields.Length; i++)
				{
					// Fields are matched by ordinal key prefix in this order, so any new key that
					// starts with an existing key must be checked before it.
					if (headerFields[i].StartsWith(ksSystem, StringComparison.Ordinal))
						this.SetPISystem(headerFields[i]);
					else if (headerFields[i].StartsWith(ksDatabase, StringComparison.Ordinal))
						this.SetAFDatabase(headerFields[i]);
					else if (headerFields[i].StartsWith(ksIdentity, StringComparison.Ordinal))
						this.AFIdentity = (OSIsoft.AF.AFIdentity) ConvertToInt(headerFields[i], 0);
					else if (headerFields[i].StartsWith(ksCount, StringComparison.Ordinal))
						this.Count = ConvertToInt(headerFields[i], 0);
					else if (headerFields[i].StartsWith(ksUsesPersistStrings, StringComparison.Ordinal))
						this.UsesPersistString = ConvertToBoolean(headerFields[i], true);
					else if (headerFields[i].StartsWith(ksParent, StringComparison.Ordinal))
						this.SetParent(headerFields[i]);
					else if (headerFields[i].StartsWith(ksElementType, StringComparison.Ordinal))
						this.AFElementType = (AFElementType) ConvertToInt(headerFields[i], 0);
				}
			}
		}

		protected int ConvertToInt(string assignment, int defaultValue)
		{
			if (String.IsNullOrEmpty(assignment))
				return defaultValue;

			// Requires exactly two parts: "Count=3" gives 3, while "Count=" and "Count=1=2" give
			// defaultValue.
			string[] assignments = assignment.Split(ClipboardExportHeader.ksAssignmentOperator.ToCharArray());
			string val = null;
			if (assignments.Length == 2)
			{
				val = assignments[1];
			}
			if (String.IsNullOrEmpty(val))
				return defaultValue;

			int rc = defaultValue;
			// TryParse sets rc to 0 on failure, so defaultValue is assigned again.
			if (!int.TryParse(val, out rc))
				rc = defaultValue;

			return rc;
		}

		protected bool ConvertToBoolean(string assignment, bool defaultValue)
		{
			if (String.IsNullOrEmpty(assignment))
				return defaultValue;

			// Same two-part rule as ConvertToInt; "UsesPersistStrings=True" gives true, and
			// bool.TryParse ignores case.
			string[] assignments = assignment.Split(ClipboardExportHeader.ksAssignmentOperator.ToCharArray());
			string val = null;
			if (assignments.Length == 2)
			{
				val = assignments[1];
			}
			if (String.IsNullOrEmpty(val))
				return defaultValue;

			bool rc = defaultValue;
			if (!bool.TryParse(val, out rc))
				rc = defaultValue;

			return rc;
		}

		internal PISystem PISystem
		{
			get { return mPISystem; }
			set { mPISystem = value; }
		}

		internal AFDatabase AFDatabase
		{
			get { return mDatabase; }
			set { mDatabase = value; }
		}

		internal AFObject Parent
		{
			get { return mParent; }
			set { mParent = value; }
		}

		internal OSIsoft.AF.AFIdentity AFIdentity
		{
			get { return mIdentity; }
			set { mIdentity = value; }
		}

		internal int Count
		{
			get { return mCount; }
			set { mCount = value;  }
		}

		internal AFElementType AFElementType
		{
			get { return mAFElementType; }
			set { mAFElementType = value; }
		}
	}
}

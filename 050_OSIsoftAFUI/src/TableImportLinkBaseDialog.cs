/*
 * Builds a base form for dialogs that import or link a table, turning a connection string and a
 * source command into an IDbDataAdapter and filling a DataTable from it. GetImportedDataTable is
 * the main path. It refuses commands that carry @ parameters, swaps the password placeholder for a
 * prompted password, builds an adapter when none is usable, fills schema then rows for OLE DB,
 * ODBC or SQL Server adapters, and passes the result to ConvertTableToLocalTime. Instance members
 * keep the table, the filled data and the persisted connection string. They also drive the COM
 * data link dialogs that create or edit an ADO connection string, masking the password with the
 * same placeholder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ADODB;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// ConnectionString and SourceString return null in this class, so DataAdapter yields null
    /// unless a derived dialog overrides both with non-empty values.
    /// </summary>
    internal class TableImportLinkBaseDialog : AFFormBase
    {
        public TableImportLinkBaseDialog()
        {

        }

        /// <summary>
        /// Hidden from the designer and property grid. DataAdapter reads this table and its
        /// TableConnection, so it must be set before DataAdapter is used.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public Asset.AFTable AFTable
        {
            get { return mAFTable; }
            set { mAFTable = value; }
        }

        /// <summary>
        /// Holds a filled table for the dialog; this class only stores it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public DataTable DataTable
        {
            get { return mDataTable; }
            set { mDataTable = value; }
        }

        /// <summary>
        /// Set by UpdateConnectionString before the connection is opened, and read by PromptEdit to
        /// seed the edit dialog.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string PersistedConnectionString
        {
            get { return mPersistedConnectionString; }
            set { mPersistedConnectionString = value; }
        }

        /// <summary>
        /// The connection string for this table connection.
        /// </summary>        
        [DefaultValue("")]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The current connection string.")]
        [Category("AF")]
        [Localizable(true)]
        public virtual string ConnectionString
        {
            // Returns null here, which makes DataAdapter return null; the setter discards its
            // value.
            get
            {
                return null;
            }
            set { }
        }

        /// <summary>
        /// The source returns the table or select query to be
        /// returned when connecting to a table. 
        /// </summary>
        [DefaultValue("")]
        [Bindable(false)]
        [Browsable(true)]
        [Description("The current source string.")]
        [Category("AF")]
        [Localizable(true)]
        public virtual string SourceString
        {
            // Returns null here like ConnectionString; derived dialogs supply the real query or
            // table name.
            get
            {
                return null;
            }
            set { }
        }

        #region	 static methods

        /// <summary>
        /// Entry point without a table; null is forwarded, so the adapter is built from the two
        /// strings alone.
        /// </summary>
        public static IDbDataAdapter GetDataAdapter(string connectionString, string sourceString)
        {
            return GetDataAdapter(null, connectionString, sourceString);
        }

        static IDbDataAdapter GetDataAdapter(Asset.AFTable table, string connectionString, string sourceString)
        {
            return Asset.AFTableConnection.GetDataAdapter(table, connectionString, sourceString);
        }

        /// <summary>
        /// Imports a table
        /// </summary>
        public static DataTable GetImportedDataTable(Asset.AFTable aftable, IDbDataAdapter adapter, string connectionString, string sourceString)
        {
            // With a null window and a null password, a placeholder in the connection string
            // triggers a prompt with no owner window, and the entered password is not passed back
            // to the caller.
            string password = null;
            return GetImportedDataTable(null, aftable, adapter, connectionString, sourceString, ref password);
        }

        /// <summary>
        /// Returns -1 if not found or string passed in is empty.
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        protected static int IndexOfPassword(string connectionString)
        {
            // Null and empty both give -1, so callers can test the result against zero without a
            // separate null check.
            if (string.IsNullOrEmpty(connectionString))
                return -1;
            // Ordinal search for the literal placeholder; for "Pwd=<PASSWORD>;" the result is 4.
            return connectionString.IndexOf(kPassword, StringComparison.Ordinal);
        }

        internal static bool CommandHasParameters(string command)
        {
            if (string.IsNullOrEmpty(command))
                return false;

            // The Contains test skips the character scan when the command has no marker at all.
            if (!(command.Contains(parameterMarkerString)))
                return false;

            // A marker inside an identifier does not count, so "a@b" yields no names and the
            // result is false.
            return (GetParameterNameListFromCommand(command).Count > 0);
        }

        internal static List<string> GetParameterNameListFromCommand(string command)
        {
            // See DataColumn.Expression and DataTable.Select(string filterExpression)
            // Basic syntax for a column referece in a Query string:
            //  paramName
            //  [paramName]
            //  'paramName'
            //
            List<string> output = new List<string>();

            if (!string.IsNullOrEmpty(command) && command.Contains(parameterMarkerString))
            {
                // have to scan the command text until we find the @xxx names.
                char[] chars = command.ToCharArray();
                int count = chars.Length;

                // addingToParameter is true while the characters after a marker are being gathered
                // into paramSB; each name keeps its leading @.
                bool addingToParameter = false;
                StringBuilder paramSB = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    char c = chars[i];
                    if (c == parameterMarker)
                    {
                        // A marker starts a name only at the start of the text or after a
                        // character that is not a letter, digit, '[', quote or '.'. So "x@y" and
                        // "[@p" are treated as ordinary text.
                        if (i <= 0 ||
                            (!char.IsLetterOrDigit(chars[i - 1]) &&
                            chars[i - 1] != '[' &&
                            chars[i - 1] != '\'' &&
                            chars[i - 1] != '.'))
                        {
                            // Two markers in a row, as in "@@x", throw InvalidExpressionException
                            // because a name is still open when the second one arrives.
                            if (addingToParameter)
                                throw new InvalidExpressionException();
                            addingToParameter = true;
                            paramSB.Append(c);
                            continue;
                        }
                    }
                    if (addingToParameter)
                    {
                        // A name ends at the first character that is not a letter or digit, which
                        // is left out, or at the last character of the text, which is kept only if
                        // it is a letter or digit. "id = @id AND x = @x" gives "@id" and "@x", and
                        // "@my_id" gives "@my". A marker that is the final character adds nothing.
                        bool lastChar = (i == (count - 1));
                        bool isLetterOrDigit = char.IsLetterOrDigit(c);
                        if (!isLetterOrDigit || lastChar)
                        {
                            addingToParameter = false;
                            if (isLetterOrDigit && lastChar)
                                paramSB.Append(c);

                            string name = paramSB.ToString();
                            // Duplicates are dropped, so "@a = @a" yields a single entry.
                            if (!output.Contains(name))
                                output.Add(name);

                            paramSB = new StringBuilder();
                        }
                        else
                        {
                            paramSB.Append(c);
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Returns null for an invalid table, for a table with parameters, or for a source command
        /// with @ parameters, since no parameter values are bound here. Through the ref password a
        /// caller can supply a value to skip the prompt and receives any value entered.
        /// </summary>
        public static DataTable GetImportedDataTable(IWin32Window window, Asset.AFTable aftable, IDbDataAdapter adapter, string connectionString, string sourceString, ref string password)
        {
            if (!AFValid(aftable))
                return null;
            if (aftable.HasParameters)
                return null;
            if (CommandHasParameters(sourceString))
                return null;

            DataTable table = null;
            // The prompt appears only while the connection string still holds the placeholder.
            if (IndexOfPassword(connectionString) >= 0)
            {
                string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_EnterPassword, AFHelper.GetName(aftable));
                if (password == null)
                {
                    password = AFOperations.GetPassword(window, title);
                }
                // A null from GetPassword leaves the placeholder in place and keeps the caller's
                // adapter.
                if (password != null)
                {
                    // A password with leading or trailing spaces, or an empty one, is wrapped in
                    // double quotes, so " pw" becomes "\" pw\"" and its spaces stay part of the
                    // value.
                    if ((password.Trim().Length != password.Length) || string.IsNullOrEmpty(password))
                    {
                        password = string.Format(CultureInfo.CurrentCulture, kQuotesFormat, password);
                    }
                    connectionString = connectionString.Replace(kPassword, password);
                    // Dropping the adapter forces the rebuild below, which uses the substituted
                    // connection string.
                    adapter = null;
                }
            }

            // If the adapter is null we are hoping this is a static call
            if (adapter == null)
            {
                // The table argument is null here, so the adapter depends only on the two strings.
                adapter = Asset.AFTableConnection.GetDataAdapter(null, connectionString, sourceString);
            }
            if (adapter != null)
            {
                // Each provider follows the same order. FillSchema runs first so columns and types
                // come from the source, AFTable.InitializeDataTable is applied to the schema-only
                // table, and Fill then loads rows. Any other adapter type leaves the result null.
                if (adapter is OleDbDataAdapter)
                {
                    table = new DataTable();
                    // The locale is set before filling, so string comparison and sorting inside
                    // the table follow the current culture.
                    table.Locale = CultureInfo.CurrentCulture;
                    OleDbDataAdapter oleDbAdapter = adapter as OleDbDataAdapter;
                    oleDbAdapter.FillSchema(table, SchemaType.Source);
                    Asset.AFTable.InitializeDataTable(aftable, table);
                    oleDbAdapter.Fill(table);
                    if (aftable.ConvertToLocalTime)
                    {
                        table = ConvertTableToLocalTime(aftable, table);
                    }
                }
                else if (adapter is System.Data.Odbc.OdbcDataAdapter)
                {
                    System.Data.Odbc.OdbcDataAdapter OdbcDataAdapter = adapter as System.Data.Odbc.OdbcDataAdapter;

                    // Update the connection to make sure we're using the connection we think we are 
                    System.Data.Odbc.OdbcConnection Connection = OdbcDataAdapter.SelectCommand.Connection;
                    // With no connection on the select command, a new connection and adapter are
                    // built from the possibly substituted strings.
                    if (Connection == null)
                    {
                        Connection = new System.Data.Odbc.OdbcConnection(connectionString);
                        OdbcDataAdapter = new System.Data.Odbc.OdbcDataAdapter(sourceString, Connection);
                    }

                    // Only open the connection if it is not already open.
                    // There are bug issues in the fill method when it tries 
                    // to reopen an open connection.
                    bool openedHere = false;
                    if (OdbcDataAdapter.SelectCommand.Connection != null)
                    {
                        // Fill leaves a connection that it did not open in the state it found it,
                        // so a connection opened here is closed once the table is filled.
                        if ((Connection.State & System.Data.ConnectionState.Open) == 0)
                        {
                            Connection.Open();
                            openedHere = true;
                        }
                    }

                    table = new DataTable();
                    table.Locale = CultureInfo.CurrentCulture;
                    try
                    {
                        OdbcDataAdapter.FillSchema(table, SchemaType.Source);
                        Asset.AFTable.InitializeDataTable(aftable, table);
                        OdbcDataAdapter.Fill(table);
                    }
                    finally
                    {
                        if (openedHere)
                            Connection.Close();
                    }
                    if (aftable.ConvertToLocalTime)
                    {
                        table = ConvertTableToLocalTime(aftable, table);
                    }
                }
                else if (adapter is System.Data.SqlClient.SqlDataAdapter)
                {
                    table = new DataTable();
                    table.Locale = CultureInfo.CurrentCulture;
                    System.Data.SqlClient.SqlDataAdapter sqlAdapter = adapter as System.Data.SqlClient.SqlDataAdapter;
                    sqlAdapter.FillSchema(table, SchemaType.Source);
                    Asset.AFTable.InitializeDataTable(aftable, table);
                    sqlAdapter.Fill(table);
                    if (aftable.ConvertToLocalTime)
                    {
                        table = ConvertTableToLocalTime(aftable, table);
                    }
                }
            }
            // Null when no adapter could be made or when its type is none of the three handled.
            return table;
        }
        #endregion

        /// <summary>
        /// The data adapter that will be used for connecting to the database
        /// with the correct connection string and source string.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public IDbDataAdapter DataAdapter
        {
            get
            {
                // Null unless both ConnectionString and SourceString are non-empty.
                IDbDataAdapter dataAdapter = null;
                if (!String.IsNullOrEmpty(ConnectionString) && !String.IsNullOrEmpty(SourceString))
                {

                    // When AFHelper.SupportsFeature reports TableCheckoutDataSource and the table
                    // has a TableConnection, its ReferenceConnection replaces the dialog's
                    // connection string. The source string always comes from the dialog.
                    if (AFHelper.SupportsFeature(this.AFTable, PISystemFeatures.TableCheckoutDataSource) &&  AFTable.TableConnection != null)
                    {
                        dataAdapter = Asset.AFTableConnection.GetDataAdapter(AFTable, AFTable.TableConnection.ReferenceConnection, SourceString);
                    }
                    else
                    {
                        dataAdapter = Asset.AFTableConnection.GetDataAdapter(AFTable, ConnectionString, SourceString);
                    }

                }
                return dataAdapter;
            }
        }

        /// <summary>
        /// Returns the original table when nothing needs converting. Otherwise it returns a new
        /// table with the same schema, in which DateTime columns without their own time zone are
        /// moved from the AF table's time zone to the machine's local time.
        /// </summary>
        internal static System.Data.DataTable ConvertTableToLocalTime (Asset.AFTable afTable, System.Data.DataTable originalTable)
        {
            // Has no chance to be updated
            if (!afTable.ConvertToLocalTime || afTable.TimeZone == null)
            {
                return originalTable;
            }

            // mapColumns[i] marks the columns to convert; a column with a TimeZone extended
            // property keeps its values.
            bool[] mapColumns = new bool[originalTable.Columns.Count];
            bool needToConvert = false;
            for (int i = 0; i < originalTable.Columns.Count; i++)
            {
                DataColumn col = originalTable.Columns[i];
                bool convertThis = col.DataType == typeof(DateTime) && GetColumnTimeZone(afTable, col.ColumnName) == null;
                mapColumns[i] = convertThis;
                if (convertThis)
                {
                    needToConvert = true;
                }
            }

            // No columns should be updated
            if (!needToConvert)
            {
                return originalTable;
            }

            // Clone copies only the schema, so the rows are rebuilt one by one below.
            DataTable updatedTable = originalTable.Clone();
            foreach (DataRow row in originalTable.Rows)
            {
                object[] rowObjects = row.ItemArray;

                for (int i = 0; i < rowObjects.Length; i++)
                {
                    // DBNull values fail the DateTime test and pass through unchanged.
                    if (mapColumns[i] && rowObjects[i] is DateTime)
                    {
                        DateTime dt = (DateTime)rowObjects[i];
                        // the AFTable ConvertToLocalTime method checks that the time kind is utc.
                        // In the instance that a null column in a DateTime column is passed,
                        // it is possible to have the kind to be unspecified, and it will be 
                        // necessary to use SpecifyKind instead.
                        if (dt.Kind != DateTimeKind.Utc)
                        {
                            // A value not marked Utc is read as a time in the table's zone and
                            // moved to UTC. For example, 10:00 in a UTC+2 zone becomes 08:00 UTC,
                            // and ToLocalTime then gives 03:00 on a UTC-5 machine.
                            dt = afTable.TimeZone.ToUniversalTime(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified));
                        }
                        rowObjects[i] = dt.ToLocalTime();
                    }
                }

                DataRow newRow = updatedTable.NewRow();
                newRow.ItemArray = rowObjects;
                updatedTable.Rows.Add(newRow);
            }

            return updatedTable;
        }

        /// <summary>
        /// The column's TimeZone extended property may hold a zone name, which is resolved with
        /// AFTimeZone.FromName, or an AFTimeZone itself. Any other value, or null, gives null.
        /// </summary>
        protected static OSIsoft.AF.Time.AFTimeZone GetColumnTimeZone(Asset.AFTable table, string colName)
        {
            // Check for time zone
            if (!AFValid(table))
                return null;
            object obj = table.GetExtendedProperty(colName, "TimeZone");
            string tzName = obj as string;
            if (tzName != null)
            {
                return AFTimeZone.FromName(tzName);
            }
            return obj as AFTimeZone;
        }

        /// <summary>
        /// Masks the password found by FindPassword with the placeholder and returns true, or
        /// returns false if none is found. The password text is replaced only inside the reported
        /// span, and the text before and after is joined back unchanged. If FindPassword reports
        /// start 6 and length 3 for "A;Pwd=abc;B", the result is "A;Pwd=&lt;PASSWORD&gt;;B". Errors
        /// are shown to the user and yield false.
        /// </summary>
        protected bool ReplacePassword(ref string connectionString)
        {
            // are we removing the password?
            int passwordStart = -1;
            int passwordLength = 0;
            int passwordEnd = -1;
            try
            {
                string password = AFGeneralTablePage.FindPassword(connectionString, out passwordStart, out passwordLength,
                    out passwordEnd);
                if (!string.IsNullOrEmpty(password))
                {
                    string replacedPW = connectionString.Substring(passwordStart, passwordLength)
                        .Replace(password, kPassword);
                    string start = string.Empty;
                    if (passwordStart > 0)
                        start = connectionString.Substring(0, passwordStart);
                    int remainderStart = passwordStart + passwordLength;
                    string end = string.Empty;
                    if (remainderStart < connectionString.Length)
                        end = connectionString.Substring(remainderStart, connectionString.Length - remainderStart);
                    connectionString = start + replacedPW + end;
                    return true;
                }
            }
            catch (Exception e)
            {
                DisplayErrorMessage(e);
            }
            return false;
        }


        /// <summary>
        /// Stores the connection string before opening, then opens the ADO connection once and
        /// writes the string read after Open to text. If opening fails, text still gets the
        /// connection's string, and a null connection leaves text untouched.
        /// </summary>
        protected void UpdateConnectionString(Connection connection, ref string text)
        {
            if (connection != null)
            {
                bool succeeded = false;
                try
                {
                    PersistedConnectionString = connection.ConnectionString;
                    connection.Open(connection.ConnectionString, null, null, (int)ConnectOptionEnum.adConnectUnspecified);
                    text = connection.ConnectionString;
                    succeeded = true;
                    connection.Close();
                }
                catch (Exception)
                {
                    // result in failure
                }
                finally
                {
                    if (!succeeded)
                        text = connection.ConnectionString;
                }
            }
        }

        /// <summary>
        /// Creates the data link dialog through late binding from its COM ProgID and lets the user
        /// edit a connection seeded from PersistedConnectionString. It returns true and updates
        /// text when PromptEdit returns true. It returns false if the ProgID is not registered, the
        /// dialog returns false, or an error is shown.
        /// </summary>
        protected bool PromptEdit(ref string text)
        {
            Connection cn = new ConnectionClass();
            Type typeDDL = Type.GetTypeFromProgID("Datalinks", false);
            if (typeDDL == null)
                return false;

            object ddl = Activator.CreateInstance(typeDDL);
            if (ddl == null)
                return false;

            try
            {
                Cursor = Cursors.WaitCursor;
                cn.ConnectionString = PersistedConnectionString;

                // The dialog is parented to this form by passing the form's window handle as a
                // 32-bit integer.
                typeDDL.InvokeMember("hWnd", BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public, null, ddl, new object[] { Handle.ToInt32() }, CultureInfo.InvariantCulture);
                BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.NonPublic;
                const string kPromptEdit = "PromptEdit";
                try
                {
                    if ((bool)typeDDL.InvokeMember(kPromptEdit, flags, null, ddl, new object[] { cn }, CultureInfo.InvariantCulture))
                    {
                        UpdateConnectionString(cn, ref text);
                        return true;
                    }
                }
                catch (Exception)
                {
                    cn.ConnectionString = string.Empty; //Reset the connection string and try again.
                    // The retry runs outside the inner try, so a second failure reaches the outer
                    // catch and is shown to the user.
                    if ((bool)typeDDL.InvokeMember(kPromptEdit, flags, null, ddl, new object[] { cn }, CultureInfo.InvariantCulture))
                    {
                        UpdateConnectionString(cn, ref text);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                DisplayErrorMessage((string)null, e);
            }
            finally
            {
                if (ddl != null)
                {
                    // The finally block runs on every path, including the returns inside try, so
                    // the COM object is always released and the cursor restored.
                    Marshal.ReleaseComObject(ddl);
                    ddl = null;
                }
                Cursor = Cursors.Default;
            }
            return false;
        }

        /// <summary>
        /// Works like PromptEdit but starts from no connection. The dialog's PromptNew result is
        /// used only if it is an ADO Connection; null or any other value gives false.
        /// </summary>
        protected bool PromptNew(ref string text)
        {
            Type typeDDL = Type.GetTypeFromProgID("Datalinks", false);
            if (typeDDL == null)
                return false;

            object ddl = Activator.CreateInstance(typeDDL);
            if (ddl == null)
                return false;

            try
            {
                Cursor = Cursors.WaitCursor;
                typeDDL.InvokeMember("hWnd", BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public, null, ddl, new object[] { Handle.ToInt32() }, CultureInfo.InvariantCulture);
                BindingFlags flags = BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance;
                const string kPromptNew = "PromptNew";

                Connection cn = typeDDL.InvokeMember(kPromptNew, flags, null, ddl, null, CultureInfo.InvariantCulture) as Connection;
                if (cn != null)
                {
                    UpdateConnectionString(cn, ref text);
                    return true;
                }
            }
            catch (Exception e)
            {
                DisplayErrorMessage((string)null, e);
            }
            finally
            {
                if (ddl != null)
                {
                    Marshal.ReleaseComObject(ddl);
                    ddl = null;
                }
                Cursor = Cursors.Default;
            }
            return false;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // TableImportLinkBaseDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(292, 271);
            this.Name = "TableImportLinkBaseDialog";
            this.ShowIcon = false;
            this.ResumeLayout(false);
        }
        #endregion

        protected Asset.AFTable mAFTable;
        protected DataTable mDataTable;
        protected string mPersistedConnectionString;
        /// <summary>
        /// Placeholder that stands in for the password. ReplacePassword writes it, and
        /// GetImportedDataTable replaces it with the entered password.
        /// </summary>
        protected const string kPassword = "<PASSWORD>";

        protected bool mbImport = true;

        /// <summary>
        /// Marks a parameter in a source command; the string form serves the quick Contains checks.
        /// </summary>
        private const char parameterMarker = '@';
        private const string parameterMarkerString = "@";
        private const string kQuotesFormat = "\"{0}\"";
    }
}

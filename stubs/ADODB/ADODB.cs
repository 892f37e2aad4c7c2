// Stand-in for the ActiveX Data Objects interop library (ADODB): the record set that 057's data
// set interfaces take in UpdateData (no members, since no caller uses any), and the connection
// that 050's table link dialog fills from the data link dialog.
namespace ADODB
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A set of records handed across COM.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Recordset
    {
    }
}

namespace ADODB
{
    using System;
    using System.Data.Common;
    using System.Runtime.InteropServices;

    /// <summary>How a connection is opened.</summary>
    public enum ConnectOptionEnum
    {
        adConnectUnspecified = -1,
        adAsyncConnect = 16,
    }

    /// <summary>
    /// A connection to a data source, as 050's table link dialog uses it: it keeps the connection
    /// string the data link dialog gives and checks it when opened.
    /// </summary>
    [CoClass(typeof(ConnectionClass))]
    public interface Connection
    {
        string ConnectionString { get; set; }
        void Open(string ConnectionString, string UserID, string Password, int Options);
        void Close();
    }

    /// <summary>
    /// Stand-in for the ADODB connection class: there is no OLE DB provider here, so Open only checks
    /// that the connection string is well formed and names a provider.
    /// </summary>
    public class ConnectionClass : Connection
    {
        private bool open;

        public string ConnectionString { get; set; } = string.Empty;

        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            if (!string.IsNullOrEmpty(ConnectionString))
                this.ConnectionString = ConnectionString;
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = this.ConnectionString;
            if (!builder.ContainsKey("Provider"))
                throw new COMException("Provider cannot be found.", unchecked((int)0x800A0E7A));
            open = true;
        }

        public void Close()
        {
            if (!open)
                throw new COMException("Operation is not allowed when the object is closed.", unchecked((int)0x800A0E78));
            open = false;
        }
    }
}

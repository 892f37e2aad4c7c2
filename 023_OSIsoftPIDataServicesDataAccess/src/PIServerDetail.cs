/*
 * Holds the settings for one server connection as a data-contract type that serializers can carry.
 * The parameterless constructor sets the defaults, and a copy constructor backs DeepClone. The
 * copy gets its own CollectiveMembers and Aliases lists, so adding to or removing from them on one
 * instance leaves the other unchanged; the remaining members are strings or value types. Two
 * nested data-contract types group, first, a connection test's Windows user, PI user, server and
 * error, and second, a pair of timeouts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PIDataServices.DataAccess
{
    [DataContract]
    public class PIServerDetail : IDeepCloneable
    {
        /// <summary>
        /// Defaults are an empty name, version and ID, type "PI3", port 5450, both timeouts 0,
        /// neither default nor collective, and empty lists. A freshly built instance therefore has
        /// non-null lists for the copy constructor to read.
        /// </summary>
        public PIServerDetail()
        {
            ServerName = string.Empty;
            ServerType = "PI3";
            ServerPort = 5450;
            ServerVersion = string.Empty;
            ConnectTimeout = 0;
            CommandTimeout = 0;
            IsDefaultServer = false;
            IsCollective = false;
            CollectiveMembers = new List<string>();
            Aliases = new List<string>();
            ServerID = string.Empty;
        }

        /// <summary>
        /// Using strings instead of the Uri, because sometimes we get something like 'mypiserver' instead of 'foo://mypiserver'
        /// .NET can't create uri's like this, which is odd because the piserver:// is optional for us.
        /// </summary>
        [DataMember]
        public string ServerName { get; set; }

        [DataMember]
        public string ServerType { get; set; }

        [DataMember]
        public int ServerPort { get; set; }

        [DataMember]
        public string ServerVersion { get; set; }

        [DataMember]
        public int ConnectTimeout { get; set; }

        [DataMember]
        public int CommandTimeout { get; set; }

        [DataMember]
        public bool IsDefaultServer { get; set; }

        [DataMember]
        public bool IsCollective { get; set; }

        [DataMember]
        public List<string> CollectiveMembers { get; set; }

        [DataMember]
        public List<string> Aliases { get; set; }

        [DataMember]
        public string ServerID { get; set; }

        /// <summary>
        /// Copies every member of source, rebuilding the two lists from source's lists so the new
        /// instance owns them. A null source throws on the first member read, and a source whose
        /// lists were set to null throws when the list is copied.
        /// </summary>
        public PIServerDetail(PIServerDetail source)
        {
            this.ServerName = source.ServerName;
            this.ServerType = source.ServerType;
            this.ServerVersion = source.ServerVersion;
            this.ServerPort = source.ServerPort;
            this.ConnectTimeout = source.ConnectTimeout;
            this.CommandTimeout = source.CommandTimeout;
            this.IsDefaultServer = source.IsDefaultServer;
            this.IsCollective = source.IsCollective;
            this.CollectiveMembers = new List<string>(source.CollectiveMembers);
            this.Aliases = new List<string>(source.Aliases);
            this.ServerID = source.ServerID;
        }

        /// <summary>
        /// Returns a new instance from the copy constructor, typed as object as IDeepCloneable
        /// requires, so a caller has to cast it back to PIServerDetail.
        /// </summary>
        public object DeepClone()
        {
            return new PIServerDetail(this);
        }

        [DataContract]
        public class TestInfo
        {
            [DataMember]
            public string WindowsUser { get; set; }

            [DataMember]
            public string PIUser { get; set; }

            [DataMember]
            public Exception Error { get; set; }

            [DataMember]
            public string Server { get; set; }
        }

        [DataContract]
        public class TimeOuts
        {
            [DataMember]
            public int ConnectTimeout { get; set; }

            [DataMember]
            public int CommandTimeout { get; set; }
        }
    }
}

/*
 * Defines an XML-serializable model of servers with their users and groups, all built on a shared
 * name and description base, plus a comparer that orders any of them by name. A server holds
 * separate user and group lists. A user lists its groups and a group lists its users, and nothing
 * here keeps the two directions consistent. The comparer's four interface methods all route to one
 * case-insensitive name comparison that puts null entries first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace OSIsoft.SMT.Controls
{
    /// <summary>
    /// Base for servers, users and groups; Name serializes as an XML attribute and Description as a
    /// child element.
    /// </summary>
    public class PINameDescription
    {
        /// <summary>
        /// _Name defaults to empty, so Name is not null unless null is assigned; _Description stays
        /// null until set.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        String _Name = String.Empty;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        String _Description;

        public PINameDescription()
        {
        }

        public PINameDescription(String Name)
        {
            _Name = Name;
        }

        [XmlAttribute]
        public String Name
        {
            set { _Name = value; }
            get { return _Name; }
        }

        public PINameDescription(String Name, String Description)
        {
            this._Name = Name;
            this._Description = Description;
        }

        [XmlElement]
        public String Description
        {
            set { _Description = value; }
            get { return _Description; }
        }
    }
}


namespace OSIsoft.SMT.Controls.UsersGroups
{
    /// <summary>
    /// Root element when a server is serialized on its own; Users and Groups are null until
    /// assigned.
    /// </summary>
    [DebuggerDisplay("Server = {_Name}")]
    [XmlRoot("PIServer")]
    [DebuggerStepThrough]
    public class PIServer : PINameDescription
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<User> _Users;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<Group> _Groups;
        /// <summary>
        /// Collective defaults to empty rather than null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        String _Collective = String.Empty;

        public PIServer()
        {
        }
        public PIServer(String Name)
        {
            // Assigned through the base Name property because _Name is private to the base class.
            this.Name = Name;
        }

        [XmlAttribute]
        public String Collective
        {
            set { _Collective = value; }
            get { return _Collective; }
        }

        [XmlArray]
        public List<User> Users
        {
            set { _Users = value; }
            get { return _Users; }
        }

        [XmlArray]
        public List<Group> Groups
        {
            set { _Groups = value; }
            get { return _Groups; }
        }

    }

    [XmlRoot("User")]
    [DebuggerStepThrough]
    [DebuggerDisplay("Name = {_Name}")]
    public class User : PINameDescription
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<Group> _Groups;

        public User()
        {
        }

        public User(String Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Copies only name and description from the source; Groups stays null.
        /// </summary>
        public User(PINameDescription piNameDescription)
        {
            this.Name = piNameDescription.Name;
            this.Description = piNameDescription.Description;
        }

        [XmlArray]
        public List<Group> Groups
        {
            set { _Groups = value; }
            get { return _Groups; }
        }
    }

    [XmlRoot("Group")]
    [DebuggerStepThrough]
    [DebuggerDisplay("Name = {_Name}")]
    public class Group : PINameDescription
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        List<User> _Users;

        public Group()
        {
        }
        public Group(String Name)
        {
            this.Name = Name;
        }

        /// <summary>
        /// Copies only name and description from the source; Users stays null.
        /// </summary>
        public Group(PINameDescription piNameDescription)
        {
            this.Name = piNameDescription.Name;
            this.Description = piNameDescription.Description;
        }

        [XmlArray]
        public List<User> Users
        {
            set { _Users = value; }
            get { return _Users; }
        }
    }


    /// <summary>
    /// All interfaces are implemented explicitly, so the comparer works only where an IComparer of
    /// the element type is expected, such as List.Sort.
    /// </summary>
    public class PINameComparer : 
            IComparer<User>, 
            IComparer<Group>, 
            IComparer<PIServer>,
            IComparer<PINameDescription>
    {
        
        

        #region IComparer<User> Members

        /// <summary>
        /// A null object sorts before any object and two nulls are equal; otherwise names compare
        /// ignoring case under the current culture, so "Admins" and "ADMINS" give 0, and a null
        /// Name sorts before a non-null one.
        /// </summary>
        int InternalComparer(PINameDescription x, PINameDescription y)
        {
            if (x == null)
            {
                if (y == null)
                {
                    //
                    // If x and y are both null, it's equal
                    //
                    return 0;
                }
                else
                {
                    //
                    // Y is greater
                    //
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    //
                    // X is greater
                    //
                    return 1;
                }
                else
                {
                    return String.Compare(x.Name, y.Name, true);
                }
            }
        }

        /// <summary>
        /// Each typed Compare passes its arguments to InternalComparer as PINameDescription.
        /// </summary>
        int IComparer<User>.Compare(User x, User y)
        {
            return InternalComparer(x, y);
        }
        
        #endregion

        #region IComparer<Group> Members

        int IComparer<Group>.Compare(Group x, Group y)
        {
            return InternalComparer(x, y);
        }

        #endregion

        #region IComparer<PIServer> Members

        int IComparer<PIServer>.Compare(PIServer x, PIServer y)
        {
            return InternalComparer(x, y);
        }

        #endregion

        #region IComparer<PINameDescription> Members

        int IComparer<PINameDescription>.Compare(PINameDescription x, PINameDescription y) {
            return InternalComparer(x, y);
        }

        #endregion
    }

}

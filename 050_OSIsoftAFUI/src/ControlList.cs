using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OSIsoft.AF;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A list of control is a list of controls along with a unique ID that is used to identify the list.
    /// </summary>
    public class ControlList : List<Control>
    {
        /// <summary>
        /// The mUniqueID, is merely for book keeping.
        /// </summary>
        protected Guid mUniqueID = Guid.Empty;
        /// <summary>
        /// The ControlList constructor sets the mUniqueID to a new generated Guid.
        /// </summary>
        public ControlList()
        {
            // The field starts as Guid.Empty, but every list built through this constructor gets a
            // fresh id, so an empty id appears only if a caller assigns one.
            UniqueID = Guid.NewGuid();
        }
        /// <summary>
        /// Property that sets or returns the unique ID for this control list.
        /// </summary>
        public Guid UniqueID
        {
            get { return mUniqueID; }
            // Any value is accepted, including Guid.Empty or an id already used by another list;
            // nothing here checks uniqueness.
            set { mUniqueID = value; }
        }
    }//end of class ControlList
} //end of namespace OSIsoft.AF.UI

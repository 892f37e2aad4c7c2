using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents identity mapping resources.
    /// </summary>
    public class IdentityMapping
    {
        #region Internal Fields
        internal Int32 _id;
        internal String _name;
        internal String _desc;
        internal String _identityname;
        internal String _principalname;
        internal String _sid;
        internal Int32 _flags;
        internal PIIdentityMappingType _type;
        #endregion

        #region Private Fields
        /// <summary>
        /// The channel is fixed at construction and has no setter.
        /// </summary>
        private ClientChannel _channel;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the identity mapping id.
        /// </summary>
        public Int32 ID
        {
            get { return this._id; }
        }

        /// <summary>
        /// Gets or sets the principal name.
        /// </summary>
        public String PrincipalName
        {
            get
            {
                return this._principalname;
            }
            set
            {
                this._principalname = value;
            }
        }

        /// <summary>
        /// Gets the identity mapping resource name.
        /// </summary>
        public String Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Gets the client channel.
        /// </summary>
        public ClientChannel Channel
        {
            get { return this._channel; }
        }

        /// <summary>
        /// Gets or sets the description information.
        /// </summary>
        public String Description
        {
            get
            {
                return this._desc;
            }
            set
            {
                this._desc = value;
            }
        }

        /// <summary>
        /// Gets or sets the identity name.
        /// </summary>
        public String IdentityName
        {
            get
            {
                return this._identityname;
            }
            set
            {
                this._identityname = value;
            }
        }

        /// <summary>
        /// Gets or sets the security ID.
        /// </summary>
        public String SID
        {
            get
            {
                return this._sid;
            }
            set
            {
                this._sid = value;
            }
        }

        /// <summary>
        /// Gets or sets the identity mapping type.
        /// </summary>
        public PIIdentityMappingType Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        /// <summary>
        /// Enables or disables the resource.
        /// </summary>
        public Boolean Enabled
        {
            get
            {
                // The flag is inverted: bit 0 set means disabled. For example, _flags 0 gives true
                // and _flags 1 gives false.
                return ((~this._flags & 0x1) == 0) ? false : true;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Enabling clears bit 0 and disabling sets it; the other flag bits are left
                // unchanged.
                if (value)
                {
                    this._flags &= ~0x1;
                }
                else
                {
                    this._flags |= 0x1;
                }
            }
        }
        #endregion

        #region Constructors and Destructor
        internal IdentityMapping(ClientChannel channel, String name)
        {            
            this._name = name;
            this._channel = channel;
        }
        #endregion
    }
}

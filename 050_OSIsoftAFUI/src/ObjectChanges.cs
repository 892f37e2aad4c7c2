/*
 * Bundles one change notification: the object that raised it, its AFChangedEventArgs, and an
 * object that other code can attach later. The arguments either arrive ready-made, or, for a
 * connection change, are built from the sender alone, which also sets IsConnectChanged.
 */
using System;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    class ObjectChanges
    {
        protected AFChangedEventArgs mChangedEventArgs;
        protected bool mIsConnectChanged;
        protected object mSender;
        protected object mFoundObject;

        public ObjectChanges(object sender, AFChangedEventArgs changedEventArgs)
        {
            this.Sender = sender;
            this.ChangedEventArgs = changedEventArgs;
        }

        /// <summary>
        /// Builds arguments with action ConnectionChanged from the sender's identity and ID,
        /// passing Guid.Empty as the last value. The other constructor leaves IsConnectChanged
        /// false.
        /// </summary>
        public ObjectChanges(object sender)
        {
            this.Sender = sender;
            this.IsConnectChanged = true;
            this.ChangedEventArgs = new AFChangedEventArgs(AFChangeAction.ConnectionChanged, AFHelper.GetIdentity(sender), AFHelper.GetID(sender), Guid.Empty);
        }

        public object Sender
        {
            get
            {
                return this.mSender;
            }
            set
            {
                this.mSender = value;
            }
        }
        public AFChangedEventArgs ChangedEventArgs
        {
            get
            {
                return this.mChangedEventArgs;
            }
            set
            {
                this.mChangedEventArgs = value;
            }
        }
        /// <summary>
        /// Starts null, and nothing in this class sets it, so other code fills it.
        /// </summary>
        public object FoundObject
        {
            get
            {
                return this.mFoundObject;
            }
            set
            {
                this.mFoundObject = value;
            }
        }
        /// <summary>
        /// Returns false instead of throwing when ChangedEventArgs is null, as after the first
        /// constructor is given null.
        /// </summary>
        public bool IsSubObjectAdd
        {
            get
            {
                return this.ChangedEventArgs != null && this.ChangedEventArgs.Action == AFChangeAction.SubObjectAdd;
            }
        }

        public bool IsConnectChanged
        {
            get
            {
                return this.mIsConnectChanged;
            }
            set
            {
                this.mIsConnectChanged = value;
            }
        }
    }
}

namespace OSIsoft.AF.UI
{
    using System;

    /// <summary>
    /// Key for delayed change notifications, compared and hashed by the id of its change args or by
    /// a bare Guid.
    /// </summary>
    internal class DelayedValues
    {
        protected AFChangedEventArgs mAFChangedEventArgs;   //This object holds an ID which should be unique
        protected Guid mGuid = Guid.Empty;

        /// <summary>
        /// Initializes a DelayedValues object from an AFChangedEventArgs.
        /// </summary>
        /// <param name="afChangedEventArgs"></param>
        public DelayedValues(AFChangedEventArgs afChangedEventArgs)
        {
            AFChangedEventArgs = afChangedEventArgs;
        }

        /// <summary>
        /// Constructs a DelayValue from a guid. Used for indexing in dictionaries.
        /// </summary>
        /// <param name="guid"></param>
        public DelayedValues(Guid guid)
        {
            Guid = guid;
        }

        /// <summary>
        /// Gets or sets the Guid of the AFChangedEventArgs if we have one. Otherwise we keep a copy.
        /// </summary>
        internal Guid Guid
        {
            // The id of the change args always wins over a set Guid, so the key follows the args
            // once they are attached.
            get
            {
                if (AFChangedEventArgs != null)
                {
                    return AFChangedEventArgs.ID;
                }
                else
                {
                    return mGuid;
                }
            }
            set
            {
                mGuid = value;
            }
        }

        /// <summary>
        /// Returns the Gui as a string (used in diagnostic)
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Guid.ToString();
        }

        /// <summary>
        /// Returns the Guid has code used to index dictionaries
        /// </summary>
        public override int GetHashCode()
        {
            // Hash follows the same Guid as Equals, so a Guid-only instance can look up an entry
            // built from change args.
            return Guid.GetHashCode();
        }

        /// <summary>
        /// Dispatches the equal method to the correct comparer.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj is DelayedValues)
            {
                // Compares by Guid, so a Guid-only instance matches an instance built from change
                // args with the same id.
                return DelayedValuesEqual(obj as DelayedValues);
            }
            else if (AFChangedEventArgs != null)
            {
                if (obj is AFChangedEventArgs)
                {
                    return ChangedEventArgsEqual(obj as AFChangedEventArgs);
                }
                // A boxed Guid compares equal when it matches the key's id.
                if (obj is Guid)
                {
                    return GuidEquals((Guid)obj);
                }
            }
            else if (obj is Guid)
            {
                return GuidEquals((Guid)obj);
            }
            // Any other object falls back to reference equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// Returns the Guid comparison with the embedded Guid or event args id.
        /// </summary>
        /// <param name="inArg"></param>
        /// <returns></returns>
        internal bool DelayedValuesEqual(DelayedValues inArg)
        {
            return GuidEquals(inArg.Guid);
        }

        /// <summary>
        /// Returns the Guid comparison between the embedded event args or args. Returns false if either AFCHanged event args is null.
        /// </summary>
        /// <param name="inArg"></param>
        /// <returns></returns>
        internal bool ChangedEventArgsEqual(AFChangedEventArgs inArg)
        {
            if (ReferenceEquals(AFChangedEventArgs, inArg))
            {
                return true;
            }

            // Two missing args count as equal.
            if (AFChangedEventArgs == null && inArg == null)
            {
                return true;
            }

            if (AFChangedEventArgs == null || inArg == null)
            {
                return false;
            }
            // Different args instances match when they carry the same ID.
            return GuidEquals(inArg.ID);
        }

        /// <summary>
        /// Returns the managed guid comparison with the embedded guid.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal bool GuidEquals(Guid guid)
        {
            return (Guid.Equals(guid));
        }

        /// <summary>
        /// Gets/Sets the AFChangedEventArgs, Note this use the Guid to maintain the dictionary.
        /// </summary>
        internal AFChangedEventArgs AFChangedEventArgs
        {
            get
            {
                return mAFChangedEventArgs;
            }

            set
            {
                mAFChangedEventArgs = value;
            }
        }

    }   //End DelayedValues class
}

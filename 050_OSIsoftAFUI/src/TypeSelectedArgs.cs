using System;

namespace OSIsoft.AF.UI
{

    /// <summary>
    /// TypeSelectedArgs are the arguments that are passed to an event handler method when a TypeSelected event is triggered.
    /// </summary>
    public class TypeSelectedArgs : EventArgs
    {
        /// <summary>
        /// Protected so derived argument classes can read or replace the selected type.
        /// </summary>
        protected Type mType;

        /// <summary>
        /// Constructor that takes the data instance
        /// </summary>
        public TypeSelectedArgs(Type type)
        {
            mType = type;
        }
        /// <summary>
        /// Returns the Type given to the constructor unchanged; it is null when null was passed,
        /// since the constructor does no check.
        /// </summary>
        public Type Type
        {
            get
            {
                return mType;
            }
        }
    }
}

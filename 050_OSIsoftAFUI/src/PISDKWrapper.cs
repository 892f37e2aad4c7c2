using System;
using System.Globalization;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// PISDKWrapper base class
    /// </summary>
    public class PISDKWrapper : IDisposable
    {
        /// <summary>
        /// Holds the wrapped object untyped. Dispose does nothing, so the wrapper never releases
        /// it.
        /// </summary>
        private object mPISDKObject;
        private String mName;

        /// <summary>
        /// Constructs a new PISDKWrapper from a PISDK Object
        /// </summary>
        public PISDKWrapper(object piSDKObject)
        {
            PISDKObject = piSDKObject;
        }
        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {

        }
        /// <summary>
        /// Return the wrapped PISDK object
        /// </summary>
        protected object PISDKObject
        {
            get { return mPISDKObject; }
            set { mPISDKObject = value; }
        }
        /// <summary>
        /// The name of the PISDKObject
        /// </summary>
        protected String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Override method of Equals
        /// </summary>
        public override bool Equals(object obj)
        {
            // Reference equality of the wrapper, so two wrappers around the same object are not
            // equal.
            return base.Equals(obj);
        }
        /// <summary>
        /// Override method of GetHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // The value returned always comes from the wrapper itself, consistent with reference
            // Equals.
            if (PISDKObject != null)
                PISDKObject.GetHashCode();
            return base.GetHashCode();
        }
        /// <summary>
        /// Override method of ToString
        /// </summary>
        public override string ToString()
        {
            // The name is cached after the first successful lookup.
            if (mName != null)
                return mName;

            if (PISDKObject != null)
            {
                // Late-bound read of a public instance property "Name". A non-string result
                // becomes null, so it is not cached and the lookup repeats on every call.
                mName = PISDKObject.GetType().InvokeMember("Name",
                      System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty,
                      null, PISDKObject, null, CultureInfo.InvariantCulture) as String;

                if (mName != null)
                    return mName;
            }

            // Falls back to the wrapper's type name.
            return base.ToString();
        }

    }
}

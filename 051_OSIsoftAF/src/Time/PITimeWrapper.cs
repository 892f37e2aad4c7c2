using System;
using System.Runtime.InteropServices;
#region Service
using OSIsoft.AF.Service;
#endregion

using OSIsoft.AF.Support;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// Represents an accessor class of the PITime COM object
    /// </summary>
    internal class PITimeWrapper
    {
        /// <summary>
        /// Assembly-qualified name used for a strong-name load; the type is then found by scanning
        /// the assembly, because its namespace differs from the assembly name.
        /// </summary>
        private const string _piTimeTypeName = "OSIsoft.PITimeServer, Version=1.4.0.0, Culture=neutral, PublicKeyToken=c3309f0734ba2805"; // SPR173945, type namespace does not match assembly name
        private static Guid _piTimeInterfaceID = new Guid("626F6911-CA37-11d3-BDC2-00C04F779EB2");
        private static System.Type _piTimeType = null;
        private static object _lockObject = new object();
        protected object _theObject = null; // Reference to the underlying object

        /// <summary>
        /// Determines if an object queries out to a PITime 2.0 interface
        /// </summary>
        /// <param name="obj">The object to test</param>
        /// <returns>true if the object is an instance of PITimeServer.PITime or false otherwise</returns>
        public static bool IsInstanceOfPITime(object obj)
        {
            // Only COM objects can implement the PITime interface, so anything else is rejected at
            // once.
            if (obj == null) return false;
            if (!Marshal.IsComObject(obj)) return false;

            // GetIUnknownForObject adds a reference, which both paths below must release.
            IntPtr pUnknown = Marshal.GetIUnknownForObject(obj);
            // Search for an interface
            IntPtr pInterface;
            // If we don't find it, we release the first pointer and return quickly
            if (0 != Marshal.QueryInterface(pUnknown, ref _piTimeInterfaceID, out pInterface))
            {
                // On failure only the IUnknown reference is held, so only it is released.
                Marshal.Release(pUnknown);
                return false;
            }
            // Cleanup
            Marshal.Release(pInterface);
            // On success both the queried interface and IUnknown hold references, and both are
            // released.
            Marshal.Release(pUnknown);
            // Found it
            return true;
        }

        /// <summary>
        /// Creates a new PITimeWrapper instance
        /// </summary>
        public PITimeWrapper()
        {
            // The lock makes only one thread resolve and cache the type; later instances reuse it.
            lock (_lockObject)
            {
                if (_piTimeType == null)
                {
                    try
                    {
                        // Any load or scan failure is reported as NotSupportedException with the
                        // name of the missing assembly.
                        var assembly = System.Reflection.Assembly.Load(_piTimeTypeName);
                        foreach (var type in assembly.GetExportedTypes())
                        {
                            // Matches the exported type name without regard to case.
                            if (string.Equals(type.Name, "PITimeClass", StringComparison.OrdinalIgnoreCase))
                            {
                                _piTimeType = type;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new System.NotSupportedException(System.String.Format(OSIsoft.AF.Properties.Resources.Culture, OSIsoft.AF.Properties.Resources.ERR_PISDK_NOT_INSTALLED, _piTimeTypeName), e);
                    }
                }
            }
            // Runs outside the lock. If no type named PITimeClass was found, _piTimeType is still
            // null and the call fails here.
            _theObject = Activator.CreateInstance(_piTimeType);
        }

        /// <summary>
        /// Wraps an existing PITime v2.0 object for use in code
        /// </summary>
        /// <param name="theObject">The PITime v2.0 object, or null to create a new one</param>
        public PITimeWrapper(object theObject)
        {
            // Null is accepted and leaves the wrapper empty; the properties then return defaults
            // and ignore sets.
            if (theObject != null)
            {
                if (!PITimeWrapper.IsInstanceOfPITime(theObject))
                {
                    throw new System.ArgumentException(System.String.Format(OSIsoft.AF.Properties.Resources.Culture, OSIsoft.AF.Properties.Resources.ERR_INVALID_PARAMETER_TYPE, "PITimeServer.PITime"), "theObject");
                }
            }
            _theObject = theObject;
        }

        /// <summary>
        /// Gets the wrapped PITime object if one exists.
        /// </summary>
        public object TheObject { get { return _theObject; } }

        /// <summary>
        /// Late-bound through dynamic; with no wrapped object the getter returns DateTime.MinValue
        /// and the setter does nothing.
        /// </summary>
        public DateTime LocalDate
        {
            // dynamic calls introduced with Framework 4.0.  
            get
            {
                if (TheObject == null) return System.DateTime.MinValue;
                try
                {
                    return ((dynamic)_theObject).LocalDate;
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    // Rethrows the inner exception so callers see the component's own error; the
                    // original stack trace is lost.
                    throw ex.InnerException;
                }
            }
            set
            {
                if (TheObject != null)
                {
                    try
                    {
                        ((dynamic)_theObject).LocalDate = value;
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        throw ex.InnerException;
                    }
                }
            }
        }

        /// <summary>
        /// Late-bound seconds value; with no wrapped object the getter returns 0 and the setter
        /// does nothing.
        /// </summary>
        public double UTCSeconds
        {
            get
            {
                if (TheObject == null) return 0;
                try
                {
                    return ((dynamic)_theObject).UTCSeconds;
                }
                catch (System.Reflection.TargetInvocationException ex)
                {
                    throw ex.InnerException;
                }
            }
            set
            {
                if (TheObject != null)
                {
                    try
                    {
                        ((dynamic)_theObject).UTCSeconds = value;
                    }
                    catch (System.Reflection.TargetInvocationException ex)
                    {
                        throw ex.InnerException;
                    }
                }
            }
        }
    }
}

/*
 * Wraps a PI SDK value COM object, either newly created or supplied and checked for the PI value
 * interface. Timestamp, value, bad-state and quality access are forwarded to it through dynamic
 * late binding. Every member tolerates a wrapper around null by returning a default or doing
 * nothing. Reflection-wrapped errors from the COM object are unwrapped so callers see the SDK's
 * own exception. Quality flags are read through the cached property handle in PISDKTypes and
 * written as a named-values collection, while CreateDigitalState builds digital states by
 * restoring them from a formatted string.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.PI
{
    internal class PIValueWrapper
    {
        /// <summary>
        /// Null when constructed with null; members then return defaults instead of touching the
        /// COM object.
        /// </summary>
        private Object _theObject = null;

        /// <summary>
        /// Writable rather than readonly because QueryInterface needs the interface ID by ref.
        /// </summary>
        private static Guid _piValueInterfaceID = new Guid("F293A839-D998-11d3-853F-00C04F45D1DA");

        public static bool IsInstanceOfPIValue(Object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj))
            {
                return false;
            }

            IntPtr pUnknown = Marshal.GetIUnknownForObject(obj);
            IntPtr zero = IntPtr.Zero;
            // A zero HRESULT means the object exposes the PI value interface; both pointers
            // obtained then hold references that must be released.
            if (Marshal.QueryInterface(pUnknown, ref _piValueInterfaceID, out zero) != 0)
            {
                Marshal.Release(pUnknown);
                return false;
            }

            Marshal.Release(zero);
            Marshal.Release(pUnknown);
            return true;
        }

        public static object CreateDigitalState(OSIsoft.AF.Asset.AFEnumerationValue enumValue)
        {
            // The payload holds a fixed identifier string, the enumeration value's name and its
            // integer value, separated as shown.
            string digitalStateString = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                " {0} \\1\\{1}\\{2}\\1", "{177B83A0-9179-48A7-9518-2274E59448CD}", enumValue.Name, enumValue.Value);
            // The length prefix counts its own digits, so it is computed in two passes. For a
            // 98-character payload, 98 + 2 = 100, then 3 + 98 = 101, giving "101" plus the
            // payload, 101 characters in all; for 50 characters both passes give 52.
            int len = digitalStateString.Length + digitalStateString.Length.ToString(System.Globalization.CultureInfo.InvariantCulture).Length;
            len = len.ToString(System.Globalization.CultureInfo.InvariantCulture).Length + digitalStateString.Length;
            digitalStateString = len.ToString(System.Globalization.CultureInfo.InvariantCulture) + digitalStateString;

            return AF.AFGlobalRestorer.RestoreObject(digitalStateString, null /*names dictionary*/);
        }

        public PIValueWrapper()
        {
            _theObject = PISDKTypes.CreatePISDKInstance("PIValueClass");
        }
        
        public PIValueWrapper(Object theObject)
        {
            // A null object is accepted and produces an empty wrapper; any other object without
            // the PI value interface is rejected.
            if ((theObject != null) && !IsInstanceOfPIValue(theObject))
            {
                throw new ArgumentException(string.Format(Resources.Culture, Resources.ERR_INVALID_PARAMETER_TYPE, "PISDK.PIValue"), "theObject");
            }

            _theObject = theObject;
        }

        public Object TheObject 
        {
            get
            {
                return _theObject;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether or not the push value from PI server is good.
        /// </summary>
        public bool IsGood
        {
            get
            {
                if (TheObject == null)
                {
                    return false;
                }

                try
                {
                    // Calls through dynamic binding; only TargetInvocationException is unwrapped,
                    // and other binding errors propagate as they are.
                    return ((dynamic)_theObject).IsGood();
                }
                catch (TargetInvocationException exc)
                {
                    // PISDK will throw an exception if tag does not exist.
                    throw exc.InnerException;
                }
            }
        }

        public Object TimeStamp
        {
            get
            {
                if (TheObject == null)
                {
                    // Returns a boxed integer zero, not a timestamp object, when nothing is
                    // wrapped.
                    return 0;
                }

                try
                {
                    return ((dynamic)_theObject).TimeStamp;
                }
                catch (TargetInvocationException exc)
                {
                    // PISDK will throw an exception if tag does not exist.
                    throw exc.InnerException;
                }                
            }
            set
            {
                if (TheObject != null)
                {
                    try
                    {
                        ((dynamic)_theObject).TimeStamp = value;
                    }
                    catch (TargetInvocationException exc)
                    {
                        // PISDK will throw an exception if tag does not exist.
                        throw exc.InnerException;
                    }
                }
            }
        }

        public Object Value
        {
            get
            {
                if (TheObject == null)
                {
                    return null;
                }

                try
                {
                    return ((dynamic)_theObject).Value;
                }
                catch (TargetInvocationException exc)
                {
                    // PISDK will throw an exception if tag does not exist.
                    throw exc.InnerException;
                }
            }
            set
            {
                if (TheObject != null)
                {
                    try
                    {
                        ((dynamic)_theObject).Value = value;
                    }
                    catch (TargetInvocationException exc)
                    {
                        // PISDK will throw an exception if tag does not exist.
                        throw exc.InnerException;
                    }
                }
            }
        }

        public void SetBadValue(Object badValue)
        {
            if (TheObject != null)
            {
                try
                {
                    // An int sets a system state by code, and an enumeration value supplies both
                    // code and name. Anything else uses code 247 with the value as a string, or
                    // with null when it is not a string.
                    if (badValue is int)
                    {
                        ((dynamic)_theObject).SetSystemState((int)badValue);
                    }
                    else if (badValue is AFEnumerationValue)
                    {
                        ((dynamic)_theObject).SetSystemState(((AFEnumerationValue)badValue).Value, ((AFEnumerationValue)badValue).Name);
                    }
                    else
                    {
                        ((dynamic)_theObject).SetSystemState(247, badValue as string);
                    }
                }
                catch (Exception)
                {
                    // If the SDK rejects the system state, the bad value is stored as an ordinary
                    // value instead.
                    Value = badValue;
                }
            }
        }
        
        public bool GetQuality(out bool annotated, out bool questionable, out bool substituted)
        {
            annotated = false;
            questionable = false;
            substituted = false;

            const int annotatedFlag = 1;
            const int questionableFlag = 2;
            const int substitutedFlag = 4;

            if (TheObject != null)
            {
                if (TheObject != null)
                {
                    try
                    {
                        // Bits 1, 2 and 4 map to annotated, questionable and substituted; for
                        // example, flags 5 sets annotated and substituted but not questionable.
                        int flags = PISDKTypes.GetIPIValueAttributeFlags(TheObject);

                        annotated = (flags & annotatedFlag) != 0;
                        questionable = (flags & questionableFlag) != 0;
                        substituted = (flags & substitutedFlag) != 0;

                        return true;                    
                    }
                    catch (Exception)
                    {
                        // A failure reading the flags reports false, with all three outputs left
                        // false.
                        return false;
                    }
                }
            }

            return false;
        }

        public bool SetQuality(bool annotated, bool questionable, bool substituted)
        {
            if (TheObject != null)
            {
                // Each requested flag is added as a named entry with value 1; when none is
                // requested, an empty collection still replaces the existing attributes.
                object valueAttributes = PISDKTypes.CreatePISDKCommonInstance("NamedValuesClass");

                dynamic dynValueAttributes = valueAttributes;
                object attributeValue = 1;

                if (questionable)
                {
                    dynValueAttributes.Add("Questionable", ref attributeValue);
                }

                if (substituted)
                {
                    dynValueAttributes.Add("Substituted", ref attributeValue);
                }

                if (annotated)
                {
                    dynValueAttributes.Add("Annotated", ref attributeValue);
                }

                ((dynamic)_theObject).ValueAttributes = valueAttributes;
            }

            return false;
        }
    }
}

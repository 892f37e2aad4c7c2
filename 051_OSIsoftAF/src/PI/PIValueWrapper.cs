/*
 * Holds one PI SDK value COM object and exposes its good flag, timestamp, value, system state and
 * quality flags through late-bound dynamic calls, so no compile-time PI SDK reference is needed.
 * The object either comes from PISDKTypes.CreatePISDKInstance or is supplied by a caller, in which
 * case QueryInterface against the IPIValue interface ID checks it first. A null wrapped object is
 * allowed: getters then return defaults and setters do nothing. Quality is read through
 * PISDKTypes' cached Flags property and written as a named-values collection built from the PISDK
 * common assembly.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Wraps the PISDK PIValue type. The PISDK is not compilation-linked and is loaded only if there's a request for a PISDK type.
    /// </summary>
    internal class PIValueWrapper
    {
        //{F293A839-D998-11d3-853F-00C04F45D1DA}

        #region Interface test

        /// <summary>
        /// Check if passed object points to a valid IPIValue COM interface.
        /// </summary>
        /// <param name="obj">An Object.</param>
        /// <returns>True if the object points to a valid IPIValue COM interface, false otherwise and the IPIValue does not exist.</returns>
        public static bool IsInstanceOfPIValue(object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj))
            {
                return false;
            }

            // GetIUnknownForObject adds a reference, and a successful QueryInterface adds another
            // to utility; each path below releases exactly what it obtained, so the COM reference
            // count returns to where it started.
            IntPtr iUnknown = Marshal.GetIUnknownForObject(obj);
            IntPtr utility = IntPtr.Zero;

            // Test the object for query on IPIValue.
            if (Marshal.QueryInterface(iUnknown, ref _piValueInterfaceID, out utility) != 0)
            {
                Marshal.Release(iUnknown);
                return false;
            }

            Marshal.Release(utility);
            Marshal.Release(iUnknown);
            return true;
        }

        #endregion

        /// <summary>
        /// Builds the value from the enumeration's Name and Value inserted into a fixed text
        /// template, then restores it as an object instead of creating it through PI SDK types.
        /// </summary>
        internal static object CreateDigitalState(AFEnumerationValue enumValue)
        {
            // Craft a Soap packet and cast out as an IPIValue.
            string xmlString = string.Format(CultureInfo.InvariantCulture, @" {0} \1\{1}\{2}\1",
                "{177B83A0-9179-48A7-9518-2274E59448CD}", enumValue.Name, enumValue.Value);

            // For a 98-character body this gives 98 + 2 = 100.
            int packetOverhead = xmlString.Length + (xmlString.Length.ToString(CultureInfo.InvariantCulture).Length); // Overhead size of packet (SAO prepends length)
            // Recomputed as the digit count of that estimate plus the body, 3 + 98 = 101, so the
            // prefix counts its own digits; a 60-character body gives 62 on both lines.
            packetOverhead = packetOverhead.ToString(CultureInfo.InvariantCulture).Length + xmlString.Length; // Now SAO prepends the length differently, so account for the new change.
            // The prefixed text, "101" plus the 98-character body, is exactly 101 characters long,
            // matching the number it starts with.
            xmlString = packetOverhead.ToString(CultureInfo.InvariantCulture) + xmlString;

            // The length-prefixed text goes to AFGlobalRestorer.RestoreObject, and its result is
            // returned unchanged.
            return AFGlobalRestorer.RestoreObject(xmlString, null);
        }

        #region Private members

        private static Guid _piValueInterfaceID = new Guid("F293A839-D998-11d3-853F-00C04F45D1DA");

        #endregion

        #region Contructors

        /// <summary>
        /// Wraps a new PIValueClass instance; throws NotSupportedException when the PI SDK assembly
        /// cannot be loaded.
        /// </summary>
        public PIValueWrapper()
        {
            // Create via PISDK
            _theObject = PISDKTypes.CreatePISDKInstance("PIValueClass");
        }

        /// <summary>
        /// Null is accepted and makes a wrapper whose members all fall back to defaults; a non-null
        /// object that fails the IPIValue query raises ArgumentException naming theObject.
        /// </summary>
        public PIValueWrapper(object theObject)
        {
            if (theObject != null)
            {
                if (!IsInstanceOfPIValue(theObject))
                    throw new ArgumentException(string.Format(Properties.Resources.Culture, Properties.Resources.ERR_INVALID_PARAMETER_TYPE, "PISDK.PIValue"), "theObject");
            }
            _theObject = theObject;
        }

        #endregion

        #region Properties

        public object TheObject
        {
            get { return _theObject; }
        }

        private object _theObject;

        #endregion

        #region Public members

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
                    // Resolved at run time against the COM object, so a missing member shows up
                    // only when this line runs.
                    return ((dynamic)TheObject).IsGood();
                }
                catch (TargetInvocationException ex)
                {
                    // Rethrows the PI SDK's own exception rather than the reflection wrapper
                    // around it.
                    throw ex.InnerException;
                }
            }
        }

        public object TimeStamp
        {
            get
            {
                if (TheObject == null)
                {
                    // With no object this returns a boxed 0, not null as Value does.
                    return 0;
                }
                try
                {
                    return ((dynamic)TheObject).TimeStamp;
                }
                catch (TargetInvocationException ex)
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
                        ((dynamic)TheObject).TimeStamp = value;
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw ex.InnerException;
                    }
                }
            }
        }

        public object Value
        {
            get
            {
                if (TheObject == null)
                {
                    return null;
                }
                try
                {
                    return ((dynamic)TheObject).Value;
                }
                catch (TargetInvocationException ex)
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
                        ((dynamic)TheObject).Value = value;
                    }
                    catch (TargetInvocationException ex)
                    {
                        throw ex.InnerException;
                    }
                }
            }
        }

        public void SetBadValue(object badValue)
        {
            if (TheObject != null)
            {
                try
                {
                    // An int sets the state by code alone, an AFEnumerationValue passes its code
                    // and name, and anything else uses code 247 with the value as a string, or
                    // null when it is not a string.
                    if (badValue is int)
                    {
                        ((dynamic)TheObject).SetSystemState((int)badValue);
                    }
                    else if (badValue is AFEnumerationValue)
                    {
                        ((dynamic)TheObject).SetSystemState(((AFEnumerationValue)badValue).Value, ((AFEnumerationValue)badValue).Name);
                    }
                    else
                    {
                        ((dynamic)TheObject).SetSystemState(247, badValue as string);
                    }
                }
                catch (Exception)
                {
                    //Sink Exception and set the bad value as the value. 
                    Value = badValue;
                }
            }
        }

        #endregion

        #region Quality

        /// <summary>
        /// Returns false, with all three outputs false, when there is no object or reading Flags
        /// fails; for example, flags 5 (0x1 | 0x4) sets annotated and substituted but not
        /// questionable.
        /// </summary>
        public bool GetQuality(out bool annotated, out bool questionable, out bool substituted)
        {
            annotated = false;
            questionable = false;
            substituted = false;
            if (TheObject != null)
            {
                try
                {
                    int flags = PISDKTypes.GetIPIValueAttributeFlags(TheObject);
                    annotated = (flags & 0x1) != 0;
                    questionable = (flags & 0x2) != 0;
                    substituted = (flags & 0x4) != 0;
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public bool SetQuality(bool annotated, bool questionable, bool substituted)
        {
            if (TheObject != null)
            {
                // A fresh collection on each call holds an entry only for each true flag, so
                // all-false assigns an empty collection and still returns true.
                var valueAttributes = PISDKTypes.CreatePISDKCommonInstance("NamedValuesClass");

                dynamic oNValues = valueAttributes;
                // One boxed 1 is passed by ref to every Add call, so each named entry receives the
                // value 1.
                object ovalue = 1;
                if (questionable)
                {
                    oNValues.Add("Questionable", ref ovalue);
                }
                if (substituted)
                {
                    oNValues.Add("Substituted", ref ovalue);
                }
                if (annotated)
                {
                    oNValues.Add("Annotated", ref ovalue);
                }

                ((dynamic)TheObject).ValueAttributes = valueAttributes;
                return true;
            }
            return false;
        }

        #endregion
    }
}

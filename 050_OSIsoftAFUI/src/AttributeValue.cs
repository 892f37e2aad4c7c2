/*
 * Holds an AF attribute together with its current value and works out whether the attribute's data
 * reference configuration looks out of step. The value-taking constructor compares the attribute's
 * live config string with the data reference's stored one, splits PI point paths into server,
 * point name and '?'-suffixed ID parts, and records each mismatch in a flag. ConfigStatus then
 * reduces those flags to one status in a fixed priority order. The attribute-only constructor
 * builds a placeholder bad value around a shared "retrieving" exception, and that instance stays
 * Uninitialized until the AFValue setter assigns a real value.
 */
namespace OSIsoft.AF.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.UI.Properties;
    using System;
    using System.ComponentModel.Design.Serialization;
    using System.ComponentModel.Design;
    using System.Data.Common;
    using System.Drawing;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.IO.IsolatedStorage;
    using System.Resources;

    internal class AttributeValue
    {
        /// <summary>
        /// Shared by every placeholder instance; it is created on the first call to the
        /// attribute-only constructor and reused after that.
        /// </summary>
        private static Exception WaitingException;

        protected AFAttribute mAFAttribute;
        protected AFValue mAFValue;
        protected bool mIsMisconfigured;
        protected bool mIsMisconfiguredPIPointName;
        protected bool mIsMisconfiguredPIPointID;
        protected bool mNoStoredPIPointID;
        protected bool mIsMisconfiguredPIServerName;
        protected bool mIsMisconfiguredPIServerID;
        protected bool mNoStoredPIServerID;
        protected bool mNeedsCreateConfig;
        protected bool mNeedsAutoPointCreate;
        /// <summary>
        /// Read once when the type loads, so IsWaitingException recognises any exception whose
        /// message matches exactly, not only the shared WaitingException object.
        /// </summary>
        private static string mWaitingExceptionString = Resources.MSG_RetievingDataReferenceValues;
        /// <summary>
        /// Compared with the attribute's data reference plug-in ID; it gates both the point/server
        /// parsing and the auto point create check.
        /// </summary>
        private static Guid PIPOINT_DR_PLUGIN_ID = new Guid("221a1e7d-45c9-4724-bd85-ea5935a74705");
        /// <summary>
        /// The auto point check looks for this text case-insensitively and requires it at an index
        /// greater than 0, so a config that begins with it does not count.
        /// </summary>
        private static string pointtype = "pointtype=";
        /// <summary>
        /// Queries the Excepiton Message to see if it matches the given string.
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static bool IsWaitingException(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }
            else
            {
                return ex.Message == mWaitingExceptionString;
            }
        }

        /// <summary>
        /// Starts true; the value-taking constructor and the AFValue setter clear it, while the
        /// attribute-only constructor leaves it true.
        /// </summary>
        protected bool mUninitialized = true;


        public AttributeValue(AFAttribute afAttribute, AFValue afValue)
        {
            mAFAttribute = afAttribute;
            mAFValue = afValue;
            Uninitialized = false;

            if (afAttribute != null)
            {
                // Any exception thrown during the analysis is swallowed, and the flags keep
                // whatever was assigned before the throw; for example a null afValue with
                // CreateConfig support fails in the auto point check and leaves
                // mNeedsAutoPointCreate false.
                try
                {
                    AFDataReference dr = mAFAttribute.DataReference;
                    if (mAFAttribute.DataReference != null)
                    {
                        string atrribConfig = afAttribute.ConfigString;
                        // Misconfigured means the value is good or an enumeration value, the
                        // stored config is non-empty, and the live config differs from it ignoring
                        // case; a null afValue gives false.
                        string configString = dr.ConfigStringStored;

                        //Check to see if we are misconfigured
                        mIsMisconfigured = (afValue != null) && (afValue.IsGood || afValue.Value is AFEnumerationValue) &&
                                           !String.Equals(atrribConfig, configString, StringComparison.OrdinalIgnoreCase) &&
                                           !String.IsNullOrEmpty(configString);

                        // Detailed parsing runs only for PI point data references with a non-empty
                        // live config; every other case clears all six detail flags in the else
                        // branch.
                        if (mIsMisconfigured && mAFAttribute.DataReferencePlugIn.ID == PIPOINT_DR_PLUGIN_ID && !String.IsNullOrEmpty(atrribConfig))
                        {

                            // Keeps the text before the first ';' as the point path, e.g.
                            // "\\srv\tag;x" gives "\\srv\tag"; a ';' at index 0 leaves the whole
                            // string.
                            int index = atrribConfig.IndexOf(';');
                            string pointNameConfigString = index > 0 ? atrribConfig.Substring(0, index) : atrribConfig;

                            index = configString.IndexOf(';');
                            string pointNameConfigStringStored = index > 0 ? configString.Substring(0, index) : configString;

                            // Splits on the last backslash: in "\\srv\tag" it is at index 5,
                            // giving server "\\srv" and point "tag"; an index of 0 or 1 keeps the
                            // whole text as the point name with an empty server.
                            index = pointNameConfigString.LastIndexOf('\\');
                            string pointName = index > 1 ? pointNameConfigString.Substring(index + 1) : pointNameConfigString;
                            string pointServerName = index > 1 ? pointNameConfigString.Substring(0, index) : String.Empty;

                            index = pointNameConfigStringStored.LastIndexOf('\\');
                            string pointNameStored = index > 1 ? pointNameConfigStringStored.Substring(index + 1) : pointNameConfigStringStored;
                            string pointServerNameStored = index > 1 ? pointNameConfigStringStored.Substring(0, index) : String.Empty;

                            //Look for PI Server misconfiguration when there are two servers
                            if (!String.Equals(pointServerName, pointServerNameStored, StringComparison.OrdinalIgnoreCase))
                            {
                                // Splits at the first '?', and the ID keeps the '?' because
                                // Substring(index) includes it, e.g. "srv?abc" gives name "srv"
                                // and ID "?abc".
                                index = pointServerName.IndexOf('?');
                                string serverName = index > 0 ? pointServerName.Substring(0, index) : pointServerName;
                                string serverID = index > 0 ? pointServerName.Substring(index) : String.Empty;

                                index = pointServerNameStored.IndexOf('?');
                                string serverNameStored = index > 0 ? pointServerNameStored.Substring(0, index) : pointServerNameStored;
                                string serverIDStored = index > 0 ? pointServerNameStored.Substring(index) : String.Empty;

                                mIsMisconfiguredPIServerName = !String.Equals(serverName, serverNameStored, StringComparison.OrdinalIgnoreCase);
                                mNoStoredPIServerID = !String.IsNullOrEmpty(serverID) && String.IsNullOrEmpty(serverIDStored);
                                // Unlike the point ID flag, this is also true when only the stored
                                // ID is missing; ConfigStatus checks NoPIServerID first, so that
                                // case still reports NoPIServerID.
                                mIsMisconfiguredPIServerID = !String.Equals(serverID, serverIDStored, StringComparison.OrdinalIgnoreCase);
                            }
                            else
                            {
                                mIsMisconfiguredPIServerName = false;
                                mIsMisconfiguredPIServerID = false;
                                mNoStoredPIServerID = false;
                            }

                            //Look for the PI Point misconfiguration of when there are two points with the same name
                            if (!String.Equals(pointName, pointNameStored, StringComparison.OrdinalIgnoreCase))
                            {
                                index = pointName.IndexOf('?');
                                string cfgPointName = index > 0 ? pointName.Substring(0, index) : pointName;
                                string cfgPointID = index > 0 ? pointName.Substring(index) : String.Empty;

                                index = pointNameStored.IndexOf('?');
                                string storedPointName = index > 0 ? pointNameStored.Substring(0, index) : pointNameStored;
                                string storedPointID = index > 0 ? pointNameStored.Substring(index) : String.Empty;

                                mIsMisconfiguredPIPointName = !String.Equals(cfgPointName, storedPointName, StringComparison.OrdinalIgnoreCase);
                                mNoStoredPIPointID = !String.IsNullOrEmpty(cfgPointID) && String.IsNullOrEmpty(storedPointID);
                                // Excluding the no-stored-ID case means this flag is set only when
                                // both sides differ, including when the live config has no ID but
                                // the stored one does.
                                mIsMisconfiguredPIPointID = !mNoStoredPIPointID && !String.Equals(cfgPointID, storedPointID, StringComparison.OrdinalIgnoreCase);
                            }
                            else
                            {
                                mIsMisconfiguredPIPointName = false;
                                mIsMisconfiguredPIPointID = false;
                                mNoStoredPIPointID = false;
                            }
                        }
                        else
                        {
                            mIsMisconfiguredPIPointName = false;
                            mIsMisconfiguredPIPointID = false;
                            mNoStoredPIPointID = false;
                            mIsMisconfiguredPIServerName = false;
                            mIsMisconfiguredPIServerID = false;
                            mNoStoredPIServerID = false;
                        }
                        
                        // Set from the attribute's supported methods whenever a data reference
                        // exists, whether or not it is misconfigured; the auto point check that
                        // follows needs it, a bad non-enumeration value, the PI point plug-in and
                        // the point type text.
                        mNeedsCreateConfig = (afAttribute.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0;

                        //Check if this is a point that needs an autopoint configuration
                        mNeedsAutoPointCreate = mNeedsCreateConfig && !afValue.IsGood && !(afValue.Value is AFEnumerationValue) &&
                                                mAFAttribute.DataReferencePlugIn.ID == PIPOINT_DR_PLUGIN_ID &&
                                                atrribConfig.IndexOf(pointtype, StringComparison.OrdinalIgnoreCase) > 0;
                    }
                }
                catch
                {
                }
            }
        }

        public AttributeValue(AFAttribute afAttribute)
        {
            mAFAttribute = afAttribute;

            // Built once, then reused, so every placeholder value carries the same exception
            // instance.
            if (WaitingException == null)
            {
                WaitingException = new InvalidOperationException(Resources.MSG_RetievingDataReferenceValues);
            }

            mAFValue = new AFValue(WaitingException);
            // The placeholder is marked bad explicitly, so callers see a non-good value until the
            // AFValue setter replaces it.
            mAFValue.IsGood = false;
        }

        internal bool Uninitialized
        {
            get
            {
                return mUninitialized;
            }

            set
            {
                mUninitialized = value;
            }
        }
        /// <summary>
        /// Gets the Data Association status of this attribute.
        /// </summary>
        internal DataReferenceConfigStatus ConfigStatus
        {
            get
            {
                // The first matching flag wins: point name, missing point ID, point ID, server
                // name, missing server ID, server ID, then a generic Misconfigured when none of
                // them is set.
                if (mIsMisconfigured)
                {
                    if (mIsMisconfiguredPIPointName)
                        return DataReferenceConfigStatus.MisconfiguredPIPointName;
                    if (mNoStoredPIPointID)
                        return DataReferenceConfigStatus.NoPIPointID;
                    if (mIsMisconfiguredPIPointID)
                        return DataReferenceConfigStatus.MisconfiguredPIPointID;
                    if (mIsMisconfiguredPIServerName)
                        return DataReferenceConfigStatus.MisconfiguredPIServerName;
                    if (mNoStoredPIServerID)
                        return DataReferenceConfigStatus.NoPIServerID;
                    if (mIsMisconfiguredPIServerID)
                        return DataReferenceConfigStatus.MisconfiguredPIServerID;
                    return DataReferenceConfigStatus.Misconfigured;
                }

                // mNeedsAutoPointCreate is only ever true when mNeedsCreateConfig is, so this
                // branch must come before the plain NeedsConfiguration check, which would
                // otherwise catch it first.
                if (mNeedsAutoPointCreate && mNeedsCreateConfig)
                {
                    return DataReferenceConfigStatus.NeedsAutoPointCreate;
                }

                if (mNeedsCreateConfig)
                {
                    return DataReferenceConfigStatus.NeedsConfiguration;
                }

                return DataReferenceConfigStatus.OK;
            }
        }


        internal AFAttribute AFAttribute
        {
            get
            {
                return mAFAttribute;
            }

            set
            {
                mAFAttribute = value;
            }
        }

        /// <summary>
        /// Get/Set AFValue, sets Uninitialized to false after setting.
        /// </summary>
        internal AFValue AFValue
        {
            get
            {
                return mAFValue;
            }

            set
            {
                mAFValue = value;
                // Assigning any value, including null, marks the instance initialized; only the
                // Uninitialized setter can set it back to true.
                Uninitialized = false;
            }
        }
    }   //End class AttributeValue
}

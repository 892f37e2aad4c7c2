/*
 * Turns persistence strings back into live objects: PI systems, AF objects, units of measure, AF
 * values, attribute lists, constructed attributes, enumeration values, PI servers and PI SDK
 * times. A string is a run of chunks, each '<size> {clsid} <payload>' as built by
 * CreatePersistenceChunk. RestoreObject and RestoreServers walk the chunks in order and route each
 * one by its CLSID, either to a version-dispatching restorer here or to a COM IPIRestorer created
 * from that CLSID. Each restorer re-parses its chunk, reads its scope through
 * ReadContextParameters, strips the version with GetVersion and calls the matching V1, V2 or V3
 * parser. Restorers write the systems, databases and attributes they find into a shared context
 * dictionary, so earlier chunks set the scope for later ones. Every restorer reached from the
 * CLSID switches catches its exceptions and returns null, while top-level chunk parsing and COM
 * activation errors propagate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;

namespace OSIsoft.AF
{
	/// <summary>
	/// Helper class that can restore out of process objects and servers using the Global Restorers.
	/// </summary>
	[CLSCompliant(false)]
	public static class AFGlobalRestorer
	{
		/// <summary>
		/// Format versions that lead each payload and are read by GetVersion; CurrentVersion equals
		/// Version2. Among the restorers here, only the PI SDK time restorer accepts Version3.
		/// </summary>
		internal const int CurrentVersion = 2;
		internal const int Version1 = 1;
		internal const int Version2 = 2;
		internal const int Version3 = 3;

		/// <summary>
		/// Keys of the shared context dictionary. ReadContextParameters reads all six. Restorers
		/// add System, Database and Attribute only while the key is still absent, so the first
		/// value found stays in force for later chunks.
		/// </summary>
		internal const string SYSTEMS_KEYNAME = "Systems";
		internal const string SYSTEM_KEYNAME = "System";
		internal const string DATABASE_KEYNAME = "Database";
		internal const string ATTRIBUTE_KEYNAME = "Attribute";
		internal const string PREFERNAME_KEYNAME = "PreferName";
        internal const string QUERYDATE_KEYNAME = "QueryDate";

		/// <summary>
		/// CLSID of the PI Restorer
		/// </summary>
		private const string PIRestorerCLSID = "70FE8EDA-F16E-4aa8-A9D2-B1F0642E7CD5";

		/// <summary>
		/// CLSID of the UOM Restorer
		/// </summary>
		private const string UOMRestorerCLSID = "1D674178-F7B6-4C48-B1C2-7B288117CBA8";

		/// <summary>
		/// CLSID of the AF Restorer
		/// </summary>
		private const string AFRestorerCLSID = "9895150E-085D-4fcb-A16D-5EF5D2527196";

        /// <summary>
        /// CLSID of the AFValue Restorer
        /// </summary>
        internal const string AFValueRestorerCLSID = "F952A4F7-EF25-414b-BB5B-0A8C85DA8FF7";

        /// <summary>
        /// CLSID of the AFAttributeList Restorer
        /// </summary>
        internal const string AFAttributeListRestorerCLSID = "895CF641-7AC6-4C42-B0EA-C91CB63A11F9";

        /// <summary>
        /// CLSID of the AFDynAttribute Restorer
        /// </summary>
        internal const string AFDynAttributeRestorerCLSID = "163A786C-0E82-493D-BE62-9A44EED2F6C5";

        /// <summary>
        /// CLSID of the AFDynEnumerationValue Restorer
        /// </summary>
        internal const string AFDynEnumerationValueRestorerCLSID = "648CC2FA-790A-4B11-AA9C-C2BB99C50827";

        /// <summary>
        /// CLSID of the PIServer Restorer
        /// </summary>
        internal const string PIServerRestorerCLSID = @"D52BC2AA-8493-415A-A6EA-D2D97228F352";

        /// <summary>
        /// CLSID of the PI Point's PITime restorer
        /// </summary>
        internal const string PISDKPITimeRestorerCLSID = @"9FAC45A8-3F76-4729-AFDF-DFEDB2142416";

		/// <summary>
		/// Extends the PISDK PIPoint PITime object to be persisted by AFRestorer.
		/// </summary>
		/// <param name="strClsid">String CLSID.</param>
		/// <param name="persistenceData">Persistence data.</param>
		/// <param name="context">Context information for the objects being restored.  Normally,
		/// no additional context is needed to restore a PISDK PIPoint PITime object. However, the
		/// default context which is <c>PISystemProvider.Default</c> can be overridden by passing in the 
		/// desired context provider as a property in the context.</param>
		/// <returns>PITime object restored.</returns>
		private static object RestorePISDKPITime(string strClsid, string persistenceData, object context)
		{
		    // The context values are read, but none of them reaches the version 1 to 3 parsers.
		    // Only the unrecognised-version path forwards the context, and then only as a
		    // dictionary, to the COM restorer.
		    try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                // The incoming string is a whole chunk, header included. Stripping the CLSID
                // leaves '<version>\<payload>', and GetVersion then removes the version field.
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);

                // Versions 1 to 3 are parsed here. Any other number goes to the COM restorer with
                // the untouched chunk and the CLSID from its header; a failure there is caught
                // below and returns null like any parse error.
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version3:
                        return RestorePISDKPITimeV3(persistenceDataOnly);
                    case Version2:
                        return RestorePISDKPITimeV2(persistenceDataOnly);
                    case Version1:
                        return RestorePISDKPITimeV1(persistenceDataOnly);
                    default:
                        //For new versions, pass to global restorer
                        return RestoreObjectFromIPIRestorer(strClsid, persistenceData, context as Dictionary<string, object>);
                }
            }
            catch
            {
                return null;
            }
		}

		/// <summary>
		/// Version 3 holds the seconds as the hexadecimal image of a double's 64 bits. Example:
		/// '3FF0000000000000' is 1.0, which becomes 10,000,000 ticks added to AFTime.PITimeOffset.
		/// </summary>
		private static DateTime RestorePISDKPITimeV3(string data)
		{
			// With a count of one, Split does not cut the string, so token[0] is the whole
			// payload, backslashes included.
			string[] token = data.Split(new char[] {'\\'}, 1);
			if (token.Length != 1) 
			{
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
			}

			double dbl = HexStringToDouble(token[0]);
			// Seconds are scaled by 1e7 because a DateTime tick is 100 ns, and the cast to long
			// drops any fraction of a tick. Hex text that fails to parse arrives here as 0.0 and
			// yields the offset itself.
			return AFTime.PITimeOffset.AddTicks((long)(dbl * 1e7));
		}

		/// <summary>
		/// Version 2 stores a Windows file time, which counts 100 ns intervals in UTC, as a decimal
		/// integer.
		/// </summary>
		private static DateTime RestorePISDKPITimeV2(string data)
		{
			string[] token = data.Split(new char[] {'\\'}, 1);
			if (token.Length != 1) 
			{
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
			}

            long lval;
			if (AFObject.TryConvertToInt64(token[0], out lval))
			{
                // FromFileTimeUtc throws for negative or out-of-range values, and the catch in
                // RestorePISDKPITime then returns null.
                return DateTime.FromFileTimeUtc(lval);
			}
			// A payload that is not an integer gives DateTime.MaxValue rather than an error.
			return DateTime.MaxValue;
		}

		/// <summary>
		/// Version 1 stores the seconds as decimal text, scaled like version 3. For example, '12.5'
		/// becomes 125,000,000 ticks after the offset. Non-numeric text gives DateTime.MaxValue.
		/// </summary>
		private static DateTime RestorePISDKPITimeV1(string data)
		{
			string[] token = data.Split(new char[] {'\\'}, 1);
			if (token.Length != 1) 
			{
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
			}

			double dblVal;
			if (AFObject.TryConvertToDouble(token[0], out dblVal))
			{
				return AFTime.PITimeOffset.AddTicks((long)(dblVal*1e7));
			}
			return DateTime.MaxValue;
		}

		/// <summary>
		/// Reinterprets the bits of a hexadecimal UInt64 as a double through the DblInt64Union
		/// overlay, so no numeric conversion takes place. Parsing errors such as non-hex digits or
		/// overflow are swallowed and give 0.0.
		/// </summary>
		private static double HexStringToDouble(string value)
		{
			DblInt64Union dblInt64Union;
			try
			{
				//Convert back from hexadecimal string
				dblInt64Union=new DblInt64Union();
				dblInt64Union.int64Val=Convert.ToUInt64(value, 16);
				return dblInt64Union.dblVal;
			}
			catch
			{}
			return 0.0;
		}

        /// <summary>
        /// Accepts only version 2 payloads. Any other version, and any failure inside the lookup,
        /// ends in a null result.
        /// </summary>
        private static object RestorePIServer(string persistenceData, object context)
        {
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version2:
                        return RestorePIServerV2(persistenceDataOnly, context, systemProvider, system, database, preferName, queryDate);
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The payload is an escaped 'serverGuid;serverName'. The server is looked up in the
        /// provider's PI server collection by ID first, and by name only when the ID finds nothing,
        /// whatever PreferName says.
        /// </summary>
        private static PI.PIServer RestorePIServerV2(string data, object context, IPISystemProvider systemProvider, PISystem system, AFDatabase database, bool preferName, AFTime queryDate)
        {
            string[] token = data.Split(new char[] { '\\' }, 1);
            if (token.Length != 1)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
            }
            // Unescaping happens before the split on ';'. At least two fields are required, and a
            // first field that is not a GUID throws.
            string[] subTokens = GetSubTokens(data, UnescapeString(token[0]), 2);
            var host = new Guid(subTokens[0]);
            // systemProvider comes only from the context, either directly or through a System or
            // Database entry. Without one, this dereference throws and RestorePIServer returns
            // null.
            PI.PIServer piServer = systemProvider.PIServerProvider[host];
            if (piServer == null)
            {
                piServer = systemProvider.PIServerProvider[subTokens[1]];
            }
            return piServer;
        }

        /// <summary>
        /// Restores an AF object from a version 1 or version 2 path payload. It then publishes the
        /// object's PISystem and database into the context dictionary, so later chunks in the same
        /// pass resolve relative to them.
        /// </summary>
        private static object RestoreAFObject(string persistenceData, object context)
        {
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                // GetVersion also removes the version from persistenceDataOnly, so the V1 and V2
                // parsers see only the payload.
                var version = GetVersion(ref persistenceDataOnly);
                AFObject obj;

                switch (version)
                {
                    case Version1:
                        obj = RestoreAFObjectV1(persistenceDataOnly, systemProvider, system, database, preferName, queryDate);
                        break;
                    case Version2:
                        // Version 2 paths resolve relative to the context's Attribute when one is
                        // present. Version 1 always resolves from the PISystem.
                        obj = RestoreAFObjectV2(persistenceDataOnly, attribute, systemProvider, system, database, preferName, queryDate);
                        break;
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
                // Only a dictionary context can carry results forward, and entries already present
                // are never replaced.
                var dict = context as Dictionary<string, object>;
                if ((obj != null) && (dict != null))
                {
                    if ((obj.PISystem != null) && !dict.ContainsKey(SYSTEM_KEYNAME))
                    {
                        dict.Add(SYSTEM_KEYNAME, obj.PISystem);
                    }
                    if ((obj.MyDatabase != null) && !dict.ContainsKey(DATABASE_KEYNAME))
                    {
                        dict.Add(DATABASE_KEYNAME, obj.MyDatabase);
                    }
                }
                return obj;
            }
            catch
            {
                return null;
            }
        }

		/// <summary>
		/// Resolves a PI system from 'systemGuid;systemName', optionally followed by a '\' field
		/// naming UnitsOfMeasure. When the context already yields a system, directly or through a
		/// database, that system is returned after the version check without reading the payload.
		/// </summary>
		private static AFObject RestorePISystemV1(string persistenceData, object context)
		{
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);

                if (GetVersion(ref persistenceDataOnly) == Version1)
                {
                    if (system == null)
                    {
                        // token[0] must hold at least 'guid;name'. An empty first field is
                        // rejected further down.
                        var token = persistenceDataOnly.Split(new char[] { '\\' });
                        if ((token.Length > 0) && !String.IsNullOrEmpty(token[0]))
                        {
                            var subTokens = GetSubTokens(persistenceDataOnly, token[0], 2);
                            var guid = new Guid(subTokens[0]);
                            if (systemProvider == null)
                            {
                                // A missing provider falls back to PISystemProvider.Default, and
                                // the fallback applies only within this call.
                                systemProvider = PISystemProvider.Default;
                            }
                            // PreferName decides which key is tried first, and the other key is
                            // tried only when the first finds nothing. Example: with PreferName
                            // true and the server since renamed, the name lookup misses and the
                            // GUID lookup still finds the system.
                            system = (preferName)
                                ? systemProvider[subTokens[1]]
                                : systemProvider[guid];
                            if (system == null)
                            {
                                system = (preferName)
                                    ? systemProvider[guid]
                                    : systemProvider[subTokens[1]];
                            }
                            // Recording the system lets later chunks, such as a UOM chunk, resolve
                            // against it.
                            var dict = context as Dictionary<string, object>;
                            if ((dict != null) && (system != null) && !dict.ContainsKey(SYSTEM_KEYNAME))
                            {
                                dict.Add(SYSTEM_KEYNAME, system);
                            }
                            // When the second field's second sub-token equals 'UnitsOfMeasure' (in
                            // any case), the result is the system's UOM database. Any other second
                            // field is ignored and the system is returned.
                            if ((system != null) && (token.Length>1) && !String.IsNullOrEmpty(token[1]))
                            {
                                //Is the UOM database referenced? If so, use the uom database
                                subTokens = GetSubTokens(persistenceDataOnly, token[1], 2);
                                if ((subTokens.Length > 1) && AFSupport.StringCompare(subTokens[1], "UnitsOfMeasure", true))
                                {
                                    return system.UOMDatabase;
                                }
                            }

                        }
                        else
                        {
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                        }
                    }
                    // This may be null when neither key matched, and that null is returned as is.
                    return system;
                }
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
            }
            catch
            {
                return null;
            }
		}
		
		/// <summary>
		/// Resolves the UOM database, a UOM class or a UOM of the context's PISystem. The system
		/// must come from the context, typically stored by an earlier PI restorer chunk; with no
		/// system the result is null, not an error.
		/// </summary>
		private static AFObject RestoreUOMV1(string persistenceData, object context)
		{
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);

                int version = GetVersion(ref persistenceDataOnly);
                AFObject obj = null;
                if (version == Version1)
                {
                    if (system != null)
                    {
                        var token = persistenceDataOnly.Split(new char[] { '\\' });
                        if (token.Length == 0)
                        {
                            obj = system.UOMDatabase;
                        }
                        else if (token.Length == 2)
                        {
                            // The payload is 'UOMCLASS\name' or 'UOM\name'. The keyword is matched
                            // without regard to case, and the name is looked up in the system's
                            // UOM database.
                            switch (token[0].ToUpperInvariant())
                            {
                                case "UOMCLASS":
                                    obj = system.UOMDatabase.UOMClasses[token[1]];
                                    break;
                                case "UOM":
                                    obj = system.UOMDatabase.UOMs[token[1]];
                                    break;
                                default:
                                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                            }
                        }
                        else
                        {
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                        }
                    }
                }
                else
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
                var dict = context as Dictionary<string, object>;
                if ((obj != null) && (dict != null))
                {
                    if ((obj.PISystem != null) && !dict.ContainsKey(SYSTEM_KEYNAME))
                    {
                        dict.Add(SYSTEM_KEYNAME, obj.PISystem);
                    }
                    if ((obj.MyDatabase != null) && !dict.ContainsKey(DATABASE_KEYNAME))
                    {
                        dict.Add(DATABASE_KEYNAME, obj.MyDatabase);
                    }
                    //Must have UOM added for compatibility with the restore tag process in AF 2.2.x.  This is no 
                    //longer needed, but maintaining for PI Datalink as we can not change the restoration code in
                    //legacy libraries.
                    dict.Add("UnitsOfMeasure", obj);
                }
                return obj;
            }
            catch
            {
                return null;
            }
		}

	    /// <summary>
	    /// Rewrites a version 1 path into the version 2 'guidPath*namePath' form and hands it to
	    /// RestoreAFObjectV2 relative to the PISystem. A system must therefore be in the context.
	    /// </summary>
	    private static AFObject RestoreAFObjectV1(string data, IPISystemProvider systemProvider, PISystem system, AFDatabase database, bool preferName, AFTime queryDate)
	    {
	        //Old persistence was missing two keywords, AFOutputExpression and AFOutputVariable.  We fixed this in version 2,
	        //  but to be compatible, we are going to put those back in when we are restoring this version.
	        //Format   Version1:  TypeName[Guid[;Name]] (sep TypeName[Guid[;Name]])*);	
	        //Example: Database[{dbid};stars] Table[{tableid}] ...	

            //Note: the following logic assumes:
            //  We can rely of the version 1 hierarchy knowledge.  I.e.  <PIServer>[;name]\AFDatabase[;name]\...\AFAttribute[;name]
            //  This may not be true with new code like LDR and such, such that there may be cases where this will fail.  In this
            //  case, they will encounter a new version and we need to make sure they update to the new version!
            if (system == null)
            {
                return null;
            }
            // analysis carries an element name across one loop iteration, so that the following
            // AFModelAnalysis segment can be named '<element>::<analysis>'.
            string analysis=null;
	        var sbGuid    = new System.Text.StringBuilder();
            var sbName = new System.Text.StringBuilder();
        	// The first segment names the database; after it, segments alternate between type and
        	// value: 'dbGuid;dbName\Type\value\Type\value...'.
        	var parts = data.Split(new char[] { '\\' });

            if (parts.Length == 0)
            {
                return database;
            }

            //database will not be null in the case where we're restoring AFServer relative to a database.
            //  Then, there is no need to parse the database.
            if (database == null)
            {
                // The first segment must hold at least 'guid;name', and its raw GUID and name
                // start the two paths.
                var subTokens = GetSubTokens(data, parts[0], 2);
                sbGuid.Append(subTokens[0]);
                sbName.Append(subTokens[1]);
            }
            else
            {
                // With a context database the first segment is not parsed, and the paths start
                // from that database's ID and name instead.
                sbGuid.Append(database.ID);
                sbName.Append(database.Name);
            }

            // Steps two segments at a time, and a trailing type with no value is ignored. Example:
            // five parts visit i = 1 and i = 3.
            for (int i = 1; i + 1 < parts.Length; i = i + 2)
            {
                // An empty type or value aborts with null rather than an exception.
                if (String.IsNullOrEmpty(parts[i]) || String.IsNullOrEmpty(parts[i + 1]))
                {
                    return null;
                }
                // Each value is 'id', 'id;name' or 'id;name;searchName'.
                var subTokens = parts[i + 1].Split(new char[] { ';' });
                string strType = parts[i];

                // Example: 'AFTimeRule' in the first pair becomes 'PlugInTimeRule', and both paths
                // restart empty, so nothing before it is kept.
                if ((i == 1) &&
                    (AFSupport.StringCompare(strType, @"AFDataReference", true) ||
                     AFSupport.StringCompare(strType, @"AFTimeRule", true) ||
                     AFSupport.StringCompare(strType, @"AFAnalysisRule", true)))
                {
                    //in version 1, these named objects used to start with AF.  Now they 
                    //are named PlugIn.
                    //we need to reset the names as these objects are not part of the paths used.
                    //The PlugIn hierarchy does not exist off the AFDatabase object, hence the 
                    //path may be not correct.
                    sbGuid.Length = 0; sbName.Length = 0;
                    strType = @"PlugIn" + strType.Substring(2);
                }
                else if (AFSupport.StringCompare(strType, @"AFCase", true))
                {
                    //in version 1, cases were "AFElementCaseSetting" we now have an AFCase object
                    strType = AFIdentity.Case.ToString();
                    // Only the ID of a case is kept, so the case segment also uses that ID as its
                    // name.
                    subTokens = new string[] { subTokens[0] };
                }
                else if (AFSupport.StringCompare(strType, @"AFAttributeCategory", true))
                {
                    // Category types are mapped to their AFIdentity names ahead of the general
                    // rule below, which would otherwise only strip the 'AF' prefix; AFElement, for
                    // instance, takes that general rule and becomes 'Element'.
                    strType = AFIdentity.CategoryAttribute.ToString();
                }
                else if (AFSupport.StringCompare(strType, @"AFElementCategory", true))
                {
                    strType = AFIdentity.CategoryElement.ToString();
                }
                else if (AFSupport.StringCompare(strType, @"AFModelAnalysis", true))
                {
                    //ModelAnalysis contains the template name.  This is not part of our path so we need just the analysis name.
                    strType = AFIdentity.Analysis.ToString();
                }
                else if (strType.StartsWith(@"AF", StringComparison.OrdinalIgnoreCase))
                {
                    //remove the AF prefix from objects in the case of database, systemmode, enumset, and enumvalue.
                    strType = strType.Substring(2);
                }

                string objId;
                string objName;
                // With three or more sub-tokens, the third, the search name, is what goes into the
                // name path. With one, the same text serves as both ID and name.
                if (subTokens.Length >= 3)
                {
                    //we have a guid and name and searchName, the third field being used as the name
                    objId = subTokens[0];
                    objName = subTokens[2];
                }
                else if (subTokens.Length == 2)
                {
                    //the first being guid, the second being name
                    objId = subTokens[0];
                    objName = subTokens[1];
                }
                else if (subTokens.Length == 1)
                {
                    //no path is used, just a name.
                    objId   = subTokens[0];
                    objName = subTokens[0];
                }
                else
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
                }
                //Analysis name is a special case that is in three parts that is common to elements:  <elementname>::<analysisname>
                //Hence we want to reformat the path with the <elementname>::<analysisname> for an element....
                if ((parts.Length > (i+2)) && 
                    (AFSupport.StringCompare(strType, "Element", true)) &&
                    (AFSupport.StringCompare(parts[i+2], @"AFModelAnalysis", true)))
                {
                        // The element segment is held back rather than appended, and it reappears
                        // inside the next analysis name. Example:
                        // 'AFElement\E1;Pump\AFModelAnalysis\A1;Calc' appends only
                        // 'Analysis[{A1}]' to the GUID path and 'Analysis[Pump::Calc]' to the name
                        // path.
                        analysis = objName;
                }
                else
                {
                    if (AFSupport.StringCompare(strType, AFIdentity.Analysis.ToString(), true) && 
                        !String.IsNullOrEmpty(analysis))
                    {
                        objName = analysis + "::" + objName;
                        analysis = null;
                    }
                    if (sbGuid.Length > 0)
                    {
                        sbGuid.Append(@"\");
                    }
                    // Separators go only between segments, so a path emptied by the plug-in rule
                    // does not start with '\'. The GUID path wraps the ID in braces, giving
                    // 'Element[{id}]', while the name path gives 'Element[name]'.
                    sbGuid.AppendFormat(CultureInfo.InvariantCulture, @"{0}[{{{1}}}]", strType, objId);
                    if (sbName.Length > 0)
                    {
                        sbName.Append(@"\");
                    }
                    sbName.AppendFormat(CultureInfo.InvariantCulture, @"{0}[{1}]", strType, objName);
                }
            }
            // Passing the PISystem as the starting object makes RestoreAFObjectV2 skip its
            // database and system prefix trimming.
            return RestoreAFObjectV2(sbGuid.ToString() + '*' + sbName, system, systemProvider, system, database, preferName, queryDate);
        }
		
		/// <summary>
		/// Resolves an object from 'guidPath*namePath'. Without a starting object, both paths are
		/// made absolute ('\\' + path), trimmed to be relative to the context database or PISystem,
		/// and then searched with AFObject.FindObject.
		/// </summary>
		private static AFObject RestoreAFObjectV2(string data, AFObject relativeFrom, IPISystemProvider systemProvider, PISystem system, AFDatabase database, bool preferName, AFTime queryDate) 
		{
			string[] parts = data.Split(new char[]{'*'});
            // Exactly one '*' is allowed, so neither path may contain that character.
            if (parts.Length != 2)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
            }

			string gPath;
			string nPath;
            if(relativeFrom != null)
            {
				gPath = parts[0];
				nPath = parts[1];
			}
			else
            {
				// An absolute path starts with '\\server', and the code below finds the end of
				// that server segment by searching for '\' from index 2.
				gPath = @"\\" + parts[0];
				nPath = @"\\" + parts[1];
			}
            //database will not be null in the case where we're restoring AFServer relative to a database.
            //  Then, there is no need to parse the database.
			if ((database != null) && (relativeFrom == null))
			{
				// Trace: in '\\S\{D}\Element[{E}]' the backslash after the server is at index 3.
				// Index 4 is '{', the next backslash is at 7, and the GUID path becomes
				// 'Element[{E}]' relative to the database.
				int index = gPath.IndexOf('\\', 2);
				if (index > 0)
				{
                    relativeFrom = database;
                    //it may be relative to somewhere other than the database as this information may have
                    //been put in the Package builder layer.  Hence remove the database from the paths.
                    if (gPath[index+1] == '{')
                    {
                        var index2 = gPath.IndexOf('\\', index + 1);
                        if (index2 > 0)
                        {
                            gPath = gPath.Substring(index2 + 1);
                        }
                        else
                        {
                            //the afserver is instead the database itself, return database...
                            //aka \\[guid]\\{guid}
                            return database;
                        }
                    } 
                    else if (gPath.Substring(index).StartsWith(@"\UOMDatabase", StringComparison.OrdinalIgnoreCase))
                    {
                        // A path into the UOM database is resolved from the PISystem rather than
                        // the database, with only the server segment removed.
                        relativeFrom = system;
                        gPath = gPath.Substring(index + 1);
                    }
                    else
					{
                        // A second segment that is neither a braced GUID nor the UOM database
                        // keeps everything after the server, still relative to the database.
                        gPath = gPath.Substring(index + 1);
                    }
				}
				index = nPath.IndexOf('\\', 2);
				if (index > 0)
				{
				    // The name path is trimmed independently of the GUID path. relativeFrom is set
				    // again here because the GUID path may have had no segment after the server.
				    relativeFrom = database;
					// The second segment counts as a database name only when a '\' ends it before
					// any '['. Example: in '\\S\Plant\Element[Pump]', index is 3 and the next
					// backslash is 9, so 'Element[Pump]' remains.
					int indexDbWithName = nPath.IndexOf('\\', index + 1);
                    int bracketIndex = nPath.IndexOf('[', index + 1);
                    if ((indexDbWithName > 0) && ((bracketIndex < 0) || bracketIndex > indexDbWithName) &&
                        !nPath.Substring(index).StartsWith(@"\UOMDatabase\", StringComparison.OrdinalIgnoreCase))
                    {
                        //hasn't a uomdatabase identifier, hence we can assume the db...
                        nPath = nPath.Substring(indexDbWithName + 1);
                    }
                    else
                    {
                        // With no further separator and no bracket, the name path holds only
                        // server and database, as in '\\S\Plant', so the database itself is the
                        // target.
                        if ((indexDbWithName < 0) && (bracketIndex<0) && !String.Equals(nPath.Substring(index), @"\UOMDatabase", StringComparison.OrdinalIgnoreCase))
                        {
                            //we have no further path, meaning the target of the path was the database itself!
                            return database;
                        }

                        if (nPath.Substring(index).StartsWith(@"\UOMDatabase", StringComparison.OrdinalIgnoreCase))
                        {
                            relativeFrom = system;
                            nPath = nPath.Substring(index + 1);
                        }
                    }
                }
			}
            // Without a database, a PISystem from the context anchors the paths. The server
            // segment is removed, and a path that names only the server returns the system.
            if (system != null && (relativeFrom == null))
            {
                relativeFrom = system;
				int index = gPath.IndexOf('\\', 2);
				if (index > 0)
                {
					gPath = gPath.Substring(index + 1);
				} 
				else
                {
					//the afserver is instead the system itself...aka \\[PIServerName]
					return system;
				}

				index = nPath.IndexOf('\\', 2);
				if (index > 0)
				{
					nPath = nPath.Substring(index + 1);
				} 
				else
				{
					//the afserver is instead the system itself...aka \\[PIServerName]
					return system;
				}
			}
			
			// The provider's default PISystem is the last fallback. When there is none, FindObject
			// receives a null starting object.
			var obj = default(AFObject);
            if(relativeFrom == null && systemProvider != null)
            {
                relativeFrom = systemProvider.DefaultPISystem;
            }
            // A QueryDate still at AFTime.MaxValue means none was given, so the date is taken from
            // the starting object.
            if((relativeFrom != null) && (queryDate == AFTime.MaxValue))
            {
                queryDate = AFVersion.GetQueryDate(relativeFrom);
            }
			// Both paths are tried. With PreferName set, the name path goes first; otherwise the
			// GUID path goes first and the name path is the fallback.
			if (preferName)
			{
                obj = AFObject.FindObject(nPath, relativeFrom, queryDate);
			}
			if (obj == null)
			{
                obj = AFObject.FindObject(gPath, relativeFrom, queryDate);
			}
			if ((obj == null) && !preferName)
			{
                obj = AFObject.FindObject(nPath, relativeFrom, queryDate);
			}	 
			return obj;		
        }
		
		/// <summary>
		/// Restores an AFValue from a version 1 or 2 payload. Only the version parsers touch the
		/// context: version 1 stores the value, and version 2 stores a system it had to look up.
		/// </summary>
		private static object RestoreAFValue(string persistenceData, object context)
		{
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version1:
                        return RestoreAFValueV1(persistenceDataOnly, context, system, database, preferName, queryDate);
                    case Version2:
                        return RestoreAFValueV2(persistenceDataOnly, context, systemProvider, system, database, preferName, queryDate);
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
            }
            catch
            {
                return null;
            }
        }

        private static AFValue RestoreAFValueV1(string data, object context, PISystem system, AFDatabase database, bool preferName, AFTime queryDate)
        {
            //Token[0] - Status
            //Token[1] - Timestamp (PI Server)
            //Token[2] - NumQuotes (length Token[4] which contains value)
            //Token[3] - Header, empty
            
            //Format Version 1:  \Status\Timestamp\NumQuote\\Value

            string[] parts = data.Split(new char[]{'\\'}, 5);
            // Splitting into at most five fields keeps any backslashes inside the value in
            // parts[4].
            if (parts.Length < 5)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
            }
            // Only the literal '0' means Bad; any other text, including empty, gives Good.
            AFValueStatus statusAttr = (parts[0] == "0") ? AFValueStatus.Bad : AFValueStatus.Good;
            // The timestamp is raw DateTime ticks with an unspecified Kind, whereas version 2
            // marks its ticks as UTC.
            var ts = new DateTime(Convert.ToInt64(parts[1], CultureInfo.InvariantCulture));
            int valueLength = Convert.ToInt32(parts[2], CultureInfo.InvariantCulture);
            // NumQuote limits how much of the tail is the value. Example: '0\0\3\\abcdef' yields a
            // Bad value 'abc' at DateTime.MinValue. A length beyond the tail makes Substring
            // throw, which RestoreAFValue turns into null.
            string strVal = parts[4].Substring(0, valueLength);

			//no uom in this version
			AFValue value = new AFValue(AFSerialize.RestoreValueFromString(null, strVal, database, null, CultureInfo.InvariantCulture), ts, null, statusAttr);
			var dict = context as Dictionary<string, Object>;
			if ((value != null) && (dict != null))
            {
				// The 'AFValue' key must be absent beforehand: Add throws on a duplicate, and the
				// catch in RestoreAFValue then returns null.
				dict.Add("AFValue", value);
			}
			return value;
        }

        private static AFValue RestoreAFValueV2(string data, object context, IPISystemProvider systemProvider, PISystem system, AFDatabase database, bool preferName, AFTime queryDate)
        {
			//Token[0]  - AFValueStatus
			//Token[1]  - Timestamp (PI Server)
			//Token[2]  - Optional - PISystem Guid;Name;UOM Guid;Name (If not exists, this field is empty)
            //Token[3]  - Value Must be last item!
            //Format Version 2: AFValueStatus\Timestamp\[SystemGuid;Name;UOMGuid;Name]\Value
			string[] token = data.Split(new char[] {'\\'}, 4);
			// A count of four keeps backslashes in the value. Fewer than four fields is rejected,
			// so the optional third field must still be present, even if it is empty.
			if (token.Length != 4)
            {
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
			}
			
			// The status is an AFValueStatus member name matched without regard to case, and an
			// unknown name throws.
			AFValueStatus statusAttr = (AFValueStatus)Enum.Parse(typeof(AFValueStatus), token[0], true);
            var ts = new DateTime(Convert.ToInt64(token[1], CultureInfo.InvariantCulture), DateTimeKind.Utc);
			
			UOM uom = null;
			if (!String.IsNullOrEmpty(token[2]))
			{		
				// The optional field needs four sub-tokens: system GUID, system name, UOM GUID and
				// UOM name.
				var subTokens = GetSubTokens(data, token[2], 4);
                // A system from the context takes precedence. The payload's system is looked up
                // only when none was given, and it is then recorded for later chunks.
                if(system == null)
                {
                    var guid = new Guid(subTokens[0]);
                    if (systemProvider == null)
                    {
                        systemProvider = PISystemProvider.Default;
                    }
                    system = (preferName)
                        ? systemProvider[subTokens[1]]
                        : systemProvider[guid];
                    if (system == null)
                    {
                        system = (preferName)
                            ? systemProvider[guid]
                            : systemProvider[subTokens[1]];
                    }
                    var dict = context as Dictionary<string, object>;
                    if ((dict != null) && (system != null) && !dict.ContainsKey(SYSTEM_KEYNAME))
                    {
                        dict.Add(SYSTEM_KEYNAME, system);
                    }
                }
				
				if (system != null)
				{
                    // The UOM is searched in the system's UOM database with the same PreferName
                    // ordering. When no system was found, the value gets no UOM.
                    if(system.UOMDatabase != null)
                    {
                        var guid = new Guid(subTokens[2]);
                        uom = (preferName)
                            ? system.UOMDatabase.UOMs[subTokens[3]]
                            : system.UOMDatabase.UOMs[guid];
                        if (uom == null)
                        {
                            uom = (preferName)
                                ? system.UOMDatabase.UOMs[guid]
                                : system.UOMDatabase.UOMs[subTokens[3]];
                        }
                    }
				}
			}	
			
			// The value text is decoded against the context database, and any UOM found is
			// attached to the AFValue.
			return new AFValue(AFSerialize.RestoreValueFromString(null, token[3], database, null, CultureInfo.InvariantCulture),
			                   ts, uom, statusAttr);
        }

		/// <summary>
		/// Builds '&lt;size&gt; {clsid} &lt;data&gt;', where size counts the whole chunk including
		/// its own digits; ParsePersistenceChunk relies on this to find where the next chunk
		/// starts. A null or empty CLSID means the AF restorer.
		/// </summary>
		internal static string CreatePersistenceChunk(string restorerClsid, string data) 
		{
            const string strEncodingSep = " ";

            if (String.IsNullOrEmpty(restorerClsid))
            {
                //Default to the AF Restorer
                restorerClsid = AFRestorerCLSID.ToString();
            }
			//<+size><{calling clsid}><restored data>
            var strCore = strEncodingSep + "{" + restorerClsid + "}" + strEncodingSep + data;
            // Two passes cover the case where adding the size digits adds a digit. Example: a
            // 98-character core gives 98 + 2 = 100 first, then 3 + 98 = 101, and '101' plus the
            // core is 101 characters; a 50-character core gives 52 both times.
            int bytes = strCore.Length + strCore.Length.ToString(CultureInfo.InvariantCulture).Length;
            bytes = bytes.ToString(CultureInfo.InvariantCulture).Length + strCore.Length;
			return bytes.ToString(CultureInfo.InvariantCulture) + strCore;
		}

		/// <summary>
		/// Splits the first chunk off a run of chunks and returns the remainder after it.
		/// restorerClsid receives the header CLSID without braces. data receives the whole chunk,
		/// or with stripClsid only the payload after '&lt;size&gt; {clsid} '.
		/// </summary>
		internal static string ParsePersistenceChunk(string chunk, bool stripClsid, out string restorerClsid, out string data)
		{
			// A null chunk yields empty outputs and a null remainder.
			if (chunk == null)
			{
				restorerClsid = "";
				data = "";
				return null;
			}

            // Only the first two spaces split, so the payload may contain spaces. A chunk with
            // fewer than two spaces, including an empty string, throws.
            string[] parts = chunk.Split(new char[] { ' ' }, 3);
            if (parts.Length < 3)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, chunk));
            }

            int size = Convert.ToInt32(parts[0], CultureInfo.InvariantCulture);
            int sizeSep = 0;
            if (stripClsid) //remove the {restorer clsid} as well
            {
                // Assumes the prefix was written without leading zeros or sign, because the skip
                // width is recomputed from the parsed number rather than taken from parts[0].
                sizeSep = size.ToString(CultureInfo.InvariantCulture).Length + parts[1].Length + 2;
            }

            restorerClsid = parts[1].TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' });
            // Example: '52 {clsid} ...' with a 36-character CLSID skips 2 + 38 + 2 = 42 characters
            // and takes 52 - 42 = 10 payload characters.
            data = chunk.Substring(sizeSep, size - sizeSep);

			// The remainder starts right after the chunk, and an empty remainder ends the callers'
			// loops. A size larger than the string makes Substring throw.
			return chunk.Substring(size);
		}

		/// <summary>
		/// Percent-encodes with Uri.EscapeDataString, which also encodes the '\' and ';' characters
		/// these formats use as separators. Null and empty strings pass through unchanged.
		/// </summary>
		internal static string EscapeString(string input) 
		{
			if (String.IsNullOrEmpty(input)) 
			{
				return input;
			}
			return Uri.EscapeDataString(input);
		}
		
		/// <summary>
		/// Reverses EscapeString; null and empty strings pass through unchanged.
		/// </summary>
		internal static string UnescapeString(string input)
		{
			if (String.IsNullOrEmpty(input))
			{
				return input;
			}
			return Uri.UnescapeDataString(input);
		}

	    /// <summary>
        /// Returns the object referenced by the captured persistence data.
        /// </summary>
        /// <param name="persistenceData">Persistence data.</param>
        /// <param name="context">Context information for the objects being restored.  Normally,
        /// no additional context is needed to restore an AFObject. However, the
        /// default context which is your PISystemProvider.Default can be overridden by passing in the 
        /// desired context provider as a property in the context.</param>
        /// <returns>The object referenced by a piece of persistence data.</returns>
        /// <remarks>
        /// This restorer is compatible with the following persistence format,
        /// while supporting other persistence format(s):
        /// <c>Database[{dbguid};dbname]\Table[{tableguid};tablename]</c>
        /// </remarks>
        public static object RestoreObject(string persistenceData, Dictionary<string, object> context = null)
		{
            if (persistenceData == null)
            {
                return null;
            }
            // The caller's entries are copied into a new case-insensitive dictionary. Keys such as
            // 'system' therefore match, and entries added during the restore stay out of the
            // caller's dictionary.
            Dictionary<string, object> tmpContext;
            if (context == null)
            {
                tmpContext = new Dictionary<string, object>((StringComparer.OrdinalIgnoreCase));
            }
            else
            {
                tmpContext = new Dictionary<string, object>(context, StringComparer.OrdinalIgnoreCase);
            }
            object restoredObject = null;
            // Chunks are processed in order, and each result replaces the last, so earlier chunks
            // matter only through the context they add. Example: a PI restorer chunk followed by
            // an AF restorer chunk stores System first, and the AF path is then resolved on that
            // system.
            while (persistenceData.Length > 0)
            {
                //there can be some restorers in this chunk or even leaked from another process, let's parse through
                //them as well as if they provide additional context.
                string strObjCLSID, persistenceDataOnly;
                persistenceData = ParsePersistenceChunk(persistenceData, false, out strObjCLSID, out persistenceDataOnly);
                if (strObjCLSID != null)
                {
                    // CLSIDs are matched as exact, case-sensitive strings against the
                    // brace-stripped header. Any other spelling reaches the COM restorer below.
                    switch (strObjCLSID)
                    {
                        case PIRestorerCLSID:
                            // Each restorer receives the whole chunk, header included, and parses
                            // it again with the CLSID stripped.
                            restoredObject = RestorePISystemV1(persistenceDataOnly, tmpContext);
                            // continue moves to the next chunk and skips the COM restorer.
                            continue;
                        case UOMRestorerCLSID:
                            restoredObject = RestoreUOMV1(persistenceDataOnly, tmpContext);
                            continue;
                        case AFRestorerCLSID:
                            restoredObject = RestoreAFObject(persistenceDataOnly, tmpContext);
                            continue;
                        case AFValueRestorerCLSID:
                            restoredObject = RestoreAFValue(persistenceDataOnly, tmpContext);
                            continue;
                        case AFAttributeListRestorerCLSID:
                            restoredObject = RestoreAttributeList(persistenceDataOnly, tmpContext);
                            continue;
                        case AFDynAttributeRestorerCLSID:
                            restoredObject = RestoreDynAttribute(persistenceDataOnly, tmpContext);
                            continue;
                        case AFDynEnumerationValueRestorerCLSID:
                            restoredObject = RestoreDynEnumerationValue(persistenceDataOnly, tmpContext);
                            continue;
                        case PIServerRestorerCLSID:
                            restoredObject = RestorePIServer(persistenceDataOnly, tmpContext);
                            continue;
                        case PISDKPITimeRestorerCLSID:
                            restoredObject = RestorePISDKPITime(strObjCLSID, persistenceDataOnly, tmpContext);
                            continue;
                    }
                }

                // An unknown CLSID is handed to the COM class registered for it. Failure to create
                // that class is not caught here and leaves RestoreObject.
                restoredObject = RestoreObjectFromIPIRestorer(strObjCLSID, persistenceDataOnly, tmpContext);

            } //while

			// This is the result of the last chunk, which may be null.
			return restoredObject;
		}

        /// <summary>
        /// Restores the servers referenced by the persistence data.  Chunks created by the AF restorers are
        /// restored directly, while all other chunks are passed to the restorer registered for their CLSID.
        /// </summary>
        /// <param name="persistenceData">Persistence data.</param>
        /// <param name="errors">Optional list receiving the errors raised while restoring.</param>
        /// <param name="context">Context information for the objects being restored.</param>
        /// <returns>The restored servers keyed by name.</returns>
        public static Dictionary<string, object> RestoreServers(string persistenceData, IList<Exception> errors, Dictionary<string, object> context)
        {
            if (persistenceData == null)
            {
                return null;
            }
            // Create a Dictionary Collection object to hold the returning 
            // server objects.
            var servers = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            // Copying the context keeps restorer additions out of the caller's dictionary.
            Dictionary<string, object> tmpContext = (context == null)
                ? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                : new Dictionary<string, object>(context, StringComparer.OrdinalIgnoreCase);

            // Every chunk is processed, and the servers found across all of them collect in one
            // dictionary keyed by name without regard to case.
            while (persistenceData.Length > 0)
            {
                //there can be some restorers in this chunk or even leaked from another process, let's parse through
                //them as well as if they provide additional context.
                string strObjCLSID, persistenceDataOnly;
                persistenceData = ParsePersistenceChunk(persistenceData, false, out strObjCLSID, out persistenceDataOnly);
                if (strObjCLSID != null)
                {
                    switch (strObjCLSID)
                    {
                        // AF chunks, including PI server and attribute list chunks, go through
                        // RestoreObject and contribute the PISystem of what they restore. The PI
                        // SDK time CLSID is not in this list, so it takes the COM path.
                        case PIRestorerCLSID:
                        case AFRestorerCLSID:
                        case UOMRestorerCLSID:
                        case AFValueRestorerCLSID:
                        case AFAttributeListRestorerCLSID:
                        case AFDynAttributeRestorerCLSID:
                        case AFDynEnumerationValueRestorerCLSID:
                        case PIServerRestorerCLSID:
                            RestoreAFServers(persistenceDataOnly, errors, tmpContext, servers);
                            continue;
                    }
                }

                // Every other CLSID is restored through its registered COM restorer, which fills
                // the servers and the context directly.
                RestorePIServers(strObjCLSID, persistenceDataOnly, errors, tmpContext, servers);
            }

            return servers;
        }

        /// <summary>
        /// Serialized value to value converter.
        /// </summary>
        /// <param name="serializedValue">The serialized value as a byte array</param>
        /// <param name="context"></param>
        /// <returns>The value that is represented as a byte array.</returns>
        public static object RestoreValue(byte[] serializedValue, object context)
        {
            // Delegates to AFSerialize.BinaryValueDeserialize, passing the context unchanged.
            return AFSerialize.BinaryValueDeserialize(serializedValue, context);
        }

        /// <summary>
        /// Accepts only version 2 attribute lists. No context values are read here, so each
        /// attribute's restore receives the context as given.
        /// </summary>
        private static object RestoreAttributeList(string persistenceData, object context)
        {
            try
            {
                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version2:
                        return RestoreAttributeListV2(persistenceDataOnly, context);
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The payload is '&lt;count&gt;\' followed by count chunks, each a full '&lt;size&gt;
        /// {clsid} &lt;data&gt;' chunk for one attribute.
        /// </summary>
        private static AFAttributeList RestoreAttributeListV2(string data, object context)
        {
            // Only the first backslash splits, so the chunks stay intact in token[1].
            string[] token = data.Split(new char[] { '\\' }, 2);
            if (token.Length != 2)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
            }

            //Format:  count\size1\attribute1\size2\attribute2\size3...        
            int cnt = Convert.ToInt32(token[0], CultureInfo.InvariantCulture);
            var list = new AFAttributeList();
            data = token[1];
            for (int i = 0; i < cnt; i++)
            {
                string strObjCLSID;
                //Remove the AFRestorer Chunk Header which contains length and attribute CLSID
                string remaining = ParsePersistenceChunk(data, false, out strObjCLSID, out data);
                // A result that is not an AFAttribute becomes null before it is added.
                var attr = RestoreObjectSimpleContext(data, context) as AFAttribute;
                    
                list.Add(attr);
                data = remaining;
            }
            return list;
        }


		/// <summary>
		/// Restores one AF chunk and records the PISystem of the resulting AFObject under that
		/// system's name. RestoreObject works on its own copy of the context, so context found here
		/// does not reach later chunks. Exceptions go to errors when a list is given and are
		/// otherwise dropped.
		/// </summary>
		private static void RestoreAFServers(string persistenceData, IList<Exception> errors, Dictionary<string, object> context, Dictionary<string, object> servers)
		{
            try
            {
                AFObject parent = RestoreObject(persistenceData, context) as AFObject;
                if (parent != null && (parent.PISystem != null))
                {
                    // Add throws on a name that is already present, and that ends in the catch
                    // just like a restore failure.
                    servers.Add(parent.PISystem.Name, parent.PISystem);
                }
            }
            catch (Exception e)
            {
                //if the restore fails, it means that the references doesn't exist.  Let's not create one at this point as this could be an AFElement that was referenced somewhere
                if (errors != null)
                {
                    errors.Add(e);
                }
            }
		}

        /// <summary>
        /// Runs a COM IPIRestorer for one chunk. Servers and context are copied into PI SDK
        /// NamedValues collections, the restorer updates them, and new names are copied back
        /// without replacing existing ones. PI SDK errors become COMException entries.
        /// </summary>
        private static void RestorePIServers(string strClsid, string chunkData, IList<Exception> errors, Dictionary<string, object> context, Dictionary<string, object> servers) 
		{
			// GetTypeFromCLSID is told to throw for an unusable CLSID, and a non-GUID string makes
			// the Guid constructor throw; neither is caught here. A COM object that is not an
			// IPIRestorer is skipped silently.
			var restorer = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(strClsid), true)) as IPIRestorer;
            if (restorer != null)
            {
                object ds = PISDKTypes.CreatePISDKCommonInstance("NamedValuesClass");
                object tmpDS = PISDKTypes.CreatePISDKCommonInstance("NamedValuesClass");
                object piErrors = PISDKTypes.CreatePISDKCommonInstance("PIErrorsClass");
                dynamic dsInput = ds;

                foreach (KeyValuePair<string, object> item in servers)
                {
                    object value = item.Value;
                    // NamedValues.Add takes the value by reference, which is why a local copy is
                    // used.
                    dsInput.Add(item.Key, ref value);
                }
                dynamic tmpInput = tmpDS;
                tmpInput.Sorted = false;

                foreach (KeyValuePair<string, object> item in context)
                {
                    object value = item.Value;
                    tmpInput.Add(item.Key, ref value);
                }
                restorer.RestoreServers(chunkData, piErrors, tmpDS, ds);
                //copy back the context added by the restorer
                foreach (var item in tmpInput)
                {
                    // Only names new to the context are copied back, and values under existing
                    // names are left as they were.
                    if (!context.ContainsKey(item.Name))
                    {
                        context.Add(item.Name, item.Value);
                    }
                }
                //attach the restored servers to the container returned
                foreach (var item in dsInput)
                {
                    if (!servers.ContainsKey(item.Name))
                    {
                        servers.Add(item.Name, item.Value);
                    }
                }
                //use errors
                if (errors != null)
                {
                    dynamic errorList = piErrors;
                    foreach (var e in errorList)
                    {
                        // Each PI SDK error keeps its description and numeric code as the
                        // COMException message and HRESULT.
                        errors.Add(new COMException(e.Description, e.Number));
                    }
                }


                //release pi sdk collections
                if (ds != null)
                {
                    // Releases the runtime callable wrappers of the three PI SDK collections
                    // created above.
                    Marshal.ReleaseComObject(ds);
                }
                if (tmpDS != null)
                {
                    Marshal.ReleaseComObject(tmpDS);
                }
                if (piErrors != null)
                {
                    Marshal.ReleaseComObject(piErrors);
                }
            }
		}
		
		/// <summary>
		/// Single-object variant of RestorePIServers: the context goes into one NamedValues
		/// collection, the COM restorer returns the object, and names it added are copied back into
		/// tmpContext. Returns null when the COM object is not an IPIRestorer.
		/// </summary>
		private static object RestoreObjectFromIPIRestorer(string strClsid, string chunkData, Dictionary<string, object> tmpContext)
		{
			object obj = null;
            var restorer = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(strClsid), true)) as IPIRestorer;
            if (restorer != null)
            {
                object ds = PISDKTypes.CreatePISDKCommonInstance("NamedValuesClass");
                dynamic tmpDS = ds;

                tmpDS.Sorted = false;
                foreach (KeyValuePair<string, object> item in tmpContext)
                {
                    object value = item.Value;
                    tmpDS.Add(item.Key, ref value);
                }
                obj = restorer.RestoreObject(chunkData, ds);
                //copy back the context added by the restorer
                foreach (var item in tmpDS)
                {
                    if (!tmpContext.ContainsKey(item.Name))
                    {
                        tmpContext.Add(item.Name, item.Value);
                    }
                }
                Marshal.ReleaseComObject(ds);
            }
			return obj;
		}

        /// <summary>
        /// With a dictionary context this is simply RestoreObject. Otherwise chunks are restored as
        /// a chain in which each chunk gets the previous result as its context.
        /// ReadContextParameters understands only AFDatabase, PISystem and IPISystemProvider, so
        /// any other result leaves the next chunk without context.
        /// </summary>
        internal static object RestoreObjectSimpleContext(string persistenceData, object context)
        {
            if (persistenceData == null)
            {
                return null;
            }
            var dictContext = context as Dictionary<string, object>;
            if (dictContext != null)
            {
                return RestoreObject(persistenceData, dictContext);
            }
            object restoredObject = null;
            while(persistenceData.Length>0)
            {
                //there can be some restorers in this chunk or even leaked from another process, let's parse through
                //them as well as if they provide additional context.
                string strObjCLSID, persistenceDataOnly;
                string remaining = ParsePersistenceChunk(persistenceData, false, out strObjCLSID, out persistenceDataOnly);
                // The chain has no COM path. An unknown CLSID restarts from the current chunk
                // through RestoreObject with no context, which discards the chain so far.
                switch (strObjCLSID)
                {
                    case PIRestorerCLSID:
                        restoredObject = RestorePISystemV1(persistenceDataOnly, context);
                        break;
                    case UOMRestorerCLSID:
                        restoredObject = RestoreUOMV1(persistenceDataOnly, context);
                        break;
                    case AFRestorerCLSID:
                        restoredObject = RestoreAFObject(persistenceDataOnly, context);
                        break;
                    case AFValueRestorerCLSID:
                        restoredObject = RestoreAFValue(persistenceDataOnly, context);
                        break;
                    case AFAttributeListRestorerCLSID:
                        restoredObject = RestoreAttributeList(persistenceDataOnly, context);
                        break;
                    case AFDynAttributeRestorerCLSID:
                        restoredObject = RestoreDynAttribute(persistenceDataOnly, context);
                        break;
                    case AFDynEnumerationValueRestorerCLSID:
                        restoredObject = RestoreDynEnumerationValue(persistenceDataOnly, context);
                        break;
                    case PIServerRestorerCLSID:
                        restoredObject = RestorePIServer(persistenceDataOnly, context);
                        break;
                    default:
                        return RestoreObject(persistenceData, null);
                }

                //the restored object is the context of the next chunk
                context = restoredObject;
                persistenceData = remaining;
            }
            return restoredObject;
        }

        /// <summary>
        /// Extracts the restore scope either from a dictionary keyed Systems, System, Database,
        /// Attribute, PreferName and QueryDate, or from a bare AFDatabase, PISystem or
        /// IPISystemProvider. The defaults are no objects, PreferName false, and QueryDate
        /// AFTime.MaxValue, meaning 'not given'.
        /// </summary>
        private static void ReadContextParameters(object context, out IPISystemProvider systemProvider, out PISystem system, out AFDatabase database, out AFAttribute attribute, out bool preferName, out AFTime queryDate)
        {
            systemProvider = null;
            system = null;
            database = null;
            attribute = null;
            preferName = false;
            queryDate = AFTime.MaxValue;
            var dict = context as Dictionary<string, object>;
            if (dict != null)
            {
                object obj;
                // Entries of the wrong type become null through 'as' instead of throwing.
                if (dict.TryGetValue(SYSTEMS_KEYNAME, out obj))
                {
                    systemProvider = obj as IPISystemProvider;
                }
                if (dict.TryGetValue(SYSTEM_KEYNAME, out obj))
                {
                    system = obj as PISystem;
                }
                if (dict.TryGetValue(DATABASE_KEYNAME, out obj))
                {
                    database = obj as AFDatabase;
                }
                if (dict.TryGetValue(ATTRIBUTE_KEYNAME, out obj))
                {
                    attribute = obj as AFAttribute;
                }
                if (dict.TryGetValue(PREFERNAME_KEYNAME, out obj))
                {
                    // PreferName and QueryDate are converted, so strings such as 'true' are
                    // accepted. Values that do not convert throw into the caller's catch.
                    preferName = Convert.ToBoolean(obj, CultureInfo.InvariantCulture);
                }
                if (dict.TryGetValue(QUERYDATE_KEYNAME, out obj))
                {
                    queryDate = (AFTime)Convert.ToDateTime(obj, CultureInfo.InvariantCulture);
                }
            }
            else if (context is AFDatabase)
            {
                database = context as AFDatabase;
            }
            else if (context is PISystem)
            {
                system = context as PISystem;
            }
            else if (context is IPISystemProvider)
            {
                systemProvider = context as IPISystemProvider;
            }

            // Derived values override stored ones in the order database, system, provider.
            // Example: System = A together with a Database of system B gives system B and B's
            // provider. When a QueryDate is given, the database is first re-resolved through
            // FindDatabase for that date.
            if ((database != null)  && (queryDate < AFTime.MaxValue))
            {
                database = database.FindDatabase(queryDate, false);
            }
            if (database != null)
            {
                system = database.PISystem;
            }
            if (system != null)
            {
                systemProvider = system.SystemProvider;
            }
        }

        /// <summary>
        /// Reads the leading version number and removes it, together with its separator, from data.
        /// Both '2\rest' and '\2\rest' yield 2 and leave 'rest'. A number with no backslash after
        /// it, or non-numeric text, throws ArgumentException with the original error as the inner
        /// exception.
        /// </summary>
        private static int GetVersion(ref string data)
        {
            try
            {
                int indexOfBeginning = 0;
                int indexOfEnd = data.IndexOf('\\');
                if (indexOfEnd == 0)
                {
                    indexOfBeginning = 1;
                    // In this case indexOfEnd becomes the length of the number, not its end index.
                    // For '\2\rest' the next backslash is at 2, so the length is 1.
                    indexOfEnd = data.IndexOf('\\', indexOfBeginning) - 1;
                }
                int version = Convert.ToInt32(data.Substring(indexOfBeginning, indexOfEnd), CultureInfo.InvariantCulture);
                // Skips the number and one separator. For '\12\x' that is 1 + 2 + 1 = 4
                // characters, leaving 'x'.
                data = data.Substring(indexOfBeginning + indexOfEnd + 1);
                return version;
            }
            catch (Exception e)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data), e);
            }
        }

        /// <summary>
        /// Splits a field on ';' and requires at least minTokens pieces, returning any extra pieces
        /// as well. The error message shows the whole persistence data, and the field is passed as
        /// the parameter name.
        /// </summary>
        private static string[] GetSubTokens(string persistenceData, string token, int minTokens)
        {
            var subTokens = token.Split(new char[] { ';' });
            if (subTokens.Length < minTokens)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData), token);
            }
            return subTokens;
        }

        /// <summary>
        /// Accepts only version 2 payloads and forwards the context scope; the Attribute entry and
        /// the query date are not passed to the parser.
        /// </summary>
        private static object RestoreDynAttribute(string persistenceData, object context)
        {
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                //<+size><{clsid}><restored data.>
                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version2:
                        return RestoreDynAttributeV2(persistenceDataOnly, context, systemProvider, system, database, preferName);
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a new AFAttribute from nine backslash-separated fields instead of looking one up.
        /// The fields are system, database and attribute as 'guid;name', then description, type,
        /// type qualifier, default UOM, data reference plug-in ID, and a config string or nested
        /// value.
        /// </summary>
        private static AFAttribute RestoreDynAttributeV2(string data, object context, IPISystemProvider systemProvider, PISystem system, AFDatabase database, bool preferName)
        {
            //AFSystemID;Name\AFDatabaseID;Name\AFAttributeID;Name\Description\Type\TypeQual\DefaultUOMID;Name\DRPlugIn\AppData

            string[] token = data.Split(new char[] { '\\' }, 9);
            // Nine fields are required. The ninth keeps any backslashes, which lets it hold a
            // nested persistence chunk.
            if (token.Length != 9)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
            }
            string[] subTokens;

            // Only a dictionary context receives the system, database and attribute found here.
            var dict = context as Dictionary<string, object>;
            //fill if null
            if (system == null && !String.IsNullOrEmpty(token[0]))
            {
                subTokens = GetSubTokens(data, token[0], 2);
                var guid = new Guid(subTokens[0]);
                if (systemProvider == null)
                {
                    systemProvider = PISystemProvider.Default;
                }
                system = (preferName)
                    ? systemProvider[subTokens[1]]
                    : systemProvider[guid];
                if (system == null)
                {
                    system = (preferName)
                        ? systemProvider[guid]
                        : systemProvider[subTokens[1]];
                }
                if ((dict != null) && (system != null) && !dict.ContainsKey(SYSTEM_KEYNAME))
                {
                    dict.Add(SYSTEM_KEYNAME, system);
                }
            }
            // The database is looked up only when the context gave none. CheckSystemDefined may
            // supply the provider's default PISystem when the payload named no system.
            if (database == null && !String.IsNullOrEmpty(token[1]) && CheckSystemDefined(systemProvider, ref system))
            {
                subTokens = GetSubTokens(data, token[1], 2);
                var guid = new Guid(subTokens[0]);
                database = (preferName)
                    ? system.Databases[subTokens[1]]
                    : system.Databases[guid];
                if (database == null)
                {
                    database = (preferName)
                        ? system.Databases[guid]
                        : system.Databases[subTokens[1]];
                }

                if ((dict != null) && (database != null) && !dict.ContainsKey(DATABASE_KEYNAME))
                {
                    dict.Add(DATABASE_KEYNAME, database);
                }
            }
            subTokens = GetSubTokens(data, token[2], 2);
            // The attribute ID and name come from the payload. Fields four to six set description,
            // type and type qualifier, and only the description is URL-unescaped.
            var attr = new AFAttribute(database, new Guid(subTokens[0]), subTokens[1], null);
            attr.Description = UnescapeString(token[3]);
            attr.Type = AFSerialize.RestoreTypeFromString(token[4]);
            attr.TypeQualifier = AFSerialize.RestoreValueFromString(null, token[5], database, null, CultureInfo.InvariantCulture);

            if (!String.IsNullOrEmpty(token[6]))
            {
                // A default UOM needs a system. Without any, this throws and RestoreDynAttribute
                // returns null.
                if (!CheckSystemDefined(systemProvider, ref system))
                {
                    throw new ArgumentNullException("system");
                }
                subTokens = GetSubTokens(data, token[6], 2);
                var guid = new Guid(subTokens[0]);
                var uom = (preferName)
                    ? system.UOMDatabase.UOMs[subTokens[1]]
                    : system.UOMDatabase.UOMs[guid];
                if (uom == null)
                {
                    uom = (preferName)
                        ? system.UOMDatabase.UOMs[guid]
                        : system.UOMDatabase.UOMs[subTokens[1]];
                }
                attr.DefaultUOM = uom;
            }

            // A plug-in ID makes the ninth field the config string. Without one, a non-empty ninth
            // field is a persistence chunk restored through RestoreObject, and only an AFValue
            // result is applied.
            if (!String.IsNullOrEmpty(token[7]))
            {
                attr.DataReferencePlugIn = AFPlugIn.FindDRPlugIn(system, new Guid(token[7]));
                attr.ConfigString = token[8];
            }
            else if (!String.IsNullOrEmpty(token[8]))
            {
                var val = RestoreObject(token[8], dict) as AFValue;
                if (val != null)
                {
                    attr.SetValue(val);
                }
            }

            // The attribute is recorded so that later chunks in the same pass can use it, for
            // example as the starting point of a version 2 AF path.
            if ((dict != null) && (!dict.ContainsKey(ATTRIBUTE_KEYNAME)))
            {
                dict.Add(ATTRIBUTE_KEYNAME, attr);
            }
            return attr;
        }

        /// <summary>
        /// Fills system from the provider's default PISystem when it is null, using
        /// PISystemProvider.Default if no provider was given. The provider change stays local
        /// because that parameter is not passed by reference. Returns whether a system is now
        /// available.
        /// </summary>
        private static bool CheckSystemDefined(IPISystemProvider systemProvider, ref PISystem system)
        {
            if (system == null)
            {
                if (systemProvider == null)
                {
                    systemProvider = PISystemProvider.Default;
                }
                system = systemProvider.DefaultPISystem;
            }
            return (system != null);
        }

        /// <summary>
        /// Accepts only version 2 payloads; the context values are read but not passed on.
        /// </summary>
        private static object RestoreDynEnumerationValue(string persistenceData, object context)
        {
            try
            {
                IPISystemProvider systemProvider;
                PISystem system;
                AFDatabase database;
                AFAttribute attribute;
                bool preferName;
                AFTime queryDate;
                ReadContextParameters(context, out systemProvider, out system, out database, out attribute, out preferName, out queryDate);

                string strObjCLSID, persistenceDataOnly;
                ParsePersistenceChunk(persistenceData, true, out strObjCLSID, out persistenceDataOnly);
                switch (GetVersion(ref persistenceDataOnly))
                {
                    case Version2:
                        return RestoreDynEnumerationValueV2(persistenceDataOnly);
                    default:
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, persistenceData));
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// The payload is either 'guid;name' for the whole system state set, or
        /// 'guid;name\description\value' for one enumeration value. Two fields, or a single field
        /// whose GUID is not the system state set's, throw.
        /// </summary>
        private static AFObject RestoreDynEnumerationValueV2(string data)
        {
            string[] token = data.Split(new char[] { '\\' }, 3);
            if (token.Length == 1)
            {
                var subTokens = GetSubTokens(data, UnescapeString(token[0]), 2);
                var guid = new Guid(subTokens[0]);
                if (guid.Equals(AFEnumerationSet.SystemStateSet.ID))
                {
                    return AFEnumerationSet.SystemStateSet;
                }
            }
            else if (token.Length == 3)
            {
                int val = Convert.ToInt32(token[2], CultureInfo.InvariantCulture);
                var subTokens = GetSubTokens(data, UnescapeString(token[0]), 2);
                var guid = new Guid(subTokens[0]);
                // A value found in the system state set by GUID is returned as is. Otherwise a new
                // value outside any set is built from the stored name, the integer code and the
                // unescaped description.
                var obj = AFEnumerationSet.SystemStateSet[guid] ?? new AFEnumerationValue(guid, subTokens[1], val, (AFEnumerationSet)null) {Description = UnescapeString(token[1])};
                return obj;
            }

            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_PERSISTANCE_FORMAT, data));
        }

		/// <summary>
		/// Both fields start at byte 0 and share the same eight bytes, so writing int64Val and then
		/// reading dblVal reinterprets the bit pattern.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct DblInt64Union
		{
			[FieldOffset(0)]
			public double dblVal;
			[FieldOffset(0)]
			public UInt64 int64Val;
		}
	}
}

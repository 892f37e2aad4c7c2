/*
 * Static helpers shared by the PI SDK controls: finding the localized help file, describing any
 * value or PI SDK object as a type name plus display strings, resolving server names (including
 * the "collective\member" form) to Server objects, reading a server's version, and mapping PI SDK
 * constants to display names. Server lookups use ConnectionMgr to log on when a server is not
 * connected. One static PISDKClass is shared by the helper that gets no SDK from its caller.
 * Several helpers swallow exceptions and fall back to a default result instead of throwing.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace OSIsoft.PISDKControls
{
    [ComVisible(false)]
    public partial class Utility
    {
        /// <summary>
        /// Shared SDK instance used by getUserAndTrustNamesForOpenServer to read authentication
        /// constants.
        /// </summary>
        private static PISDK.PISDKClass piSDKst = new PISDK.PISDKClass();

        /// <summary>
        /// Type names a value can be shown as; many of them, such as "Short", "Long" and "PIPoint",
        /// are the names getObjectInfo returns.
        /// </summary>
        public static string[] TypeNameArray = new string[] { "String", "Double", "Single", "Long", "Short", "Byte", "Boolean", "Array", "File", "PITime", "DigitalState", "PIAlias", "PIBatch", "PICampaign", "PIHeading", "PIHeadingSet", "PIModule", "PIPoint", "PIProperty", "PIUnitBatch", "PIValue", "Server" };

        public Utility()
        {
        }

        public static string getHelpFile()
        {
            return getHelpFile("");
        }

        /// <summary>
        /// Builds the full path of a help file, by default PISDKControlsUsr.chm, under the PI home
        /// Help folder, preferring the folder of the current UI culture. The path is returned even
        /// when no candidate file exists.
        /// </summary>
        public static string getHelpFile(string helpFileName)
        {
            string helpDir = "\\program files\\PIPC\\Help\\";
            string helpPath = "";

            if (string.IsNullOrEmpty(helpFileName))
            {
                helpFileName = "PISDKControlsUsr.chm";
            }

            try
            {
                RegistryKey piSystemKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\PISystem", false);
                // If the PISystem key is missing, the exception leaves helpDir at its default set
                // above, so the SystemDrive branch runs only when the key exists but PIHOME is
                // absent or empty.
                helpDir = (string)piSystemKey.GetValue("PIHOME");
                if (!string.IsNullOrEmpty(helpDir))
                {
                    helpDir += "Help\\";
                }
            }
            catch (Exception) { }

            if (string.IsNullOrEmpty(helpDir))
            {
                helpDir = Environment.GetEnvironmentVariable("SystemDrive");
                if (string.IsNullOrEmpty(helpDir))
                {
                    helpDir = "c:";
                }
                helpDir += "\\program files\\PIPC\\Help\\";
            }

            try
            {
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;

                // Try the most specific localized folder first, then fall back.
                helpPath = helpDir + culture.Name + "\\" + helpFileName;
                if (!File.Exists(helpPath))
                {
                    // For culture de-DE the tries are Help\de-DE, then Help\de-DEU, then Help\de,
                    // then Help\en, and finally the Help folder itself.
                    helpPath = helpDir + culture.TwoLetterISOLanguageName + "-" + culture.ThreeLetterWindowsLanguageName + "\\" + helpFileName;
                    if (!File.Exists(helpPath))
                    {
                        helpPath = helpDir + culture.TwoLetterISOLanguageName + "\\" + helpFileName;
                        if (!File.Exists(helpPath))
                        {
                            helpPath = helpDir + "en\\" + helpFileName;
                            if (!File.Exists(helpPath))
                            {
                                helpPath = helpDir + helpFileName;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure here leaves helpPath empty, and an empty string is returned after the
                // message.
                MessageBox.Show(ex.Message);
            }

            return helpPath;
        }

        /// <summary>
        /// Returns a display type name for theObj and fills its name, value text and whether the
        /// value may be edited. theObj must not be null, since GetType runs before the try. If a
        /// property read throws, the type name reached so far is returned with the outputs as far
        /// as they were filled.
        /// </summary>
        public static string getObjectInfo(object theObj, PITimeServer.PITimeZoneInfo tzInfo, out string objName, out string objValue, out bool valueIsEditable)
        {
            string typeName = "Object";
            objValue = objName = "";
            valueIsEditable = false;
            string fullTypeName = theObj.GetType().FullName;

            try
            {
                // PI SDK objects arrive as COM wrappers whose runtime type is System.__ComObject,
                // so their kind is found by testing each interface in turn; the first match wins.
                if (fullTypeName.Equals("System.__ComObject"))
                {
                    if (theObj is PISDK.DigitalState)
                    {
                        PISDK.DigitalState state = (PISDK.DigitalState)theObj;
                        objName = state.Name;
                        typeName = "DigitalState";
                        objValue = state.Code.ToString();
                    }
                    else if (theObj is PISDK.PIAlias)
                    {
                        PISDK.PIAlias alias = (PISDK.PIAlias)theObj;
                        objName = alias.Name;
                        typeName = "PIAlias";
                        objValue = alias.DataSource.Name;
                    }
                    else if (theObj is PISDK.PIBatch)
                    {
                        PISDK.PIBatch batch = (PISDK.PIBatch)theObj;
                        objName = batch.BatchID;
                        objValue = batch.EndTime.LocalDate.ToString();
                        typeName = "PIBatch";
                    }
                    else if (theObj is PISDK.PICampaign)
                    {
                        PISDK.PICampaign campaign = (PISDK.PICampaign)theObj;
                        objName = (string)campaign.UniqueID;
                        typeName = "PICampaign";
                        objValue = campaign.EndTime.LocalDate.ToString();
                    }
                    else if (theObj is PISDK.PIHeading)
                    {
                        PISDK.PIHeading heading = (PISDK.PIHeading)theObj;
                        objName = heading.Name;
                        typeName = "PIHeading";
                        objValue = heading.Level.ToString();
                    }
                    else if (theObj is PISDK.PIHeadingSet)
                    {
                        objName = ((PISDK.PIHeadingSet)theObj).Name;
                        typeName = "PIHeadingSet";
                    }
                    else if (theObj is PISDK.PIModule)
                    {
                        objName = ((PISDK.PIModule)theObj).Name;
                        typeName = "PIModule";
                    }
                    else if (theObj is PISDK.PIPoint)
                    {
                        objName = ((PISDK.PIPoint)theObj).Name;
                        typeName = "PIPoint";
                    }
                    else if (theObj is PISDK.PIProperty)
                    {
                        PISDK.PIProperty property = (PISDK.PIProperty)theObj;
                        objName = property.Name;
                        objValue = property.Value.ToString();
                        typeName = "PIProperty";
                    }
                    else if (theObj is PITimeServer.PITime)
                    {
                        // A PITime has no name; only its local date is shown, and it is the one
                        // COM type marked editable.
                        objValue = ((PITimeServer.PITime)theObj).LocalDate.ToString();
                        typeName = "PITime";
                        valueIsEditable = true;
                    }
                    else if (theObj is PISDK.PIUnitBatch)
                    {
                        objValue = ((PISDK.PIUnitBatch)theObj).EndTime.LocalDate.ToString();
                        typeName = "PIUnitBatch";
                    }
                    else if (theObj is PISDK.PIValue)
                    {
                        objValue = ((PISDK.PIValue)theObj).Value.ToString();
                        typeName = "PIValue";
                    }
                    else if (theObj is PISDK.Server)
                    {
                        objName = ((PISDK.Server)theObj).Name;
                        typeName = "Server";
                    }
                    else
                    {
                        typeName = "Unrecognized Type";
                    }
                }
                else if (theObj is Array)
                {
                    typeName = "Array";
                    Array array = (Array)theObj;
                    Type elementType = array.GetType().GetElementType();
                    // A double array of 3 elements is shown as "Double[3]".
                    objValue = elementType.Name + "[" + array.Length.ToString() + "]";
                }
                else
                {
                    typeName = theObj.GetType().Name;
                    objValue = theObj.ToString();
                    // Only simple values are editable; Int16 and Int32 are renamed "Short" and
                    // "Long" to match TypeNameArray, while others keep their CLR names such as
                    // "Double" or "Single".
                    if (theObj is string || theObj is bool || theObj is short || theObj is int || theObj is byte || theObj is float || theObj is double || theObj is DateTime)
                    {
                        if (typeName.Equals("Int16"))
                        {
                            typeName = "Short";
                        }
                        else if (typeName.Equals("Int32"))
                        {
                            typeName = "Long";
                        }
                        valueIsEditable = true;
                    }
                }
            }
            catch (Exception) { }

            return typeName;
        }

        /// <summary>
        /// True for a name of the form "collective\member": the last backslash must not be first or
        /// last and must not follow another backslash. "coll\mem" gives true; "\\name", "\name" and
        /// "coll\" give false.
        /// </summary>
        public static bool isMemberServer(string servName)
        {
            bool isMember = false;
            int sepIndex = servName.LastIndexOf('\\');

            // "collective\member" but not a UNC-like "\\name"
            if (0 < sepIndex && sepIndex < servName.Length - 1 && servName[sepIndex - 1] != '\\')
            {
                isMember = true;
            }
            return isMember;
        }

        public static PISDK.Server openServerByName(PISDK.PISDKClass piSDK, string servername)
        {
            // Passes memberNames as false, so a name with a backslash is looked up whole as one
            // server, and connects when needed.
            return getServerByName(piSDK, servername, false, true);
        }

        public static PISDK.Server openServerByName2(PISDK.PISDKClass piSDK, string servername, bool allowConnect)
        {
            return getServerByName(piSDK, servername, true, allowConnect);
        }

        /// <summary>
        /// The server of that name. When memberNames is set, a name "collective\member" stands for
        /// that member of the collective. With allowConnect, a server (or member) that is not
        /// connected is logged on to first.
        /// </summary>
        private static PISDK.Server getServerByName(PISDK.PISDKClass piSDK, string servername, bool memberNames, bool allowConnect)
        {
            if (memberNames && isMemberServer(servername))
            {
                int sepIndex = servername.LastIndexOf('\\');
                // The part before the last backslash names the collective in the SDK's server
                // list.
                PISDK.Server collective = piSDK.Servers[servername.Substring(0, sepIndex)];
                if (allowConnect)
                {
                    return new ConnectionMgr().MemberLogin(collective, servername.Substring(sepIndex + 1));
                }
                // Without allowConnect the collective itself is returned, not the named member.
                return collective;
            }

            PISDK.Server server = piSDK.Servers[servername];
            if (allowConnect && !server.Connected)
            {
                server = new ConnectionMgr().Login(server);
            }
            return server;
        }

        /// <summary>
        /// Returns "collective\member" for a server connected as a single collective member,
        /// otherwise its plain name; a server whose collective interface can't be read gets its
        /// plain name.
        /// </summary>
        public static string getNameForServer(PISDK.Server serv)
        {
            string name = serv.Name;
            try
            {
                PISDK.IPICollective collective = (PISDK.IPICollective)serv;
                if (collective.IsCollectiveMember && collective.CollectiveConnectionType == PISDK.pisdkCollectiveConnectionType.cctMember)
                {
                    name = collective.CollectiveName + "\\" + serv.Name;
                }
            }
            catch (Exception) { }

            return name;
        }

        public static bool getServerVersion(PISDK.Server piServer, ref int pMajorVer, ref int pMinorVer, ref int pBuildNbr, ref int pReleaseNbr)
        {
            if (!piServer.Connected)
            {
                ConnectionMgr connMgr = new ConnectionMgr();
                connMgr.Login(piServer);
            }

            string version = piServer.ServerVersion.Version;
            int length = version.Length;
            char[] chars = version.ToCharArray();
            int pos = 0;
            int start;

            // Skip any leading text up to the first digit.
            while (chars[pos] > '9' || chars[pos] < '0')
            {
                pos++;
                if (pos >= length)
                {
                    return false;
                }
            }

            // Major version
            start = pos;
            // Each part ends at a dot; reaching the end of the string first means the version has
            // too few parts.
            while (chars[pos] != '.')
            {
                pos++;
                if (pos >= length)
                {
                    return false;
                }
            }
            try
            {
                pMajorVer = int.Parse(version.Substring(start, pos - start));
            }
            catch (Exception)
            {
                return false;
            }

            // Minor version
            start = ++pos;
            while (chars[pos] != '.')
            {
                pos++;
                if (pos >= length)
                {
                    return false;
                }
            }
            try
            {
                pMinorVer = int.Parse(version.Substring(start, pos - start));
            }
            catch (Exception)
            {
                return false;
            }

            // Build number
            start = ++pos;
            while (chars[pos] != '.')
            {
                pos++;
                if (pos >= length)
                {
                    return false;
                }
            }
            try
            {
                pBuildNbr = int.Parse(version.Substring(start, pos - start));
            }
            catch (Exception)
            {
                return false;
            }

            // Release number is the remainder.
            pos++;
            if (pos >= length)
            {
                return false;
            }
            try
            {
                pReleaseNbr = int.Parse(version.Substring(pos));
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the display constant with the same numeric value as the option and returns its
        /// name, or the option's own name when none matches.
        /// </summary>
        internal static string getTranslatedOptName(PISDK.PISDKClass piSDK, PISDKCommon.NamedValue nvOption)
        {
            PISDK.PIConstant dispOptions = piSDK.PIConstants["DispAuthenticationOptionsConstants"];
            foreach (PISDKCommon.NamedValue dispOption in dispOptions)
            {
                if ((int)nvOption.Value == (int)dispOption.Value)
                {
                    return dispOption.Name;
                }
            }
            return nvOption.Name;
        }

        /// <summary>
        /// Maps a point type to its name in the SDK's PointTypeConstants by numeric value; any
        /// failure or a missing match falls back to the enum's own name.
        /// </summary>
        internal static string getTranslatedPointTypeName(PISDK.PISDKClass piSDK, PISDK.PointTypeConstants pointType)
        {
            try
            {
                PISDK.PIConstant pointTypes = piSDK.PIConstants["PointTypeConstants"];
                foreach (PISDKCommon.NamedValue nv in pointTypes)
                {
                    if ((int)pointType == (int)nv.Value)
                    {
                        return nv.Name;
                    }
                }
            }
            catch
            {
            }
            return pointType.ToString();
        }

        /// <summary>
        /// For a connected server, returns three entries: the current user, a differing display
        /// user or "", and the authentication protocol translated to its display name. onlyOneName
        /// turns false only when a distinct display user is added. Returns null for a null or
        /// disconnected server.
        /// </summary>
        internal static ArrayList getUserAndTrustNamesForOpenServer(PISDK.Server srv, out bool onlyOneName)
        {
            ArrayList names = new ArrayList();
            PISDK.IServerConnect serverConnect;
            PISDK.PISDKClass sdk = piSDKst;
            onlyOneName = true;

            if (srv == null || !srv.Connected)
            {
                return null;
            }

            try
            {
                names.Add(srv.CurrentUser);
                serverConnect = (PISDK.IServerConnect)srv;
                // The display user counts as distinct only if it is non-empty and differs from the
                // current user ignoring case.
                if (serverConnect.DisplayUser != "" && !serverConnect.DisplayUser.Equals(srv.CurrentUser, StringComparison.InvariantCultureIgnoreCase))
                {
                    onlyOneName = false;
                    names.Add(serverConnect.DisplayUser);
                }
                else
                {
                    names.Add("");
                }

                PISDK.PIConstant authOptions = sdk.PIConstants["AuthenticationOptionsConstants"];
                string protocol = serverConnect.CurrentAuthenticationProtocol;
                // The protocol name is translated only when it matches an option name exactly;
                // otherwise the raw protocol string is kept.
                foreach (PISDKCommon.NamedValue option in authOptions)
                {
                    if (option.Name == protocol)
                    {
                        protocol = getTranslatedOptName(sdk, option);
                        break;
                    }
                }
                names.Add(protocol);
            }
            catch (Exception)
            {
                // On failure one empty entry is added when fewer than three were collected.
                if (names.Count < 3)
                {
                    names.Add("");
                }
            }

            return names;
        }
    }
}

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF {
    using System;

    internal static class PIDRParsing {

        /// <summary>
        /// Matched ordinally, so case matters. When present, GetServerPortion removes it along with
        /// the one character after it.
        /// </summary>
        private const string PIPointDRName = "PI Point";
        public const string ExceptionData_PointName = "PointName";
        public const string ExceptionData_ServerId = "ServerId";

        /// <summary>
        /// Strips the server portion first. The first ';' then splits tag from alias, and the first
        /// '?' in the tag splits name from id. Example: "tag?42;al" gives tagName "tag", tagId "42"
        /// and returns "al". With no ';', the alias is empty.
        /// </summary>
        internal static string ParseTagConfig(string config, out string serverName, out string serverId, out string tagName, out string tagId) {
            string pointAlias = string.Empty;

            config = ParsePIServer(config, out serverName, out serverId);

            int i = config.IndexOf(';');
            if (i >= 0) {
                tagName = config.Substring(0, i);
                pointAlias = config.Substring(i + 1);
            } else {
                tagName = config;
            }

            // Only the text before ';' is searched, so a '?' inside the alias stays in the alias.
            i = tagName.IndexOf('?');
            if (i >= 0) {
                tagId = tagName.Substring(i + 1);
                tagName = tagName.Substring(0, i);
            } else {
                tagId = string.Empty;
            }

            return pointAlias;
        }

        /// <summary>
        /// Returns the config with the server portion removed. Null or empty input comes back
        /// unchanged with both outputs empty, so GetServerPortion never sees it from here.
        /// </summary>
        internal static string ParsePIServer(string configString, out string piServerName, out string piServerId) {
            if (string.IsNullOrEmpty(configString)) {
                piServerName = string.Empty;
                piServerId = string.Empty;
                return configString;
            }

            string serverPortion;
            string tagConfig;
            bool hasServer = GetServerPortion(configString, out serverPortion, out tagConfig);
            if (hasServer) {
                // Text after the first '?' becomes the server id; without a '?', the id is empty.
                int i = serverPortion.IndexOf("?", StringComparison.Ordinal);
                if (i >= 0) {
                    piServerName = serverPortion.Substring(0, i);
                    piServerId = serverPortion.Substring(i + 1);
                } else {
                    piServerName = serverPortion;
                    piServerId = string.Empty;
                }
            } else {
                // Returns the caller's original string, including any "PI Point" prefix, and
                // discards the stripped remainder.
                tagConfig = configString;
                piServerName = string.Empty;
                piServerId = string.Empty;
            }

            return tagConfig;
        }

        /// <summary>
        /// Reads a leading \\server segment. Example: \\srv\tag gives serverName "srv" and
        /// remainder "tag", and returns true.
        /// </summary>
        private static bool GetServerPortion(string configString, out string serverName, out string remainder) {
            if (string.IsNullOrEmpty(configString)) {
                throw new ArgumentNullException("configString");
            }

            if (configString.StartsWith(PIPointDRName, StringComparison.Ordinal)) { // remove the PIPoint portion
                configString = configString.Remove(0, PIPointDRName.Length + 1); // plus one for space delimiter
            }

            serverName = string.Empty;
            remainder = string.Empty;

            // Without two leading backslashes, no server is present and the prefix-stripped string
            // becomes the remainder.
            if (!configString.StartsWith(@"\\", StringComparison.Ordinal)) {
                remainder = configString;
                return false;
            }

            // state booleans are for finding the server name
            int serverNameStart = -1;
            int serverNameEnd = -1; //pointname start
            int serverNameVarEnd = -1;
            bool inServerName = false;
            bool failedServerName = false;
            bool done = false;

            // Not using string split because the back-slash character is escape. 
            for (int i = 2; i < configString.Length && !done; ++i) {
                switch (configString[i]) {
                    // Stops scanning and records where the name ends, for input that has no
                    // separating backslash before the ';'.
                    case ';':
                        done = true;
                        serverNameVarEnd = i;
                        break;
                    // Each '%' toggles whether the scan is inside a %...% span. Closing a span
                    // resets the inner tracking, so each span may hold one backslash. For
                    // \\%a\b%\tag the name is "%a\b%" and the remainder is "tag".
                    case '%':
                        if (inServerName) {
                            serverNameStart = -1;
                            failedServerName = false;
                        }
                        inServerName = !inServerName;
                        break;
                    // Inside a span, a second backslash fails the name. Outside, the first
                    // backslash ends the server name, and any later one makes the whole string
                    // count as having no server.
                    case '\\':
                        if (inServerName) {
                            if (serverNameStart < 0) {
                                serverNameStart = i;
                            } else {
                                failedServerName = true;
                            }
                        } else {
                            if (serverNameEnd < 0) {
                                serverNameEnd = i;
                            } else {
                                remainder = configString;
                                return false;
                            }
                        }
                        break;
                }
            }

            if (inServerName) {
                if (failedServerName) {
                    remainder = configString;
                    return false;
                } else if (serverNameEnd == -1 && serverNameStart > -1) {
                    // Example: \\%a\tag ends inside an open span with start 4, so that backslash
                    // becomes the end, giving name "%a" and remainder "tag".
                    serverNameEnd = serverNameStart;
                }
            }

            if (serverNameEnd >= 0) {
                serverName = configString.Substring(2, serverNameEnd - 2);
                remainder = configString.Substring(serverNameEnd + 1, configString.Length - (serverNameEnd + 1));
            } else if (done) {
                serverName = configString.Substring(2, serverNameVarEnd - 2);
                remainder = configString.Substring(serverNameVarEnd, configString.Length - serverNameVarEnd);
            } else {
                // With neither a backslash nor a ';' after the server, the rest is the name and
                // the remainder stays empty.
                serverName = configString.Substring(2);
            }

            return true;
        }

        internal static bool IsAttributeReference(bool hasServerConfigured, string tagName) {
            if (hasServerConfigured) {
                return false;
            } else {
                if (string.IsNullOrEmpty(tagName)) {
                    return false;
                }

                char c1 = tagName[0];
                // Of these prefix checks only ".." can change the result. The other prefixes
                // contain a delimiter that the scan below also finds.
                if (c1 == '|' || c1 == '\\' || (c1 == '.' && (tagName.StartsWith(".|", StringComparison.Ordinal) || tagName.StartsWith(".\\", StringComparison.Ordinal) || tagName.StartsWith("..", StringComparison.Ordinal)))) {
                    return true;
                }

                // Any "Path" delimiters
                return tagName.IndexOfAny(PathDelimiters) >= 0;
            }
        }

        static readonly char[] PathDelimiters = new char[] { '|', '\\' };
    }
}

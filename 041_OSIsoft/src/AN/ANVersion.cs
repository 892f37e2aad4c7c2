using System;

namespace OSIsoft.AN
{
    /// <summary>
    /// Represents a two part (Version and LabetT) version number where the label
    /// identifies different builds associated with the same version (i.e., alpha,
    /// beta, release candidate).  A "Version" is considered equivalent if it has
    /// the same Version and same label as this version.
    /// </summary>
    internal class ANVersion : IEquatable<ANVersion>
    {
        /// <summary>
        /// Neither argument is validated, and either may be null.
        /// </summary>
        public ANVersion(Version version, string label)
        {
            this.Version = version;
            this.Label = label;
        }

        public Version Version { get; private set; }

        public string Label { get; private set; }

        /// <summary>
        /// Determines if two version are equal.
        /// </summary>
        /// <param name="x">left side</param>
        /// <param name="y">right side</param>
        /// <returns>true|false</returns>
        public static Boolean operator ==(ANVersion x, ANVersion y)
        {
            // Both operators go through the private null-safe Equals, so two null references
            // compare equal.
            return Equals(x, y);
        }

        /// <summary>
        /// Determines if two version are not equal.
        /// </summary>
        /// <param name="x">left side</param>
        /// <param name="y">right side</param>
        /// <returns>true|false</returns>
        public static Boolean operator !=(ANVersion x, ANVersion y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Parses a version string.
        /// </summary>
        /// <param name="afVersion">The version string to parse</param>
        /// <returns>The parsed version</returns>
        public static ANVersion Parse(string afVersion)
        {
            // Unlike TryParse, this throws a FormatException for input that does not parse.
            if (TryParse(afVersion, out ANVersion version))
            {
                return version;
            }

            throw new FormatException("The specified version number was not in the correct format.");
        }

        /// <summary>
        /// Tries to parse a version string.
        /// </summary>
        /// <param name="afVersion">The version string to parse</param>
        /// <param name="version">Output parsed version</param>
        /// <returns>true|false</returns>
        public static bool TryParse(string afVersion, out ANVersion version)
        {
            // The string is split at the first space only. For example, "1.2.3 beta 2" gives
            // Version 1.2.3 and Label "beta 2".
            var parts = afVersion.Split(Space, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length > 0 && Version.TryParse(parts[0], out Version pubVer))
            {
                // A missing label becomes an empty string, not null. So a parsed "1.0" equals an
                // ANVersion built with "" but not one built with a null label.
                string label = parts.Length > 1 ? parts[1] : string.Empty;

                version = new ANVersion(pubVer, label);
                return true;
            }

            version = null;
            return false;
        }

        /// <summary>
        /// The two hashes are combined with OR, which keeps equal objects on equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            int ret = 0;

            if (Version != null)
                ret |= Version.GetHashCode();

            if (Label != null)
                ret |= Label.GetHashCode();

            return ret;
        }

        public bool Equals(ANVersion other)
        {
            return Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as ANVersion);
        }

        public override string ToString()
        {
            // Trim removes the trailing space when the label is empty, so "1.0" round-trips
            // through Parse.
            return (Version + " " + Label).Trim();
        }

        private static bool Equals(ANVersion x, ANVersion y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x is null)
                return false;

            if (y is null)
                return false;

            // Version is compared by value. The label comparison is ordinal and case-sensitive.
            return (x.Version == y.Version) && (x.Label == y.Label);
        }

        private readonly static char[] Space = new char[] { ' ' };
    }
}

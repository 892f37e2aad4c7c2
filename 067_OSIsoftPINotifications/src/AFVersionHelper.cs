/*
 * Parses and compares version strings made of a numeric version, optionally followed by a space
 * and a free-text label, such as "2.10 R2". Parse and TryParse build instances, and equality
 * compares both parts by value. The operators, both public Equals methods and the hash all lead to
 * the private static Equals.
 */
using System;

namespace OSIsoft.PINotifications
{
    public class AFVersionHelper : IEquatable<AFVersionHelper>
    {
        private static readonly char[] Space = { ' ' };

        public AFVersionHelper(Version version, string label)
        {
            Version = version;
            Label = label;
        }

        public Version Version { get; private set; }

        public string Label { get; private set; }

        public static bool operator ==(AFVersionHelper x, AFVersionHelper y)
        {
            return Equals(x, y);
        }

        public static bool operator !=(AFVersionHelper x, AFVersionHelper y)
        {
            return !(x == y);
        }

        public static AFVersionHelper Parse(string afVersion)
        {
            AFVersionHelper result;
            if (TryParse(afVersion, out result))
                return result;
            throw new FormatException(
                "The specified version number was not in the correct format.");
        }

        public static bool TryParse(string afVersion, out AFVersionHelper version)
        {
            // Splitting into at most two pieces keeps any later spaces inside the label, so "2.10
            // R2 beta" gives version 2.10 and label "R2 beta".
            var parts = afVersion.Split(Space, count: 2,
                options: StringSplitOptions.RemoveEmptyEntries);
            Version systemVersion;
            if (parts.Length > 0 && Version.TryParse(parts[0], out systemVersion))
            {
                // A missing label becomes an empty string, so "2.10" parses to a label that
                // compares equal to the label of another label-less parse.
                var label = parts.Length > 1 ? parts[1] : String.Empty;
                version = new AFVersionHelper(systemVersion, label);
                return true;
            }
            version = null;
            return false;
        }

        public override int GetHashCode()
        {
            var result = 0;
            // Equal instances have equal Version and Label, so they always get the same
            // OR-combined hash.
            if (Version != null) { result |= Version.GetHashCode(); }
            if (Label != null) { result |= Label.GetHashCode(); }
            return result;
        }

        public bool Equals(AFVersionHelper other)
        {
            return Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            return Equals(this, obj as AFVersionHelper);
        }

        public override string ToString()
        {
            // Trim drops the trailing space an empty label leaves, so "2.10" prints back as
            // "2.10".
            return (Version + " " + Label).Trim();
        }

        private static bool Equals(AFVersionHelper x, AFVersionHelper y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null)) return false;
            if (ReferenceEquals(y, null)) return false;
            // Version's == compares components by value, and Label's == is case-sensitive.
            return x.Version == y.Version && x.Label == y.Label;
        }
    }
}

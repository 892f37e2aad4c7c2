/*
 * Represents a dot-separated parameter path such as "a.b[2].c" as an ordered list of PathSegment
 * values. Parsed paths are kept by their text in a static most-recently-used cache with capacity
 * 100, so repeated parses reuse an instance. Parse rejects null and returns the shared Empty for
 * "". Otherwise it splits on "." and keeps empty tokens. Equality and hashing compare segments by
 * their raw text, so paths can serve as dictionary keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PINotifications.WebService
{
    internal class ParameterPath
    {
        private const int DefaultCacheSize = 100;
        private static readonly string[] _Delimiters = { "." };
        private static readonly MostRecentlyUsedCache<string, ParameterPath> _Cache = new MostRecentlyUsedCache<string, ParameterPath>(capacity: DefaultCacheSize);

        private PathSegment[] _segments;

        private ParameterPath(PathSegment[] segments)
        {
            _segments = segments;
            // A path is valid only when it has at least one segment and every segment parsed as
            // valid, so Empty is never valid.
            IsValid = _segments.Length > 0 && _segments.All(s => s.IsValid);
        }

        public static string Delimiter => _Delimiters[0];

        public bool IsValid { get; }

        public IReadOnlyList<PathSegment> Segments => _segments;

        public static ParameterPath Empty { get; } = new ParameterPath(new PathSegment[0]);

        public static ParameterPath Parse(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (path.Length == 0) return Empty;

            return _Cache.GetOrAdd(path, ParseCore);
        }

        public override int GetHashCode()
        {
            // XOR ignores order, so "a.b" and "b.a" hash alike while Equals still tells them
            // apart. Identical segments cancel, so "x.x" hashes to 0.
            int hash = 0;
            foreach (PathSegment segment in this.Segments)
            {
                hash ^= segment.GetHashCode();
            }

            return hash;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ParameterPath right))
            {
                return false;
            }

            if (right.Segments.Count != this.Segments.Count)
            {
                return false;
            }

            for (int i = 0; i < this.Segments.Count; i++)
            {
                if (!object.Equals(this.Segments[i], right.Segments[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override string ToString() => String.Join(Delimiter, Segments);

        private static ParameterPath ParseCore(string path)
        {
            // StringSplitOptions.None keeps empty tokens, so "a." gives ["a", ""]. The empty token
            // becomes the invalid PathSegment.Empty, which makes the whole path invalid instead of
            // being dropped.
            string[] tokens = path.Split(_Delimiters, StringSplitOptions.None);
            List<PathSegment> segList = new List<PathSegment>(tokens.Length);
            foreach (string token in tokens)
            {
                PathSegment segment = PathSegment.Parse(token);
                segList.Add(segment);
            }

            return new ParameterPath(segList.ToArray());
        }
    }
}

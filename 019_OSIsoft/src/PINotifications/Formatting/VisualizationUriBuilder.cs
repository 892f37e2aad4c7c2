/*
 * Splits a URI into three parts so each can be changed: an absolute part with scheme, host, port
 * and path, a display fragment that is the text after '#' up to any '?', and query parameters. It
 * then reassembles them as absolute part, "/#/", fragment and "?query". The rebuilt string is
 * cached in _cached. Every property setter that actually changes a value, and every add, set,
 * remove or clear on QueryParameters, clears that cache so the next ToString rebuilds. On output
 * the query always follows the fragment.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using System.Text;
using System.Web;

namespace OSIsoft.PINotifications.Formatting
{
    public class VisualizationUriBuilder
    {
        /// <summary>
        /// Holds the last ToStringCore result, or null when it must be rebuilt.
        /// </summary>
        private string _cached;

        private UriBuilder _absolutePart;
        private string _displayFragment;
        private static readonly string[] CoresightPrefixes = new string[] { "#/Displays", "#/PBDisplays", "#/PBDisplayName", "#/EventDetails", "#/EventComparison" };

        public VisualizationUriBuilder(string uri)
        {
            var uriBuilder = new UriBuilder(uri);
            _displayFragment = uriBuilder.Fragment.TrimStart('#');
            var fragmentQueryStart = _displayFragment.IndexOf('?');
            if (fragmentQueryStart > -1)
            {
                _displayFragment = _displayFragment.Substring(0, fragmentQueryStart);
            }
            // The fragment and query are kept separately, so they are cleared from the base to
            // avoid emitting them twice.
            uriBuilder.Fragment = null;
            uriBuilder.Query = null;
            _absolutePart = uriBuilder;
            // Takes the text after the first '?' in the whole string, up to any later '#', whether
            // it falls before or after the '#'.
            var queryPart = GetQueryString(uri);
            // The collection keeps a reference to this builder so its changes can clear the cache.
            QueryParameters = new BuilderNameValueCollection(this, queryPart);
        }

        /// <summary>
        /// Starts from a default UriBuilder with a null display fragment and no parameters;
        /// ToStringCore then appends no fragment.
        /// </summary>
        public VisualizationUriBuilder()
        {
            _absolutePart = new UriBuilder();
            QueryParameters = new BuilderNameValueCollection(this, string.Empty);
        }

        public string Scheme
        {
            get
            {
                return _absolutePart.Scheme;
            }
            set
            {
                // A value is compared before it is assigned, so setting an unchanged value keeps
                // the cached string; the same applies to each setter below.
                if (_absolutePart.Scheme != value)
                {
                    _absolutePart.Scheme = value;
                    ClearCache();
                }
            }
        }

        public string Host
        {
            get
            {
                return _absolutePart.Host;
            }
            set
            {
                if (_absolutePart.Host != value)
                {
                    _absolutePart.Host = value;
                    ClearCache();
                }
            }
        }

        public int Port
        {
            get
            {
                return _absolutePart.Port;
            }
            set
            {
                if (_absolutePart.Port != value)
                {
                    _absolutePart.Port = value;
                    ClearCache();
                }
            }
        }

        public string Path
        {
            get
            {
                return _absolutePart.Path;
            }
            set
            {
                if (_absolutePart.Path != value)
                {
                    _absolutePart.Path = value;
                    ClearCache();
                }
            }
        }

        public string DisplayFragment
        {
            get
            {
                return _displayFragment;
            }
            set
            {
                if (_displayFragment != value)
                {
                    _displayFragment = value;
                    ClearCache();
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole UriBuilder and drops any fragment or query in the new
        /// value, while DisplayFragment and QueryParameters stay as they were.
        /// </summary>
        public string AbsolutePart
        {
            get
            {
                return _absolutePart.Uri.ToString();
            }
            set
            {
                if (_absolutePart.Uri.ToString() != value)
                {
                    _absolutePart = new UriBuilder(value) {Fragment = null, Query = null};
                    ClearCache();
                }
            }
        }

        public NameValueCollection QueryParameters { get; }

        public static bool IsCoresightUri(string uriString)
        {
            if (string.IsNullOrEmpty(uriString))
            {
                return false;
            }

            var fragmentIndex = uriString.IndexOf('#');
            if (fragmentIndex == -1)
            {
                return false;
            }

            foreach (var uriSuffix in CoresightPrefixes)
            {
                if (string.Compare(uriString, fragmentIndex, uriSuffix, 0, uriSuffix.Length, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            if (_cached == null)
            {
                _cached = ToStringCore();
            }
            return _cached;
        }

        private static string GetQueryString(string uri)
        {
            var indexOf = uri.IndexOf('?');
            if (indexOf > -1)
            {
                var fragmentIndex = uri.IndexOf('#', indexOf);
                if (fragmentIndex > -1)
                {
                    // For example, "a?x=1#frag" gives "x=1", and a string with no '?' gives an
                    // empty string.
                    return uri.Substring(indexOf + 1, fragmentIndex - indexOf - 1);
                }
                return uri.Substring(indexOf + 1);
            }
            return string.Empty;
        }

        private void ClearCache()
        {
            _cached = null;
        }

        private string ToStringCore()
        {
            var stringBuilder = new StringBuilder(_absolutePart.Uri.ToString());
            if (!string.IsNullOrEmpty(_displayFragment))
            {
                if (stringBuilder[stringBuilder.Length - 1] != '/')
                {
                    stringBuilder.Append("/");
                }
                stringBuilder.Append("#");
                if (!_displayFragment.StartsWith("/"))
                {
                    stringBuilder.Append("/");
                }
                stringBuilder.Append(_displayFragment);
            }

            if (QueryParameters.Count > 0)
            {
                // The inner collection from HttpUtility.ParseQueryString renders itself as an
                // encoded "name=value&..." string.
                var queryString = QueryParameters.ToString();
                stringBuilder.Append("?").Append(queryString);
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Wraps the parsed query collection and forwards every read to it. Each mutating override
        /// also clears the owning builder's cache, so edits made through QueryParameters show up in
        /// the next ToString.
        /// </summary>
        private class BuilderNameValueCollection : NameValueCollection
        {
            private readonly NameValueCollection _collection;
            private readonly VisualizationUriBuilder _builder;

            public BuilderNameValueCollection(VisualizationUriBuilder builder, string query)
            {
                _builder = builder;
                // A null query is parsed as empty, which gives an empty collection.
                _collection = HttpUtility.ParseQueryString(query ?? string.Empty);
            }

            public override string[] AllKeys => _collection.AllKeys;

            public override int Count => _collection.Count;

            public override KeysCollection Keys => _collection.Keys;

            public override void Add(string name, string value)
            {
                _collection.Add(name, value);
                _builder.ClearCache();
            }

            public override void Clear()
            {
                _collection.Clear();
                _builder.ClearCache();
            }

            public override void Remove(string name)
            {
                _collection.Remove(name);
                _builder.ClearCache();
            }

            public override void Set(string name, string value)
            {
                _collection.Set(name, value);
                _builder.ClearCache();
            }

            public override string Get(int index)
            {
                return _collection.Get(index);
            }

            public override string Get(string name)
            {
                return _collection.Get(name);
            }

            public override string GetKey(int index)
            {
                return _collection.GetKey(index);
            }

            public override string[] GetValues(string name)
            {
                return _collection.GetValues(name);
            }

            public override string[] GetValues(int index)
            {
                return _collection.GetValues(index);
            }

            public override System.Collections.IEnumerator GetEnumerator()
            {
                return _collection.GetEnumerator();
            }

            public override int GetHashCode()
            {
                return _collection.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return _collection.Equals(obj);
            }

            public override string ToString()
            {
                return _collection.ToString();
            }

            public override void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                _collection.GetObjectData(info,context);
            }

            public override void OnDeserialization(object sender)
            {
                _collection.OnDeserialization(sender);
            }
        }
    }
}

/*
 * Holds URI parts as editable strings plus a list of query pairs, and converts them to and from
 * the configuration string format. The Uri constructor unescapes each part and
 * double-percent-escapes the given characters in most of them. The string constructor splits
 * configuration text into segments through UriBuilderParser and unescapes each one. Each property
 * setter raises ConfigurationChanged when it stores a new value, and ToString combines the parts
 * back into configuration text. The Query setter drops fully blank pairs and appends one blank
 * pair, so the stored query is non-null after any assignment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class UriBuilderConfigurationForUI : IUriBuilderConfiguration
    {
        /// <summary>
        /// Every part stays null until assigned; the default constructor leaves the query null as
        /// well.
        /// </summary>
        private string _scheme = null;
        private string _host = null;
        private string _port = null;
        private string _path = null;
        private string _fragment = null;
        private List<KeyValuePair<string, string>> _query = null;

        #region Constructors

        public UriBuilderConfigurationForUI()
        {

        }

        /// <summary>
        /// Port is always taken from uri.Port, so a URI with no explicit port gets its scheme's
        /// default port written out.
        /// </summary>
        public UriBuilderConfigurationForUI(Uri uri)
        {
            Scheme = UriBuilderParser.DoublePercentEscape(Uri.UnescapeDataString(uri.Scheme), "'%");
            Host = UriBuilderParser.DoublePercentEscape(Uri.UnescapeDataString(uri.Host), "'%");
            Port = uri.Port.ToString(CultureInfo.InvariantCulture);
            // The leading slashes are trimmed from the path, the "?" from the query and the "#"
            // from the fragment. The fragment is unescaped but not double-percent-escaped.
            Path = UriBuilderParser.DoublePercentEscape(Uri.UnescapeDataString(uri.AbsolutePath.TrimStart(new char[] { '/' })), "'%");
            Query = UriBuilderParser.ParseQuery(uri.Query.TrimStart(new char[] { '?' }), true).ToList();
            Fragment = Uri.UnescapeDataString(uri.Fragment.TrimStart(new char[] { '#' }));
        }

        /// <summary>
        /// Each segment is cut from configString by its start and end index and unescaped for the
        /// characters passed with it. Parts absent from the text stay null. Query is still
        /// assigned, so it ends with the blank pair. An unexpected terminator throws
        /// ArgumentException.
        /// </summary>
        public UriBuilderConfigurationForUI(string configString)
        {
            string scheme = null;
            string host = null;
            string port = null;
            string path = null;
            string fragment = null;
            IEnumerable<KeyValuePair<string, string>> query = null;

            foreach (UriBuilderConfigSegment segment in UriBuilderParser.ParseSegments(configString))
            {
                switch (segment.SegmentTerminator)
                {
                    case UriBuilderTokenType.EndScheme:
                        scheme = UriBuilderParser.DoublePercentUnescape(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), ":");
                        break;
                    case UriBuilderTokenType.EndHost:
                        host = UriBuilderParser.DoublePercentUnescape(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), ":/?#");
                        break;
                    case UriBuilderTokenType.EndPort:
                        port = UriBuilderParser.DoublePercentUnescape(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), "/?#");
                        break;
                    case UriBuilderTokenType.EndPath:
                        path = UriBuilderParser.DoublePercentUnescape(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), "?#");
                        break;
                    case UriBuilderTokenType.EndQuery:
                        query = UriBuilderParser.ParseQuery(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), false).ToList();
                        break;
                    case UriBuilderTokenType.EndFragment:
                        fragment = UriBuilderParser.DoublePercentUnescape(configString.Substring(segment.StartIndex, segment.EndIndex - segment.StartIndex), "?#");
                        break;
                    default:
                        throw new ArgumentException("Unexpected segment " + segment.SegmentTerminator.ToString());
                }
            }

            // During construction no handler can be attached yet, so the change events raised here
            // reach no one.
            Scheme = scheme;
            Host = host;
            Port = port;
            Path = path;
            Query = query;
            Fragment = fragment;
        }

        #endregion

        #region Properties

        public string Scheme
        {
            get { return _scheme; }
            set
            {
                // An equal value returns early, so no change event fires.
                if (_scheme == value) return;
                _scheme = value;
                RaiseConfigurationChanged();
            }
        }
        public string Host
        {
            get { return _host; }
            set
            {
                if (_host == value) return;
                _host = value;
                RaiseConfigurationChanged();
            }
        }
        public string Port
        {
            get { return _port; }
            set
            {
                if (_port == value) return;
                _port = value;
                RaiseConfigurationChanged();
            }
        }
        public string Path
        {
            get { return _path; }
            set
            {
                if (_path == value) return;
                _path = value;
                RaiseConfigurationChanged();
            }
        }
        public IEnumerable<KeyValuePair<string, string>> Query
        {
            // Returns a read-only wrapper, so edits must go through the setter.
            get { return _query == null ? null : _query.AsReadOnly(); }
            set
            {
                // Example: assigning (a,1), ("",""), ("",x) stores (a,1), ("",x), ("",""). Fully
                // blank pairs are dropped and one blank pair is added at the end. Unlike the other
                // setters, this one raises ConfigurationChanged even when nothing changed.
                List<KeyValuePair<string, string>> newQuery = new List<KeyValuePair<string, string>>();

                if (value != null)
                {
                    foreach (KeyValuePair<string, string> item in value)
                    {
                        if (!(String.IsNullOrEmpty(item.Key) && String.IsNullOrEmpty(item.Value)))
                            newQuery.Add(item);
                    }
                }
                newQuery.Add(BlankQueryEntry);

                _query = newQuery;
                RaiseConfigurationChanged();
            }
        }
        public string Fragment
        {
            get { return _fragment; }
            set
            {
                if (_fragment == value) return;
                _fragment = value;
                RaiseConfigurationChanged();
            }
        }

        #endregion

        /// <summary>
        /// The trailing blank pair that the Query setter appends. Callers remove it by value
        /// comparison.
        /// </summary>
        internal static readonly KeyValuePair<string, string> BlankQueryEntry = new KeyValuePair<string, string>(string.Empty, string.Empty);

        public event EventHandler ConfigurationChanged;

        public Control GetEditorControl(UriBuilderDR dataReference)
        {
            return new UriBuilderDRConfigControl(dataReference, this);
        }

        public override string ToString()
        {
            return UriBuilderParser.Combine(UriSchemeInfo.GetSchemeOrDefault(Scheme), Scheme, Host, Port, Path, Query, Fragment);
        }

        private void RaiseConfigurationChanged()
        {
            // Copies the delegate to a local, so a handler removed on another thread between the
            // check and the call cannot cause a call through null.
            EventHandler localEvent = ConfigurationChanged;
            if (localEvent != null)
                localEvent(this, EventArgs.Empty);
        }
    }
}

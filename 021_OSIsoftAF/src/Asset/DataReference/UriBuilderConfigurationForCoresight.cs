using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Asset.DataReference
{
	/// <summary>
	/// Class UriBuilderConfigurationForCoresight
	/// </summary>
	class UriBuilderConfigurationForCoresight :IUriBuilderConfiguration
	{

		/// <summary>
		/// The start time
		/// </summary>
		private const string StartTime = "StartTime";
		/// <summary>
		/// The default start time
		/// </summary>
		private const string DefaultStartTime = "%StartTime%";
		/// <summary>
		/// The end time
		/// </summary>
		private const string EndTime = "EndTime";
		/// <summary>
		/// The default end time
		/// </summary>
		private const string DefaultEndTime = "%EndTime%";
		/// <summary>
		/// The asset
		/// </summary>
		private const string Asset = "Asset";
		/// <summary>
		/// The default asset
		/// </summary>
		private const string DefaultAsset = "\\\\%System%\\%Database%\\%ElementPath%";
		/// <summary>
		/// The blank parameter entry
		/// </summary>
		internal static readonly KeyValuePair<string, string> BlankParameterEntry = new KeyValuePair<string, string>(string.Empty, string.Empty);

		/// <summary>
		/// The website address
		/// </summary>
		private string _websiteAddress;
		/// <summary>
		/// The display path
		/// </summary>
		private string _displayPath;
		/// <summary>
		/// The parameters
		/// </summary>
		private List<KeyValuePair<string, string>> _parameters;

		/// <summary>
		/// Initializes a new instance of the <see cref="UriBuilderConfigurationForCoresight" /> class.
		/// </summary>
		public UriBuilderConfigurationForCoresight()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UriBuilderConfigurationForCoresight" /> class.
		/// </summary>
		/// <param name="configString">The configuration string.</param>
		/// <param name="fromUri">if set to <c>true</c> [from URI].</param>
		private UriBuilderConfigurationForCoresight(string configString, bool fromUri)
		{
			// Splits "address#path?query": the address is before '#', the display path is between
			// '#' and '?', and the parameters follow '?'. Example: "base#/d/7?Asset=x" gives
			// "base", "/d/7" and one Asset parameter.
			string displayPath;
			string queryString;
			List<KeyValuePair<string, string>> parameters = null;

			int index = configString.IndexOf('#');
			if (index >= 0)
			{
				// A trailing '#' yields an empty display path, which is treated the same as no
				// display path.
				displayPath = configString.Length > index + 1 ? configString.Substring(index + 1) : string.Empty;
				configString = configString.Substring(0, index);
			}
			else
			{
				displayPath = null;
			}
			if (!string.IsNullOrEmpty(displayPath))
			{
				// Only the first '?' after '#' splits the text. A '?' before '#' stays in the
				// address.
				index = displayPath.IndexOf('?');
				if (index >= 0)
				{
					// we have parameters
					queryString = displayPath.Substring(0, index);
					// ParseQuery may return null, which leaves parameters null.
					parameters = UriBuilderParser.ParseQuery(displayPath.Length > index + 1 ? displayPath.Substring(index + 1) : string.Empty, fromUri)?.ToList();
				}
				else
				{
					queryString = displayPath;
				}
			}
			else
			{
				queryString = null;
			}

			// Only text that comes from a Uri is passed through DoublePercentEscape. A stored
			// configuration string is used as given.
			if (fromUri)
			{
				//dont mess with %, case where someone wants a base URI of %foobar or fractional % at end
				configString = UriBuilderParser.DoublePercentEscape(configString, "'%");
				queryString = UriBuilderParser.DoublePercentEscape(queryString, "'%");
			}

			// The setters raise ConfigurationChanged, but no subscriber can exist during
			// construction.
			WebsiteAddress = configString;
			DisplayPath = queryString;
			// Even null parameters end up as a list that holds only the blank entry.
			Parameters = parameters;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UriBuilderConfigurationForCoresight" /> class.
		/// </summary>
		/// <param name="uri">The URI.</param>
		public UriBuilderConfigurationForCoresight(System.Uri uri, AFDataReference dataReference) : this(uri.ToString(), /* fromUri:*/ true)
		{
            // Just make sure we have the correct default values:
            AFAttributeTemplate template = (dataReference?.Template) ?? (dataReference?.Attribute?.Template);
            // This is true when a template is found, so the default Asset parameter is added only
            // for template-based references.
            bool noTemplate = template != null;
            // The start and end defaults apply when the attribute belongs to an event frame or
            // when the element template creates event frames.
            bool addEventFrameDefault = dataReference?.Attribute?.Element is OSIsoft.AF.EventFrame.AFEventFrame || dataReference?.Template?.ElementTemplate?.InstanceType == typeof(OSIsoft.AF.EventFrame.AFEventFrame);

            bool addDefaultAsset = noTemplate;
            bool addDefaultStart = addEventFrameDefault;
            bool addDefaultEnd = addEventFrameDefault;

            if (Parameters != null)
            {
                // Keys are compared case-insensitively. An existing starttime, endtime or asset
                // entry suppresses the matching default and keeps the user's value.
                foreach(KeyValuePair<string, string> keyValue in Parameters)
                {
                    if (string.Equals(StartTime, keyValue.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        addDefaultStart = false;
                    }
                    else if (string.Equals(EndTime, keyValue.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        addDefaultEnd = false;
                    }
                    else if (string.Equals(UriBuilderConfigurationForCoresight.Asset, keyValue.Key, StringComparison.OrdinalIgnoreCase))
                    {
                        addDefaultAsset = false;
                    }
                };
            };

            // Parameters is never null here, because the chained constructor always assigns it and
            // the setter always builds a list. A copy is needed because the getter is read-only.
            List<KeyValuePair<string, string>> parameters = Parameters.ToList<KeyValuePair<string, string>>();

            if (addDefaultAsset || addDefaultStart || addDefaultEnd)
            {
                if (addDefaultAsset)
                {
                    parameters.Add(new KeyValuePair<string, string>(UriBuilderConfigurationForCoresight.Asset, UriBuilderConfigurationForCoresight.DefaultAsset));
                }
                if (addDefaultStart)
                {
                    parameters.Add(new KeyValuePair<string, string>(StartTime, DefaultStartTime));
                }
                if (addDefaultEnd)
                {
                    parameters.Add(new KeyValuePair<string, string>(EndTime, DefaultEndTime));
                }
                // The copy still holds the old blank entry. The setter drops it and appends a
                // fresh one, so the defaults land before it. Reassigning only when something was
                // added avoids a needless change event.
                Parameters = parameters;
            }

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UriBuilderConfigurationForCoresight" /> class.
        /// </summary>
        /// <param name="configString">The configuration string.</param>
        public UriBuilderConfigurationForCoresight(string configString) : this(configString, /* fromUri:*/ false)
        {
        }

        /// <summary>
        /// Occurs when configuration changed.
        /// </summary>
        public event EventHandler ConfigurationChanged;

        /// <summary>
        /// Gets the editor control.
        /// </summary>
        /// <param name="dataReference">The data reference.</param>
        /// <returns>Control.</returns>
        public Control GetEditorControl(UriBuilderDR dataReference)
        {
            return new UriBuilderDRConfigControlForCoresight(dataReference, this);
        }

        /// <summary>
        /// Gets or sets the website address.
        /// </summary>
        /// <value>The website address.</value>
        public string WebsiteAddress
        {
            get
            {
                return this._websiteAddress;
            }
            set
            {
                // The comparison is ordinal. Assigning the same text raises no event.
                if (this._websiteAddress != value)
                {
                    this._websiteAddress = value;
                    RaiseConfigurationChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the display path.
        /// </summary>
        /// <value>The display path.</value>
        public string DisplayPath
        {
            get
            {
                return this._displayPath;
            }
            set
            {
                if (this._displayPath != value)
                {
                    this._displayPath = value;
                    RaiseConfigurationChanged();

                }
            }
        }

        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        /// <value>The parameter list.</value>
        public IEnumerable<KeyValuePair<string, string>> Parameters
        {
            get
            {
                // Returns a read-only view. It is null only for an instance made with the default
                // constructor before Parameters is set.
                return this._parameters == null ? null : this._parameters.AsReadOnly();
            }
            set
            {
                List<KeyValuePair<string, string>> temp = new List<KeyValuePair<string, string>>();
                if (value != null)
                {
                    foreach (KeyValuePair<string, string> keyValue in value)
                    {
                        // An entry is dropped only when both its key and its value are empty. A
                        // key with no value is kept.
                        if (!string.IsNullOrEmpty(keyValue.Key) || !string.IsNullOrEmpty(keyValue.Value))
                        {
                            temp.Add(keyValue);
                        }
                    }
                }
                // The list always ends with exactly one blank entry.
                temp.Add(BlankParameterEntry);
                this._parameters = temp;
                // The event is raised on every assignment, even when the contents are unchanged.
                RaiseConfigurationChanged();
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>string.</returns>
        public override string ToString()
        {
            return UriBuilderParser.CombineForCoresight(this._websiteAddress, this._displayPath, this._parameters);
        }

        /// <summary>
        /// Raises the configuration changed.
        /// </summary>
        private void RaiseConfigurationChanged()
        {
            // Copying to a local keeps the null check and the call on the same delegate if a
            // handler is removed in between.
            EventHandler handler = this.ConfigurationChanged;
            if (handler != null)

                handler(this, EventArgs.Empty);
        }
    }
}

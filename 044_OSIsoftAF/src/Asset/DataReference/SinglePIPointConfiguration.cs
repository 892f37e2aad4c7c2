namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Globalization;
    using System.Text;
    using OSIsoft.AF.PI;

    /// <summary>
    /// Provides configuration implementation for PIPointDR.
    /// </summary>
    internal sealed class SinglePIPointConfiguration : PIPointConfiguration
    {
        #region Static Fields

        /// <summary>
        /// Represents the blank config
        /// </summary>
        public static readonly SinglePIPointConfiguration Blank = CreateInternal(string.Empty);

        /// <summary>
        /// Represents a blank config for attributes of templates.
        /// </summary>
        private static readonly SinglePIPointConfiguration DefaultOnTemplate =
            (SinglePIPointConfiguration)
            Blank
                .WithTagName(Properties.Resources.TEXT_DefaultTemplateConfig)
                .WithServerName("%Server%");

        #endregion

        #region Constructor and Destructor

        /// <summary>
        /// Creates a new instance of SinglePIPointConfiguration.
        /// </summary>
        private SinglePIPointConfiguration()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parsed tag name in the tag configuration string.
        /// </summary>
        public string TagName { get; private set; }

        /// <summary>
        /// Gets the parsed tag id in the tag configuration string.
        /// </summary>
        public string TagId { get; private set; }

        /// <summary>
        /// Gets the AutoCreate config.
        /// </summary>
        public string AutoCreate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the PIPointDR should use TagId.
        /// </summary>
        public bool UseTagId
        {
            get
            {
                // IDs are used only when saving them is enabled and a server ID is known; a tag ID
                // alone is not enough.
                return
                    this.SaveIds &&
                    !string.IsNullOrEmpty(this.ServerId) &&
                    !string.IsNullOrEmpty(this.TagId);
            }
        }

        /// <summary>
        /// Gets a value indicating whether full doted notation tag name is substituted string.
        /// </summary>
        public bool IsTagNameSubstituted
        {
            get { return CheckIsTagNameSubstituted(this.TagName); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether full doted notation string or sever name is substituted string.
        /// </summary>
        /// <param name="isDefinedByTemplate">Indicates whether data reference configured on the template.</param>
        /// <returns>Returns 'true' if either the tag or the server name is substituted, 'false' otherwise.</returns>
        public bool IsTagPathSubstituted(bool isDefinedByTemplate)
        {
            return
                this.IsTagNameSubstituted ||
                this.IsServerNameSubstituted(isDefinedByTemplate);
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration using given PI tag name.
        /// </summary>
        /// <param name="tagName">The tag name.</param>
        /// <returns>Returns a SinglePIPointConfiguration object having the given PI Tag Name.</returns>
        public SinglePIPointConfiguration WithTagName(string tagName)
        {
            // Returns the same instance when the name matches without regard to case, so a change
            // in case alone keeps the old name; null is stored as empty.
            return this.CloneImmutable(
                (c, v) => string.Equals(v, c.TagName, StringComparison.OrdinalIgnoreCase),
                (c, v) => c.TagName = v ?? string.Empty,
                tagName);
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration using given tag ID.
        /// </summary>
        /// <param name="tagId">The tag id.</param>
        /// <returns>Returns a SinglePIPointConfiguration object having the given PI Tag ID.</returns>
        public SinglePIPointConfiguration WithTagId(string tagId)
        {
            return this.CloneImmutable(
                (c, v) => string.Equals(v, c.TagId, StringComparison.OrdinalIgnoreCase),
                (c, v) => c.TagId = v ?? string.Empty,
                tagId);
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration using given auto create options.
        /// </summary>
        /// <param name="dataReference">The PI Point data reference.</param>
        /// <param name="autoCreateOptions">The autocreate options.</param>
        /// <returns>Returns a SinglePIPointConfiguration object having the given auto create options.</returns>
        /// <exception cref="System.InvalidOperationException">
        /// Throws InvalidOperationException when setting AutoCreate for PIPointDR configured bound with attribute.
        /// </exception>
        public SinglePIPointConfiguration WithAutoCreateOptions(IDataReference dataReference, string autoCreateOptions)
        {
            // Auto-create options can only be set when no attribute is bound; clearing them to
            // empty is always allowed.
            if (dataReference.Attribute != null && !string.IsNullOrEmpty(autoCreateOptions))
            {
                throw new System.InvalidOperationException(AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_AutoCreateCannotBeSet, dataReference.Path));
            }

            return this.CloneImmutable(
                (c, v) => v == c.AutoCreate,
                (c, v) => c.AutoCreate = v ?? string.Empty,
                autoCreateOptions);
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration using given PI Point.
        /// </summary>
        /// <param name="piPoint">The PI point.</param>
        /// <returns>Returns a SinglePIPointConfiguration object having the given PIPoint.</returns>
        public SinglePIPointConfiguration WithPIPoint(PIPoint piPoint)
        {
            string tagName = piPoint.Name;
            string serverName = piPoint.Server.Name;
            string serverId = piPoint.Server.UniqueID;
            string tagId = piPoint.ID.ToString(CultureInfo.InvariantCulture);

            // Equality is checked only on server and tag IDs, so a renamed point with the same IDs
            // gives back this instance unchanged.
            if (serverId == this.ServerId && tagId == this.TagId)
            {
                return this;
            }

            SinglePIPointConfiguration result = (SinglePIPointConfiguration)this.Clone();
            result.ServerName = serverName;
            result.TagName = tagName;

            // Without SaveIds the IDs are reset to the blank configuration's values, so old IDs
            // never stay next to a new name.
            if (this.SaveIds)
            {
                result.ServerId = serverId;
                result.TagId = tagId;
            }
            else
            {
                result.ServerId = Blank.ServerId;
                result.TagId = Blank.TagId;
            }

            return result;
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration using given PI Point.
        /// </summary>
        /// <param name="piPoint">The PI point.</param>
        /// <param name="isDefinedByTemplate">Indicates whether data reference is configured on a template.</param>
        /// <returns>Returns a SinglePIPointConfiguration object having the server name and tag name from the given PIPoint.</returns>
        public SinglePIPointConfiguration WithResolvedPIPoint(PIPoint piPoint, bool isDefinedByTemplate)
        {
            // Resolving only matters when IDs are saved; otherwise the configuration is returned
            // unchanged.
            if (!SaveIds)
            {
                return this;
            }

            string serverName, serverId;
            bool isServerNameSubstituted = IsServerNameSubstituted(isDefinedByTemplate);
            // A substituted server name is kept with its stored ID, because the resolved point's
            // server can differ for each element.
            if (isServerNameSubstituted)
            {
                serverName = ServerName;
                serverId = ServerId;
            }
            else
            {
                // A server name that is already set is kept; only an empty one is filled from the
                // resolved point.
                serverName = String.IsNullOrEmpty(ServerName) ? piPoint.Server.Name : ServerName;
                serverId = piPoint.Server.UniqueID;
            }

            string tagId, tagName;
            if (IsTagNameSubstituted)
            {
                tagId = TagId;
                tagName = TagName;
            }
            else
            {
                // The tag ID is taken from the point only when the server is concrete too, since
                // an ID is only meaningful alongside its server.
                if (isServerNameSubstituted)
                {
                    tagId = TagId;
                }
                else
                {
                    tagId = piPoint.ID.ToString(CultureInfo.InvariantCulture);
                }

                tagName = piPoint.Name;
            }

            if (serverId == ServerId && tagId == TagId && tagName == TagName)
            {
                return this;
            }

            SinglePIPointConfiguration result = (SinglePIPointConfiguration)Clone();
            result.ServerName = serverName;
            result.TagName = tagName;
            result.ServerId = serverId;
            result.TagId = tagId;

            return result;
        }

        /// <summary>
        /// Creates new instance of SinglePIPointConfiguration and uses given config string to update.
        /// </summary>
        /// <param name="configString">The config string.</param>
        /// <param name="hasAttribute">Whether it has attribute.</param>
        /// <returns>Returns the new configuration instance which is equivalent to the configuration represented by parameter configString.</returns>
        public static SinglePIPointConfiguration Create(string configString, bool hasAttribute)
        {
            // An empty string gives a shared instance: blank for attributes, and the placeholder
            // tag for templates.
            if (string.IsNullOrEmpty(configString))
            {
                return hasAttribute ? Blank : DefaultOnTemplate;
            }

            configString = configString.Trim();
            return CreateInternal(configString);
        }

        #endregion

        #region PIPointConfiguration Implementation Overrides

        /// <summary>
        /// Gets a value indicating whether the attribute is resolved to another attribute.
        /// </summary>
        public override bool IsAttributeReference
        {
            get { return PIDRParsing.IsAttributeReference(!string.IsNullOrEmpty(ServerName), TagName); }
        }

        /// <summary>
        /// Gets a value indicating whether the configuration has tag configured.
        /// </summary>
        public override bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(TagName) || !string.IsNullOrEmpty(TagId); }
        }

        /// <summary>
        /// Gets the specialized supported methods.
        /// </summary>
        /// <returns>
        /// The valid methods supported by the PIPointDR.
        /// </returns>
        protected override AFDataReferenceMethod GetSpecializedSupportedMethods()
        {
            AFDataReferenceMethod supMethods = AFDataReferenceMethod.None;

            RetrievalType timeType = TimeMethod;
            RangeRetrievalType timeRangeType = TimeRangeMethod;
            AFDataReferenceContext contextConfig = PIPointHelper.GetSupportedContexts(this);

            if ((contextConfig & AFDataReferenceContext.Attribute) != AFDataReferenceContext.None)
            {
                if (string.IsNullOrEmpty(this.RelativeTimeConfigString))
                {
                    // Attribute history is offered only for single-value retrieval types with no
                    // relative time and no range method set.
                    if (timeType == RetrievalType.Automatic ||
                            timeType == RetrievalType.ExactTime ||
                                timeType == RetrievalType.AtOrBefore ||
                                    timeType == RetrievalType.AtOrAfter ||
                                        timeType == RetrievalType.After ||
                                            timeType == RetrievalType.Before ||
                                                timeType == RetrievalType.Interpolated)
                    {
                        if (timeRangeType == RangeRetrievalType.NotSupported)
                        {
                            supMethods |= AFDataReferenceMethod.AddAttributeHistory;
                        }
                    }
                }
            }

            RetrievalType stateTimeType = TimeMethod;

            if (timeType != RetrievalType.NotSupported)
            {
                // Snapshot is left out only when a start-time range method is paired with a
                // time-range retrieval type.
                if (timeRangeType != RangeRetrievalType.StartTime || (stateTimeType != RetrievalType.TimeRange && stateTimeType != RetrievalType.TimeRangeOverride))
                {
                    supMethods |= AFDataReferenceMethod.Snapshot;
                }
            }

            if ((timeRangeType != RangeRetrievalType.None && timeRangeType != RangeRetrievalType.Count) || (stateTimeType != RetrievalType.TimeRange && stateTimeType != RetrievalType.TimeRangeOverride && (stateTimeType != RetrievalType.NotSupported || timeRangeType == RangeRetrievalType.NotSupported)))
            {
                supMethods |= AFDataReferenceMethod.Recorded;
            }

            return supMethods;
        }

        /// <summary>
        /// Determines whether it is meaningful to provided a UI for the Create Missing Attribute dialog or if an error
        /// message should be shown instead.
        /// </summary>
        /// <param name="dataReference">The PI Point data reference.</param>
        /// <returns>Returns 'true' if the UI is supported.</returns>
        protected override bool ComputeSupportsCreateConfig(IDataReference dataReference)
        {
            string trimmedUnquotedTagName = dataReference.GetSubstitutedUnquotedString(this.TagName);
            bool hasAttributeName = PIDRParsing.IsAttributeReference(!string.IsNullOrEmpty(this.ServerName), trimmedUnquotedTagName);

            // Template-level references never offer the create dialog.
            if (dataReference.Template != null)
            {
                return false;
            }

            return
                (this.SaveIds && string.IsNullOrEmpty(this.TagId) && !hasAttributeName) ||
                (this.IsTagPathSubstituted(dataReference.IsDefinedByTemplate) && !hasAttributeName) ||
                !string.IsNullOrEmpty(this.AutoCreate) ||
                (dataReference.Attribute.Template != null &&
                dataReference.Attribute.Template.DataReferencePlugIn == dataReference.PlugIn &&
                (!string.IsNullOrEmpty(((PIPointDR)(dataReference.Attribute.Template.DataReference)).AutoCreate) ||
                !string.IsNullOrEmpty(this.AutoCreate)));
        }

        /// <summary>
        /// Adds portions of the DR string specific to PIPointDR itself.
        /// </summary>
        /// <param name="configBuilder">The configuration string builder.</param>
        /// <param name="dataReference">The PI Point data reference.</param>
        /// <param name="forDisplay"><c>true</c> if building the string for display purposes.</param>
        protected override void AppendTagConfig(StringBuilder configBuilder, IDataReference dataReference, bool forDisplay)
        {
            bool hasTagName = TagName.Length > 0;
            string piServerFragmentConfig;
            if (IsAttributeReference)
            {
                piServerFragmentConfig = string.Empty;
            }
            else
            {
                piServerFragmentConfig = BuildPIServer(dataReference, ServerName, ServerId, forDisplay, hasTagName);
            }

            configBuilder.Append(piServerFragmentConfig);

            if (TagName.Length == 0 && TagId.Length == 0)
            {
                // No tag to append
                return;
            }

            // Add a separator slash only when a server name is also specified
            if (piServerFragmentConfig.Length > 0)
            {
                // Without a server fragment the tag name is written bare, with no leading
                // backslash.
                configBuilder.Append("\\");
            }

            // Append the tag or attribute name
            if (hasTagName)
            {
                configBuilder.Append(this.TagName);
            }

            // The "?ID" suffix is written only into stored strings, and only for a concrete tag
            // path, because a substituted path can resolve to a different point per element.
            if (SaveIds && !forDisplay && !IsAttributeReference && !string.IsNullOrEmpty(TagId) &&
                !this.IsTagPathSubstituted(dataReference.IsDefinedByTemplate))
            {
                configBuilder.AppendFormat(@"?{0}", TagId);
            }
        }

        /// <summary>
        /// Gets the tooltip for the tag part of the configuration string.
        /// </summary>
        /// <param name="isDefinedByTemplate">Whether it is defined by template.</param>
        /// <returns>The tooltip string for TagName part of the config string.</returns>
        protected override string GetTagToolTip(bool isDefinedByTemplate)
        {
            if (TagName.Length == 0 && TagId.Length == 0)
            {
                return string.Empty;
            }

            bool isAttributeName = IsAttributeReference;
            // For a substituted path the ID is not in the config string, so the tooltip shows it
            // next to the tag name.
            if (this.SaveIds && !isAttributeName && TagId.Length > 0 && this.IsTagPathSubstituted(isDefinedByTemplate))
            {
                return Properties.Resources.TT_Tag + this.TagName + " " + Properties.Resources.TT_PointID + TagId;
            }

            if (isAttributeName)
            {
                return Properties.Resources.TT_Attribute + this.TagName;
            }

            return Properties.Resources.TT_Tag + this.TagName;
        }

        /// <summary>
        /// Gets the specialized config.
        /// </summary>
        /// <param name="forDisplay">If set to <c>true</c> then display config string.</param>
        /// <returns>
        /// The specialized portion of the DR string.
        /// </returns>
        protected override string GetSpecializedConfig(bool forDisplay)
        {
            return AutoCreate;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Creates the internal.
        /// </summary>
        /// <param name="configString">The config string.</param>
        /// <returns>New instance of SinglePIPointConfiguration initialized using the DR config string.</returns>
        private static SinglePIPointConfiguration CreateInternal(string configString)
        {
            SinglePIPointConfiguration result = new SinglePIPointConfiguration();

            string serverName, serverId, tagName, tagId;
            // Parsing consumes the tag part and returns the rest, which Initialize reads for the
            // shared settings; whatever is left after that becomes the auto-create text.
            configString = PIDRParsing.ParseTagConfig(configString, out serverName, out serverId, out tagName, out tagId);
            result.ServerName = serverName;
            result.ServerId = serverId;
            result.TagName = tagName;
            result.TagId = tagId;

            string extra;
            Initialize(result, configString, out extra);
            result.AutoCreate = extra ?? string.Empty;
            return result;
        }

        /// <summary>
        /// Determines whether full doted notation is substituted string.
        /// </summary>
        private static bool CheckIsTagNameSubstituted(string tagName)
        {
            if (string.IsNullOrEmpty(tagName))
            {
                return false;
            }

            // Needs two '%' characters, with the second after the first. For example "a%b%"
            // counts, while "a%" and "%" do not; the text between them is not checked.
            int firstSubstituteIndex = tagName.IndexOf("%", StringComparison.Ordinal);

            // check symmetric:
            return
                firstSubstituteIndex >= 0 &&
                tagName.Length > firstSubstituteIndex + 1 && // not last character
                tagName.IndexOf("%", firstSubstituteIndex + 1, StringComparison.Ordinal) >= 0;

            // do not perform further validation, whether it is valid or invalid substitution, tag will be treated as substitution, 
            // as it allows AF library check later and throw relevant exceptions if real problem
        }

        #endregion
    }
}

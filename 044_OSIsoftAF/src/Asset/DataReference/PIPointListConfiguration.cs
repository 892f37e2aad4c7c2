/*
 * Configuration for the PI Point List data reference: an optional PI server part, then a list of
 * tag names, then optional auto-create options after the first ";". Instances do not change after
 * creation. Each With method returns the same object when nothing changes, and otherwise sets the
 * new values on a clone. Create parses a configuration string, and AppendTagConfig writes the
 * server and tag parts back out.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
    internal sealed class PIPointListConfiguration : PIPointConfiguration
    {
        public static readonly PIPointListConfiguration Blank = CreateInternal(String.Empty);
        /// <summary>
        /// Default for a template with no configuration: the template placeholder tag text, with
        /// the server set to "%Server%" so that the default PI server is used.
        /// </summary>
        private static readonly PIPointListConfiguration DefaultForTemplate = (PIPointListConfiguration)Blank.WithTagNames(Resources.TEXT_DefaultTemplateConfig).WithServerName(PIPointHelper.ServerSubstitute);

        /// <summary>
        /// Tag IDs are used only when saving IDs is enabled and a server ID is known.
        /// </summary>
        public bool UseTagId { get { return SaveIds && !string.IsNullOrEmpty(ServerId); } }

        public string AutoCreate { get; private set; }
        public string TagConfig { get; private set; }
        public string TagNames { get; private set; }

        private PIPointListConfiguration()
        {
        }

        /// <summary>
        /// Setting only the tag names also replaces the saved tag text with the same string, so
        /// both properties stay equal.
        /// </summary>
        public PIPointListConfiguration WithTagNames(string tagNames)
        {
            if (tagNames == TagNames)
                return this;

            var clone = this.CloneImmutable();
            clone.TagNames = tagNames;
            clone.TagConfig = tagNames;
            return clone;
        }

        public PIPointListConfiguration WithTagNamesAndConfig(string tagNames, string tagConfig)
        {
            if (tagNames == TagNames && tagConfig == TagConfig)
                return this;

            var clone = this.CloneImmutable();
            clone.TagNames = tagNames;
            clone.TagConfig = tagConfig;
            return clone;
        }

        //This is an internal method used to either store a new value, or return this if the new value is the same as the old
        public PIPointListConfiguration WithAutoCreateOptions(IDataReference dataReference, string autoCreateOptions)
        {
            // Auto-create options can be set only when the data reference has no attribute.
            // Clearing them to null or empty is always allowed. A null value is stored as an empty
            // string.
            if ((dataReference.Attribute != null) && !string.IsNullOrEmpty(autoCreateOptions))
            {
                throw new InvalidOperationException(
                    AFBackwardCompatibility.Format(Resources.Culture,
                        Resources.ERR_AutoCreateCannotBeSet, dataReference.Path));
            }

            return ImmutableConfigurationExtensions.CloneImmutable(this, (c, v) => v != c.AutoCreate, (c, v) => c.AutoCreate = (v ?? string.Empty), autoCreateOptions);
        }

        public static PIPointListConfiguration Create(string configString, bool hasAttribute)
        {
            if (string.IsNullOrEmpty(configString))
            {
                // An empty string gives the shared template default when there is no attribute,
                // and the shared blank instance otherwise.
                return !hasAttribute ? DefaultForTemplate : Blank;
            }

            configString = configString.Trim();
            return CreateInternal(configString);
        }


        public override bool IsAttributeReference
        {
            get { return false; }
        }

        public override bool IsConfigured
        {
            get { return !string.IsNullOrEmpty(TagNames); }
        }

        protected override bool ComputeSupportsCreateConfig(IDataReference dataReference)
        {
            // Never possible on a template. Otherwise it is possible when any listed condition
            // holds: the tag text has no "?", the server name or the tag names contain "%",
            // auto-create options are set, or the attribute's template uses the same plug-in and
            // either this configuration or the template's data reference has auto-create options.
            return dataReference.Template == null && (
                TagConfig.IndexOf('?') < 0 ||
                ServerName.IndexOf(PIPointHelper.Substitute, StringComparison.Ordinal) >= 0 ||
                !String.IsNullOrEmpty(AutoCreate)  ||
                TagNames.IndexOf(PIPointHelper.Substitute, StringComparison.Ordinal) >= 0 ||
                (dataReference.Attribute.Template != null &&
                dataReference.Attribute.Template.DataReferencePlugIn == dataReference.PlugIn &&
                (!String.IsNullOrEmpty(AutoCreate) || !String.IsNullOrEmpty(((PIPtLstDR)dataReference.Attribute.Template.DataReference).AutoCreate))));
        }

        protected override string GetTagToolTip(bool isDefinedByTemplate)
        {

            var tag = TagConfig;
            if (!string.IsNullOrEmpty(tag))
            {
                // Makes one line per '|'-separated entry, numbered from 1, with each "?" replaced
                // by a space and the point-ID label. For example, "a|b?" gives two lines: entry 1
                // for a and entry 2 for b with the label.
                var tags = tag.Split('|');
                
                var sb = new StringBuilder();
                for (int i = 0; i < tags.Length; i++)
                {
                    var p = tags[i].Replace("?", " " + Resources.TT_PointID);
                    if(i > 0)
                    {
                        sb.AppendLine();
                    }
                    sb.AppendFormat(Resources.TT_TagList, i+1, p);
                }
                return sb.ToString();
            }
            return tag; 
        }

        protected override string GetSpecializedConfig(bool forDisplay)
        {
            return AutoCreate;
        }

        protected override void AppendTagConfig(StringBuilder configBuilder, IDataReference dataReference, bool forDisplay)
        {
            // If we have tag names then use them, since they will be the most up-to-date
            bool useTagNames = !string.IsNullOrEmpty(TagNames);

            // When there are no tag names, only the server part is written.
            string vTagList = BuildPIServer(dataReference, ServerName, ServerId, forDisplay, useTagNames);

            configBuilder.Append(vTagList);
            if (!useTagNames)
            {
                return;
            }

            // The backslash is written only when there is a server part to separate from the tags.
            if (vTagList.Length > 0)
                configBuilder.Append(@"\");

            // Display output shows the tag names, while the stored configuration keeps the saved
            // tag text.
            if (forDisplay)
                configBuilder.Append(TagNames);
            else
                configBuilder.Append(TagConfig);
        }

        private static PIPointListConfiguration CreateInternal(string configString)
        {
            var result = new PIPointListConfiguration();
            string serverName, serverId;
            configString = PIDRParsing.ParsePIServer(configString, out serverName, out serverId);
            result.ServerName = serverName;
            result.ServerId = serverId;

            // AutoCreate is now in a separate spot
            string tagList;
            // Everything after the first ";" is passed to Initialize, which returns the
            // auto-create options. For example, a remaining string "t1|t2;X" gives tag list
            // "t1|t2" and option text "X". Without a ";", the whole remainder is the tag list.
            int pos = configString.IndexOf(';');
            if (pos >= 0)
            {
                tagList = configString.Substring(0, pos);
                configString = configString.Substring(pos + 1);
            }
            else
            {
                tagList = configString;
                configString = string.Empty;
            }

            string autoCreateOptions;
            Initialize(result, configString, out autoCreateOptions);
            result.AutoCreate = autoCreateOptions ?? string.Empty;
            result.TagNames = tagList;
            result.TagConfig = tagList;
            return result;
        }
    }
}

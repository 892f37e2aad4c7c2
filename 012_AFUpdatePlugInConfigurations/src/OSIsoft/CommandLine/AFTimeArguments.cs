/*
 * Holds command-line arguments whose text is an AF time or an AF time range and turns that text
 * into DateTime values on demand. Both classes keep the raw string and re-parse it through
 * CommandLineParser.ParseAFTime on every read of a time property, passing true for the local and
 * false for the UTC form. SetValue takes the text from the command line, and the DefaultValue
 * setter also becomes the current value, so an argument left off the command line still reports
 * HasValue when its default is non-empty.
 */
using System;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    [Serializable]
	internal sealed class AFTimeArgument : CommandLineArgument
    {
        #region Private Fields
		string _defaultValue;
        #endregion

		#region Public Properties
        public string DefaultValue
        {
			get { return this._defaultValue; }
			set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public string Value { get; private set; }

		/// <summary>
		/// Nothing is cached, so each read parses Value again; an empty Value is handed to the
		/// parser as it is.
		/// </summary>
		public DateTime LocalTime
		{
			get { return CommandLineParser.ParseAFTime(this.Value, true); }
		}

		public DateTime UtcTime
		{
			get { return CommandLineParser.ParseAFTime(this.Value, false); }
		}

        public override bool HasValue
        {
			get { return !String.IsNullOrEmpty(this.Value); }
        }
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
		{
			if (String.IsNullOrEmpty(newValue))
			{
				throw new ArgumentNullException(this.LongName);
			}
			// The parsed result is discarded: the call runs before Value is assigned, so an
			// exception from parsing leaves the earlier Value unchanged.
			CommandLineParser.ParseAFTime(newValue, false);
			this.Value = newValue;
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<AFTime string>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			if (!String.IsNullOrEmpty(this.DefaultValue))
			{
				return this.DefaultValue.ToString();
			}
			return base.GetHelpDefaultValue();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "AFTime '{0}'='{1}'", this.LongName, this.Value);
		}
		#endregion
    }
	
    [Serializable]
	internal sealed class AFTimeRangeArgument : CommandLineArgument
    {
        #region Private Fields
		string _defaultValue;
        #endregion

		#region Public Properties
        public string DefaultValue
        {
			get { return this._defaultValue; }
			// This passes through the private Value setter, so a null or empty default throws
			// ArgumentNullException, and a default with a ';' is split into start and end.
			set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public string Value
		{
			get
			{
				string value = this.StartTime;
                if (!String.IsNullOrEmpty(this.EndTime))
                {
                    value += ";" + this.EndTime;
                }
				return value;
			}
			// For example, "*-1d;*" gives StartTime "*-1d" and EndTime "*". Any parts after a
			// second ';' are ignored, and the getter above joins the two back with ';' only when
			// EndTime is non-empty.
			private set
			{
                if (String.IsNullOrEmpty(value))
                {
					throw new ArgumentNullException(this.LongName);
                }
                String[] times = value.Split(new char[] { ';' });
                this.StartTime = times[0];
                if (times.Length > 1)
                {
                    this.EndTime = times[1];
                }
			}
		}

        public bool HasEndTime
        {
			get { return !String.IsNullOrEmpty(this.EndTime); }
        }

		public string StartTime { get; private set; }

		public string EndTime { get; private set; }

		public DateTime LocalStartTime
		{
			get { return CommandLineParser.ParseAFTime(this.StartTime, true); }
		}

		public DateTime LocalEndTime
		{
			get { return CommandLineParser.ParseAFTime(this.EndTime, true); }
		}

		public DateTime UtcStartTime
		{
			get { return CommandLineParser.ParseAFTime(this.StartTime, false); }
		}

		public DateTime UtcEndTime
		{
			get { return CommandLineParser.ParseAFTime(this.EndTime, false); }
		}

		public override bool HasValue
		{
			get { return !String.IsNullOrEmpty(this.StartTime); }
		}
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
		{
			if (String.IsNullOrEmpty(newValue))
			{
				throw new ArgumentNullException(this.LongName);
			}
			this.Value = newValue;

			// Text such as ";*" passes the check above but splits to an empty StartTime, which is
			// rejected here.
			if (String.IsNullOrEmpty(this.StartTime))
            {
				throw new ArgumentNullException(this.LongName + ".StartTime");
            }
			CommandLineParser.ParseAFTime(this.StartTime, false);

            // The end time is optional, so it is only parsed when the text had one.
            if (!String.IsNullOrEmpty(this.EndTime))
            {
				CommandLineParser.ParseAFTime(this.EndTime, false);
            }
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<AFTimeRange string>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			if (!String.IsNullOrEmpty(this.DefaultValue))
			{
				return this.DefaultValue;
			}
			return base.GetHelpDefaultValue();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "AFTimeRange '{0}'='{1}'", this.LongName, this.Value);
		}
		#endregion
    }
}

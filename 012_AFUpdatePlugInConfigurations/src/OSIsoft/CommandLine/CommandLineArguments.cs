/*
 * Concrete argument kinds, derived from CommandLineArgument, that each turn the text given for a
 * switch into a typed value through SetValue. They report through HasValue whether a value
 * arrived, and they build the syntax and default-value pieces of the help text. Setting
 * DefaultValue also overwrites Value, so Value reads as the default until SetValue replaces it.
 * Scalar kinds keep a separate _wasSet flag so that HasValue means "given on the command line",
 * while the string, date and list kinds derive HasValue from Value itself. Boolean, numeric and
 * date parsing use the current culture, and conversion errors propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Reflection;
using OSIsoft.AF;
using OSIsoft.AF.Time;
namespace OSIsoft.CommandLine
{
    [Serializable]
	internal sealed class FlagArgument : CommandLineArgument
    {
		#region Public Properties
		/// <summary>
		/// Only SetValue assigns IsSet, and only to true, so once the flag is seen it stays set.
		/// </summary>
		public bool IsSet { get; private set; }
		
        public override bool HasValue
        {
            get { return this.IsSet; }
        }
		#endregion

        #region Internal Methods
		/// <summary>
		/// The supplied text is ignored, so any occurrence of the switch sets the flag, whether or
		/// not a value follows it.
		/// </summary>
		internal override void SetValue(string newValue)
		{
			this.IsSet = true;
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}", this.LongName);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", this.LongName, this.IsSet);
		}
		#endregion
    }

    [Serializable]
	internal sealed class BooleanArgument : CommandLineArgument
	{
		#region Private Fields
		bool _defaultValue;
		/// <summary>
		/// Kept apart from Value so that HasValue reports an explicit setting even when the parsed
		/// value equals the default.
		/// </summary>
		bool _wasSet;
		#endregion

		#region Public Properties
		/// <summary>
		/// The setter also overwrites Value, so assigning a default after SetValue discards the
		/// parsed value while HasValue stays true.
		/// </summary>
		public bool DefaultValue
        {
			get { return this._defaultValue;  }
            set 
			{
				this._defaultValue = value;
				this.Value = value;
			}
        }

		public bool Value { get; private set; }

        public override bool HasValue
        {
            get { return this._wasSet; }
        }
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
        {
            // A bare switch arrives as null or empty and means true.
            if (String.IsNullOrEmpty(newValue))
            {
				this.Value = true;
            }
            else
            {
				// Convert.ToBoolean accepts only the words true and false, in any case, so text
				// such as "yes" throws FormatException and leaves _wasSet unchanged.
				this.Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);
            }
            this._wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}[-]", this.LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            // A false default is treated like having no default, so only a true default is shown,
            // as "True".
            if (this.NoDefaultValue || !this.DefaultValue)
            {
                return null;
            }
            return this.DefaultValue.ToString();
        }

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", this.LongName, this.Value);
		}
		#endregion
    }

    [Serializable]
	internal sealed class IntegerArgument : CommandLineArgument
    {
		#region Private Fields
		int _defaultValue;
		bool _wasSet;
		#endregion

		#region Public Properties
		public int DefaultValue
        {
			get { return this._defaultValue; }
            set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public int Value { get; private set; }

        public override bool HasValue
        {
            get { return this._wasSet; }
        }
		#endregion

		#region Internal Methods
		/// <summary>
		/// Null throws ArgumentNullException named after the switch, and non-numeric text throws
		/// FormatException. Text beyond the int range, such as "3000000000", throws
		/// OverflowException. Value and _wasSet are assigned only after a successful parse.
		/// </summary>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new ArgumentNullException(this.LongName);
			}
			this.Value = Convert.ToInt32(newValue, CultureInfo.CurrentCulture);
			this._wasSet = true;
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<integer>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", this.LongName, this.Value);
		}
		#endregion
    }

    [Serializable]
	internal sealed class DoubleArgument : CommandLineArgument
    {
        #region Private Fields
		double _defaultValue;
		bool _wasSet;
        #endregion
		
		#region Public Properties
		public double DefaultValue
        {
			get { return this._defaultValue; }
            set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public double Value { get; private set; }

        public override bool HasValue
        {
            get { return this._wasSet; }
        }
		#endregion

		#region Internal Methods
		/// <summary>
		/// The decimal separator follows the current culture, so text written with the other
		/// separator can fail or be read as a different number.
		/// </summary>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new ArgumentNullException(this.LongName);
			}
			this.Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);
			this._wasSet = true;
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<double>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", this.LongName, this.Value);
		}
		#endregion
    }

    [Serializable]
	internal sealed class CharArgument : CommandLineArgument
    {
        #region Private Fields
		char _defaultValue;
		bool _wasSet;
        #endregion

        #region Public Properties
		public char DefaultValue
        {
			get { return this._defaultValue; }
            set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public char Value { get; private set; }

        public override bool HasValue
        {
            get { return this._wasSet; }
        }
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
        {
			// Convert.ToChar needs exactly one character: null throws ArgumentNullException, and
			// "" or "ab" throw FormatException.
			this.Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture);
			this._wasSet = true;
        }

        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<char>", this.LongName);
        }

        internal override string GetHelpDefaultValue()
        {
            if (this.NoDefaultValue)
            {
                return null;
            }
            // A '\0' default counts as no default, and the base class supplies the help text
            // instead.
            if (this.DefaultValue != '\0')
            {
                return this.DefaultValue.ToString();
            }
            return base.GetHelpDefaultValue();
        }

		public override string ToString()
        {
			return string.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", this.LongName, this.Value);
        }
		#endregion
    }

    [Serializable]
	internal sealed class StringArgument : CommandLineArgument
    {
        #region Private Fields
		string _defaultValue;

		#endregion

		#region Public Properties
		public bool AllowNullValue { get; set; }

		public string DefaultValue
        {
			get	{ return this._defaultValue; }
			set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public string Value { get; private set; }

		/// <summary>
		/// HasValue depends only on Value being non-null, so any non-null DefaultValue makes
		/// HasValue true even when the switch was never given.
		/// </summary>
		public override bool HasValue
		{
			get { return (this.Value != null); }
		}
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
		{
			// With AllowNullValue, a bare switch becomes an empty string and so counts as a value;
			// otherwise null throws. A later call replaces an earlier value.
			if (this.AllowNullValue && (newValue == null))
			{
				newValue = string.Empty;
			}
			if (newValue == null)
			{
				throw new ArgumentNullException(this.LongName);
			}
			this.Value = newValue;
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			// A null or empty default falls back to the base class's help text.
			if (!String.IsNullOrEmpty(this.DefaultValue))
			{
				return this.DefaultValue.ToString();
			}
			return base.GetHelpDefaultValue();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", this.LongName, this.Value);
		}
		#endregion
    }

    [Serializable]
	internal sealed class StringsArgument : CommandLineArgument
    {
		#region Public Properties
		public bool Unique { get; set; }

		public List<string> Value { get; private set; }
		#endregion

		#region Public Methods
        public StringsArgument()
            : base()
        {
			// The list is created here and never reassigned, so Value is never null.
			this.Value = new List<string>();
        }
		#endregion

		#region Public Method Overrides
		public override bool HasValue
		{
			get { return (this.Value != null) && (this.Value.Count > 0); }
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Each call appends, so a repeated switch builds up its values in command-line order.
		/// </summary>
		internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
				throw new ArgumentNullException(this.LongName);
            }
			// With Unique, a new value is rejected if any stored value equals it, ignoring case.
			// For example, after "Alpha" is stored, "alpha" is rejected, but "alp" and "Alphabet"
			// still go in.
			if (this.Unique && (this.Value.Find((s) => string.Equals(s, newValue, StringComparison.OrdinalIgnoreCase)) != null))
            {
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "'{0}:{1}' was defined more than once with the same value.", this.LongName, newValue));
            }
            this.Value.Add(newValue);
        }

        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
        }

        internal override string GetHelpText()
        {
            string result = base.GetHelpText();
            // The note about repeating the switch is added only when IsDefault is false.
            if (!this.IsDefault)
            {
                if (this.Unique)
                {
                    result += " This parameter may be specified more than once, but values must be unique.";
                }
                else
                {
                    result += " This parameter may be specified more than once.";
                }
            }
            return result;
        }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// With two values this yields "Strings[2] 'Name':" followed by each value on its own
			// line, indented two spaces.
			sb.AppendFormat(CultureInfo.CurrentCulture, "Strings[{0}] '{1}':", this.Value.Count, this.LongName);
			foreach (string item in this.Value)
			{
				sb.AppendLine();
				sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", item);
			}
			return sb.ToString();
		}
		#endregion
    }
	
    /// <summary>
    /// Values are made with Convert.ChangeType, so T must be a type that method can produce from a
    /// string, such as int or double.
    /// </summary>
    [Serializable]
    internal sealed class ListArgument<T> : CommandLineArgument
        where T : struct
    {
		#region Public Properties
		public List<T> Value { get; private set; }
		#endregion

		#region Public Methods
		public ListArgument()
            : base()
        {
			this.Value = new List<T>();
        }
		#endregion

		#region Public Method Overrides
		public override bool HasValue
		{
			get { return (this.Value != null) && (this.Value.Count > 0); }
		}
		#endregion
		
		#region Internal Methods
		internal override void SetValue(string newValue)
        {
            if (newValue == null)
            {
				throw new ArgumentNullException(this.LongName);
            }
			// For ListArgument<int>, "7" adds 7, while "x" throws FormatException and adds
			// nothing.
			T item = (T)Convert.ChangeType(newValue, typeof(T), CultureInfo.CurrentCulture);
			this.Value.Add(item);
        }
		
        internal override string GetHelpSyntax()
        {
            // typeof(int).ToString() is "System.Int32", so the syntax reads "/Name:<Int32>".
            return string.Format(CultureInfo.CurrentCulture, "/{0}:<{1}>", this.LongName, typeof(T).ToString().Replace("System.", string.Empty));
        }

        internal override string GetHelpText()
        {
            string result = base.GetHelpText();
            if (!this.IsDefault)
            {
                result += " This parameter may be specified more than once.";
            }
            return result;
        }
		
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(CultureInfo.CurrentCulture, "List[{0}] '{1}':", this.Value.Count, this.LongName);
			foreach (T item in this.Value)
			{
				sb.AppendLine();
				sb.AppendFormat(CultureInfo.CurrentCulture, "  {0}", item);
			}
			return sb.ToString();
		}
		#endregion
    }
	
    [Serializable]
	internal sealed class DateTimeArgument : CommandLineArgument
    {
        #region Private Fields
		DateTime _defaultValue;
        #endregion

		#region Public Properties
        public DateTime DefaultValue
        {
			get { return this._defaultValue; }
			set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public DateTime Value { get; private set; }

        /// <summary>
        /// There is no set flag: a default other than MinValue makes HasValue true, and text that
        /// parses to MinValue reads as no value.
        /// </summary>
        public override bool HasValue
        {
			get { return (this.Value != DateTime.MinValue); }
        }
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
		{
			// DateTime.Parse throws ArgumentNullException on null and FormatException on
			// unreadable text. A later call overwrites the earlier value.
			this.Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
		}

		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", this.LongName);
		}

		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}
			if (this.DefaultValue != DateTime.MinValue)
			{
				return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
			}
			return base.GetHelpDefaultValue();
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", this.LongName, this.Value);
		}
		#endregion
    }
	
	[Serializable]
    internal sealed class EnumArgument<T> : CommandLineArgument
        where T : struct
    {
        #region Private Fields
		T _defaultValue;
		bool _wasSet;
        #endregion

		#region Public Properties
		public bool AllowMultipleFlags { get; set; }

		public T DefaultValue
        {
			get { return this._defaultValue; }
			set
            {
				this._defaultValue = value;
				this.Value = value;
            }
        }

		public bool ListDefaultValue { get; set; }

		public T Value { get; private set; }
		#endregion

		#region Public Method Overrides
		/// <summary>
		/// Both values are converted to int and ANDed, so the result is true when they share any
		/// bit. For example, Value 3 with other 2 gives 2 (true), with other 4 gives 0 (false), and
		/// other 0 is always false. An underlying value outside the int range throws
		/// OverflowException.
		/// </summary>
		public bool IsFlagSet(T other)
        {
			return ((int)Convert.ChangeType(other, typeof(int), CultureInfo.CurrentCulture) &
				(int)Convert.ChangeType(this.Value, typeof(int), CultureInfo.CurrentCulture)) != 0;
        }

        public override bool HasValue
        {
            get { return this._wasSet; }
        }
		#endregion

		#region Internal Methods
		internal override void SetValue(string newValue)
        {
			if (newValue == null)
			{
				throw new ArgumentNullException(this.LongName);
			}
			try
			{
				string helper = newValue;
				// When repeats are allowed and a value is already held, the new text is joined
				// with the current name by a comma. Enum.Parse then ORs them, so holding 1 and
				// adding the name for 2 yields 3.
				if (this._wasSet && this.AllowMultipleFlags)
				{
					helper += "," + this.Value.ToString();
				}
				// Names match ignoring case. Numeric text is also accepted by Enum.Parse, even
				// when no name has that value.
				this.Value = (T)Enum.Parse(typeof(T), helper, true);
				this._wasSet = true;
			}
			catch (ArgumentException)
			{
				// An unknown name falls back to prefix matching, ignoring case. The first name in
				// Enum.GetNames order (ordered by underlying value) that starts with the text
				// wins, so with names Alpha and Beta, "be" selects Beta. Empty text or no match
				// rethrows the original ArgumentException.
				if (newValue.Length > 0)
				{
					foreach (string name in Enum.GetNames(typeof(T)))
					{
						if (name.StartsWith(newValue, StringComparison.OrdinalIgnoreCase))
						{
							string helper = name;
							if (this._wasSet && this.AllowMultipleFlags)
							{
								helper += "," + this.Value.ToString();
							}
							this.Value = (T)Enum.Parse(typeof(T), helper, true);
							this._wasSet = true;
							return;
						}
					}
				}
				throw;
			}
        }
		
		internal override string GetHelpSyntax()
        {
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(CultureInfo.CurrentCulture, "/{0}:", this.LongName);
			bool first = true;
			sb.Append('{');
			// GetFields on an enum type also returns the instance field that holds the underlying
			// value, and the IsStatic test keeps only the named members.
			foreach (FieldInfo field in typeof(T).GetFields())
			{
				if (field.IsStatic)
				{
					// The default member is left out of the list unless the argument is required,
					// ListDefaultValue is set, or there is no default. For example, members Fast
					// and Slow with default Fast give "/Name:{Slow}".
					if (this.IsRequired || this.ListDefaultValue || this.NoDefaultValue || field.Name != this.DefaultValue.ToString())
					{
						if (first)
						{
							first = false;
						}
						else
						{
							sb.Append("|");
						}
						sb.Append(field.Name);
					}
				}
			}
			sb.Append('}');
			return sb.ToString();
        }

        internal override string GetHelpDefaultValue()
        {
			if (this.NoDefaultValue)
            {
				return null;
            }
			// For an optional argument the default member's name is returned. For a required one
			// the base class decides.
			if (!this.IsRequired)
            {
                return this.DefaultValue.ToString();
            }
            return base.GetHelpDefaultValue();
        }

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Enum '{0}'='{1}'", this.LongName, this.Value);
		}
		#endregion
    }
}

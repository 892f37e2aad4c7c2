using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace OSIsoft.CommandLine
{
	/// <summary>
	/// Arguments class.
	/// Reads the /name[:[-]value] command line args a string[].
	/// This class may throw FormatException, InvalidOperationException, ArgumentNullException, ArgumentException.
	/// </summary>
	[Serializable]
	internal abstract class CommandLineArgument
	{
		/// <summary>
		/// A value.  NOT a /name:value pair.  Just the value.
		/// </summary>
		public abstract bool HasValue { get; }

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">Raw value (without /name:value representation)</param>
		internal abstract void SetValue(string newValue);

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal abstract string GetHelpSyntax();

		/// <summary>
		/// Gets or sets a value indicating whether this argument is required.
		/// </summary>
		/// <value><c>true</c> if required; otherwise, <c>false</c>.</value>
		public bool IsRequired { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [override required args].
		/// </summary>
		/// <value><c>true</c> if [override required args]; otherwise, <c>false</c>.</value>
		public bool OverrideRequiredArgs { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is default.
		/// </summary>
		/// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
		public bool IsDefault { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is hidden.
		/// Hidden arguments are excluded from the Help output.  This option is useful for hiding admin options.
		/// </summary>
		/// <value><c>true</c> if this instance is hidden; otherwise, <c>false</c>.</value>
		public bool IsHidden { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether argument has no default value.
		/// </summary>
		/// <value><c>true</c> if [no default value]; otherwise, <c>false</c>.</value>
		public bool NoDefaultValue { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance does not have a short name.
		/// </summary>
		/// <value><c>true</c> if [no short name]; otherwise, <c>false</c>.</value>
		public bool NoShortName { get; set; }

		/// <summary>
		/// Gets or sets the help text.
		/// </summary>
		/// <value>The help text.</value>
		public string HelpText { get; set; }

		/// <summary>
		/// Gets the short name.
		/// The short name of /abc[:[-]value] is 'a'
		/// </summary>
		/// <value>The short name.</value>
		public string ShortName { get; set; }

		/// <summary>
		/// Gets the long name.
		/// The long name of /abc[:[-]value] is 'abc'.
		/// </summary>
		/// <value>The long name.</value>
		public string LongName { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance has short name.
		/// </summary>
		/// <value><c>true</c> if this instance has short name; otherwise, <c>false</c>.</value>
		public bool HasShortName
		{
			get
			{
				// An empty string counts as no short name, the same as null.
				return (!string.IsNullOrEmpty(ShortName));
			}
		}

		/// <summary>
		/// Override lets a caller skip required-argument checks, e.g. when a help request should
		/// run without the other mandatory options.
		/// </summary>
		internal virtual void Validate(bool overrideRequiredArgs)
		{
			// Now validate required args
			if (!overrideRequiredArgs && IsRequired && !HasValue)
			{
				// http://msdn.microsoft.com/en-us/library/ee712080.aspx
				throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName));
			}
		}

		/// <summary>
		/// Gets the help text.
		/// </summary>
		/// <returns></returns>
		internal virtual string GetHelpText()
		{
			return this.HelpText;
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal virtual string GetHelpDefaultValue()
		{
			return null;
		}
	}

	/// <summary>
	/// Represents an option group.
	/// Used in the help syntax.
	/// </summary>
	[Serializable]
	internal sealed class GroupArgument : CommandLineArgument
	{
		public GroupArgument(string longName)
		{
			this.LongName = longName;
			this.NoShortName = true;
		}

		/// <summary>
		/// A value.  NOT a /name:value pair.  Just the value.
		/// </summary>
		public override bool HasValue
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">Raw value (without /name:value representation)</param>
		internal override void SetValue(string newValue)
		{
			// Groups are headings only, so any attempt to assign them a value is a usage error.
			throw new InvalidOperationException("Group values cannot be set.");
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			// Groups print as an indented header on their own line, splitting the help listing
			// into sections.
			return string.Format(CultureInfo.CurrentCulture, "{0}{1}-- {2} --", System.Environment.NewLine, new string(' ', 10), this.LongName);
		}
	}

	/// <summary>
	/// Represents a flag argument.
	/// </summary>
	[Serializable]
	internal sealed class FlagArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets a value indicating whether this instance is set.
		/// </summary>
		/// <value><c>true</c> if this instance is set; otherwise, <c>false</c>.</value>
		public bool IsSet
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="FlagArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this.IsSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			// Flags take no value, so any supplied text is ignored and only presence matters.
			this.IsSet = true;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}", this.LongName);
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", this.LongName, this.IsSet);
		}
	}

	/// <summary>
	/// Represents a boolean argument.
	/// </summary>
	[Serializable]
	internal sealed class BooleanArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public bool DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				// Assigning a default also overwrites the current Value. Set defaults before
				// parsing or a parsed value is lost. HasValue stays false, so required checks
				// still demand the option.
				Value = value;
			}
		}
		private bool _defaultValue;
		private bool _wasSet;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public bool Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="BooleanArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this._wasSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			// A bare "/name" has no text and means true. Convert.ToBoolean accepts only "True" or
			// "False" in any case, ignoring surrounding whitespace, and throws FormatException
			// otherwise.
			if (string.IsNullOrEmpty(newValue))
			{
				// The command line arg specified '/name' vs. '/name:x' hence no value means true
				Value = true;
			}
			else
			{
				Value = Convert.ToBoolean(newValue, CultureInfo.CurrentCulture);	// raw value
			}

			// This is set only after conversion succeeds, so a failed parse leaves HasValue false.
			this._wasSet = true;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}[-]", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			// A false default is not shown because an unset boolean already reads as false.
			if (this.NoDefaultValue || !this.DefaultValue)
			{
				return null;
			}

			return this.DefaultValue.ToString();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Boolean '{0}'={1}", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents an integer argument.
	/// </summary>
	[Serializable]
	internal sealed class IntegerArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public int DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}
		private int _defaultValue;
		private bool _wasSet;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public int Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="IntegerArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this._wasSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			// Conversion runs before _wasSet is set, so FormatException or OverflowException leave
			// the argument unset.
			Value = Convert.ToInt32(newValue, CultureInfo.CurrentCulture); // raw value
			this._wasSet = true;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<integer>", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Integer '{0}'={1}", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents a double argument.
	/// </summary>
	[Serializable]
	internal sealed class DoubleArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public double DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}
		private double _defaultValue;
		private bool _wasSet;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public double Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DoubleArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this._wasSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			Value = Convert.ToDouble(newValue, CultureInfo.CurrentCulture);	// raw value
			this._wasSet = true;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<double>", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			return this.DefaultValue.ToString(CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Double '{0}'={1}", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents a char argument.
	/// </summary>
	[Serializable]
	internal sealed class CharArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public char DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}
		private char _defaultValue;
		private bool _wasSet;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public char Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="CharArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this._wasSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			// The value must be exactly one character. Null or longer text throws, and _wasSet
			// stays false.
			Value = Convert.ToChar(newValue, CultureInfo.CurrentCulture); // raw value
			this._wasSet = true;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<char>", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			// A default of '\0' is treated as no default, so it is never printed.
			if (this.DefaultValue != 0)	// 0 is interpreted as uninitialized char.
			{
				return this.DefaultValue.ToString();
			}
			else
			{
				return base.GetHelpDefaultValue();
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Char '{0}'='{1}'", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents a string argument.
	/// </summary>
	[Serializable]
	internal sealed class StringArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets or sets a value indicating whether [allow null value].
		/// </summary>
		/// <value><c>true</c> if [allow null value]; otherwise, <c>false</c>.</value>
		public bool AllowNullValue { get; set; }

		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public string DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}
		private string _defaultValue;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="StringArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			// A string option counts as given whenever Value is non-null, so assigning any
			// non-null DefaultValue makes a required string always pass Validate.
			get { return (this.Value != null); }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			// With AllowNullValue, a bare "/name" with no value stores an empty string, which
			// still makes HasValue true. Without it, null is rejected.
			if (this.AllowNullValue && newValue == null)
			{
				newValue = string.Empty;
			}

			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			Value = newValue;
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			// An empty default shows no default text, same as null.
			if (!string.IsNullOrEmpty(this.DefaultValue))
			{
				return this.DefaultValue.ToString();
			}

			return base.GetHelpDefaultValue();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "String '{0}'='{1}'", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents a list of strings.
	/// This collection is a multi-string.  The exact same /name (string value) can be specified more than once.
	/// </summary>
	[Serializable]
	internal sealed class StringsArgument : CommandLineArgument
	{
		/// <summary>
		/// Specifies the stirngs argument (values) must be unique.
		/// Any strings that appear more than once will cause an error (throw an exception).
		/// </summary>
		public bool Unique { get; set; }

		/// <summary>
		/// Gets the value.
		/// The collection of strings on this command line arg.
		/// </summary>
		public List<string> Value { get; private set; }

		public StringsArgument()
		{
			this.Value = new List<string>();
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="StringsArgument" /> has a value.
		/// Returns true if there are any strings on the collection.
		/// </summary>
		public override bool HasValue
		{
			// An empty list counts as not given. A required list therefore needs at least one
			// occurrence.
			get { return (this.Value != null && this.Value.Count > 0); }
		}

		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			// Dont allow same value to be specified multiple times?
			if (this.Unique)
			{
				// Uniqueness ignores case, so "A" and "a" count as duplicates. The check runs
				// before Add, so a rejected value is never stored.
				if (null != Value.Find((string s) => string.Equals(s, newValue, StringComparison.OrdinalIgnoreCase)))
				{
					throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "'{0}:{1}' was defined more than once with the same value.", this.LongName, newValue));
				}
			}

			this.Value.Add(newValue);
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<string>", this.LongName);
		}

		/// <summary>
		/// Gets the help text.
		/// This method adds a clarification that the same /name:value can be defined more than once (even when IsDefault).
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpText()
		{
			string helpText = base.GetHelpText();

			// The default argument takes free values, so the repeatability note would be redundant
			// there.
			if (!this.IsDefault)
			{
				if (this.Unique)
				{
					helpText += " This parameter may be specified more than once, but values must be unique.";
				}
				else
				{
					helpText += " This parameter may be specified more than once.";
				}
			}

			return helpText;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new StringBuilder();
			// Values appear one per line under a header that gives the count, e.g. "Strings[2]
			// 'x':".
			sb.AppendFormat("Strings[{0}] '{1}':", this.Value.Count, this.LongName);
			foreach (string s in this.Value)
			{
				sb.AppendLine();
				sb.AppendFormat("  {0}", s);
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Represents a list of ValueType items.
	/// This collection is a multi-value.  The exact same /name (value) can be specified more than once.
	/// </summary>
	[Serializable]
	internal sealed class ListArgument<T> : CommandLineArgument where T : struct
	{
		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public List<T> Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ListArgument&lt;T&gt;"/> class.
		/// </summary>
		public ListArgument()
		{
			this.Value = new List<T>();
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="ListArgument&lt;T&gt;"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return (this.Value != null && this.Value.Count > 0); }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			// ChangeType uses the current thread culture for numeric and date text. Bad text
			// throws FormatException, and out-of-range text throws OverflowException.
			T value = (T)Convert.ChangeType(newValue, typeof(T));
			this.Value.Add(value);
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			// The type name is shown without its namespace, e.g. "System.Int32" becomes "<Int32>".
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<{1}>", this.LongName, typeof(T).ToString().Replace("System.", string.Empty));
		}

		/// <summary>
		/// Gets the help text.
		/// This method adds a clarification that the same /name:value can be defined more than once (even when IsDefault).
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpText()
		{
			string helpText = base.GetHelpText();

			if (!this.IsDefault)
			{
				helpText += " This parameter may be specified more than once.";
			}

			return helpText;
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder sb = new StringBuilder();
			sb.AppendFormat("List[{0}] '{1}':", this.Value.Count, this.LongName);
			foreach (T item in this.Value)
			{
				sb.AppendLine();
				sb.AppendFormat("  {0}", item);
			}

			return sb.ToString();
		}
	}

	/// <summary>
	/// Represents a DateTime argument.
	/// </summary>
	[Serializable]
	internal sealed class DateTimeArgument : CommandLineArgument
	{
		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public DateTime DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}
		private DateTime _defaultValue;

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public DateTime Value
		{
			get; 
			private set;
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="DateTimeArgument"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			// DateTime.MinValue doubles as the "not given" marker. An explicitly parsed MinValue,
			// or a DefaultValue other than MinValue, changes HasValue, so a required date with a
			// set default always validates.
			get { return (this.Value != DateTime.MinValue); }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			// Parsing uses the current culture, so "01/02/2020" means different days under
			// different locales. The method throws FormatException on bad text and
			// ArgumentNullException on null.
			Value = DateTime.Parse(newValue, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			return string.Format(CultureInfo.CurrentCulture, "/{0}:<DateTime string>", this.LongName);
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			if (this.DefaultValue != DateTime.MinValue)
			{
				return this.DefaultValue.ToString();
			}

			return base.GetHelpDefaultValue();
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "DateTime '{0}'='{1}'", this.LongName, this.Value);
		}
	}

	/// <summary>
	/// Represents an Enum argument.
	/// </summary>
	[Serializable]
	internal sealed class EnumArgument<T> : CommandLineArgument where T : struct
	{
		private T _defaultValue;
		private bool _wasSet;

		/// <summary>
		/// Allows the multiple flags to be set.
		/// </summary>
		/// <value><c>true</c> if [allow multiple flags]; otherwise, <c>false</c>.</value>
		public bool AllowMultipleFlags { get; set; }

		/// <summary>
		/// Gets the default value.
		/// </summary>
		/// <value>The default value.</value>
		public T DefaultValue
		{
			get
			{
				return _defaultValue;
			}
			set
			{
				// Set the default value and use it.
				_defaultValue = value;
				Value = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [list default value].
		/// </summary>
		/// <value><c>true</c> if [list default value]; otherwise, <c>false</c>.</value>
		public bool ListDefaultValue { get; set; }

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public T Value
		{
			get;
			private set;
		}

		/// <summary>
		/// Determines whether [is flag set] [the specified other].
		/// </summary>
		/// <param name="other">The other.</param>
		/// <returns>
		///   <c>true</c> if [is flag set] [the specified other]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsFlagSet(T other)
		{
			// http://msdn.microsoft.com/en-us/library/system.enum.hasflag.aspx
			// This mimics the Enum.HasFlag method added in .NET 4.0
			return (0 != (Convert.ToInt32(other, CultureInfo.CurrentCulture) & Convert.ToInt32(this.Value, CultureInfo.CurrentCulture)));
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="EnumArgument&lt;T&gt;"/> has value.
		/// </summary>
		/// <value><c>true</c> if this instance has value; otherwise, <c>false</c>.</value>
		public override bool HasValue
		{
			get { return this._wasSet; }
		}

		/// <summary>
		/// Sets the value.
		/// Just raw value. NOT /name:value pair.
		/// </summary>
		/// <param name="newValue">New value.</param>
		internal override void SetValue(string newValue)
		{
			if (newValue == null)
			{
				throw new System.ArgumentNullException(this.LongName);
			}

			try
			{
				// When a value was already set and AllowMultipleFlags is on, each repeat of the
				// option is ORed in. For example, "/opt:A" then "/opt:B" parses "B,A". Without
				// AllowMultipleFlags a later occurrence replaces the earlier one.
				string newValueWithMultipleFlags = newValue;

				// http://msdn.microsoft.com/en-us/library/vstudio/system.flagsattribute.aspx
				if(this._wasSet && this.AllowMultipleFlags)
				{
					// If the value was already set and we allow multiple enum flags to be set then
					// append the new value to the existing value.
					// I.e. "Option1,Option2" means that BOTH Option1 AND Option2 are enabled.
					// The enum type must have the System.FlagsAttribute attribute.
					newValueWithMultipleFlags = newValueWithMultipleFlags + "," + this.Value.ToString();
				}

				// Enum.Parse with ignoreCase true accepts exact names in any case, comma-separated
				// name lists and numeric strings. An unknown name throws ArgumentException, which
				// the catch below handles by trying prefix matching.
				Value = (T)System.Enum.Parse(typeof(T), newValueWithMultipleFlags, true);
				this._wasSet = true;
			}
			catch (ArgumentException)
			{
				// Prefix matching runs only when an exact parse failed. The first enum name, in
				// declaration order, that starts with the input wins, so "op" picks whichever
				// matching member is declared first. An empty input never prefix-matches and
				// rethrows.
				if (newValue.Length > 0)
				{
					string[] enumValues = System.Enum.GetNames(typeof(T));
					foreach (string enumValue in enumValues)
					{
						// A prefix that matches several names takes the first one and ignores the
						// rest, so adding a new member earlier in the enum can change what an
						// existing abbreviation means.
						if (enumValue.StartsWith(newValue, StringComparison.OrdinalIgnoreCase))
						{
							string newValueWithMultipleFlags = enumValue;

							// http://msdn.microsoft.com/en-us/library/vstudio/system.flagsattribute.aspx
							if (this._wasSet && this.AllowMultipleFlags)
							{
								// If the value was already set and we allow multiple enum flags to be set then
								// append the new value to the existing value.
								// I.e. "Option1,Option2" means that BOTH Option1 AND Option2 are enabled.
								// The enum type must have the System.FlagsAttribute attribute.
								newValueWithMultipleFlags = newValueWithMultipleFlags + "," + this.Value.ToString();
							}

							Value = (T)System.Enum.Parse(typeof(T), newValueWithMultipleFlags, true);
							this._wasSet = true;

							return;
						}
					}
				}

				// Rethrowing keeps the original ArgumentException from Enum.Parse when no name
				// starts with the input. A failure inside the inner Parse escapes the catch block
				// directly and is not retried.
				throw;
			}
		}

		/// <summary>
		/// Gets the help syntax.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpSyntax()
		{
			System.Text.StringBuilder help = new StringBuilder();
			help.AppendFormat("/{0}:", this.LongName);

			bool first = true;
			help.Append('{');
			// http://msdn.microsoft.com/en-us/library/system.type.getfields.aspx
			foreach (System.Reflection.FieldInfo fi in typeof(T).GetFields())
			{
				// Enum types carry one instance field, value__, that holds the underlying number.
				// The named members are the static fields, so only those are listed.
				if (fi.IsStatic)	 // Skip the non-static field list because it always includes value__
				{
					// Skip printing the default value unless it was specifically called out to be shown.
					if (!this.IsRequired &&
						!this.ListDefaultValue &&
						!this.NoDefaultValue &&
						(fi.Name == this.DefaultValue.ToString()))
					{
						continue;
					}

					// The first printed name gets no leading separator. This cannot key off the
					// loop index because skipped members would leave a stray "|".
					if (first)
					{
						first = false;
					}
					else
					{
						help.Append("|");
					}

					help.Append(fi.Name);
				}
			}
			help.Append('}');

			return help.ToString();
		}

		/// <summary>
		/// Gets the help default value.
		/// </summary>
		/// <returns></returns>
		internal override string GetHelpDefaultValue()
		{
			if (this.NoDefaultValue)
			{
				return null;
			}

			// Required parameters don't need to display a default value because
			// even if the user specifies a default value it will be used anyway.

			if (!this.IsRequired)
			{
				// An optional enum always reports its default, even the zero member, because a
				// value type has no unset state here. Required enums report none, since the user
				// must supply a value.
				return this.DefaultValue.ToString();
			}
			else
			{
				return base.GetHelpDefaultValue();
			}
		}

		/// <summary>
		/// Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "Enum '{0}'='{1}'", this.LongName, this.Value);
		}
	}
}

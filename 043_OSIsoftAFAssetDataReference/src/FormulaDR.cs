namespace OSIsoft.AF.Asset.DataReference
{
	using System;
	using System.ComponentModel;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using System.Globalization;
	using System.Text;
	using System.Windows.Forms;
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Data;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UnitsOfMeasure;

	/// <summary>
	/// An AF data reference that performs mathematical calculations on values from process data references.
	/// </summary>
	[Serializable]
	[Guid("DC5340F4-1DDA-4699-9EE6-DEEEB71D04A5")]
	[Description("Formula;Formula based calculation sequences.")]
	public class FormulaDR : AFDataReference, ISubstitutionSource
	{
		/// <summary>
		/// Create a new Formula Data Reference
		/// </summary>
		public FormulaDR()
		{
		}

		#region Internal Functions

		/// <summary>
		/// Fails fast when there is no owning attribute or no configuration, before attempting to
		/// resolve parameters.
		/// </summary>
		private FormulaParameters CheckConfig()
		{
			if (this.Attribute == null)
			{
				string errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_AttributeHasNotBeenSet, this.Name);
				throw new InvalidOperationException(errMsg);
			}

			if (ConfigString == null || ConfigString.Length <= 0)
			{
				string errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_DataReferenceNotConfigured, this.Path);
				throw new InvalidOperationException(errMsg);
			}

			FormulaParameters loadedParameters = LoadParameters();
			return loadedParameters;
		}
		
		private static string CheckEquation(string equation)
		{
			equation = equation.Trim();
			StringBuilder sb = new StringBuilder();
			sb.Append(equation);
			// Removes a space before '(' so "SIN (A)" is parsed as the function call "SIN(A)".
			sb.Replace(" (", "(");
			return sb.ToString();
		}

		private string[] ParameterNames
		{
			get
			{
				FormulaParameters loadedParameters = LoadParameters();
				if (loadedParameters == null) return null;

				return loadedParameters.Names;
			}
		}

		// Uses GetAttributeTemplate() to get template values for a given element template in the formula parameter settings.
		internal static void LoadTemplateParameters(AFDataReference dr, IList<String> parameters,
			out string[] paramNames, out AFAttributeTemplate[] paramAttributes, out UOM[] paramUOMs)
		{
			string errMsg = null;
			if (dr == null || dr.Template == null || parameters == null)
			{
				paramNames = new string[0];
				paramAttributes = new AFAttributeTemplate[0];
				paramUOMs = new UOM[0];
				return;
			}

			int paramCount = parameters.Count;

			paramNames = new string[paramCount];
			paramAttributes = new AFAttributeTemplate[paramCount];
			paramUOMs = new UOM[paramCount];

			for (int i = 0; i < paramCount; i++)
			{
				String param = parameters[i];
				string[] paramItems = param.Split(';');

				// NOTE that we cannot send correct context to SubstitureParameters here:
				// there isn't a valid context at this point in time, and if the context referenced
				// descendants of the element template then we can't resolve the attribute template anyway.
				string[] tokens = paramItems[0].Split(AssignSeparators, 2);
				if (tokens.Length == 2)
				{
					paramNames[i] = tokens[0].ToUpperInvariant();
					string attributePath = AFDataReference.SubstituteParameters(tokens[1], dr, null, null);
					paramAttributes[i] = dr.GetAttributeTemplate(attributePath);

					if (paramAttributes[i] == null)
					{
						paramUOMs[i] = null;
						errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnknownAttribute, tokens[1], dr.Path);
						throw CommonDRHelper.SetNotRetryable(new ArgumentException(errMsg), false);
					}

					// The optional second item "UOM=abbrev" names the unit inputs are converted
					// to. It is looked up in the default unit's class when the attribute has one,
					// otherwise across the whole unit database.
					if (paramItems.Length >= 2)
					{
						tokens = paramItems[1].Split(AssignSeparators, 2);
						if (tokens.Length == 2)
						{
							string uomAbbrev = tokens[1];
							if (paramAttributes[i].DefaultUOM != null)
							{
								paramUOMs[i] = paramAttributes[i].DefaultUOM.Class.UOMs[uomAbbrev];
							}
							else
							{
								paramUOMs[i] = paramAttributes[i].PISystem.UOMDatabase.UOMs[uomAbbrev];
							}
							// An empty abbreviation or "<None>" means no conversion and leaves the
							// entry null; any other unknown abbreviation is a configuration error.
							if (paramUOMs[i] == null &&
								!string.IsNullOrEmpty(uomAbbrev) &&
							    !string.Equals(uomAbbrev, "<None>",
							                   System.StringComparison.OrdinalIgnoreCase))
							{
								errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnknownUOM, uomAbbrev, dr.Path);
								throw new ArgumentException(errMsg);
							}
						}
					}
				}
				else
				{
					errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_InvalidParameter, dr.Path);
					throw new ArgumentException(errMsg);
				}
			}
		}

		internal class FormulaParameters
		{
			public string[] Names;
			public AFAttribute[] Attributes;
			public AFAttributeList AttributeList;
			public UOM[] UOMs;

			/// <summary>
			/// Cached parameters go stale when any input attribute is deleted; LoadParameters
			/// checks this before reusing them.
			/// </summary>
			public bool IsValid
			{
				get
				{
					if (Attributes == null || UOMs == null) return false;
					foreach (AFAttribute a in Attributes)
					{
						if (a == null || a.IsDeleted) return false;
					}
					return true;
				}
			}
		}

		// Uses GetAttribute() to get attributes for a given element in the parameter settings.
		internal static FormulaParameters LoadParameters(AFDataReference dr, IList<String> parameters)
		{
			string errMsg;
			FormulaParameters fp = new FormulaParameters();
			if (dr == null || dr.Attribute == null || parameters == null)
			{
				fp.Names = new string[0];
				fp.Attributes = new AFAttribute[0];
				fp.UOMs = new UOM[0];
				return fp;
			}

			int paramCount = parameters.Count;

			fp.Names = new string[paramCount];
			fp.Attributes = new AFAttribute[paramCount];
			fp.UOMs = new UOM[paramCount];

			for (int i = 0; i < paramCount; i++)
			{
				String param = parameters[i];
				string[] paramItems = param.Split(';');

				string[] tokens = paramItems[0].Split(AssignSeparators, 2);
				if (tokens.Length == 2)
				{
					fp.Names[i] = tokens[0].ToUpperInvariant();

					// NOTE that we cannot send correct context to SubstitureParameters here:
					// there isn't a valid context at this point in time, and if the context referenced
					// descendants of the element template then we can't resolve the attribute template anyway.
					string attributePath = AFDataReference.SubstituteParameters(tokens[1], dr, null, null);
					AFAttribute thisAttr = dr.GetAttribute(attributePath);
					// Lookup is tried twice; the second try happens only after confirming the data
					// reference has a database, and throws when it has none.
					if (null == thisAttr)
					{
						if (null == dr.Database)
						{
							throw new ArgumentException("DataReference database is null");
						}

						thisAttr = dr.GetAttribute(attributePath);
					}

					fp.Attributes[i] = thisAttr;

					if (fp.Attributes[i] == null)
					{
						fp.UOMs[i] = null;
						errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnknownAttribute, tokens[1], dr.Path);
						throw CommonDRHelper.SetNotRetryable(new ArgumentException(errMsg), false);
					}

					if (paramItems.Length >= 2)
					{
						tokens = paramItems[1].Split(AssignSeparators, 2);
						if (tokens.Length == 2)
						{
							string uomAbbrev = tokens[1];
							if (fp.Attributes[i].DefaultUOM != null)
							{
								fp.UOMs[i] = fp.Attributes[i].DefaultUOM.Class.UOMs[uomAbbrev];
							}
							else
							{
								fp.UOMs[i] = fp.Attributes[i].PISystem.UOMDatabase.UOMs[uomAbbrev];
							}
							if (fp.UOMs[i] == null &&
								!string.IsNullOrEmpty(uomAbbrev) &&
							    !string.Equals(uomAbbrev, "<None>",
							                   System.StringComparison.OrdinalIgnoreCase))
							{
								errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnknownUOM, uomAbbrev, dr.Path);
								throw new ArgumentException(errMsg);
							}
						}
					}
				}
				else
				{
					errMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_InvalidParameter, dr.Path);
					throw new ArgumentException(errMsg);
				}
			}
			return fp;
		}

		private FormulaParameters LoadParameters()
		{
			if (this.Attribute == null)
			{
				return null;
			}

			// The cache is read into a local first so a concurrent reset of _loadedParameters
			// cannot leave this call with a null reference between check and use.
			FormulaParameters loadedParameters = this._loadedParameters;
			if (loadedParameters == null || !loadedParameters.IsValid)
			{
				loadedParameters = LoadParameters(this, this._parameters);

				// Resolved attributes are cached only when sharing across security boundaries is
				// allowed or every attribute comes from the same origin as this system; otherwise
				// each call resolves them again.
				if (CommonDRHelper.CanCacheAcrossSecurityBoundaries(PISystem) ||
				    CommonDRHelper.ObjectsShareOrigin(PISystem, loadedParameters.Attributes))
				{
					this._loadedParameters = loadedParameters;
				}
			}

			return loadedParameters;
		}

		internal void SuspendConfigEvents()
		{
			// Batches property changes so several setters cause a single save when
			// ResumeConfigEvents runs.
			_configEventsAreSuspended = true;
		}

		internal void ResumeConfigEvents()
		{
			if (_configEventsAreSuspended)
			{
				_configEventsAreSuspended = false;
				// Saves only if some setter actually tried to save while suspended.
				if (_configEventsHaveBeenSuspended)
				{
					_configEventsHaveBeenSuspended = false;
					this.SaveConfigChanges();
				}
			}
		}

		internal void SaveConfigChangesWithSuspendCheck()
		{
			if (_configEventsAreSuspended)
			{
				_configEventsHaveBeenSuspended = true;
				return;
			}
			this.SaveConfigChanges();
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Get or set the maximum value allowed
		/// </summary>
		[Category("Configuration"), Description("The maximum value allowed"), DefaultValue("")]
		public string Max
		{
			// Cannot call this property Maximum, as it has to follow the naming 
			// convention which began with Zero and Span. ("Max" follows "Min").
			get { return _max; }
			set
			{
				if (_max != value)
				{
					_max = value;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		/// <summary>
		/// Get or set the minimum value allowed
		/// </summary>
		[Category("Configuration"), Description("The minimum value allowed"), DefaultValue("")]
		public string Min
		{
			// Cannot call this property Minumum, as it has to follow the naming 
			// convention which began with Zero and Span. ("Min" follows "Max").
			get { return _min; }
			set
			{
				if (_min != value)
				{
					_min = value;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		/// <summary>
		/// Get or set the stepped setting
		/// </summary>
		[Category("Configuration"), Description("Indicates if plotted values should be stepped"), DefaultValue(false)]
		public bool Stepped
		{
			get { return _stepped; }
			set
			{
				if (_stepped != value)
				{
					_stepped = value;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		/// <summary>
		/// Get or set the Default Value Allowed setting. A string is provided to accommodate 
		/// future growth in the number of options for empty value handling.
		/// </summary>
		[Category("Configuration"), Description("Determines if default template values are allowed in the calculation."), DefaultValue("0")]
		public string DefaultValueAllowed
		{
			get
			{
				return _defaultValueAllowed;
			}
			set
			{
				if (_defaultValueAllowed != value)
				{
					_defaultValueAllowed = value;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		[Browsable(false)]
		public IList Parameters
		{
			get
			{
				return this._parameters;
			}
			set
			{
				// Assigning the list itself back is a no-op; otherwise its contents are copied so
				// callers never share the internal list.
				if (!ReferenceEquals(this._parameters, value))
				{
					// New parameter text invalidates the resolved attributes.
					this._loadedParameters = null;
					this._parameters.Clear();
					if (value != null)
					{
						foreach (string param in value)
						{
							this._parameters.Add(param);
						}
					}
					this.SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		[Browsable(false)]
		public IList Equations
		{
			get
			{
				return this._equations;
			}
			set
			{
				if (!ReferenceEquals(this._equations, value))
				{
					this._equations.Clear();
					if (value != null)
					{
						foreach (string eqn in value)
						{
							this._equations.Add(eqn);
						}
					}
					this.SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		#endregion

		#region CalculationCode

		// Used by Summary Data Reference
		internal static double ConvertToDouble(object value)
		{
			// DateTime values become UTC seconds so times can take part in arithmetic.
			if (value is double)
				return (double)value;

			if (value is DateTime)
				return new AFTime((DateTime)value).UtcSeconds;

			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// inputValues is indexed in parallel with parameterNames, parameterAttributes and
		/// parameterUOMs, so all must have the same order and at least as many entries.
		/// </summary>
		internal AFValue Calculate(bool clampMsg, bool defaultAllowed, string minExpr, string maxExpr,
			string[] parameterNames,  AFAttribute[] parameterAttributes, UOM[] parameterUOMs,
			AFValues inputValues, IList equations, ISubstituter substituter)
		{
			// Create a parser instance, just for this thread.
			Parser parser = new Parser(substituter);

			// Assign attribute values to the parameters.
			AFTime timestamp = AFTime.MinValue;
			bool questionable = false;
			List<Exception> exceptions = null;
			for (int i = 0; (inputValues != null) && (i < inputValues.Count); i++)
			{
				AFValue valueItem = inputValues[i];
				// A null input is only evaluated when template defaults are allowed; otherwise the
				// variable is marked not found.
				if (valueItem != null || defaultAllowed)
				{
					bool valueGood = valueItem == null || valueItem.IsGood;
					object attrValue = null;
					object valueNotAvailableMsg = null;
					if (valueItem != null)
					{
						// Conversion order: a bad reference value passes through unchanged; with
						// no configured unit, a value carrying a unit is converted to the
						// attribute's default unit; with either unit missing the value is used as
						// is; otherwise it is converted to the configured unit.
						if (!valueItem.IsGood && !valueItem.GetType().IsValueType)
							attrValue = valueItem.Value;
						else if (parameterUOMs[i] == null && valueItem.UOM != null && parameterAttributes != null &&
						         parameterAttributes[i] != null && parameterAttributes[i].DefaultUOM != null)
							attrValue = parameterAttributes[i].DefaultUOM.Convert(valueItem.Value, valueItem.UOM);
						else if (parameterUOMs[i] == null || valueItem.UOM == null)
							attrValue = valueItem.Value;
						else
							attrValue = parameterUOMs[i].Convert(valueItem.Value, valueItem.UOM);

						// The result takes the newest timestamp among the inputs.
						if (valueItem.Timestamp > timestamp)
							timestamp = valueItem.Timestamp;
					}

					AFEnumerationValue enumValue = attrValue as AFEnumerationValue;
					if (valueItem == null || valueItem.IsGood)
					{
						if (enumValue != null)
						{
							attrValue = enumValue.Value;  // Get underlying value
						}
					}

					// A missing or non-numeric input is replaced by the template default when that
					// is allowed, and the result is then flagged questionable.
					if ((attrValue == null || !(attrValue.GetType().IsValueType)) && defaultAllowed)
					{
						if (parameterAttributes != null && parameterAttributes[i].Template != null)
						{
							attrValue = parameterAttributes[i].Template.GetValue(parameterUOMs[i]);
							questionable = true;
							valueNotAvailableMsg = false;
							valueGood = true;
						}
					}

					if ((attrValue == null || !(attrValue.GetType().IsValueType)))
					{

						Exception ex = attrValue as Exception;
						if (ex != null)
						{
							valueNotAvailableMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_DataNotAvailableMsg,
							    parameterAttributes[i].Name, ex.Message);
							exceptions = CommonDRHelper.AddItemToList(exceptions, ex);
						}
						else if (attrValue is string)
						{
							valueNotAvailableMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_DataNotAvailableMsg,
							    parameterAttributes[i].Name, (attrValue as string));
						}
						else
						{
							valueNotAvailableMsg = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_DataNotAvailable,
							    parameterAttributes[i].Name);
						}
					}

					// Reaching here with no message means the value is numeric; it is still
					// reported through the bad flag when the input status is not good.
					if (valueNotAvailableMsg == null)
					{
						if (attrValue == null || !valueItem.IsGood)
							valueNotAvailableMsg = true;
					}

					// Numeric inputs are assigned with a bad flag; anything else becomes NaN
					// carrying the error message so the parser can report it.
					if (attrValue != null && attrValue.GetType().IsValueType)
					{
						parser.AssignVar(parameterNames[i], ConvertToDouble(attrValue), !valueGood);
					}
					else
					{
						parser.AssignVar(parameterNames[i], Double.NaN, valueNotAvailableMsg);						
					}
				}
				else
				{
					string details = String.Format(Properties.Resources.Culture, Properties.Resources.ERR_ParameterNotFound, parameterNames[i]);
					parser.AssignVar(parameterNames[i], Double.NaN, details);
				}
			}

			// Evaluate the equations, using the parameters.
			double result = 0;
			object errorVal = false;
			// Equations run in order on the same parser, so later ones can use variables set by
			// earlier ones; the result of the last equation is returned.
			foreach(string currEquation in equations)
			{
				string eq = CheckEquation(currEquation);
				result = parser.Evaluate(eq, out errorVal);
				// A string or double error becomes a calculation error value; an enumeration or
				// COM error becomes a Bad value. Other error kinds continue to the next equation.
				if (errorVal != null)
				{
					if (errorVal is string || errorVal is double)
					{
						return CommonDRHelper.CreateCalculationErrorValue(errorVal, timestamp, exceptions);
					}
					else if (errorVal is AFEnumerationValue || Marshal.IsComObject(errorVal))
					{
						return new AFValue(errorVal, timestamp, null, AFValueStatus.Bad);
					}
				}
			}

			// Max is applied before Min, so when min > max the result ends at min. Example: with
			// max=100 and min=0, 120 becomes 100 and -5 becomes 0.
			if (maxExpr != null && maxExpr.Length > 0 && !String.Equals(maxExpr, ksNoEntry, System.StringComparison.OrdinalIgnoreCase))
			{
				double maxx = ConvertToDouble(maxExpr);
				if (result > maxx)
				{
					// Only shown when the caller asks for it; the internal Calculate passes false,
					// so data retrieval never shows a dialog.
					if (clampMsg)
						MessageBox.Show(String.Format(Properties.Resources.Culture, Properties.Resources.WARN_CalculatedValueTooLarge, result, maxx),
							Properties.Resources.TITLE_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = maxx;
				}
			}

			// This comparison ignores case, like the one for max, so "n" is also treated as
			// "no entry" here.
			if (minExpr != null && minExpr.Length > 0 && !String.Equals(minExpr, ksNoEntry, System.StringComparison.OrdinalIgnoreCase))
			{
				double minn = ConvertToDouble(minExpr);
				if (result < minn)
				{
					if (clampMsg)
						MessageBox.Show(String.Format(Properties.Resources.Culture, Properties.Resources.WARN_CalculatedValueTooSmall, result, minn),
							Properties.Resources.TITLE_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					result = minn;
				}
			}

			// Use attribute's timestamp if issue with parameter timestamps.
			if (timestamp.IsEmpty && Attribute != null)
			{
				if (Attribute.Element is IAFVersionable)
				{
					timestamp = ((IAFVersionable)Attribute.Element).Version.EffectiveDate;
				}
				else if (Attribute.Element is AFEventFrame)
				{
					timestamp = ((AFEventFrame)Attribute.Element).StartTime;
				}
			}

			AFValue retVal = new AFValue(result, timestamp);
			if (errorVal != null && (!(errorVal is bool) || ((bool)errorVal) == true))
			{
				// We should never reach this area!  Perhaps the math evaluation is insufficient.
				retVal.IsGood = false;
			}
			else if (questionable)
			{
				retVal.Questionable = true;
			}

			return retVal;
		}

		private AFValue Calculate(AFValues inputValues, FormulaParameters loadedParameters,
			ISubstituter substituter)
		{
			if (loadedParameters == null) return null;

			// Any DefaultAllowed value other than "0" enables template defaults.
			AFValue v = Calculate(false,
				(_defaultValueAllowed != "0"), Min, Max,
				ParameterNames, loadedParameters.Attributes, loadedParameters.UOMs,
				inputValues, Equations, substituter);

			v.UOM = UOM;
			return v;
		}
		#endregion

		/// <summary>
		/// Get the supported contexts for the formula data reference.
		/// </summary>
		public override AFDataReferenceContext SupportedContexts
		{
			get { return AFDataReferenceContext.All; }
		}

		/// <summary>
		/// Get the supported methods for the formula data reference.
		/// </summary>
		public override AFDataReferenceMethod SupportedMethods
		{
			get
			{
				AFDataReferenceMethod methods = AFDataReferenceMethod.GetValue | AFDataReferenceMethod.GetValues;

				// Clamping or stepped output makes the reference report RecordedValue support.
				if (!String.IsNullOrEmpty(_min) && String.Compare(_min, ksNoEntry, StringComparison.OrdinalIgnoreCase) != 0 ||
				    !String.IsNullOrEmpty(_max) && String.Compare(_max, ksNoEntry, StringComparison.OrdinalIgnoreCase) != 0 ||
				    _stepped)
				{
					methods = methods | AFDataReferenceMethod.RecordedValue;
				}

				return methods;
			}
		}

		public override AFDataMethods SupportedDataMethods
		{
			get { return DefaultSupportedDataMethods; }
		}

		protected override bool? IsSupportedDataMethod(AFDataMethods dataMethod)
		{
			return IsDefaultSupportedDataMethod(dataMethod);
		}

		protected override bool IsCacheNotSupported
		{
			// If the equations use time substitutions, do not provide caching,
			// as the value will not be refreshed frequently enough
			get
			{
				foreach (string eqn in _equations)
				{
					if (SubstitutionHelper.StringIncludesTimeSubstitution(eqn))
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Returns <see langword="true"/> if the data reference is sufficiently configured to function.
		/// For example, for single-attribute data references to be configured, the attribute path must
		/// be set to a valid value within the same database as the data reference.
		/// </summary>
		/// <returns>True if configured, false if not</returns>
		public override bool IsConfigured
		{
			get
			{
				// Only the equation count is checked; parameters may be empty, for example when an
				// equation uses constants only.
				return (this.Equations != null) && (this.Equations.Count > 0);
			}
		}

		/// <summary>
		/// Gets or sets a configuration string that uniquely defines the data reference.  This is the value
		/// saved to the system catalog.
		/// </summary>
		public override string ConfigString
		{
			get
			{
				StringBuilder configString = new StringBuilder();

				// Parameter
				bool isFound = true;
				foreach (string param in Parameters)
				{
					if (isFound == false)
						configString.Append(';');
					isFound = false;

					configString.Append(param);
				}

				// Equation
				foreach (string equation in Equations)
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";[{0}]", equation);
				}

				// Max
				if (_max != null && _max.Length > 0 && _max != ksNoEntry)
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";max={0}", _max);
				}

				// Min
				if (_min != null && _min.Length > 0 && _min != ksNoEntry)
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";min={0}", _min);
				}

				// Stepped
				if (_stepped)
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";stepped={0}", _stepped);
				}

				// DefaultValueAllowed
				if (_defaultValueAllowed != null && _defaultValueAllowed != "0")
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";DefaultAllowed={0}", _defaultValueAllowed);
				}

				if (_uom != null)
				{
					configString.AppendFormat(CultureInfo.InvariantCulture, ";UOM={0}", _uom.Abbreviation);
				}

				// The first parameter is written without a leading ';' but equations and options
				// always add one, so when there are no parameters the leading separator is
				// stripped here.
				if (configString.Length > 0 && configString[0] == ';')
				{
					configString.Remove(0, 1);
				}
				return configString.ToString();
			}

			set
			{
				// The comparison is against the rebuilt string, so a value equal to the current
				// configuration does nothing except the '%' check in the else branch.
				if (ConfigString != value)
				{
					// Init
					_max = String.Empty;
					_min = String.Empty;
					_defaultValueAllowed = "0";
					_loadedParameters = null;
					_parameters.Clear();
					_equations.Clear();
					_uom = null;
					_stepped = false;

					if (String.IsNullOrEmpty(value) == false)
					{

						// Format is semicolon-separated: parameter entries "X=path" optionally
						// followed by "UOM=abbrev", equations as "[expr]" or "FORMULA[expr]", then
						// keyed options. Example: "A=|Flow;UOM=m3/h;[A*2];max=100" gives one
						// parameter "A=|Flow;UOM=m3/h", one equation "A*2" and a max of "100".
						string[] temp = value.Trim().Split(';');

						// Get the parameters and equations
						for (int i = 0; i < temp.Length; i++)
						{
							string uCase = temp[i].Trim();
							if (uCase.StartsWith("[", StringComparison.OrdinalIgnoreCase) ||
							    uCase.StartsWith("FORMULA[", StringComparison.OrdinalIgnoreCase))
							{
								// Splitting on '[' keeps only the text after the first bracket, so
								// an equation that itself contains '[' loses everything after its
								// second bracket.
								string[] eq = uCase.Split('[');
								if (eq.Length >= 2)
								{
									// Ensure Case of Keywords is Consistent
									_equations.Add(KeyWords.CorrectEquationCase(eq[1].TrimEnd(']')));
								}
							}
							else
							{
								string[] split2 = uCase.Split(FormulaDR.AssignSeparators, 2);
								if (split2.Length == 2)
								{
									string param = split2[0].ToUpperInvariant();
									string val = split2[1];

									if (param != null)
									{
										switch (param)
										{
											case "DEFAULTALLOWED":
												if (String.IsNullOrEmpty(val)) continue;
												_defaultValueAllowed = val;
												continue;

											case "MAX":
												if (String.IsNullOrEmpty(val)) continue;
												_max = val;
												continue;

											case "MIN":
												if (String.IsNullOrEmpty(val)) continue;
												_min = val;
												continue;

											case "STEPPED":
												if (String.IsNullOrEmpty(val)) continue;
												_stepped = (val.StartsWith("1", StringComparison.OrdinalIgnoreCase) ||
												            val.StartsWith("t", StringComparison.OrdinalIgnoreCase));
												continue;

											case "UOM":
												if (String.IsNullOrEmpty(val)) continue;
												_uom = base.PISystem.UOMDatabase.UOMs[val];
												continue;
										}
									}

									// Only single-letter names A to Z become parameters; any other
									// unrecognised key=value entry is silently dropped.
									if (param.Length == 1 && param[0] >= 'A' && param[0] <= 'Z' && i < temp.Length)
									{
										string[] split3 = null;
										// A parameter may carry its unit in the following entry,
										// so that entry is looked at and, when it is UOM= or
										// UOFM=, consumed by advancing i so it is not parsed
										// again.
										if (i+1 < temp.Length)
										{
											split3 = temp[i + 1].Split('=');
										}
										else
										{
											split3 = new string[0];
										}
										if (split3.Length == 2)
										{
											if ((split3[0].ToUpperInvariant() == "UOM") ||
												(split3[0].ToUpperInvariant() == "UOFM"))
											{
												i++;
												_parameters.Add(String.Format(CultureInfo.InvariantCulture,
													"{0}={1};{2}={3}", param, val, split3[0], split3[1]));
												continue;
											}
										}
										_parameters.Add(String.Format(CultureInfo.InvariantCulture, "{0}={1}", param, val));
									}
								}
							}
						}
					}
					
					// Runs after every field has been reset and reparsed, so the saved state never
					// mixes old and new settings; while events are suspended the save is deferred
					// to ResumeConfigEvents.
					SaveConfigChangesWithSuspendCheck();
					
					// Coerces the owning attribute to double when its type cannot hold a
					// calculated number.
					CheckDataType();
					
				}
				else
				{
					// Need to reset the loaded parameters if this is a new attribute
					if (value != null && value.IndexOf('%') >= 0) _loadedParameters = null;
				}
			}
		}
		
		/// <summary>
		/// Gets the configuration data suitable for presentation as an informational string
		/// </summary>
		/// <returns></returns>
		public override string GetToolTip()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			StringBuilder tooltip = new StringBuilder();
			foreach (string p in Parameters)
			{
				tooltip.Append(p);
				tooltip.AppendLine();
			}
			foreach (string p in Equations)
			{
				tooltip.Append(p);
				tooltip.AppendLine();
			}
			if (_max != null && _max.Length > 0 && _max != ksNoEntry)
			{
				tooltip.AppendFormat(culture, "Max:{0}\r\n", _max);
			}
			if (_min != null && _min.Length > 0 && _min != ksNoEntry)
			{
				tooltip.AppendFormat(culture, "Min:{0}\r\n", _min);
			}
			if (_stepped)
			{
				tooltip.AppendFormat(culture, "Sepped={0}\r\n", _stepped);
			}
			if (_defaultValueAllowed != null && _defaultValueAllowed != "0")
			{
				tooltip.AppendFormat(culture, "DefaultAllowed={0}\r\n", _defaultValueAllowed);
			}
			if (_uom != null)
			{
				tooltip.AppendFormat(culture, "UOM={0}\r\n", _uom.Abbreviation);
			}
			return tooltip.ToString();
		}

		internal void CheckDataType()
		{
			// Type coercion is skipped while loading, for template-based attributes, and when the
			// owner has no unsaved changes.
			if (this.IsInitializing)
				return;

			if (Attribute != null && Attribute.Template != null)
				return;

			if (Attribute != null && Attribute.Element is IAFTransactable)
			{
				if (!((IAFTransactable) Attribute.Element).IsDirty)
					return;
			}
			if (Template != null && !Template.ElementTemplate.IsDirty)
				return;

			Type attrType = null;
			if (Attribute != null)
			{
				attrType = Attribute.Type;
			}
			else if (Template != null)
			{
				attrType = Template.Type;
			}

			bool isNumericType = (attrType != null && attrType.IsPrimitive &&
								  (attrType == typeof(Int16) ||
								   attrType == typeof(Int16) ||
								   attrType == typeof(Int32) ||
								   attrType == typeof(Int64) ||
								   attrType == typeof(byte) ||
								   attrType == typeof(UInt16) ||
								   attrType == typeof(UInt32) ||
								   attrType == typeof(UInt64) ||
								   attrType == typeof(double) ||
								   attrType == typeof(float)));

			// Numeric, enumeration and boolean types are kept; any other type is changed to
			// double.
			if (!isNumericType && attrType != typeof(AFEnumerationValue) && attrType != typeof(bool))
			{
				try
				{
					if (Attribute != null)
					{
						Attribute.Type = typeof(double);
					}
					else if (Template != null)
					{
						Template.Type = typeof(double);
					}
				}
				catch { }	// Ignore any exception -- probably read only
			}
		}

		/// <summary>
		/// Get or set the value of the designated uomType
		/// </summary>
		[TypeConverter(typeof(UOMTypeConverter))]
		public override UOM UOM
		{
			get
			{
				return _uom;
			}
			set
			{
				if (_uom != value)
				{
					_uom = value;
					SaveConfigChangesWithSuspendCheck();
				}
			}
		}

		/// <summary>
		/// Provide the type for the configuration dialog
		/// </summary>
		public override Type EditorType { get { return typeof(FormulaDRConfig); } }

		/// <summary>
		/// Retrieve a list of inputs to the data reference.
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public override AFAttributeList GetInputs(Object context)
		{
			FormulaParameters fp = LoadParameters();
			if (fp == null) return null;

			// Create the Input Attributes if not already done.
			if (fp.AttributeList == null && fp.Attributes != null && fp.Attributes.Length > 0)
			{
				fp.AttributeList = new AFAttributeList(fp.Attributes);
			}

			return fp.AttributeList;
		}

		/// <summary>
		/// Get the current value based on a set of inputs at a specified
		/// time.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="timeContext"></param>
		/// <param name="inputAttributes"></param>
		/// <param name="inputValues"></param>
		/// <returns></returns>
		public override AFValue GetValue(Object context, Object timeContext, AFAttributeList inputAttributes,
			AFValues inputValues)
		{
			// Uses the cached parameters when present and only runs the full configuration checks
			// when nothing is cached.
			FormulaParameters loadedParameters = _loadedParameters;
			if (loadedParameters == null)
				loadedParameters = CheckConfig();

			if (Equations.Count <= 0)
			{
				throw new ArgumentException(Properties.Resources.ERR_AtLeastOneFormulaNeeded);
			}

			try
			{

				// Update our value.
				return Calculate(
					inputValues,
					loadedParameters,
					SubstitutionHelper.CreateSubstituter(this, true, context, timeContext));
			}
			catch
			{
				// Any failure drops the cache so the next call resolves attributes again, which
				// recovers from deleted or renamed inputs.
				_loadedParameters = null;
				throw;
			}
		}

		/// <summary>
		/// Get values according to a set of inputs over a specified
		/// time.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="timeRange"></param>
		/// <param name="numberOfValues"></param>
		/// <param name="inputAttributes"></param>
		/// <param name="inputValues"></param>
		/// <returns></returns>
		public override AFValues GetValues(Object context, AFTimeRange timeRange, int numberOfValues,
			AFAttributeList inputAttributes, AFValues[] inputValues)
		{
			FormulaParameters loadedParameters = _loadedParameters;
			if (loadedParameters == null)
				loadedParameters = CheckConfig();

			if (Equations.Count <= 0)
			{
				throw new ArgumentException(Properties.Resources.ERR_AtLeastOneFormulaNeeded);
			}

			try
			{
				return base.GetValues(context, timeRange, numberOfValues, inputAttributes, inputValues);
			}
			catch
			{
				// Same recovery as in GetValue: a failed evaluation forces the parameters to be
				// resolved again.
				_loadedParameters = null;
				throw;
			}
		}

		/// <summary>
		/// Time substitutions in equations are resolved here; while any equation contains one,
		/// IsCacheNotSupported returns true so values are not served from cache.
		/// </summary>
		string ISubstitutionSource.Substitute(String inputString, object context, object timeContext)
		{
			return SubstituteParameters(inputString, this, context, timeContext);
		}

		/// <summary>
		/// Gets the zero value for the attribute
		/// </summary>
		public override double Zero
		{
			get
			{
				try
				{
					if (_min != null && _min.Length > 0 && _min != ksNoEntry)
					{
						return Convert.ToDouble(_min, CultureInfo.InvariantCulture);
					}
				}
				catch { }
				// With no parseable min the zero is Double.MinValue, and the span below is
				// Double.MaxValue unless both limits parse. Example: min=10 and max=60 give zero
				// 10 and span 50.
				return Double.MinValue;
			}
		}


		/// <summary>
		///	Gets the span for the attribute
		/// </summary>
		public override double Span
		{
			get
			{
				try
				{
					if (_min != null && _min.Length > 0 && _min != ksNoEntry &&
						_max != null && _max.Length > 0 && _max != ksNoEntry)
					{
						double minVal = Convert.ToDouble(_min, CultureInfo.InvariantCulture);
						double maxVal = Convert.ToDouble(_max, CultureInfo.InvariantCulture);
						return maxVal - minVal;
					}
				}
				catch { }
				return Double.MaxValue;
			}
		}

		/// <summary>
		/// Return whether the attribute points are stepped
		/// </summary>
		public override bool Step
		{
			get
			{
				return _stepped;
			}
		}
		
		/// <summary>
		/// "N" in min or max means no limit, the same as an empty string.
		/// </summary>
		internal const string ksNoEntry = "N";
		internal static char[] AssignSeparators = new[] { '=' };
		private UOM _uom;

		private bool _configEventsAreSuspended = false;
		private bool _configEventsHaveBeenSuspended = false;

		private string _max = String.Empty;
		private string _min = String.Empty;
		private string _defaultValueAllowed = "0";

		/// <summary>
		/// A stepped point has the value of its first time stamp to extend to its next time stamp.
		/// </summary>
		private bool _stepped = false;

		FormulaParameters _loadedParameters;

		// The parameter list is stored in the config string
		private List<string> _parameters = new List<string>();
		// The equation lists is stored in the config string
		private List<string> _equations = new List<string>();
	}
}

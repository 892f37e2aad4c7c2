using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Globalization; 
using OSIsoft.AF;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
	#region Imbalance Rule
    /// <summary>
    /// This rule will analyze the material balance on every node element in the current event frame.  Imbalance results
    /// are written to the imbalance attribute of each node element.
    /// </summary>
	[Serializable, Guid("C4DDCE01-68F2-48C0-B164-33BA5FDE30E0"), Description("Imbalance;Calculates simple material imbalances on nodes of a model."), Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
    [AFAnalysisRule.IsModelAnalysisRule(true)]
	public class Imbalance : AFAnalysisRule
	{
		#region Configurable Properties

		[Category("Configuration"), Description("The Name of the Attribute Containing the input Balance Data for all elements"), DefaultValue(strDefaultBalanceAttribute)]
		public string BalanceAttribute
		{
			get{return this.strBalanceAttribute;}
			set
			{
				if (this.strBalanceAttribute != value)
				{
					this.strBalanceAttribute = value;
					SaveConfigChanges();
				}
			}
		}
		
		[Category("Configuration"), Description("The Name of the Attribute Containing the output Imbalance Result for all elements"), DefaultValue(strDefaultImbalanceAttribute)]
		public string ImbalanceAttribute
		{
			get{return this.strImbalanceAttribute;}
			set
			{
				if (this.strImbalanceAttribute != value)
				{
					this.strImbalanceAttribute = value;
					SaveConfigChanges();
				}
			}
		}

		[Category("Configuration"), Description("The UOM which will be used for the Attribute Containing the Balance Data input to the analysis"), TypeConverter(typeof(UOMTypeConverter))]
		public UOM UOM
		{
			get{return this.afUOM;}
			set
			{
				// If either the old or the new UOM is null, it is always reassigned. Otherwise it
				// is reassigned only when the abbreviation differs. strUOM mirrors the
				// abbreviation and is the form persisted in ConfigString.
				if ((this.afUOM == null) || (value == null) || (this.afUOM.Abbreviation != value.Abbreviation))
				{
					this.afUOM = value;
					if (this.afUOM == null)
					{
						this.strUOM = String.Empty;
					}
					else
					{
						this.strUOM = this.afUOM.Abbreviation;
					}
					SaveConfigChanges();
				}
			}
		}
		
		[Category("Configuration"), Description("The complete configuration string for this Analysis Rule")]
		public override string ConfigString
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("Balance={0};", this.strBalanceAttribute);
				sb.AppendFormat("Imbalance={0};", this.strImbalanceAttribute);
				sb.AppendFormat("UOM={0}", this.strUOM);
				return sb.ToString();
			}
			set
			{
				// Skips parsing and SaveConfigChanges when the string is unchanged.
				if (this.ConfigString != value)
				{
					// An empty or null string restores all three defaults without calling
					// SaveConfigChanges.
					if (String.IsNullOrEmpty(value))
					{
						this.strBalanceAttribute = Imbalance.strDefaultBalanceAttribute;
						this.strImbalanceAttribute = Imbalance.strDefaultImbalanceAttribute;
						this.strUOM = Imbalance.strDefaultUOM;
						this.afUOM = this.PISystem.UOMDatabase.UOMs[this.strUOM];
						return;
					}

					string strNewBalanceAttribute = Imbalance.strDefaultBalanceAttribute;
					string strNewImbalanceAttribute = Imbalance.strDefaultImbalanceAttribute;
					string strNewUOM = Imbalance.strDefaultUOM;
					UOM uom = this.PISystem.UOMDatabase.UOMs[this.strUOM];
					
					// Splitting on both ';' and '=' yields alternating name and value tokens, so
					// "Balance=Volume;UOM=US gal" gives [Balance, Volume, UOM, US gal]. The getter
					// writes no trailing ';', because an empty trailing token would reach the
					// default case and throw.
					string[] sValuePairs = value.Split(';', '=');

					for (int i = 0; i < sValuePairs.Length; ++i)
					{
						String sProperty = (String)sValuePairs[i];
						String sValue = "";
						// This consumes the value token as well. A name with no value token gets
						// an empty value.
						if (++i < sValuePairs.Length)
						{
							sValue = (String)sValuePairs[i];
						}
			
						sProperty = sProperty.Trim();
						sValue = sValue.Trim();

						String sPropertyExact = sProperty;
						switch (sProperty.ToUpperInvariant())
						{
							case "BALANCE":
								if (sValue.Length <= 0)
								{
									throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_ValueMustNotBeEmpty, sPropertyExact));
								}
								else
								{
									string strErrorString = "";
									if (!OSIsoft.AF.AFObject.ValidateName(sValue, out strErrorString))
									{
										throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidValue, sPropertyExact, sValue, strErrorString));
									}
									strNewBalanceAttribute = sValue;
								}
								break;

							case "IMBALANCE":
								if (sValue.Length <= 0)
								{
									throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_ValueMustNotBeEmpty, sPropertyExact));
								}
								else
								{
									string strErrorString = "";
									if (!OSIsoft.AF.AFObject.ValidateName(sValue, out strErrorString))
									{
										throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidValue, sPropertyExact, sValue, strErrorString));
									}
									strNewImbalanceAttribute = sValue;
								}
								break;
								
							case "UOM":
								strNewUOM = sValue;
								uom = this.PISystem.UOMDatabase.UOMs[sValue];
								if (0 < sValue.Length && null == uom)
								{
									throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_UnknownUOM, sPropertyExact, sValue));
								}
								break;
							
							default:
								throw new System.ArgumentException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_UnknownConfigSetting, sPropertyExact, value));
						}
					}

					// Fields are assigned only after every pair has parsed, so a thrown
					// ArgumentException leaves the previous configuration in place.
					this.strBalanceAttribute = strNewBalanceAttribute;
					this.strImbalanceAttribute = strNewImbalanceAttribute;
					this.strUOM = strNewUOM;
					this.afUOM = uom;
					SaveConfigChanges();
				}
			}
		}
		
        public override Type EditorType
        {
            get{return typeof(OSIsoft.AF.Analysis.AnalysisRule.ImbalanceConfig);}
        }

		#endregion

		#region AFAnalysisRule base class methods and properties

        public override AFAnalysisTemplate AnalysisTemplate
        {
            set
            {
                base.AnalysisTemplate = value;
                if (this.PISystem != null)
                {
                    // The UOM object is resolved from the stored abbreviation only once a PISystem
                    // is reachable. Until then afUOM may be null while strUOM is set.
                    afUOM = this.PISystem.UOMDatabase.UOMs[strUOM];
                }
            }
        }

        public override AFAnalysis Analysis
        {
            set
            {
                // Always call base class version first.
                base.Analysis = value;
                if (this.PISystem != null)
                {
                    // Same resolution as for AnalysisTemplate, done after the base setter so that
                    // PISystem reflects the new analysis.
                    afUOM = this.PISystem.UOMDatabase.UOMs[strUOM];
                }
            }
        }

		/// <summary>
		/// GetInputs gets the attributes (elements and attribute names) from the element template, element, or analysis rule
		/// based upon the type of analysis rule this is.  
		/// AFAnalysisRule.Type == ATRuleType.Element    Inputs from the associated AFElement.FindAttribute()
		/// AFAnalysisRule.Type == ATRuleType.Template   Inputs from the associated AFElementTemplate.FindAttribute()
		/// AFAnalysisRule.Type == ATRuleType.Rule       Inputs from the configuration items (if inputs are configurable)
		/// </summary> 

		public override AFAttributeList GetInputs()
		{
			lock (this)
			{
            				
				AFAttributeList attributes = new AFAttributeList();

				if (null != this.CurrentCase)
                {
                    foreach (AFBaseElement element in this.CurrentCase.Elements)
                    {
                        // Cancellation is checked per element so that a large case can be stopped
                        // part way.
                        this.CheckCancel(AFCaseAction.CollectInputs, true);
                        
                        AFAttribute attribute = element.Attributes[this.strBalanceAttribute];
                        if (null != attribute)
                        {
                            attributes.Add(attribute);
                        }
                    }
                }
			
				return attributes;
			}
		}

		/// <summary>
		/// GetOutputs gets the attributes (elements and attribute names) from the element template, element, or analysis rule
		/// based upon the type of analysis rule this is.  
		/// AFAnalysisRule.Type == ATRuleType.Element    Outputs from the associated AFElement.FindAttribute()
		/// AFAnalysisRule.Type == ATRuleType.Template   Outputs from the associated AFElementTemplate.FindAttribute()
		/// AFAnalysisRule.Type == ATRuleType.Rule       Outputs from the configuration items (results return as configured)
		/// </summary> 

		public override AFAttributeList GetOutputs()
		{
			lock (this)
			{
			
			AFAttributeList attributes = new AFAttributeList();

            if (null != this.CurrentCase)
            {
                foreach (AFBaseElement element in this.CurrentCase.Elements)
                {
                    this.CheckCancel(AFCaseAction.CollectInputs, true);

                    AFAttribute attribute = element.Attributes[this.strImbalanceAttribute];
                    if (null != attribute)
                    {
                        attributes.Add(attribute);
                    }
                }
            }

			return attributes;
			
			}
		}

		/// <summary>
		/// CollectData gathers inputs (sample snapshot data) from the server in a bulk call
		/// to PI AF.  
		/// CollectData will call:
		///		GetInputs to determine the attributes needed to gather data for.
		///		AnalysisContext.GetContextValues to determine the additional context data needed
		///		AnalysisContext.AddInput to load the AFValues allowing them to be available for 
		///		later retreival.
		/// </summary>

		public override bool CollectInputs()
		{
			lock (this)
			{
			if (null != this.CurrentCase)
			{
				AFAttributeList Attributes = GetInputs();
				AFValues values = Attributes.GetValue(this.CurrentCase);
				
				for (int i = 0; i < values.Count; ++i)
				{
					AFAttribute attribute = Attributes[i];
					// Transfer values go through proration. All other inputs are added as read.
					if (attribute.Element is AFTransfer)
					{
						AddTransferInput(attribute, values[i]);
					}
					else
					{
						this.CurrentCase.AddInput(attribute, values[i]);
					}
				}
			}
			return true;
			}
		}
	
		/// <summary>
		/// Run will do all calculations needed by this Analysis Rule.
		/// If successful it will call AnalysisContext.SetCalculatedResult 
		/// to write the new calculated data to its place in the live database.
		/// Any calculated data MUST be stored away from reference data to avoid any
		/// potential override of the historical reference data.
		/// </summary>

		public override bool Run()
		{
			bool bRet = true;

			// With no current case there is nothing to calculate, and the run reports success.
			if (null == this.CurrentCase)
			{
				return bRet;
			}

			// The whole calculation is held under the rule's lock. ValidateInputs locks again,
			// which is allowed because C# locks are reentrant on the same thread.
			lock (this)		// Prevent multiple cases from doing calculations using the same rule at the same time
			{
			
			// Let base class fill in the rest of analysis case context settings (must be called before using case or its context for anything)
			base.Run();
			
			// Any structural error stops the run before any output is written, even for nodes that
			// are valid.
			bRet = this.ValidateAnalysis();
			if (!bRet)
			{
				// No Need to check for CheckCancel(CalculationAction.Run, false) here because we're shutting down anyway.
				return bRet;
			}

			bRet = this.ValidateInputs();
			if (!bRet)
			{
				// No Need to check for CheckCancel(CalculationAction.Run, false) here because we're shutting down anyway.
				return bRet;
			}

			AFBaseElements elements = this.CurrentCase.Elements;
			foreach (AFBaseElement element in elements)
			{
				this.CheckCancel(AFCaseAction.Run, true);

                switch (element.Type)
                {
                    case AFElementType.Node:
                        // The final value is imbalance = (end - start) - in + out. For example,
                        // start 100, end 150, in 80, out 20 gives 50 - 80 + 20 = -10.
                        double stock = 0.0;		// Stock = (x2 - x1)

                        bool bValidNode = true;
                        this.TraceInformation(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_ComputingBalance, element.Name));
                        AFAttribute attribute = element.Attributes[strBalanceAttribute];

                        // When the node has no balance attribute, the stock change stays 0 and
                        // only the flows contribute.
                        if ((null != attribute) && !GetInventoryValue(attribute, out stock))
                        {
                            bValidNode = false;
                            bRet = false;
                        }

                        double transferIn = 0.0;		// Transfer In
                        if (!Sum(this.CurrentCase.GetConnectedElements(element, AFPortType.Input), strBalanceAttribute, "In-Flow:", out transferIn))
                        {
                            bValidNode = false;
                            bRet = false;
                        }
                        else
                        {
                            stock -= transferIn;
                        }

                        double transferOut = 0.0;		// Transfer Out - subtracted
                        if (!Sum(this.CurrentCase.GetConnectedElements(element, AFPortType.Output), strBalanceAttribute, "Out-Flow:", out transferOut))
                        {
                            bValidNode = false;
                            bRet = false;
                        }
                        else
                        {
                            stock += transferOut;
                        }

                        // A node with any failed read writes no result. The loop still continues
                        // with the other nodes, and the run reports false.
                        if (bValidNode)		// Still Okay
                        {
                            // Write the stock change result to attribute as configured
                            this.TraceInformation(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_Imbalance, stock, UOMAbbreviation()));
                            attribute = element.Attributes[strImbalanceAttribute];
                            if (null != attribute)
                            {
                                // The value is written in afUOM, the same unit the inputs were
                                // read in, so no mixed units enter the sum.
                                attribute.SetValue(this.CurrentCase, stock, afUOM);
                            }
                            else
                            {
                                this.TraceWarning(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_AttributeNotFound, element.Name, strImbalanceAttribute));
                            }
                        }
                        break;
                }
            }
			
			}

			return bRet;
		}

        #endregion

		#region Private Methods
        
        #region Validation logic
        
		/// <summary>
		/// This rule requires balance data on all Nodes and Measurements in the case.
        /// Also required balance data on all Flows that connect to pre-computed Measurements.
		/// </summary>

		private bool ValidateAnalysis()
		{
			// Do not validate if we're shutting down
			bool bRet = true;

			// With no current case there is nothing to check, and validation succeeds.
			if (null == this.CurrentCase)
			{
				return bRet;
			}

			// Validate the case
			AFBaseElements slotElements = this.CurrentCase.Elements;
			foreach (AFBaseElement element in slotElements)
			{
				this.CheckCancel(AFCaseAction.Run, true);

				switch (element.Type)
				{
					case AFElementType.Node:
						if (!ValidateNode(element, this.strBalanceAttribute))
						{
							bRet = false;
						}
						break;

					case AFElementType.Flow:
						if (!ValidateFlow(element))
						{
							bRet = false;
						}
						break;

					case AFElementType.Measurement:
						if (!ValidateMeasurement(element, this.strBalanceAttribute))
						{
							bRet = false;
						}
						break;
				}
			}

			return bRet; // Errors and/or Warnings were logged
		}

        /// <summary>
		/// This rule requires Balance data on all Nodes and Flows (or Transfers) under
        /// the current case.
		/// </summary>

		private bool ValidateInputs()
        {
			// Do not validate if we're shutting down
			bool bRet = true;

			if (null == this.CurrentCase)
			{
				return bRet;
			}

			lock (this)		// Prevent multiple cases from doing calculations using the same rule at the same time
			{
			
			// Validate the case
			AFBaseElements slotElements = this.CurrentCase.Elements;

			foreach (AFBaseElement element in slotElements)
			{
				this.CheckCancel(AFCaseAction.Run, true);

				AFAttribute attribute = element.Attributes[this.strBalanceAttribute];
				if (null != attribute)
				{
					double dblValue = 0;
					// Each balance attribute must be readable in afUOM. A value that cannot be
					// read or converted fails validation.
					if (!GetValue(attribute, this.afUOM, null, out dblValue))
					{
						bRet = false;
					} 
                    else if (element.Type == AFElementType.Measurement || element.Type == AFElementType.Flow)
                    {
                        #region Check for Time Range support
                        
						// verify that the value supports some time dimension context.
						if (0 == (((int)attribute.SupportedContexts) & ((int)(AFDataReferenceContext.Time | AFDataReferenceContext.Case))))
						{
							this.TraceWarning(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NeedTimeRangeSupport, element.Name, attribute.Name));
						}
						
						#endregion
					}
				}
			}

			}

			return bRet;
        }
        
        /// <summary>
        /// This method adds a transfer input to the context.  Transfers may span the time
        /// boundaries of our event frame.  In those cases our input data would overwrite
        /// data outside our case boundaries, so we'll add an input that starts where we need it 
        /// to.
        /// </summary>
        private bool AddTransferInput(AFAttribute attribute, AFValue afValue)
        {
            if (null == attribute || (null == this.CurrentCase))
            {
                return true;
            }
            
            AFTransfer transfer = (attribute.Element as AFTransfer);
            if (null != transfer)
            {
                // Only transfers that cross a case boundary are prorated. Transfers lying wholly
                // inside the case fall through and are added unchanged.
                if ((transfer.StartTime < this.CurrentCase.StartTime) || (transfer.EndTime > this.CurrentCase.EndTime))
                {
                    // An open-ended transfer (EndTime at MaxValue) has no finite span to divide
                    // by, so it is not prorated and is added as read.
                    if (transfer.EndTime < AFTime.MaxValue)
                    {
                        try
                        {
                            // A bad transfer value adds no input for this attribute, yet the
                            // method still returns true.
                            if (afValue.IsGood)
                            {
                                double dbl = Convert.ToDouble(afValue.Value, CultureInfo.CurrentCulture);

                                double dblPrime = dbl;
                                if (transfer.StartTime < this.CurrentCase.StartTime)
                                {
                                    // Worked example: a 10 h transfer of 100 that starts 2 h
                                    // before the case keeps 100 - 100*2/10 = 80 here.
                                    dblPrime -= dbl * (((double)(this.CurrentCase.StartTime - transfer.StartTime).Ticks) / ((double)(transfer.EndTime - transfer.StartTime).Ticks));		// adjust for new starting time of equation
                                }
                                if (transfer.EndTime > this.CurrentCase.EndTime)
                                {
                                    // Continuing the example: if it also ends 3 h after the case,
                                    // 80 - 100*3/10 = 50 is the amount booked to this case. Both
                                    // cuts are taken from the original dbl, not the running
                                    // dblPrime.
                                    dblPrime -= dbl * (((double)(transfer.EndTime - this.CurrentCase.EndTime).Ticks) / ((double)(transfer.EndTime - transfer.StartTime).Ticks));		// adjust for new ending time of equation
                                }

                                this.TraceWarning(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_PartialTransfer, transfer.Name, attribute.Name, dblPrime, dbl));

                                dbl = dblPrime;

                                // The prorated number replaces the raw value, keeping the raw
                                // value's UOM so later reads convert it correctly.
                                this.CurrentCase.AddInput(attribute, dbl, afValue.UOM);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.TraceError(ex.Message);
                            return false;
                        }
 
                        return true;
                    }
                }
            }
            
            // Reached for non-transfers, for transfers inside the case and for open-ended
            // transfers.
            this.CurrentCase.AddInput(attribute, afValue);
            return true;
        }
        
        private bool ValidateFlow(AFBaseElement element)
        {
			if (null != this.CurrentCase)
			{
				AFCollectionList<AFConnection> flowInputs = this.CurrentCase.GetConnections(element, AFPortType.Input);
				AFCollectionList<AFConnection> flowOutputs = this.CurrentCase.GetConnections(element, AFPortType.Output);

				// Must be connected on both input and output side to be a valid flow in conservation of mass if it is
				// connected to pre-computed Measurements.
				if (flowInputs.Count < 1 || flowOutputs.Count < 1)
				{
					this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_FlowNotConnected, element.Name));
					return false;
				}
			}

			return true;
        }

        private bool ValidateMeasurement(AFBaseElement element, string strBalanceValue)
		{
			bool bRet = true;
			
			if (null != this.CurrentCase)
			{
				AFNamedCollectionList<AFBaseElement> connectedElements = this.CurrentCase.GetConnectedElements(element);
				
				// Must be connected by exactly one element on the other side
				if (1 != connectedElements.Count || AFElementType.Flow != connectedElements[0].Type)
				{
					this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_MeasurementNotConnected, element.Name));
					bRet = false;
				}

				AFAttribute attribute = element.Attributes[strBalanceValue];
				if (attribute == null)
				{
					this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_MeasurementDoesNotHaveAttribute, element.Name, strBalanceValue));
					bRet = false;
				}
			}
			
			return bRet;
        }
        
        private bool ValidateNode(AFBaseElement element, string strBalanceValue)
		{
			bool bRet = true;
			
			AFAttribute attribute = element.Attributes[strBalanceValue];
			if (attribute == null)
			{
				this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NodeDoesNotHaveAttribute, element.Name, strBalanceValue));
				bRet = false;
			}
			
			return bRet;
        }
        
        #endregion

        #region Helper Methods

		private static string FriendlyName(AFAttribute attribute)
		{
			return String.Format(CultureInfo.CurrentCulture, Properties.Resources.FMT_FriendlyName, attribute.Element, attribute.GetPath(AFEncodeType.Hex, attribute.Element));
		}

		/// <summary>
		/// Returns an empty string when no UOM is resolved, so trace messages still format.
		/// </summary>
		private string UOMAbbreviation()
		{
			if (null == this.afUOM)
			{
				return "";
			}
			else
			{
				return this.afUOM.Abbreviation;
			}
		}
		
		private bool GetInventoryValue(AFAttribute attribute, out double inventoryValue)
		{
			bool bRet = true;
			inventoryValue = 0;
			
			// Do not validate if we're shutting down
			if (null == this.CurrentCase)
			{
				return bRet;
			}

            double startValue = 0.0;
            double endValue = 0.0;
			
			try
			{
				// Last value
                AFCase previousEvent = this.CurrentCase.PreviousCase;
                // The start value is taken from the previous case only when it ends exactly at
                // this case's start, so the two periods share one boundary value.
                if ((null != previousEvent) && (previousEvent.EndTime == this.CurrentCase.StartTime))
                {
					AFValue result = attribute.GetValue(previousEvent, this.afUOM);
					if (result.IsGood)
					{
						startValue = Convert.ToDouble(result.Value, CultureInfo.CurrentCulture);
					}
					else
					{
						bRet = false;
						this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_BadStartTimeData, FriendlyName(attribute), result.Value.ToString()));
					}
                }
				else if (0 != ((int)attribute.SupportedContexts & (int)AFDataReferenceContext.Time))
				{
					AFValue result = attribute.GetValue(this.CurrentCase.StartTime, this.afUOM);
					if (result.IsGood)
					{
						startValue = Convert.ToDouble(result.Value, CultureInfo.CurrentCulture);
					}
					else
					{
						bRet = false;
						this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_BadStartTimeData, FriendlyName(attribute), result.Value.ToString()));
					}
				}
				else
				{
					// This is the same call as the end value below, so in this branch the stock
					// change comes out as zero.
					AFValue result = attribute.GetValue(this.CurrentCase, this.afUOM);
					if (result.IsGood)
					{
						startValue = Convert.ToDouble(result.Value, CultureInfo.CurrentCulture);
					}
					else
					{
						bRet = false;
						this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_BadStartTimeData, FriendlyName(attribute), result.Value.ToString()));
					}
				}
			}
			catch (Exception ex)
			{
				bRet = false;
				this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_FailedToGetStartTimeData, FriendlyName(attribute), ex.Message));
			}
			
			try
			{
				AFValue result = attribute.GetValue(this.CurrentCase, this.afUOM);
				if (result.IsGood)
				{
					endValue = Convert.ToDouble(result.Value, CultureInfo.CurrentCulture);
				}
				else
				{
					bRet = false;
					this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_BadEndTimeData, FriendlyName(attribute), result.Value.ToString()));
				}
			}
			catch (Exception ex)
			{
				bRet = false;
				this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_FailedToGetEndTimeData, FriendlyName(attribute), ex.Message));
			}

			if (bRet)
			{
				// Both reads must succeed. Otherwise inventoryValue stays 0 and false is returned.
				inventoryValue += (endValue - startValue);
				this.TraceInformation(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_Iventory, startValue, UOMAbbreviation(), endValue, UOMAbbreviation(), endValue - startValue, UOMAbbreviation(), null != attribute.Element ? attribute.Element.Name : Properties.Resources.MSG_Unknown));
			}

			return bRet;
		}

		private bool GetValue(AFAttribute attribute, UOM uom, string strReport, out double retValue)
		{
			// Do not validate if we're shutting down
			bool bRet = true;
			retValue = 0;

			if (null == this.CurrentCase)
			{
				return bRet;
			}

			try
			{
				// Get new Attribute
				AFValue aftValue = attribute.GetValue(this.CurrentCase, uom);
				if (aftValue.IsGood)
				{
					retValue = Convert.ToDouble(aftValue.Value, CultureInfo.CurrentCulture);
					// A null strReport reads the value silently, as during validation.
					if (null != strReport)
					{
						this.TraceInformation(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_GetValue, strReport, null != attribute.Element ? attribute.Element.Name : Properties.Resources.MSG_Unknown, retValue, UOMAbbreviation()));
					}
				}
				else
				{
					// A bad-quality value is logged and returns false, leaving retValue at 0.
					bRet = false;
					this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_BadValue, FriendlyName(attribute), aftValue.ToString()));
				}
			}
			catch (System.FormatException)
			{
				bRet = false;
				this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_GetValueFailedConvertable, FriendlyName(attribute)));
			}
			catch (Exception ex)
			{
				bRet = false;
				this.TraceError(String.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_GetValueFailed, FriendlyName(attribute), ex.Message));
			}
			
			return bRet;
		}
		
        private bool Sum(AFNamedCollectionList<AFBaseElement> flows, string strBalanceValue, string strReport, out double totalValue)
        {
			// Do not validate if we're shutting down
			bool bRet = true;
			totalValue = 0;
			
			if (null == this.CurrentCase)
			{
				return bRet;
			}

			// Go through all attributes at each element and total them
			foreach (AFBaseElement element in flows)
			{
				try
				{
					this.CheckCancel(AFCaseAction.Run, true);

					// The element is a transfer, get the balance value from the transfer
					if (element is AFTransfer)
					{
						AFAttribute attribute = element.Attributes[strBalanceValue];
						if (null != attribute)
						{
							double dblValue = 0;
							bRet = GetValue(attribute, this.afUOM, strReport + " Transfer", out dblValue);
							if (bRet)
							{
								totalValue += dblValue;
							}
						}
					}
						
						// The element is a flow, get the balance value from the flow.  (Measurement will already be
						// accounted for in the Node math where it normally appears in the conservation equation.
					else if (AFElementType.Flow == element.Type)
					{
						AFAttribute flowAttribute = element.Attributes[strBalanceValue];
						if (null != flowAttribute)
						{
							double dblValue = 0;
							bRet = GetValue(flowAttribute, this.afUOM, strReport + " Flow", out dblValue);
							if (bRet)
							{
								totalValue += dblValue;
							}
						}
						else
						{
							// Get the flows from the meter - this rule will average multiple flows
							// from multiple meters for a total imbalance across multiple flow measurements.
							int iMeasurementsUsed = 0;
							double meterTotal = 0;
							AFNamedCollectionList<AFBaseElement> measurements = this.CurrentCase.GetConnectedElements(element, AFPortType.Undirected);
							foreach(AFBaseElement measurement in measurements)
							{
								if (AFElementType.Measurement == measurement.Type)
								{
									this.CheckCancel(AFCaseAction.Run, true);

									flowAttribute = measurement.Attributes[strBalanceValue];
									if (null != flowAttribute)
									{
										double dblValue = 0;
										bRet = GetValue(flowAttribute, this.afUOM, strReport + " Flow '" + element.Name + "' Meter", out dblValue);
										if (bRet)
										{
											meterTotal += dblValue;
										}
										++iMeasurementsUsed;
									}
								}
							}

							// if more than one averge the flows across the number of measurements used.
							if (0 < iMeasurementsUsed)
							{
								// Readings from several meters on one flow are averaged, not
								// added. For example, meters reading 40 and 60 give 50.
								totalValue += meterTotal / iMeasurementsUsed;
							}
						}
					}
				}
				catch (System.Exception)
				{
					// Ignore the specific exception
					bRet = false;
				}
			}

            return bRet;
        }
        #endregion

        #endregion

        #region Private Members
        
        /// <summary>
        /// The defaults must be the same values used in the DefaultValue attributes and in the
        /// empty-config reset.
        /// </summary>
        internal const String strDefaultBalanceAttribute = "Volume";
		internal const String strDefaultImbalanceAttribute = "Volume Imbalance";
		internal const String strDefaultUOM = "US gal";
        
		private string strBalanceAttribute = Imbalance.strDefaultBalanceAttribute;
		private string strImbalanceAttribute = Imbalance.strDefaultImbalanceAttribute;
		private string strUOM = Imbalance.strDefaultUOM;
		private UOM afUOM;

        #endregion
    }
	
	#endregion // Imbalance Rule
}

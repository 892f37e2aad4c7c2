using System;
using System.Collections.Generic;
using System.Text;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using System.Globalization;


namespace OSIsoft.AF.Data
{
    /// <summary>
    /// Provides methods and properties for converting between Analysis Framework (Asset Model) variables and PI Data Archive tag identifiers in calculation and filter expressions.
    /// </summary>
    /// <exclude></exclude>
    public static class AFCalculation
    {

        private enum FilterParseState
        {
            Normal,
            InString,
            InVariable,
            InFunction
        }

        #region "Calculated Data Support"

        /// <summary>
        /// Calculates values for a specified calculation expression at the recorded values within a time range. The request is made to a PI Data Archive.
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="timeRange">Time range for which the evaluation is performed.</param>
        /// <returns>The calculated values for the specified calculation expression and time range</returns>
        public static AFValues CalculateAtRecordedValues(object target, string expression, AFTimeRange timeRange)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            PIServer server = target as PIServer;

            // convert the provided target (i.e., database, element, attribute, etc.) and use it to convert the variables in the filter expression to 
            // PIPoint names. Also determine the appropriate PI Data Archive for the filter if the server parameter is null and there is only one variable 
            // in the expression.
            string convertedExpression = ConvertExpressionToPIServer(target, ref server, expression);

            // if the server is still null, default the filter attempt to the default PI Data Archive
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            // The expression reaches the server with its variables already replaced by point names
            // or inlined constants.
            return server.CalculateAtRecordedValues(convertedExpression, timeRange);
        }

        /// <summary>
        /// Calculates a set of calculated data values (AFValues collection) for a calculation
        /// expression over an AFTimeRange at the given sample interval.  The request is made to a PI Data Archive.
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="timeRange">Time range for which the evaluation is performed.</param>
        /// <param name="sampleInterval">Time interval to be used when calculating.</param>
        /// <returns>A set of the calculated data values</returns>
        public static AFValues CalculateAtIntervals(object target, string expression, AFTimeRange timeRange, AFTimeSpan sampleInterval)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            PIServer server = target as PIServer;

            // convert the provided target (i.e., database, element, attribute, etc.) and use it to convert the variables in the filter expression to 
            // PIPoint names. Also determine the appropriate PI Data Archive for the filter if the server parameter is null and there is only one variable 
            // in the expression.
            string convertedExpression = ConvertExpressionToPIServer(target, ref server, expression);

            // if the server is still null, default the filter attempt to the default PI Data Archive
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            return server.CalculateAtIntervals(convertedExpression, timeRange, sampleInterval);
        }

        /// <summary>
        /// Calculates a set of calculated data values (AFValues collection) for a calculation
        /// expression at a list of times. The times must be ordered.
        /// The request is made to a PI Data Archive.
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="times">List of times requested.</param>
        /// <returns>A set of the calculated data values at the given times</returns>
        public static AFValues CalculateAtTimes(object target, string expression, IList<AFTime> times)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            bool ascending;
            // CalculateAtTimes rejects unordered times before any conversion or server call. Both
            // ascending and descending order pass.
            if (!AFData.IsTimeArrayMonotonic(times, out ascending))
                throw new ArgumentException(Properties.Resources.ERR_TIME_ARRAY_NOT_ORDERED);

            PIServer server = target as PIServer;

            // convert the provided target (i.e., database, element, attribute, etc.) and use it to convert the variables in the filter expression to 
            // PIPoint names. Also determine the appropriate PI Data Archive for the filter if the server parameter is null and there is only one variable 
            // in the expression.
            string convertedExpression = ConvertExpressionToPIServer(target, ref server, expression);

            // if the server is still null, default the filter attempt to the default PI Data Archive
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            return server.CalculateAtTimes(convertedExpression, times);
        }

        /// <summary>
        /// Calculates summary values (computed data from raw data values) that match the expression and time range criteria
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="timeRange">Time range for which the evaluation is performed.</param>
        /// <param name="summaryDuration">Time interval to be used in the calculations.</param>
        /// <param name="summaryType">An AFSummaryTypes enumeration value that describes the requested summaries to be returned.</param>
        /// <param name="calcBasis">An AFCalculationBasis enumeration value that determines how data is weighted during the calculation.</param>
        /// <param name="sampleType">An AFSampleType enumeration value that specifies how the sample will be taken.</param>
        /// <param name="sampleInterval">Time interval to be used when calculating Average, Minimum, or Maximum.</param>
        /// <param name="timeType">An AFTimestampCalculation enumeration value that specifies whether the timestamp should be the explicit time where the Minimum or Maximum occurred.</param>
        /// <returns>The summary values for each requested summary type</returns>
        public static IDictionary<AFSummaryTypes, AFValues> CalculateSummaries(object target, string expression, AFTimeRange timeRange, AFTimeSpan summaryDuration,
            AFSummaryTypes summaryType, AFCalculationBasis calcBasis, AFSampleType sampleType, AFTimeSpan sampleInterval, AFTimestampCalculation timeType)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            PIServer server = target as PIServer;

            // convert the provided target (i.e., database, element, attribute, etc.) and use it to convert the variables in the filter expression to 
            // PIPoint names. Also determine the appropriate PI Data Archive for the filter if the server parameter is null and there is only one variable 
            // in the expression.
            string convertedExpression = ConvertExpressionToPIServer(target, ref server, expression);

            // if the server is still null, default the filter attempt to the default PI Data Archive
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            return server.CalculateSummaries(convertedExpression, timeRange, summaryDuration, summaryType, calcBasis, sampleType, sampleInterval, timeType);
        }

        /// <summary>
        /// Returns the percentage [0-100] that the given expression is true.
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to evaluate.</param>
        /// <param name="timeRange">Time range for which the evaluation is performed.</param>
        /// <param name="calculationInterval">Sample interval size.</param>
        /// <param name="minimumSampleInterval">Minimum sample interval.</param>
        /// <param name="timeType">An AFTimestampCalculation enumeration value for the time stamp of the resulting values.</param>
        /// <param name="percentGood">Percent good of the results.</param>
        /// <returns>Result of the percent true calculation.</returns>
        public static AFValues PercentTrue(object target, string expression, AFTimeRange timeRange, AFTimeSpan calculationInterval, AFTimeSpan minimumSampleInterval, AFTimestampCalculation timeType, out AFValues percentGood)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            // The out parameter is set first so that it is already assigned when the conversion
            // throws.
            percentGood = null;
            PIServer server = target as PIServer;

            // convert the provided target (i.e., database, element, attribute, etc.) and use it to convert the variables in the filter expression to 
            // PIPoint names. Also determine the appropriate PI Data Archive for the filter if the server parameter is null and there is only one variable 
            // in the expression.
            string convertedExpression = ConvertExpressionToPIServer(target, ref server, expression);

            // if the server is still null, default the filter attempt to the default PI Data Archive
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            return server.CalculatePercentTrue(convertedExpression, timeRange, calculationInterval, minimumSampleInterval, timeType, out percentGood);
        }

        #endregion

        /// <summary>
        /// Convert the variables of an expression from one target to another.
        /// </summary>
        /// <param name="sourceTarget">Target at which to resolve variables.</param>
        /// <param name="destinationTarget">Target to which the variables are converted.</param>
        /// <param name="expression">Expression to convert.</param>
        /// <returns>Returns the converted expression.</returns>
        /// <exclude/>
        public static string ConvertExpressionTarget(object sourceTarget, object destinationTarget, string expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            return ConvertExpressionTargetInternal(sourceTarget, ref destinationTarget, expression, false, false);
        }

        /// <summary>
        /// Convert the variables of a filter expression from one target to another using data reference path evaluation.
        /// </summary>
        /// <param name="sourceTarget">Target at which to resolve variables.</param>
        /// <param name="destinationTarget">Target to which the variables are converted.</param>
        /// <param name="expression">Expression to convert.</param>
        /// <returns>Returns the converted expression.</returns>
        /// <exclude/>
        public static string ConvertFilterTarget(object sourceTarget, object destinationTarget, string expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            return ConvertExpressionTargetInternal(sourceTarget, ref destinationTarget, expression, true, false);
        }

        /// <summary>
        /// Determines the PIServer that the expression would be evaluated on using AFCalculation.ConvertExpressionToPIServer rules.
        /// </summary>
        /// <param name="target">Target at which to resolve variables.</param>
        /// <param name="expression">Expression to convert.</param>
        /// <returns>Returns the determined target on which the expression would be evaluated.</returns>
        /// <exclude/>
        public static AFObject DetermineEvaluationServer(object target, string expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            PIServer server = target as PIServer;
            // This runs the full conversion, with its lookups and exceptions, only to learn the
            // server; the converted text is thrown away.
            ConvertExpressionToPIServer(target, ref server, expression);
            if (server == null)
                server = PIServers.GetPIServers().DefaultPIServer;

            return server;
        }

        /// <summary>
        /// Convert the variables of an expression to PI point syntax on a PI Data Archive.
        /// </summary>
        /// <param name="sourceTarget">Target at which to resolve variables.</param>
        /// <param name="server">Updated to the determined server if the determination succeeds.</param>
        /// <param name="expression">Expression to convert.</param>
        /// <returns>Returns the converted expression.</returns>
        private static string ConvertExpressionToPIServer(object sourceTarget, ref PIServer server,
                                                                  string expression)
        {
            // The server goes through an object so the shared converter can return any target
            // type. Only a server result is copied back, and a null result keeps the caller's
            // value.
            System.Object tempObject = server;
            string converted = ConvertExpressionTargetInternal(sourceTarget, ref tempObject, expression, false, true);

            PIServer pi = tempObject as PIServer;
            if (pi != null) 
                server = pi;

            return converted;
        }

        /// <summary>
        /// Convert from one target to another using the AF naming conventions.  Or, if useDataReferenceSyntax is true, convert the tag by way of AF syntax.
        /// </summary>
        /// <param name="sourceTarget">Target at which to resolve variables.</param>
        /// <param name="destinationTarget">Update the destinationTarget to be the determined server if the parameter is null
        /// and autoDeterminePIServer is true.</param>
        /// <param name="expression">Expression to convert.</param>
        /// <param name="useDataReferenceSyntax">If true, then use data reference path evaluation.</param>
        /// <returns>A converted expression.</returns>
        /// <param name="autoDeterminePIServer">True indicates to auto-detect the destinationTarget (PIServer).</param>
        /// <exclude/>
        private static string ConvertExpressionTargetInternal(object sourceTarget, ref Object destinationTarget, 
                                                                    string expression, bool useDataReferenceSyntax,
                                                                    bool autoDeterminePIServer)
        {
            // Check if the string contains a character that would indicate if something that needs conversion.
            // This avoids an expensive parse operation for when we clearly don't need to do any conversion.
            if (expression.IndexOf('\'') < 0)
                return expression;

            // create a string to store the converted expression
            StringBuilder convertedFilter = new StringBuilder(expression.Length);

            // create a buffer for the intermediate conversion
            StringBuilder buffer = new StringBuilder();

            // The scan has four states: Normal copies text as it is; InString copies a
            // double-quoted literal; InVariable collects the name between apostrophes; InFunction
            // collects a lowercase word to decide whether the next variable must be a point.
            FilterParseState state = FilterParseState.Normal;

            // determine if a variable is required or not. This is needed because the time clause of a calculation filter expression
            // does not contain a variable. This is required for several PI Data Archive built-in function like "DigText".
            bool isVariableRequired = false;

            string expr = expression;
            for (int i=0; i < expr.Length; i++)
            {
                char c = expr[i];
                switch (state)
                {
                    case FilterParseState.InVariable:
                        if (c == '\'')
                        {
                            // Only a closing quote ends a variable, so a name cannot contain an
                            // apostrophe; the converted text replaces the whole quoted span,
                            // quotes included, because the converter adds its own quotes or double
                            // quotes or returns a bare number.
                            convertedFilter.Append(ConvertVariable(sourceTarget, ref destinationTarget, buffer.ToString(), isVariableRequired,
                                useDataReferenceSyntax, ref autoDeterminePIServer));
                            state = FilterParseState.Normal;
                            // The function-name flag applies only to the first quoted variable
                            // after the name; a second quoted argument of the same call is again
                            // treated as optional and may be kept as a time string.
                            isVariableRequired = false;
                        }
                        else
                            buffer.Append(c);
                        break;
                    case FilterParseState.InString:
                        // Double-quoted literals are copied through untouched, so an apostrophe
                        // inside them never starts a variable.
                        if (c == '"')
                            state = FilterParseState.Normal;
                        convertedFilter.Append(c);
                        break;
                    case FilterParseState.Normal:
                        // A letter seen while in Normal state starts a function-name scan; digits
                        // and symbols are copied as they are and never start one.
                        if (c == '"')
                        {
                            state = FilterParseState.InString;
                            convertedFilter.Append(c);
                        }
                        else if (c == '\'')
                        {
                            // The buffer is shared between the function-name scan and the variable
                            // scan, so it has to be cleared at the start of each variable.
                            buffer.Clear();
                            state = FilterParseState.InVariable;
                        }
                        else if (Char.IsLetter(c))
                        {
                            state = FilterParseState.InFunction;
                            buffer.Clear();
                            buffer.Append(Char.ToLowerInvariant(c));
                            convertedFilter.Append(c);
                        }
                        else
                            convertedFilter.Append(c);
                        break;
                    case FilterParseState.InFunction:
                        // Any whitespace or punctuation ends the name, so "DigText('x')" yields
                        // "digtext" and "TagVal ('x')" yields "tagval". An apostrophe is itself
                        // punctuation, so "abc'x'" closes the name on the apostrophe and copies it
                        // out, and the text after it is not read as a variable.
                        if (Char.IsWhiteSpace(c) || Char.IsPunctuation(c) || (c == '('))
                        {
                            // The flag stays set until the next variable is converted or the next
                            // name is scanned, so a name such as "total" followed by a quoted
                            // value still forces that value through point resolution instead of
                            // time parsing.
                            isVariableRequired = IsVariableRequired(buffer.ToString().Trim());
                            state = FilterParseState.Normal;
                            convertedFilter.Append(c);
                        }
                        else
                        {
                            buffer.Append(Char.ToLowerInvariant(c));
                            convertedFilter.Append(c);
                        }
                        break;
                }
            }
            // An unclosed string, an unclosed variable, or an expression that ends while a name is
            // still being scanned all end in a state other than Normal and are rejected. Even
            // "abs" with nothing after it fails this way, though such input returns early when it
            // holds no apostrophe.
            if (state != FilterParseState.Normal)
                throw new InvalidOperationException(OSIsoft.AF.Properties.Resources.ERR_EXPRESSION_Invalid);

            return convertedFilter.ToString();
        }

        /// <summary>
        /// Simple check to determine if the function will require a variable.
        /// </summary>
        private static bool IsVariableRequired(string function)
        {
            // Names arrive lowercased by the caller, so the cases here must stay in lowercase.
            switch (function)
            {
                case "delay":
                case "eventcount":
                case "impulse":
                case "medianfit":
                case "total":
                case "stdev":
                case "range":
                case "arma":
                case "pctgood":
                case "prevval":
                case "digtext":
                case "stateno":
                case "prevevent":
                case "nextval":
                case "nextevent":
                    return true;
                // "tagnum" must be tested before the "tag" prefix rule below, which would
                // otherwise return true for it.
                case "tagnum":
                    return false;
            }

            // Ordinal prefix matching also catches any longer name with these prefixes, e.g.
            // "timeeq" or "tagmean".
            if (function.StartsWith("find", StringComparison.Ordinal) ||
                function.StartsWith("tag", StringComparison.Ordinal) ||
                function.StartsWith("alm", StringComparison.Ordinal) ||
                function.StartsWith("time", StringComparison.Ordinal))
                return true;
            
            return false;
        }

        private static string ConvertVariable(object sourceTarget, ref Object destinationTarget, string variable,
            bool variableRequired, bool useDataReferenceSyntax, ref bool autoDeterminePIServer)
        {
            // First test for time-related strings to avoid exceptions thrown from the parse functions.

            // Otherwise: stage the rules: 
            //      1) If source and destination are the same server, return the variable unchanged
            //      2) If the variable is a single ".", attempt to use elemental attribute data reference
            //      3) Try to find the attribute relative to the source - path syntax, element templates, attribute templates, wildcards, ...
            //      4) If the attribute exists, use its PI point
            //      5) If the PI point belongs to a server different from the server of the destination, throw an exception
            //      6) If the attribute has a non-default UOM, throw an exception
            //      7) If the attribute has a data reference, throw an exception
            //      8) If the destination is a server, return the PI point name
            //      9) If the destination is an object, return the attribute path

            PIServer server;

            // Variables that parse as a time are returned unchanged
            AFTime temp;
            // A quoted value that parses as a time in the invariant culture, such as '*-1h', is
            // copied back unchanged unless the preceding function needs a point. This runs before
            // any attribute lookup, so a point or attribute whose name parses as a time is never
            // resolved outside such functions.
            if (!variableRequired && !String.IsNullOrEmpty(variable) && AFTime.TryParse(variable, CultureInfo.InvariantCulture, out temp))
                return "'" + variable + "'";

            // Was this used because the source was also a server (like PIServers().DefaultPIServer)?
            server = sourceTarget as PIServer;
            AFObject afObject = sourceTarget as AFObject;
            PIPoint point = sourceTarget as PIPoint;
            AFAttribute attribute = sourceTarget as AFAttribute;

            // If no destination was specified, use the source server
            if (destinationTarget == null && server != null && autoDeterminePIServer)
            {
                destinationTarget = server;
                autoDeterminePIServer = false;
            }

            // Rule (1) if source and destination are the same server, avoid all the extra parsing
            if ((server != null) && (destinationTarget as PIServer == server) && !variable.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                autoDeterminePIServer = false;
                return "'" + variable + "'";
            }

            // Rule (2) source is attribute but element is null, only a '.' is a valid wildcard
            if ((destinationTarget != null) && (destinationTarget is PIServer) && (attribute != null) && (attribute.Element == null) && !variable.StartsWith("\\", StringComparison.OrdinalIgnoreCase))
            {
                autoDeterminePIServer = false;
                return ((0 == StringComparer.Ordinal.Compare(variable, @".")) ? "'" + attribute?.DataReference?.PIPoint?.Name + "'" : "'" + variable + "'");
            }

            // Rule (3) if the source is a PI point on the destination server, '.' refers to that point
            if (point != null) 
            {
                // With no destination yet, '.' picks the point's own server as the destination.
                if (destinationTarget == null || point.Server == (destinationTarget as PIServer))
                {
                    // If the variable is just ".", get the PI point name
                    if (0 == StringComparer.Ordinal.Compare(variable, @"."))
                    {
                        autoDeterminePIServer = false;
                        destinationTarget = point.Server;
                        return "'" + point.Name + "'";
                    }
                }
            }

            object testObject = null;

            // Test building using the data reference path evaluator if this is on the element
            if (useDataReferenceSyntax && attribute != null)
                testObject = attribute.GetAttributeUsingDataReferencePathEvaluation(variable);
            else // use AF built-in to handle '.' on attributes and strange slashes
                testObject = AFAttribute.FindAttribute(variable, afObject);

            AFAttribute temp_attribute = testObject as AFAttribute;

            // If we were able to find an attribute, try to use the PI Point on that attribute
            PIPoint our_point = (temp_attribute != null) ? temp_attribute.PIPoint : testObject as PIPoint;

            // Without a source server, the first variable that resolves to a point fixes the
            // evaluation server, so the order of variables in the expression decides the server.
            if (destinationTarget == null && autoDeterminePIServer)
            {
                var tempServer = sourceTarget as PIServer;
                if (tempServer != null)
                {
                    destinationTarget = tempServer;
                    autoDeterminePIServer = false;
                }
                else if (our_point != null)
                {
                    // If we didn't create a destination target, default to the server of the attribute with PIPoint
                    // It is safe to do this since the source target may not always be an attribute, but the destination
                    // is required to be a server if we choose to use the PI point name.
                    destinationTarget = our_point.Server;
                    autoDeterminePIServer = false;
                }
            }

            // If we were able to find a PIPoint and we're expecting to return a PI point name, try it
            if (our_point != null && destinationTarget is PIServer) 
            {
                // Match attribute-swap rules on servers
                var tempServer = destinationTarget as PIServer;
                if (tempServer != null)
                {
                    var tempPIServer = our_point.Server;
                    if (tempPIServer != tempServer)
                    { // different servers
                        // Detection is turned off by the first variable that fixes the server, so
                        // a later variable on another server ends up in the throw branch.
                        if (autoDeterminePIServer)
                        { // if we're not sure, swap to the detected one
                            destinationTarget = our_point.Server;
                            autoDeterminePIServer = false;
                            // fall through since source and target are now same
                        }
                        else
                        { // both >must< be the same, or we're resolving a filter path, throw
                            throw new InvalidOperationException(Properties.Resources.ERR_EXPRESSION_MultiplePIServersNotSupported);
                        }
                    }
                }

                if (temp_attribute != null)
                {
                    // we don't store UOM in the PI point, throw rather then silently return data with no UOM
                    if ((temp_attribute.DefaultUOM != null) && (temp_attribute.DataReference.UOM != null) && (temp_attribute.DefaultUOM != temp_attribute.DataReference.UOM))
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_EXPRESSION_UomNotSupported, variable));

                    // Can only build this way for PI Points (not buffered, history recovery, PO's, or Calculated).
                    // User time methods could be allowed technically from the filter expression, but no calcs are possible.
                    if (!PIPoint.IsSimplePIPoint(temp_attribute.ConfigString))
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_EXPRESSION_ComplexPIPointNotSupported, variable));
                }

                // if the destination is a server, return the PI point name
                if (destinationTarget is PIServer)
                {
                    autoDeterminePIServer = false;

                    // return the PI point name
                    return "'" + our_point.Name + "'";
                }
                else if (destinationTarget is AFObject && temp_attribute != null)
                {
                    if (useDataReferenceSyntax)
                        return "'" + temp_attribute.GetAttributePathUsingDataReferencePathEvaluation(destinationTarget as AFObject) + "'";
                    else
                        return "'" + temp_attribute.GetPath(destinationTarget as AFObject) + "'";
                }
                else if ((destinationTarget == null) && !autoDeterminePIServer)
                {
                    // A destination can be null here only when detection was off from the start,
                    // as for ConvertExpressionTarget with a null destination. The attribute is
                    // then written with its full path.
                    return "'" + temp_attribute.GetPath() + "'";
                }
            }

            //
            // Handle general cases that can't be resolved
            //
            if (temp_attribute != null)
            {
                // if the destination is an object, return the attribute path
                if ((!(destinationTarget is PIServer)) && !autoDeterminePIServer)
                {
                    if (destinationTarget != null)
                    {
                        // AFAttribute.GetPath will fall back to AFPath relative naming if there is no
                        // relative path possible via attribute naming.
                        if (useDataReferenceSyntax)
                            return "'" + temp_attribute.GetAttributePathUsingDataReferencePathEvaluation(destinationTarget as AFObject) + "'";
                        else
                            return "'" + temp_attribute.GetPath(destinationTarget as AFObject) + "'";
                    }
                    else
                    {
                        return "'" + temp_attribute.GetPath() + "'";
                    }
                }

                // Data references without a PI point cannot be evaluated in an expression
                if (temp_attribute.DataReferencePlugIn != null && our_point == null)
                {
                    // An attribute with a data reference but no point has no name the archive can
                    // read, so it is rejected rather than replaced by a value.
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_EXPRESSION_DataReferenceNotSupported, variable));
                }

                // We're computing, so replace the attribute with its current value
                AFValue value = temp_attribute.GetValue();
                if (value.IsGood)
                {
                    // Strings and enumeration names become double-quoted literals with no
                    // escaping. Other values are formatted in the invariant culture, so 3.5 is
                    // written "3.5" and never "3,5".
                    object realValue = value.Value;
                    if (realValue is string)
                        return "\"" + realValue.ToString() + "\"";
                    if (realValue is AFEnumerationValue)
                        return "\"" + ((AFEnumerationValue)realValue).Name + "\"";
                    // Allow all other cases to fall to the convert statement
                    return Convert.ToString(realValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_EXPRESSION_BadValueNotSupported, variable));
                }
            }

            // Anything that did not resolve to an attribute or point is rejected, including a "."
            // when the source is neither a point nor an attribute.
            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_EXPRESSION_VariableNotRecognized, variable));
        }

    }
}

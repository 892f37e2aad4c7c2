using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Reads and writes the Rollup search statement, the path (relative to the analysis target)
    /// whose matching attributes the rule aggregates:
    /// <c>Elements[@Template=T;@Category=C]|Attributes[@Name=N;@Category=A]</c> for the attributes
    /// of the child elements, <c>|Attributes[...]</c> for the target's own attributes; a bare name
    /// after '|' is the attribute name filter, and <c>Attributes[...]|Attributes[...]</c> reaches
    /// nested attributes.
    /// </summary>
    internal sealed class ANRollupExpressionBuilder
    {
        private const string ElementsToken = "Elements";
        private const string AttributesToken = "Attributes";

        private ANRollupExpressionConfiguration _configuration;

        /// <param name="expression">The statement to read; null or empty gives an empty configuration.</param>
        /// <param name="functionName">The function the configuration is for, or null.</param>
        public ANRollupExpressionBuilder(string expression, string functionName)
        {
            _configuration = Parse(expression ?? string.Empty);
            _configuration.FunctionName = functionName;
        }

        public ANRollupExpressionBuilder(ANRollupExpressionConfiguration configuration)
        {
            _configuration = configuration;
        }

        public ANRollupExpressionConfiguration GetConfiguration() => _configuration;

        /// <summary>
        /// The statement for the configuration.
        /// </summary>
        public string GetExpression()
        {
            string elements = _configuration.RollupFromChildrenAttributes
                ? ElementsToken + "[" + Filters(("@Template", _configuration.ElementTemplate), ("@Category", _configuration.ElementCategory), ("@Name", "*")) + "]"
                : string.Empty;
            string attributes = AttributesToken + "[" + Filters(("@Name", string.IsNullOrEmpty(_configuration.AttributeNameFilter) ? "*" : _configuration.AttributeNameFilter), ("@Category", _configuration.AttributeCategory)) + "]";
            return elements + "|" + (_configuration.RollupFromNestedAttributes ? AttributesToken + "[@Name=*]|" : string.Empty) + attributes;
        }

        private static string Filters(params (string Name, string Value)[] filters)
        {
            // The name filter is written only when no other filter of the collection is given.
            var given = filters.Where(f => !string.IsNullOrEmpty(f.Value)).ToList();
            if (given.Count > 1)
            {
                given = given.Where(f => !(f.Name == "@Name" && f.Value == "*")).ToList();
            }
            return string.Join(";", given.Select(f => f.Name + "=" + f.Value));
        }

        private static ANRollupExpressionConfiguration Parse(string expression)
        {
            var configuration = new ANRollupExpressionConfiguration();
            string[] parts = expression.Split('|');
            if (parts.Length > 1 && parts[0].StartsWith(ElementsToken, StringComparison.OrdinalIgnoreCase))
            {
                configuration.RollupFromChildrenAttributes = true;
                var elementFilters = ReadFilters(parts[0]);
                configuration.ElementTemplate = elementFilters.TryGetValue("@Template", out var template) ? template : null;
                configuration.ElementCategory = elementFilters.TryGetValue("@Category", out var category) ? category : null;
            }

            string attributePart = parts.Length > 1 ? parts[parts.Length - 1] : parts[0];
            configuration.RollupFromNestedAttributes = parts.Skip(1).Count() > 1;
            if (attributePart.StartsWith(AttributesToken + "[", StringComparison.OrdinalIgnoreCase))
            {
                var attributeFilters = ReadFilters(attributePart);
                configuration.AttributeNameFilter = attributeFilters.TryGetValue("@Name", out var name) ? name : null;
                configuration.AttributeCategory = attributeFilters.TryGetValue("@Category", out var category) ? category : null;
            }
            else
            {
                configuration.AttributeNameFilter = attributePart.Length == 0 ? null : attributePart;
            }
            return configuration;
        }

        private static Dictionary<string, string> ReadFilters(string token)
        {
            var filters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int open = token.IndexOf('[');
            int close = token.LastIndexOf(']');
            if (open < 0 || close < open)
            {
                return filters;
            }
            foreach (string filter in token.Substring(open + 1, close - open - 1).Split(';'))
            {
                int equals = filter.IndexOf('=');
                if (equals > 0)
                {
                    filters[filter.Substring(0, equals).Trim()] = filter.Substring(equals + 1).Trim();
                }
            }
            return filters;
        }
    }
}

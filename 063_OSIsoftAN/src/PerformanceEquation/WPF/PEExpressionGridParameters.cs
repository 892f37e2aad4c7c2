using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    /// <summary>
    /// This class encapsulates all the configurable parameters of the PEExpressionGrid
    /// </summary>
    public class PEExpressionGridParameters
    {
        /// <summary>
        /// Constructor for the Parameters class. <see cref="ExpressionGroupDefinitions"/> and
        /// <see cref="SupportedSeverities"/> have a default value of an empty <see cref="IEnumerable{T}"/>.
        /// </summary>
        public PEExpressionGridParameters()
        {
            // Both sequences start empty rather than null, so a caller that never calls
            // WithGroupDefinitions or the sequence overload of WithSeverity can enumerate them
            // without a null check.
            ExpressionGroupDefinitions = Enumerable.Empty<PEExpressionGroupDefinition>();
            SupportedSeverities = Enumerable.Empty<string>();
        }
        /// <summary>
        /// Gets the expression group definitions.
        /// </summary>
        public IEnumerable<PEExpressionGroupDefinition> ExpressionGroupDefinitions { get; private set; }

        /// <summary>
        /// Determines whether the severity is supported.
        /// </summary>
        /// <value><c>true</c> if severity is supported; otherwise, <c>false</c>.</value>
        public bool IsSeveritySupported { get; private set; }

        /// <summary>
        /// Gets the supported severities.
        /// </summary>
        /// <value>
        /// The supported severities.
        /// </value>
        public IEnumerable<string> SupportedSeverities { get; private set; }

        /// <summary>
        /// Gets the default severity.
        /// </summary>
        /// <value>
        /// The default severity.
        /// </value>
        public string DefaultSeverity { get; private set; }

        /// <summary>
        /// This parameter determines the new value to be set to LegacyTimeTrueValue when the 'Reset to Factory Default' is chosen.
        /// </summary>
        public double LegacyTimeTrueValue { get; private set; }


        /// <summary>
        /// This parameter supports backward compatibility with legacy elements using the pre_existing_true variable.
        /// </summary>
        public string LegacyTimeTrueVariable { get; private set; }

        /// <summary>
        /// Overrides the default event frame template to be used for the new event frame templates (virtual and observable).
        /// </summary>
        public string EventFrameTemplateID { get; private set; }

        /// <summary>
        /// Sets the legacy time true variable to the specified value. 
        /// This is to support legacy behavior 
        /// for backward compatibility during export.
        /// </summary>        
        /// <param name="legacyTimeTrueVariable">True variable to be set.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithLegacyTimeTrueVariable(string legacyTimeTrueVariable)
        {
            // Each With method stores its argument as given and returns this same instance, so
            // calls can be chained; a later call with the same setter overwrites the earlier
            // value.
            LegacyTimeTrueVariable = legacyTimeTrueVariable;
            return this;
        }


        /// <summary>
        /// Sets the event frame template ID to the specified value to support converting legacy elements.
        /// </summary>
        /// <param name="eventFrameTemplateID">Event frame template ID to be set.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithEventFrameTemplateID(string eventFrameTemplateID)
        {
            EventFrameTemplateID = eventFrameTemplateID;
            return this;
        }

        /// <summary>
        /// Withes the expression group definitions.
        /// </summary>
        /// <param name="groupDefinitions">The group definitions.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithGroupDefinitions(IEnumerable<PEExpressionGroupDefinition> groupDefinitions)
        {
            // The sequence is stored without copying or checking, so passing null here replaces
            // the empty default with null.
            ExpressionGroupDefinitions = groupDefinitions;
            return this;
        }

        /// <summary>
        /// Withes the severity.
        /// </summary>
        /// <param name="isSeveritySupported">if set to <c>true</c> [is severity supported].</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithSeverity(bool isSeveritySupported)
        {
            // The three WithSeverity overloads are picked by argument type (bool, sequence of
            // strings or string), and each sets only its own property.
            IsSeveritySupported = isSeveritySupported;
            return this;
        }

        /// <summary>
        /// Withes the severity.
        /// </summary>
        /// <param name="supportedSeverities">The supported severities.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithSeverity(IEnumerable<string> supportedSeverities)
        {
            // Nothing here checks that DefaultSeverity is one of SupportedSeverities, or that
            // IsSeveritySupported is set when severities are given.
            SupportedSeverities = supportedSeverities;
            return this;
        }

        /// <summary>
        /// Withes the severity.
        /// </summary>
        /// <param name="defaultSeverity">The default severity.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithSeverity(string defaultSeverity)
        {
            DefaultSeverity = defaultSeverity;
            return this;
        }

        /// <summary>
        /// Sets the default for LegacyTimeTrueValue to the specified value.
        /// When Settings are reset to factory 
        /// defaults or Constants card table is cleared, the value will be set
        /// to this same value.
        /// </summary>
        /// <param name="legacyTimeTrueValue">True variable to be set.</param>
        /// <returns>Parameters instance.</returns>
        public PEExpressionGridParameters WithLegacyTimeTrue(double legacyTimeTrueValue)
        {
            // A value left unset stays at the double default of 0.
            LegacyTimeTrueValue = legacyTimeTrueValue;
            return this;
        }
    }
}

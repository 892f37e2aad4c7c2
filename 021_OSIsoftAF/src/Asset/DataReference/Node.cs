using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// All nodes in a parsed StringBuilder string extend this class.
    /// </summary>
    abstract class Node
    {
        /// <summary>
        /// Evaluate the node (execute the node).
        /// </summary>
        /// <param name="evalState">The state of the evaluation up until this point.</param>
        /// <param name="hasError">Whether or not there are errors in the nodes.</param>
        /// <returns>The value of the evaluated node.</returns>
        public abstract object Evaluate( EvaluationState evalState, out bool hasError );

        /// <summary>
        /// A list of references this StringBuilder string depends upon.
        /// </summary>
        /// <returns></returns>
        public abstract IEnumerable<string> GetInputs();

        /// <summary>
        /// Convert a node back into a StringBuilder string.
        /// </summary>
        /// <returns>A StringBuilder string.</returns>
        public abstract void AppendConfiguration( StringBuilder sb, bool writeConfiguration );

        /// <summary>
        /// Execute this node.
        /// </summary>
        /// <param name="evalState">The state of the evaluation up until this point.</param>
        /// <returns>The value of this node.</returns>
        public object Evaluate(EvaluationState evalState)
        {
            // Convenience form for callers that ignore the error flag.
            bool hasError;
            return this.Evaluate(evalState, out hasError);
        }
      
        /// <summary>
        /// Convert this Node into a configuration value string (suitable for passing to GetConfigurationValue)
        /// </summary>
        /// <returns>a configuration value string representing this expression.</returns>
        public String ToConfigurationValueString()
        {
            // Passing false writes the value form for GetConfigurationValue; ToString passes true
            // for the configuration form.
            StringBuilder sb = new StringBuilder();
            this.AppendConfiguration(sb, false);
            return sb.ToString();
        }

        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            this.AppendConfiguration(sb, true);
            return sb.ToString();
        }
    }
}

/*
 * A list of attribute variables with filters by kind, a readiness check and merge helpers. The
 * Get… filters and Clone build new lists that hold the same variable objects, so a change made to
 * a variable through a filtered list also shows in this one. Merge folds variables from another
 * set into this one, turning an input and an output bound to the same attribute or template into a
 * single intermediate. MergeOutputs then demotes any output whose attribute is missing from a
 * given attribute list. The attribute-list builders turn the input and output variables into
 * AFAttributeList instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Analysis
{
    [Serializable]
    public sealed class AFAttributeVariables : List<AFAttributeVariable>
    {
        /// <summary>
        /// Required and optional inputs both qualify, and the result keeps this list's order.
        /// </summary>
        public AFAttributeVariables GetInputs()
        {
            AFAttributeVariables inputVariables = new AFAttributeVariables();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsInput)
                {
                    inputVariables.Add(variable);
                }
            }
            return inputVariables;
        }

        public AFAttributeVariables GetRequiredInputs()
        {
            AFAttributeVariables requiredInputVariables = new AFAttributeVariables();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsRequired)
                {
                    requiredInputVariables.Add(variable);
                }
            }
            return requiredInputVariables;
        }

        public AFAttributeVariables GetOptionalInputs()
        {
            AFAttributeVariables optionalInputVariables = new AFAttributeVariables();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsOptional)
                {
                    optionalInputVariables.Add(variable);
                }
            }
            return optionalInputVariables;
        }

        public AFAttributeVariables GetOutputs()
        {
            AFAttributeVariables outputVariables = new AFAttributeVariables();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsOutput)
                {
                    outputVariables.Add(variable);
                }
            }
            return outputVariables;
        }

        /// <summary>
        /// Picks up variables made intermediate by CombineVariables or by MergeOutputs.
        /// </summary>
        public AFAttributeVariables GetIntermediates()
        {
            AFAttributeVariables intermediateVariables = new AFAttributeVariables();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsIntermediate)
                {
                    intermediateVariables.Add(variable);
                }
            }
            return intermediateVariables;
        }

        /// <summary>
        /// Only required inputs are checked, so optional inputs, outputs and an empty list never
        /// make this false.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                foreach (AFAttributeVariable variable in this)
                {
                    if (variable.IsRequired && !variable.IsConfigured)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Inputs bound only to an attribute template are skipped because they have no attribute to
        /// add.
        /// </summary>
        internal AFAttributeList GetInputAttributeList()
        {
            AFAttributeList inputList = new AFAttributeList();
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsInput && variable.Attribute != null)
                {
                    inputList.Add(variable.Attribute);
                }
            }
            return inputList;
        }

        internal AFAttributeList GetOutputAttributeList()
        {
            AFAttributeList outputList = new AFAttributeList();
            // Loops over a shallow copy: the same variable objects are read, but through a
            // separate list.
            AFAttributeVariables clone = Clone();
            foreach (AFAttributeVariable variable in clone)
            {
                if (variable.IsOutput && variable.IsConfigured)
                {
                    outputList.Add(variable.Attribute);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Shallow copy, meaning a new list with the same variable references in the same order.
        /// </summary>
        internal AFAttributeVariables Clone()
        {
            AFAttributeVariables variables = new AFAttributeVariables();
            foreach (AFAttributeVariable avar in this)
            {
                variables.Add(avar);
            }
            return variables;
        }

        /// <summary>
        /// Replaces at most the first variable whose Name matches under CompareTo, ignoring case,
        /// and then appends the new one at the end, so the replacement does not keep the old
        /// position.
        /// </summary>
        internal void AddOrReplace(AFAttributeVariable attributeVariable)
        {
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.CompareTo(attributeVariable) == 0)
                {
                    Remove(variable);
                    // Leaving the loop right after Remove stops enumeration of a list that has
                    // just changed, which List would reject on the next step.
                    break;
                }
            }
            Add(attributeVariable);
        }

        /// <summary>
        /// The variable name and the bound attribute's Name are both compared ordinally, ignoring
        /// case; variables bound only to templates never match, and the first match wins.
        /// </summary>
        internal bool TryGetAttribute(string name, string mappedName, out AFAttribute attribute)
        {
            foreach (AFAttributeVariable variable in this)
            {
                if (string.Equals(variable.Name, name, System.StringComparison.OrdinalIgnoreCase) && 
                    variable.Attribute != null && string.Equals(variable.Attribute.Name, mappedName, System.StringComparison.OrdinalIgnoreCase))
                {
                    attribute = variable.Attribute;
                    return true;
                }
            }
            attribute = null;
            return false;
        }

        /// <summary>
        /// Same lookup as TryGetAttribute, but compared against the bound template's Name.
        /// </summary>
        internal bool TryGetAttributeTemplate(string name, string mappedName, out AFAttributeTemplate attributeTemplate)
        {
            foreach (AFAttributeVariable variable in this)
            {
                if (string.Equals(variable.Name, name, System.StringComparison.OrdinalIgnoreCase) &&
                    variable.AttributeTemplate != null && string.Equals(variable.AttributeTemplate.Name, mappedName, System.StringComparison.OrdinalIgnoreCase))
                {
                    attributeTemplate = variable.AttributeTemplate;
                    return true;
                }
            }
            attributeTemplate = null;
            return false;
        }

        internal void Merge(AFAttributeVariables variables)
        {
            foreach (AFAttributeVariable variable in variables)
            {
                Merge(variable);
            }
        }

        /// <summary>
        /// An existing variable matches when it binds the same attribute and the same template,
        /// compared with ==, and has a different kind. The first match absorbs the new variable
        /// through CombineVariables and the new one is not added. Same-kind and unmatched variables
        /// are appended as they are.
        /// </summary>
        internal void Merge(AFAttributeVariable variable)
        {
            foreach (AFAttributeVariable existingVariable in this)
            {
                if (existingVariable.Attribute == variable.Attribute && existingVariable.AttributeTemplate == variable.AttributeTemplate
                    && existingVariable.VariableType != variable.VariableType)
                {
                    existingVariable.CombineVariables(variable);
                    return;
                }
            }
            Add(variable);
        }

        /// <summary>
        /// Each output whose attribute is not contained in the given list is turned into an
        /// intermediate; inputs and intermediates are left as they are.
        /// </summary>
        internal void MergeOutputs(AFAttributeList outputs)
        {
            foreach (AFAttributeVariable variable in this)
            {
                if (variable.IsOutput && !outputs.Contains(variable.Attribute))
                {
                    variable.VariableType = AFAttributeVariableType.Intermediate;
                }
            }
        }
    }
}

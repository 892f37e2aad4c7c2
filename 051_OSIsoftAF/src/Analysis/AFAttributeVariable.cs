/*
 * Holds one named analysis variable bound to either an attribute or an attribute template,
 * together with the list of analysis rule variable maps that refer to it. Its kind (required
 * input, optional input, output or intermediate) drives the Is… properties. IsConfigured and
 * IsDynamic check whether the bound object has an owning element or element template. MapAttribute
 * resolves a relative path against an element or element template, passes that path to every rule
 * in the map list, and then rebinds the variable. CombineVariables folds an input and an output
 * over the same object into one intermediate variable that carries both rules' maps.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Analysis
{
    [Serializable]
    public sealed class AFAttributeVariable : IComparable, IComparable<AFAttributeVariable>, IEquatable<AFAttributeVariable>
    {
        /// <summary>
        /// Starts the map list with a single entry that ties this variable's name and kind to the
        /// given rule; CombineVariables can later append the maps of other variables.
        /// </summary>
        public AFAttributeVariable(string name, string mappedName, AFAttributeVariableType variableType, AFAttribute attribute, AFAnalysisRule analysisRule)
        {
            _name = name;
            _mappedName = mappedName;
            _attributeOrTemplate = attribute;
            _variableType = variableType;
            _arVariableMaps = new List<AFAttributeVariableMap>();
            _arVariableMaps.Add(new AFAttributeVariableMap(name, variableType, analysisRule));
        }
        /// <summary>
        /// Same as the attribute overload but binds a template, so Attribute reads null because the
        /// shared field does not hold an AFAttribute.
        /// </summary>
        public AFAttributeVariable(string name, string mappedName, AFAttributeVariableType variableType, AFAttributeTemplate attributeTemplate, AFAnalysisRule analysisRule)
        {
            _name = name;
            _mappedName = mappedName;
            _attributeOrTemplate = attributeTemplate;
            _variableType = variableType;
            _arVariableMaps = new List<AFAttributeVariableMap>();
            _arVariableMaps.Add(new AFAttributeVariableMap(name, variableType, analysisRule));
        }

        /// <summary>
        /// Both getters cast the one shared field with as, so at most one of Attribute and
        /// AttributeTemplate is non-null at a time.
        /// </summary>
        public AFAttribute Attribute
        {
            get { return _attributeOrTemplate as AFAttribute; }
        }
        public AFAttributeTemplate AttributeTemplate
        {
            get { return _attributeOrTemplate as AFAttributeTemplate; }
        }

        public bool IsConfigured
        {
            get 
            {
                // Because && binds tighter than ||, this is false when nothing is bound, or when
                // an input is bound to an attribute with no Element or to a template with no
                // ElementTemplate; an output or intermediate bound that way still counts as
                // configured.
                if (Attribute == null && AttributeTemplate == null ||
                   (Attribute != null && Attribute.Element == null && IsInput) || 
                   (AttributeTemplate != null && AttributeTemplate.ElementTemplate == null && IsInput))
                {
                    return false;
                }
                return true;
            }
        }

        public bool IsRequired
        {
            get
            {
                if (this._variableType == AFAttributeVariableType.RequiredInput)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsOptional
        {
            get
            {
                if (this._variableType == AFAttributeVariableType.OptionalInput)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsDynamic
        {
            get
            {
                // True when the bound attribute has no owning element or the bound template has no
                // element template; false when nothing is bound at all.
                if ((Attribute != null && Attribute.Element == null) || 
                    (AttributeTemplate != null && AttributeTemplate.ElementTemplate == null))
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsInput
        {
            get 
            {
                if(this._variableType == AFAttributeVariableType.RequiredInput ||
                   this._variableType == AFAttributeVariableType.OptionalInput)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsOutput
        {
            get 
            {
                if (this._variableType == AFAttributeVariableType.Output)
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsIntermediate
        {
            get 
            {
                if (this._variableType == AFAttributeVariableType.Intermediate)
                {
                    return true;
                }
                return false;
            }
        }
        public string Name
        {
            get { return this._name; }
        }
        public string MappedName
        {
            get { return this._mappedName; }
        }
        /// <summary>
        /// Returns the live list, not a copy, so a caller that adds to it changes which rules
        /// MapAttribute updates.
        /// </summary>
        public List<AFAttributeVariableMap> AnalysisRuleVariableMaps
        {
            get { return this._arVariableMaps; }
        }

        /// <summary>
        /// For an element target the path must name an existing attribute, and for an element
        /// template it must name an existing attribute template; otherwise ArgumentException is
        /// thrown before any rule is touched. Each rule in the map list then records the path under
        /// its own variable name, which can differ from Name after combining.
        /// </summary>
        public void MapAttribute(string relativePath, AFObject target)
        {
            if (target != null)
            {
                if (target.Identity == AFIdentity.Element)
                {
                    AFAttribute attribute = AFAttribute.FindAttribute(relativePath, target);
                    if (attribute == null)
                    {
                        throw new ArgumentException("Unable to find the attribute.");
                    }
                    foreach (AFAttributeVariableMap variableMap in this._arVariableMaps)
                    {
                        variableMap.AnalysisRule.MapVariable(variableMap.Name, relativePath);
                    }
                    this._attributeOrTemplate = attribute;
                }
                else if(target.Identity == AFIdentity.ElementTemplate)
                {
                    AFAttributeTemplate attributeTemplate = AFAttributeTemplate.FindAttributeTemplate(relativePath, target);
                    if (attributeTemplate == null)
                    {
                        throw new ArgumentException("Unable to find the attribute template.");
                    }
                    foreach (AFAttributeVariableMap variableMap in this._arVariableMaps)
                    {
                        variableMap.AnalysisRule.MapVariable(variableMap.Name, relativePath);
                    }
                    this._attributeOrTemplate = attributeTemplate;
                }
            }
            // Runs even when target is null or is neither an element nor an element template; in
            // those cases only the mapped name changes and the binding stays as it was.
            this._mappedName = relativePath;
        }

        public AFAttributeVariableType VariableType
        {
            get { return _variableType; }
            // Internal setter that lets the owning collection demote outputs to intermediates in
            // MergeOutputs.
            internal set { _variableType = value; }
        }

        /// <summary>
        /// Only an input paired with an output, in either order, is combined: the other variable's
        /// maps are appended and this one becomes Intermediate. Any other pairing leaves both
        /// variables unchanged.
        /// </summary>
        internal void CombineVariables(AFAttributeVariable variableToBeCombined)
        {
            if ((this.IsInput && variableToBeCombined.IsOutput) || (this.IsOutput && variableToBeCombined.IsInput))
            {
                this._arVariableMaps.AddRange(variableToBeCombined._arVariableMaps);
                this._variableType = AFAttributeVariableType.Intermediate;

                //behave as an input
                if (this.IsInput)
                {
                    this._name = variableToBeCombined.Name;
                    this._mappedName = variableToBeCombined.MappedName;
                }
            }
        }

        #region IEquatable

        /// <summary>
        /// Uses object's reference equality, so two distinct variables with the same name and
        /// binding are unequal; GetHashCode matches this.
        /// </summary>
        public bool Equals(AFAttributeVariable obj)
        {
            return base.Equals(obj);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AFAttributeVariable);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        #region IComparable

        public int CompareTo(object obj)
        {
            return CompareTo(obj as AFAttributeVariable);
        }

        /// <summary>
        /// Orders by Name ignoring case under the current culture, so "Flow" and "flow" compare as
        /// 0; AddOrReplace in the collection relies on this.
        /// </summary>
        public int CompareTo(AFAttributeVariable obj)
        {
            if (null == obj)
                return 1;        // sorts ahead of everything else
            return string.Compare(this.Name, obj.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion
        #region Operators

        /// <summary>
        /// The casts to object keep the null checks from re-entering this operator; a null lhs
        /// equals only a null rhs, and otherwise Equals decides.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return ((object)rhs) == null;

            return lhs.Equals(rhs);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return ((object)rhs) != null;

            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// A null lhs is less than any non-null rhs and not less than null, which matches CompareTo
        /// ranking null below every instance.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return ((object)rhs) != null;

            return lhs.CompareTo(rhs) < 0;
        }
        /// <summary>
        /// A null lhs is always less than or equal to anything, including null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <=(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return true;

            return lhs.CompareTo(rhs) <= 0;
        }
        /// <summary>
        /// A null lhs is never greater; a non-null lhs against a null rhs gives true because
        /// CompareTo(null) returns 1.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return false;

            return lhs.CompareTo(rhs) > 0;
        }
        /// <summary>
        /// With a null lhs this is true only when rhs is also null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >=(AFAttributeVariable lhs, AFAttributeVariable rhs)
        {
            if (((object)lhs) == null)
                return ((object)rhs) == null;

            return lhs.CompareTo(rhs) >= 0;
        }
        #endregion

        #region Private Members
        private string _name;
        private string _mappedName;
        /// <summary>
        /// Holds either an AFAttribute or an AFAttributeTemplate; MapAttribute can switch it from
        /// one to the other.
        /// </summary>
        private AFObject _attributeOrTemplate;
        private AFAttributeVariableType _variableType;
        /// <summary>
        /// One entry per analysis rule that uses this variable, each carrying that rule's own name
        /// for it.
        /// </summary>
        private List<AFAttributeVariableMap> _arVariableMaps;
        #endregion
    }
}

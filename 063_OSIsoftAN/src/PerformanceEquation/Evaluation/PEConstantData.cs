using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// Represents the constant data that will form an executable equation.
    /// </summary>
    internal class PEConstantData
    {
        private readonly PESummaryTypes[] _summaryTypes;
        private readonly AFAnalysisRuleInputDefinition[] _inputAndTypeList;
        private readonly Output[] _outputs;
        private readonly string[] _explicitSymbolList;
        private readonly IPEAnnotations _annotations;
        private PEValue[] _constantValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="PEConstantData"/> class.
        /// </summary>
        public PEConstantData(AFAnalysisRuleInputDefinition[] inputAndTypeList, string[] explicitSymbolList, Output[] outputs, PEValue[] constantValues, PESummaryTypes[] summaryTypes, IPEAnnotations annotations)
        {
            _inputAndTypeList = inputAndTypeList;
            _outputs = outputs;
            _explicitSymbolList = explicitSymbolList;
            _constantValues = constantValues;
            _summaryTypes = summaryTypes;
            _annotations = annotations;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PEConstantData"/> class.
        /// </summary>
        public PEConstantData(IEnumerable<AFAnalysisRuleInputDefinition> inputAndTypes, IEnumerable<string> explicitSymbols, IPEAnnotations annotations)
            : this(inputAndTypes.ToArray(), explicitSymbols.ToArray(), PENodeBuilder.GetOutputsFromExplicitSymbolList(explicitSymbols.ToArray()), null, null, annotations)
        {
        }

        /// <summary>
        /// Gets the list of constant values.
        /// </summary>
        public IList<PEValue> ConstantValues => _constantValues;

        /// <summary>
        /// Gets the list of summary types.
        /// </summary>
        public IList<PESummaryTypes> SummaryTypes => _summaryTypes;

        /// <summary>
        /// Gets a collection of annotations for this constant data.
        /// </summary>
        public IPEAnnotations Annotations => _annotations ?? PEAnnotations.Empty;

        /// <summary>
        /// Gets the list of inputs for this constant data.
        /// </summary>
        public IList<AFAnalysisRuleInputDefinition> InputAndTypeList => _inputAndTypeList;

        /// <summary>
        /// Gets the list of outputs for this constant data.
        /// </summary>
        public IList<Output> Outputs => _outputs;

        /// <summary>
        /// Gets the list of symbols in this constant data.
        /// </summary>
        public IList<string> ExplicitSymbolList => _explicitSymbolList;

        /// <summary>
        /// Returns the "group" annotation of the expression at outputIndex, or null when there are
        /// no outputs or annotations.
        /// </summary>
        public string GetGroupForOutput(int outputIndex)
        {
            // PEAnnotations.Empty is treated as no annotations, the same as null.
            if (_outputs != null && _annotations != null && _annotations != PEAnnotations.Empty)
            {
                return _annotations.GetExpressionAnnotations(outputIndex)?.GetAnnotation("group", true);
            }
            return null;
        }

        /// <summary>
        /// A group is stateful if any expression annotated with that group name, compared without
        /// case, has an output flagged Stateful.
        /// </summary>
        public bool IsGroupStateful(string groupName)
        {
            if (_outputs != null && _annotations != null && _annotations != PEAnnotations.Empty)
            {
                // Loops over annotation indices but reads _outputs[i], so it expects at least as
                // many outputs as expression annotations.
                for (int i = 0; i < _annotations.ExpressionAnnotationsCount; ++i)
                {
                    var occurringGroupName = _annotations.GetExpressionAnnotations(i)?.GetAnnotation("group", true);
                    if (String.Equals(groupName, occurringGroupName, StringComparison.OrdinalIgnoreCase))
                    {
                        if (_outputs[i].Features.HasFlag(RuntimeFeatures.Output.Stateful))
                            return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// Contains information about a constant data's output symbol.
        /// </summary>
        public class Output : IEquatable<Output>
        {
            /// <summary>
            /// Shared zero-length array returned for null or empty input so no new array is
            /// allocated.
            /// </summary>
            private static readonly Output[] Empty = new Output[0];

            /// <summary>
            /// Initializes a new instance of the <see cref="Output"/> class.
            /// </summary>
            public Output(string name, RuntimeFeatures.Output features)
            {
                this.Features = features;
                this.Name = name;
            }

            /// <summary>
            /// Features a symbol requires to be expected.
            /// </summary>
            public RuntimeFeatures.Output Features { get; }

            /// <summary>
            /// Name of a symbol.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Utility method that converts given names into a collection of <see cref="Output"/> with no additional features.
            /// </summary>
            public static Output[] GetFromNames(params string[] names)
            {
                // Null and an empty list both give the shared empty array.
                if (names == null || names.Length == 0)
                {
                    return Empty;
                }

                return names.Select(name => new Output(name, RuntimeFeatures.Output.None)).ToArray();
            }

            public bool Equals(Output other)
            {
                if (other == null)
                {
                    return false;
                }
                // Outputs are equal only when both features and name match; name comparison uses
                // the parser's string comparer.
                if (other.Features != Features)
                {
                    return false;
                }
                return PEParser.StringComparer.Equals(other.Name, Name);
            }

            public override bool Equals(object obj)
            {
                return obj is Output && Equals((Output)obj);
            }

            /// <summary>
            /// Hash mixes name and features with 17 and 23; a null name hashes as the empty string.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = 17;
                    hashCode = (hashCode * 23) + (Name ?? string.Empty).GetHashCode();
                    hashCode = (hashCode * 23) + Features.GetHashCode();
                    return hashCode;
                }
            }
        }
    }
}

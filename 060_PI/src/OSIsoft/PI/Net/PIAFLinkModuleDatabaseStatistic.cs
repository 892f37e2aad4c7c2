/*
 * Pairs a typed value with a text description and gives the pair value equality. Parse reads a
 * nested table with "Value" and "Desc" keys and converts "Value" to T through Convert.ChangeType.
 * The one-argument constructor leaves Value at default(T), which the module database parsers use
 * to give a DateTime? statistic a null Value.
 */
using System;
using System.Diagnostics;
using OSIsoft.PI.Diagnostics;

namespace OSIsoft.PI.Net
{
    // Represents a generic PI AF Link module database statistic.
    [DebuggerDisplay("Value = {Value}, Description = {Description}")]
    public class PIAFLinkModuleDatabaseStatistic<T> : IEquatable<PIAFLinkModuleDatabaseStatistic<T>>
    {
        internal PIAFLinkModuleDatabaseStatistic(T value, string description)
        {
            Value = value;
            Description = description;
        }

        /// <summary>
        /// Value is left at default(T), so with T = DateTime? it stays null.
        /// </summary>
        internal PIAFLinkModuleDatabaseStatistic(string description)
        {
            Description = description;
        }

        // Gets the description of the statistic.
        public string Description { get; }

        // The statistic value.
        public T Value { get; }

        // Returns whether the given PI AF Link module database statistic is equal to the local one.
        public bool Equals(PIAFLinkModuleDatabaseStatistic<T> other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals lets two null values compare as equal, and string.Equals compares
            // descriptions ordinally and case-sensitively.
            return Equals(Value, other.Value) && string.Equals(Description, other.Description);
        }

        internal static PIAFLinkModuleDatabaseStatistic<T> Parse(VariantTable variantTable)
        {
            var value = default(T);
            string description = null;

            foreach (var entry in variantTable)
            {
                switch (entry.Key)
                {
                    case "Value":
                        // A missing "Value" key leaves default(T), for example 0 for int, and a
                        // value that cannot convert makes Convert.ChangeType throw.
                        value = (T) Convert.ChangeType(entry.Value, typeof(T));
                        break;

                    case "Desc":
                        description = entry.Value.ToString();
                        break;

                    default:
                        ExecutionTrace.TraceWarning("PIAFLinkModuleDatabaseStatistic<T> Parse",
                            "Unknown PIAFLinkModuleDatabaseStatistic attribute found: " + entry.Key);
                        break;
                }
            }
            return new PIAFLinkModuleDatabaseStatistic<T>(value, description);
        }

        public override string ToString()
        {
            return $"Value: {Value}; Description: {Description}";
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PIAFLinkModuleDatabaseStatistic<T>);
        }

        public override int GetHashCode()
        {
            // Hashes only Value and Description, the same fields Equals compares, so equal
            // statistics hash alike; a null part counts as 0.
            return (Value?.GetHashCode() ?? 0) + (Description?.GetHashCode() ?? 0);
        }
    }
}

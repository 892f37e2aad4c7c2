using System;
using System.Linq;
using System.Collections.Generic;

namespace OSIsoft.AF.UnitsOfMeasure
{
    internal partial class UOMRelationships
    {
        /// <summary>
        /// Defines a list of prime numbers that start at two and are designed to be multipled
        /// iteratively by powers based on the index of the power. For example...
        /// DIM_0^POWER_0 * DIM_1^POWER_1 ... * * DIM_FirstPrimes.Count-1^POWER_FirstPrimes.Count-1 
        /// </summary>
        private static readonly int[] FirstPrimes = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41, 43, 47, 53, 59, 61, 67, 71 };

        /// <summary>
        /// Definitions for the conversion factors between days, hours, minutes, and seconds. 
        /// </summary>
        private static readonly double[] TimeFactors = { 1, 60, 3600, 86400 };

        /// <summary>
        /// Definitions for the conversion's UOM name suffixes. 
        /// </summary>
        private static readonly KeyValuePair<string, double>[] NameSuffixes = 
        {
            new KeyValuePair<string, double>(" per second", TimeFactors[0]),
            new KeyValuePair<string, double>(" per minute", TimeFactors[1]),
            new KeyValuePair<string, double>(" per hour", TimeFactors[2]),
            new KeyValuePair<string, double>(" per day", TimeFactors[3])
        };

        /// <summary>
        /// Definitions for the conversion's UOM abbreviation suffixes. 
        /// </summary>
        private static readonly KeyValuePair<string, double>[] AbbreviationSuffixes = 
        {
            new KeyValuePair<string, double>("/s", TimeFactors[0]),
            new KeyValuePair<string, double>("/min", TimeFactors[1]),
            new KeyValuePair<string, double>("/h", TimeFactors[2]),
            new KeyValuePair<string, double>("/d", TimeFactors[3])
        };

        /// <summary>
        /// Simple class to store and compare dimensions.
        /// </summary>
        private class Dimensions : IEquatable<Dimensions>
        {
            private readonly int _hashCode;
            private readonly short[] _powersForDimensions;

            /// <summary>
            /// Initializes a new instance of the <see cref="Dimensions"/> class.
            /// </summary>
            /// <param name="powersForDimensions">  List of powers for the source dimensions. </param>
            private Dimensions(short[] powersForDimensions)
            {
                _powersForDimensions = powersForDimensions;

                _hashCode = 1;
                for (int i = 0; i < _powersForDimensions.Length; i++)
                {
                    if (_powersForDimensions[i] != 0)
                    {
                        // The index wraps after 20 primes, so collisions are possible and Equals
                        // stays the real test. A zero power is skipped so that trailing zeros do
                        // not change the hash, keeping it consistent with Equals.
                        _hashCode *= powersForDimensions[i] * FirstPrimes[i % FirstPrimes.Length];
                    }
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Dimensions"/> class.
            /// </summary>
            /// <param name="powersForDimensions">  List of powers for the source dimensions. </param>
            public Dimensions(List<short> powersForDimensions)
                : this(powersForDimensions.ToArray())
            {
            }

            /// <summary>
            /// True only when exactly one power is non-zero and it equals 1; all zeros returns
            /// false.
            /// </summary>
            public bool TryGetSingleDimensionIndex(out int singleDimensionIndex)
            {
                singleDimensionIndex = -1;

                for (int i = 0; i < _powersForDimensions.Length; i++)
                {
                    if (_powersForDimensions[i] != 0)
                    {
                        if (_powersForDimensions[i] == 1 && singleDimensionIndex == -1)
                        {
                            singleDimensionIndex = i;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                return singleDimensionIndex != -1;
            }

            public static Dimensions operator *(Dimensions d1, Dimensions d2)
            {
                // Swapped so that the longer vector is copied and the shorter is added into it.
                if (d1._powersForDimensions.Length < d2._powersForDimensions.Length)
                {
                    var temp = d1;
                    d1 = d2;
                    d2 = temp;
                }

                var result = new short[d1._powersForDimensions.Length];
                d1._powersForDimensions.CopyTo(result, 0);
                for (int i = 0; i < d2._powersForDimensions.Length; i++)
                {
                    // A short sum could overflow for extreme powers; realistic powers stay small.
                    result[i] += d2._powersForDimensions[i];
                }

                return new Dimensions(result);
            }

            public bool Equals(Dimensions other)
            {
                if (other == null)
                {
                    return false;
                }

                // Vectors of different lengths are equal when the extra tail is all zeros, for
                // example [1,0] equals [1].
                int minLength = Math.Min(_powersForDimensions.Length, other._powersForDimensions.Length);
                for (int i = 0; i < minLength; i++)
                {
                    if (_powersForDimensions[i] != other._powersForDimensions[i])
                    {
                        return false;
                    }
                }

                for (int i = minLength; i < _powersForDimensions.Length; i++)
                {
                    if (_powersForDimensions[i] != 0)
                    {
                        return false;
                    }
                }

                for (int i = minLength; i < other._powersForDimensions.Length; i++)
                {
                    if (other._powersForDimensions[i] != 0)
                    {
                        return false;
                    }
                }

                return true;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as Dimensions);
            }

            public override int GetHashCode()
            {
                return _hashCode;
            }
        }
    }
}

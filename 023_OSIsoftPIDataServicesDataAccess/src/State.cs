namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>   A definition for a value state, a name paired with a numeric value.</summary>
    [Serializable]
    [DataContract]
    [DebuggerDisplay("Name = {" + nameof(Name) + "}, Value = {" + nameof(Value) + "}")]
    public class State
    {
        /// <summary>   Create a new State object.</summary>
        public State()
        {
        }

        /// <summary>   Initializes a new instance of the State class.</summary>
        ///
        /// <param name="name">     The name.</param>
        /// <param name="value">    The value.</param>
        public State(string name, int value)
        {
            // Neither argument is checked, so a null name is allowed and equals only another null
            // name.
            Name = name;
            Value = value;
        }

        /// <summary>   Gets the name of the state.</summary>
        ///
        /// <value> The name.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>   Gets the value of the state.</summary>
        /// <value> The value.</value>
        [DataMember]
        public int Value { get; set; }

        /// <summary>   Determines whether the specified <see cref="object" />
        ///             is equal to the current
        ///             <see cref="State" />.</summary>
        ///
        /// <param name="obj">  The <see cref="object" /> to compare with the current
        ///             <see cref="State" />.</param>
        ///
        /// <returns>   <c>true</c> if the specified <see cref="object" /> is equal to the
        ///             current <see cref="State" />; otherwise, <c>false</c>.</returns>
        /// <seealso cref="Object.Equals(Object)" />
        public override bool Equals(object obj)
        {
            State that = obj as State;
            if (that == null)
            {
                return false;
            }

            // Two states are equal only when both value and name match. The name is compared
            // ordinally, so case counts.
            return (this.Value == that.Value)
                && StringComparer.Ordinal.Equals(this.Name, that.Name);
        }

        /// <summary>   Returns a hash code for this instance.</summary>
        ///
        /// <returns>   A hash code for this instance, suitable for use in hashing algorithms and data
        ///             structures like a hash table.</returns>
        /// <seealso cref="Object.GetHashCode()" />
        public override int GetHashCode()
        {
            // Only the value is hashed. This agrees with Equals because equal states share a
            // value; states that differ only by name collide.
            return this.Value;
        }

        #region Conversion and Null support

        /// <summary>   Creates the dictionary.</summary>
        ///
        /// <param name="states">   Set of states to convert to a dictionary.</param>
        ///
        /// <returns>   dictionary representing this set of states.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1062:Validate arguments of public methods",
                         MessageId = "0",
                         Justification = "If passed a null reference, just want an empty dictionary.")]
        public static IDictionary<int, string> CreateDictionary(IEnumerable<State> states)
        {
            Dictionary<int, string> dictionary = new Dictionary<int, string>();
            // A null sequence yields an empty dictionary instead of throwing.
            if (states != null)
            {
                foreach (State state in states)
                {
                    // When several states share a value, the first name is kept and later ones are
                    // skipped, so Add never throws on a duplicate. Example: ("Off",0) then
                    // ("Closed",0) maps 0 to "Off".
                    if (!dictionary.ContainsKey(state.Value))
                    {
                        dictionary.Add(state.Value, state.Name);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>   A special class whose instance can be used to obtain a Boolean IDictionary (0,1).</summary>
        private class BooleanStates : IDictionary<int, string>
        {
            #region IDictionary<int,string> Members

            /// <summary>   Adds an element with the provided key and value to the
            ///             <see cref="T:System.Collections.Generic.IDictionary`2" />
            ///             .</summary>
            ///
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="key">      The object to use as the key of the element to add.</param>
            /// <param name="value">    The object to use as the value of the element to add.</param>
            public void Add(int key, string value)
            {
                // This dictionary is a read-only view, and every mutating member throws
                // NotSupportedException.
                throw new NotSupportedException();
            }

            /// <summary>   Gets whether a key exist in the dictionary.
            ///             true if the dictionary contains an element with the
            ///             key; otherwise, false.</summary>
            /// <param name="key">  [IN] The key.</param>
            ///
            /// <returns>   true.</returns>
            public bool ContainsKey(int key)
            {
                // Every key is reported present, which matches TryGetValue mapping any key to a
                // string.
                return true;
            }

            /// <summary>   Gets the keys.</summary>
            ///
            /// <value> Gets an ICollection containing the keys of the
            ///             dictionary.</value>
            public ICollection<int> Keys
            {
                get
                {
                    // Only 0 and 1 are listed here, even though lookups accept any key.
                    return new List<int> { 0, 1 };
                }
            }

            /// <summary>   Removes the element with the specified key from the
            ///             dictionary.</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="key">  The key of the element to remove.</param>
            ///
            /// <returns>   Never returns.</returns>
            public bool Remove(int key)
            {
                throw new NotSupportedException();
            }

            /// <summary>   Gets the value associated with the specified key. If key is present in
            ///             dictionary </summary>
            /// <param name="key">      [IN] The key.</param>
            /// <param name="value">    [OUT] The value (which is either true or false string).</param>
            ///
            /// <returns>   true.</returns>
            public bool TryGetValue(int key, out string value)
            {
                // Zero maps to the false string and any other key, negatives included, maps to the
                // true string. Example: key 5 gives "True".
                if (key == 0)
                {
                    value = BooleanStates.BooleanToString(false);
                }
                else
                {
                    value = BooleanStates.BooleanToString(true);
                }

                return true;
            }

            /// <summary>   Converts a value to a string.</summary>
            ///
            /// <param name="value">    The value.</param>
            ///
            /// <returns>   value as a string.</returns>
            public static string BooleanToString(bool value)
            {
                // Boolean formatting ignores the provider, so the strings are "True" and "False"
                // under any culture.
                return value.ToString(CultureInfo.CurrentCulture);
            }

            /// <summary>   Gets a list with values false and true.</summary>
            ///
            /// <value> Gets an object that contains the values of the
            ///             dictionary.</value>
            public ICollection<string> Values
            {
                get
                {
                    return new List<string>
                            {
                                BooleanToString(false),
                                BooleanToString(true)
                            };
                }
            }

            /// <summary>   Gets or sets the value associated with the specified key.</summary>
            /// <exception cref="NotSupportedException">  The setter is not supported.</exception>
            /// <param name="key">  Key for getting the boolean value.</param>
            ///
            /// <returns>   The element with the specified key.</returns>
            public string this[int key]
            {
                get
                {
                    string value;
                    TryGetValue(key, out value);
                    return value;
                }

                set
                {
                    throw new NotSupportedException();
                }
            }

            #endregion

            #region ICollection<KeyValuePair<int,string>> Members

            /// <summary>   Adds an item to the
            ///             <see cref="T:System.Collections.Generic.ICollection`1" />
            ///             .</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="item"> The object to add to the
            ///             <see cref="T:System.Collections.Generic.ICollection`1" />.</param>

            public void Add(KeyValuePair<int, string> item)
            {
                throw new NotSupportedException();
            }

            /// <summary>   Clears the.</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            public void Clear()
            {
                throw new NotSupportedException();
            }

            /// <summary>   Contains the given item.</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="item"> Item to add.</param>
            ///
            /// <returns>   Never returns.</returns>
            public bool Contains(KeyValuePair<int, string> item)
            {
                // Callers must use ContainsKey or TryGetValue, because this member throws.
                throw new NotSupportedException();
            }

            /// <summary>   Copies to.</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="array">        The array.</param>
            /// <param name="arrayIndex">   Index of the array.</param>
            public void CopyTo(KeyValuePair<int, string>[] array,
                                int arrayIndex)
            {
                throw new NotSupportedException();
            }

            /// <summary>   Gets the count.</summary>
            ///
            /// <value> The count.</value>
            public int Count
            {
                get
                {
                    // The count is fixed at two to match the pairs enumerated below, not the
                    // unbounded keys ContainsKey accepts.
                    return 2;
                }
            }

            /// <summary>   Gets a value indicating whether this object is read only.</summary>
            ///
            /// <value> true if this object is read only, false if not.</value>
            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            /// <summary>   Removes the given item.</summary>
            /// <exception cref="NotSupportedException">  Always.</exception>
            /// <param name="item"> Item to remove.</param>
            ///
            /// <returns>   Never returns.</returns>
            public bool Remove(KeyValuePair<int, string> item)
            {
                throw new NotSupportedException();
            }

            #endregion

            #region IEnumerable<KeyValuePair<int,string>> Members

            /// <summary>   Gets the enumerator.</summary>
            ///
            /// <returns>   The enumerator.</returns>
            public System.Collections.Generic.IEnumerator<KeyValuePair<int, string>> GetEnumerator()
            {
                // A fresh list is built on each call, so separate enumerations never share a
                // cursor.
                return new List<KeyValuePair<int, string>>
                {
                    new KeyValuePair<int, string>(0, BooleanStates.BooleanToString(false)),
                    new KeyValuePair<int, string>(1, BooleanStates.BooleanToString(true))
                }.GetEnumerator();
            }

            #endregion

            #region IEnumerable Members

            /// <summary>   Gets the enumerator.</summary>
            ///
            /// <returns>   The enumerator.</returns>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                System.Collections.Generic.IEnumerator<KeyValuePair<int, string>> ie = this.GetEnumerator();
                return ie;
            }

            #endregion
        };

        /// <summary>   Creates the states for a Boolean type.</summary>
        ///
        /// <returns>   List of states for the boolean type.</returns>
        public static State[] CreateBooleanStates()
        {
            // Uses the same strings as BooleanStates with values 0 and 1, so this array and
            // CreateBooleanDictionary describe one mapping.
            return new List<State>
                    {
                        new State(BooleanStates.BooleanToString(false), 0),
                        new State(BooleanStates.BooleanToString(true), 1)
                    }.ToArray();
        }

        /// <summary>
        /// Creates the states for a Boolean type as a read-only dictionary.
        /// </summary>
        /// <returns>dictionary equivalent to booleanStates.</returns>
        [SuppressMessage("Microsoft.Design",
                         "CA1002:DoNotExposeGenericLists",
                         Justification = "Needed here so that clients can build sets of known values.")]
        public static IDictionary<int, string> CreateBooleanDictionary()
        {
            // A new instance is made per call. It holds no state, so all instances behave alike.
            return new BooleanStates();
        }
#pragma warning restore 1591

        #endregion
    }
}

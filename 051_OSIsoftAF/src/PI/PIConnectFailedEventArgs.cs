using System;
using OSIsoft.AF.Support;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Event arguments specific to the PIConnectFailed event
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    public sealed class PIConnectFailedEventArgs : AFEventArgs, IEquatable<PIConnectFailedEventArgs>
    {
        #region Construction

        /// <summary>
        /// Used to construct an instance representative of the PIConnectFailed event.
        /// </summary>
        public PIConnectFailedEventArgs(PIServer piServer, PIConnectionException ex, bool allowAutoPrompt)
        {
            PIServer = piServer;
            Exception = ex;
            AllowAutoPrompt = allowAutoPrompt;
        }

        #endregion

        #region Equality

        /// <summary>
        /// Determines whether the specified <see cref="PIConnectFailedEventArgs" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="PIConnectFailedEventArgs" /> object to compare to this
        /// instance.</param>
        /// <returns>
        ///   <c>True</c> if the specified <see cref="PIConnectFailedEventArgs" /> is equal to
        ///   this instance; otherwise; <c>False</c>.
        /// </returns>
        /// <remarks>
        /// Two <see cref="PIConnectFailedEventArgs" /> instances are equal if and only if all of their
        /// corresponding settable properties have the same value.
        /// </remarks>
        public bool Equals(PIConnectFailedEventArgs obj)
        {
            // Any exception thrown while comparing is swallowed and reported as not equal, so
            // Equals never throws to its caller.
            try
            {
                if ((object)obj == null)
                    return false;

                if (ReferenceEquals(this, obj))
                    return true;

                // PIServer uses its own == operator here, so the outcome depends on that type's
                // equality rather than on reference identity.
                if (PIServer != obj.PIServer)
                    return false;

                if (AllowAutoPrompt != obj.AllowAutoPrompt)
                    return false;

                // Exception is compared by reference, not by value, so two separate exception
                // objects with the same message still make the instances unequal.
                if ((object)Exception != (object)obj.Exception)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>True</c> if the specified <see cref="System.Object" /> is equal to
        ///   this instance; otherwise; <c>False</c>.
        /// </returns>
        /// <remarks>
        /// Two <see cref="PIConnectFailedEventArgs" /> instances are equal if and only if all of their
        /// corresponding settable properties have the same value.
        /// </remarks>
        [System.Diagnostics.DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            // A non-matching type or null becomes null through the cast, and Equals then returns
            // false.
            return Equals(obj as PIConnectFailedEventArgs);
        }

        /// <summary>
        /// Computes the hash code for this AFEventArgs object.
        /// </summary>
        /// <value>A 32 bit signed integer.</value>
        /// <remarks>
        /// <para>
        /// The hash code has the property that two objects which evaluate equal have the same hash code.
        /// </para>
        /// <para>
        /// The hash code is computed by a process using all of the settable properties of the
        /// <see cref="PIConnectFailedEventArgs" /> object.
        /// </para>
        /// </remarks>
        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The type of event is mixed in first, so instances that Equals treats as equal
            // share a hash code.
            int hashCode = AFSupport.CombineHashCodes(GetType().GetHashCode(), AllowAutoPrompt.GetHashCode());

            // A null server or exception is skipped rather than hashed, so two instances that
            // differ only by one being null and the other absent still combine the same way.
            if ((object)PIServer != null)
                hashCode = AFSupport.CombineHashCodes(hashCode, PIServer.GetHashCode());

            if (Exception != null)
                hashCode = AFSupport.CombineHashCodes(hashCode, Exception.GetHashCode());

            return hashCode;
        }

        /// <summary>
        /// Provides a computable equality comparison for left-hand-side and right-hand-side
        /// <see cref="PIConnectFailedEventArgs" /> objects.
        /// </summary>
        /// <param name="lhs">
        /// Left-hand-side <see cref="PIConnectFailedEventArgs" /> object in the equality comparison.
        /// </param>
        /// <param name="rhs">
        /// Right-hand-side <see cref="PIConnectFailedEventArgs" /> object in the equality comparison.
        /// </param>
        /// <returns>True when <paramref name="lhs">lhs</paramref> equals
        /// <paramref name="rhs">rhs</paramref>; otherwise False.</returns>
        /// <seealso cref="PIConnectFailedEventArgs.Equals(PIConnectFailedEventArgs)" />
        public static bool operator ==(PIConnectFailedEventArgs lhs, PIConnectFailedEventArgs rhs)
        {
            // The casts to object avoid calling this operator again, which would recurse without
            // end.
            if ((object)lhs == null)
                return ((object)rhs == null);

            return (lhs.Equals(rhs));
        }

        /// <summary>
        /// Provides a computable in-equality comparison for left-hand-side and right-hand-side
        /// <see cref="PIConnectFailedEventArgs" /> objects.
        /// </summary>
        /// <param name="lhs">
        /// Left-hand-side <see cref="PIConnectFailedEventArgs" /> object in the in-equality
        /// comparison.
        /// </param>
        /// <param name="rhs">
        /// Right-hand-side <see cref="PIConnectFailedEventArgs" /> object in the in-equality
        /// comparison.
        /// </param>
        /// <returns>True when <paramref name="lhs">lhs</paramref> does not equal
        /// <paramref name="rhs">rhs</paramref>; otherwise False.</returns>
        /// <seealso cref="PIConnectFailedEventArgs.Equals(PIConnectFailedEventArgs)" />
        public static bool operator !=(PIConnectFailedEventArgs lhs, PIConnectFailedEventArgs rhs)
        {
            // This mirrors operator == so that the two operators always give opposite answers,
            // including when both sides are null.
            if ((object)lhs == null)
                return ((object)rhs != null);

            return !(lhs.Equals(rhs));
        }

        #endregion

        #region AFEventArgs

        /// <summary>
        /// Gets a <see cref="Guid" /> which identifies the underlying AF object with which this
        /// <see cref="AFEventArgs" /> is associated.
        /// </summary>
        public override Guid ID
        {
            get
            {
                // When no server is attached, the ID falls back to Guid.Empty instead of throwing.
                if ((object)PIServer != null)
                    return PIServer.ID;
                else return Guid.Empty;
            }
        }

        /// <summary>
        /// The <see cref="PIServer" /> object which failed to connect.
        /// </summary>
        public PIServer PIServer { get; private set; }

        /// <summary>
        /// The <see cref="PIConnectionException" /> that occured.
        /// </summary>
        public PIConnectionException Exception { get; private set; }

        /// <summary>
        /// Indicates whether to allow connection prompting mechanism.
        /// </summary>
        public bool AllowAutoPrompt { get; private set; }

        /// <summary>
        /// Override.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return AFSupport.FormatString(Properties.Resources.FMT_PIConnectFailedEvent,
                                PIServer,
                                AllowAutoPrompt,
                                Exception);
        }

        internal override AFEventItemCompareAction Compare(AFEventArgs other)
        {
            PIConnectFailedEventArgs castOther = other as PIConnectFailedEventArgs;

            // A different event type casts to null, and Equals then reports NotEqual.
            if (Equals(castOther))
                return AFEventItemCompareAction.Equal;
            else
                return AFEventItemCompareAction.NotEqual;
        }
        #endregion
    }
}

/*
 * Chains steam calculations so that the first failure stops the chain. Values are wrapped as
 * PESteamData and failures as None, and an exception thrown by a step becomes a None.
 */
using System;
using System.Diagnostics;

namespace OSIsoft.AN.PerformanceEquation.SteamFunctions
{
    internal static class PESteamMonadExtensions
    {
        [DebuggerStepThrough]
        public static ISteamData<A> AsSteamData<A>(this A value)
        {
            return new PESteamData<A>(value);
        }

        /// <summary>
        /// Runs func immediately; any exception it throws becomes a None carrying the exception's
        /// message.
        /// </summary>
        public static ISteamData<B> AsSteamData<A, B>(this A value, Func<A, B> func)
        {
            try
            {
                return new PESteamData<B>(func(value));
            }
            catch (Exception e)
            {
                return new None<B>(e);
            }
        }

        /// <summary>
        /// A None input skips func and is re-typed as None&lt;B&gt; with the same error and
        /// arguments.
        /// </summary>
        [DebuggerStepThrough]
        public static ISteamData<B> ContinueWith<A, B>(this ISteamData<A> t, Func<A, ISteamData<B>> func)
        {
            var pes = t as PESteamData<A>;
            if (pes == null)
            {
                var none = t as None<A>;
                return new None<B>(none.Error, none.Arguments);
            }

            try
            {
                return func(pes.Value);
            }
            catch (Exception e)
            {
                return new None<B>(e);
            }
        }

        /// <summary>
        /// This signature lets the query syntax with two from clauses compile, which the property
        /// methods of PESteamRegion1 rely on.
        /// </summary>
        [DebuggerStepThrough]
        public static ISteamData<C> SelectMany<A, B, C>(this ISteamData<A> t, Func<A, ISteamData<B>> func, Func<A, B, C> select)
        {
            return t.ContinueWith((aVal) => func(aVal).ContinueWith((bVal) => select(aVal, bVal).AsSteamData()));
        }
    }
}

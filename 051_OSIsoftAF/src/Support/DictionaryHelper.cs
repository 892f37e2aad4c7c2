namespace OSIsoft.AF.Support
{
    internal static class DictionaryHelper
    {
        internal const float DefaultFillingFactor = 0.75f; // maximum fraction of buckets that have entries before expanding array

        /// <summary>
        /// Returns a prime number that is larger or equal to <paramref name="minSize"/>/<see cref="DefaultFillingFactor"/>.
        /// </summary>
        /// <param name="minSize">The requested minimum size of the array(s).</param>
        /// <returns>The number of buckets required to store <paramref name="minSize"/> items.</returns>
        internal static int GetNumBuckets(int minSize)
        {
            // Dividing by the filling factor leaves room to spare; 16 items give 21, and the next
            // prime is 23.
            return GetNextPrime((int)(minSize / DefaultFillingFactor));
        }

        /// <summary>
        /// Returns a prime number larger or equal to <paramref name="number"/>.
        /// </summary>
        /// <param name="number">The original number to check if prime.</param>
        /// <returns>The next prime number larger or equal to <paramref name="number"/>.</returns>
        /// <remarks>
        /// Uses trial division by odd divisors, relying on the fact that prime numbers are close together.
        /// </remarks>
        private static int GetNextPrime(int number)
        {
            // for any number smaller than 2, we return 2 immediately
            if (number < 2)
                return 2;

            // start testing with an odd number that is larger or equal to the requested number
            if (number % 2 == 0)
                ++number;

            // If no prime turns up within the first 150 odd candidates, the odd starting number is
            // returned as is.
            for (int i = 0; i < 300; i += 2)   // try the next hundred and fifty odd numbers
            {
                int test = number + i;

                // check divisibility by odd divisors up to the square root
                int divisor = 3;
                while (true)
                {
                    // A divisor equal to the candidate itself (3) is treated as composite;
                    // candidates are at least 3 here.
                    if (test % divisor == 0)
                        break;          // there is a divisor

                    // The square bound is checked after the division, so 9 is rejected by divisor
                    // 3 before the bound applies.
                    if (divisor * divisor > test)
                        return test;    // we couldn't find any divisors, therefore the number is prime

                    divisor += 2;
                }
            }

            // no prime found in the tested range
            return number;
        }
    }
}

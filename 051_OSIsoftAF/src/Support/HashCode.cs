/*
 * Holds a hash code made non-negative so it can be used as a bucket index.
 */
namespace OSIsoft.AF.Support
{
    internal struct HashCode<T>
    {
        public HashCode(int signedHashCode)
        {
            // Bitwise complement maps -1 to 0 and int.MinValue to int.MaxValue without overflow.
            if (signedHashCode < 0) Value = ~signedHashCode;
            else Value = signedHashCode;
        }
        public int Value;
    }
}

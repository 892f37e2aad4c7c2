/*
 * Counts integer samples into buckets whose boundaries are read from an enum's member names, and
 * writes the counts back keyed by those members' integer values. Members named Base_Size define
 * buckets for Base, and a member named Base_Max, if present, receives the largest value seen.
 * Create builds and sorts the buckets once, AddValue accumulates, Clear resets the counts, and
 * GetValuesToWrite yields slot/value pairs for a telemetry report.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System;

namespace OSIsoft.AN.WCF
{
    [DebuggerDisplay("Histogram: {BaseName}")]
    internal sealed class Histogram
    {
        [DebuggerDisplay("Size: {Size} Count: {Count} [Value: {EnumValue}]")]
        class Bucket
        {
            public readonly int Size;
            public readonly int EnumValue;
            public int Count;

            public Bucket(int size, int enumValue)
            {
                Size = size;
                EnumValue = enumValue;
                Count = 0;
            }
        }

        const char BucketNameSizeDelimiter = '_';
        const string MaxBucket = "Max";

        readonly string _baseName;
        readonly Bucket[] _buckets;
        readonly int? _maxEnumValue;
        int _maxValue;
        

        private Histogram(IEnumerable<Bucket> buckets, string baseName, int? maxEnumValue)
        {
            _buckets = buckets.ToArray();
            _baseName = baseName;
            _maxEnumValue = maxEnumValue;
        }

        public string BaseName { get { return _baseName; } }

        public static Histogram Create<T>(T baseEnum) where T:struct
        {
            // Takes the text before the first underscore of the member name, so a member named
            // Requests_10 selects the base Requests.
            return Create<T>(baseEnum.ToString().Split(BucketNameSizeDelimiter)[0]);
        }

        public static Histogram Create<T>(string baseName) where T : struct
        {
            var enumValues = Enum.GetValues(typeof (T));
            var buckets = new List<Bucket>();
            int? maxEnumValue = null;

            foreach (var ev in enumValues)
            {
                var nameAndSize = ev.ToString().Split(BucketNameSizeDelimiter);
                Bucket bucket = null;
                // Only names with exactly one underscore and a matching base are used, and a
                // suffix that is neither an integer nor Max is ignored. The unboxing casts require
                // int as the enum's underlying type.
                if (nameAndSize.Length == 2 && string.Equals(nameAndSize[0], baseName))
                {
                    int bucketSize;
                    if (int.TryParse(nameAndSize[1], out bucketSize))
                    {
                        bucket = new Bucket(bucketSize, (int) ev);
                    }
                    else if (string.Equals(nameAndSize[1], MaxBucket))
                    {
                        maxEnumValue = (int)ev;
                    }
                }

                if (bucket != null)
                {
                    buckets.Add(bucket);
                }
            }

            // Ascending order lets AddValue stop at the first bucket larger than the value.
            buckets.Sort((left, right) => left.Size.CompareTo(right.Size));

            return new Histogram(buckets, baseName, maxEnumValue);
        }

        public void AddValue(int value, int count)
        {
            // _maxValue starts at 0, so negative values never become the maximum.
            if (value > _maxValue)
            {
                _maxValue = value;
            }

            Bucket prevBucket = null;
            // Each sample goes to the last bucket whose Size is at or below the value: with sizes
            // 0, 10 and 100, a value of 50 lands in the 10 bucket and 500 in the 100 bucket. A
            // value below the smallest size is counted nowhere, though it still updates the
            // maximum.
            for (int i = 0; i < _buckets.Length; i++)
            {
                var bucket = _buckets[i];

                if (value < bucket.Size)
                {
                    break;
                }
                prevBucket = bucket;
            }

            if (prevBucket != null)
            {
                prevBucket.Count += count;
            }
        }

        public void Clear()
        {
            // Only bucket counts are reset; _maxValue keeps the largest value seen so far.
            foreach (var bucket in _buckets)
            {
                bucket.Count = 0;
            }
        }

        public IEnumerable<KeyValuePair<int, object>> GetValuesToWrite()
        {
            foreach (var bucket in _buckets)
            {
                yield return new KeyValuePair<int, object>(bucket.EnumValue, bucket.Count);
            }

            // The maximum is written only when the enum defines a Base_Max member.
            if (_maxEnumValue!=null)
            {
                yield return new KeyValuePair<int, object>(_maxEnumValue.Value, _maxValue);
            }
        }
    }
}

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// Helpers for <see cref="DataQueryMode"/>.
    /// </summary>
    public static class DataQueryModeExtensions
    {
        /// <summary>
        /// True for the modes that return one value per data stream: the singleton and the
        /// retrievals at, before or after one time.
        /// </summary>
        public static bool IsSingleValue(this DataQueryMode mode)
        {
            switch (mode)
            {
                case DataQueryMode.ModeSingleton:
                case DataQueryMode.ModeAtOrBefore:
                case DataQueryMode.ModeAtOrAfter:
                case DataQueryMode.ModeInterpolated:
                case DataQueryMode.ModeCompressed:
                case DataQueryMode.ModeAuto:
                case DataQueryMode.ModeBefore:
                case DataQueryMode.ModeAfter:
                    return true;
            }

            return false;
        }
    }
}

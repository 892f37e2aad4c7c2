namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The native names of the point attributes every new point is given a default for.
    /// </summary>
    internal static class BasePointAttribute
    {
        public const string PointClassName = "ptclassname";

        public const string PointSource = "pointsource";
    }
}

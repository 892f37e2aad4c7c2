namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// The catalogue of the built-in functions: the resource "Main" holds it as XML, per culture
    /// (PEFunctionLoader reads it).
    /// </summary>
    internal class FunctionData
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AN.PerformanceEquation.FunctionData", typeof(FunctionData).Assembly);
                }
                return resourceMan;
            }
        }
    }
}

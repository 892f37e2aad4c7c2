namespace OSIsoft.AF.Analysis.AnalysisRule.Properties {
    /// <summary>
    ///   The texts of the Rollup rule's errors, one per <see cref="RollupError"/> name; read by key,
    ///   as the strongly typed resource classes do.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AF.Analysis.AnalysisRule.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The error code is not a Rollup error..
        /// </summary>
        internal static string ErrorCodeNotInRollupErrorEnumeration {
            get {
                return ResourceManager.GetString("ErrorCodeNotInRollupErrorEnumeration", resourceCulture);
            }
        }
    }
}

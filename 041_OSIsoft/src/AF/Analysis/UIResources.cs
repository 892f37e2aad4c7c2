namespace OSIsoft.AF.Analysis {
    /// <summary>
    ///   The texts the Rollup rule and its editor show (function names and descriptions, the
    ///   configuration summary); read by key, as the strongly typed resource classes do.
    /// </summary>
    internal class UIResources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal UIResources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("OSIsoft.AF.Analysis.UIResources", typeof(UIResources).Assembly);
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
        ///   Looks up a localized string similar to , .
        /// </summary>
        internal static string N_FunctionSeparator {
            get {
                return ResourceManager.GetString("N_FunctionSeparator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rollup: {0}.
        /// </summary>
        internal static string P_RollupConfiguration {
            get {
                return ResourceManager.GetString("P_RollupConfiguration", resourceCulture);
            }
        }
    }
}

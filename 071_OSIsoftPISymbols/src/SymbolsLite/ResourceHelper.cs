/*
 * Each read of CoresightTrend loads a new ResourceDictionary from a XAML file in the SymbolsLite
 * assembly and returns its DaVinciTrendStyle entry, or null when that entry is not a Style.
 */
namespace OSIsoft.PISymbols.SymbolsLite
{
    using System;
    using System.Windows;

    public static class ResourceHelper
    {
        public static Style CoresightTrend
        {
            get
            {
                var resourceLocater = new Uri("/OSIsoft.PISymbols.SymbolsLite;component/Resources/CoresightTrend.xaml", UriKind.RelativeOrAbsolute);
                var resourceDictionary = new ResourceDictionary() { Source = resourceLocater };

                return resourceDictionary["DaVinciTrendStyle"] as Style;
            }
        }
    }
}

using OSIsoft.AF.Asset;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// For "New analysis" on an attribute's context menu: the new analysis's rule gets an output
    /// variable named after the attribute (or attribute template) and mapped to it. Nothing is
    /// mapped when no analysis was created or its rule is not loaded.
    /// </summary>
    internal class ANAnalysisOutputMapper : IANAnalysisOutputMapper
    {
        public void MapOutput(IANAnalysisViewable analysis, object output)
        {
            var rule = analysis?.AnalysisRule;
            if (rule == null)
            {
                return;
            }

            if (output is AFAttribute attribute)
            {
                rule.MapVariable(attribute.Name, attribute);
            }
            else if (output is AFAttributeTemplate attributeTemplate)
            {
                rule.MapVariable(attributeTemplate.Name, attributeTemplate.GetPath(attributeTemplate.ElementTemplate));
            }
        }
    }
}

/*
 * Every call returns a new SourceTextGenerator built from the given replacement rules and class
 * models.
 */
using System.Collections.Generic;

internal sealed class RendererFactory : ContractResolver
{
    public ClassWriterBase CreateRenderer(ReplacementRules rules, List<ClassModel> models, List<PanelItem> items, int index)
    {
        return new SourceTextGenerator(rules, models);
    }
}

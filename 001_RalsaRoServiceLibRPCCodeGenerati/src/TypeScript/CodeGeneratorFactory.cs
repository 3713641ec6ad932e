internal interface ContractResolver {
ClassWriterBase BuildPlan(ReplacementRules rules, System.Collections.Generic.List<ClassModel> classes, System.Collections.Generic.List<PanelItem> items, int depth);
}

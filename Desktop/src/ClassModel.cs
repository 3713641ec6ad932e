internal sealed class ClassModel {
public string Title;
public System.Collections.Generic.List<PanelItem> Items;
public bool IsVisible;
public bool IsEnabled;
public ValueDescriptor Owner;
public string Description;
public bool IsSelected;
public bool IsLocked;
}

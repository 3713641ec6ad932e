/*
 * Plain mutable data: a page of compared-element rows with per-kind change counts, a set of key
 * flags, and a DeltaEncodingType enum declared in its own namespace.
 */
namespace Desktop.Commands {
public class ComparedElementsPage {
public int TotalRowCount;
public int PrimaryVisibleElementCount;
public int SecondaryVisibleElementCount;
public System.Collections.Generic.List<ComparePair> Rows;
public int AddedCount;
public int RemovedCount;
public int GeometryChangedCount;
public int PropertyChangedCount;
public int UnchangedCount;
}
/// <summary>
/// One public bool per key, letters, modifiers and arrows alike; nothing in this type sets or
/// clears them.
/// </summary>
public class DesktopKeyboardState {
public bool A;
public bool D;
public bool E;
public bool S;
public bool W;
public bool C;
public bool V;
public bool Z;
public bool Y;
public bool T;
public bool O;
public bool Q;
public bool R;
public bool F;
public bool X;
public bool Shift;
public bool Control;
public bool Alt;
public bool Up;
public bool Down;
public bool Left;
public bool Right;
}
}
namespace BimServer.Rendering.DCCommon {
/// <summary>
/// None is 0 and is the default, so renumbering would change how stored values are read.
/// </summary>
public enum DeltaEncodingType : int {
None = 0,
Delta8 = 1,
Delta16 = 2,
Delta32 = 3,
}
}

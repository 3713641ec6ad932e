using System;

internal sealed class SixtyDegreeRotator : ShapeBase {
  public SixtyDegreeRotator() {
    SetProjectionName(StringResolver.GetString(1490171535));
    SetProj4Name(StringResolver.GetString(1490171524));
  }

  protected override void Initialize(ResourceHandle2 handle) {
    // Pi over three radians is sixty degrees.
    InitializeParams(Math.PI / 3);
  }
}

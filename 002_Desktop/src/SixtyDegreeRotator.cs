using System;

internal sealed class SixtyDegreeRotator : ShapeBase {
  public SixtyDegreeRotator() {
    SetProjectionName(StringResolver.GetString(1490171535));
    __n978826d366502e3cb71d3fd1(StringResolver.GetString(1490171524));
  }

  protected override void Initialize(ResourceHandle2 handle) {
    // Pi over three radians is sixty degrees.
    InitializeParams(Math.PI / 3);
  }
}

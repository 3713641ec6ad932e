using System;

internal sealed class PolarStereographicShape : DrawableShape
{
    public PolarStereographicShape()
    {
        __n978826d366502e3cb71d3fd1(StringResolver.GetString(1490171691));
        tvy(StringResolver.GetString(1490171591));
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        // handle.IsSouth() selects −π/2, otherwise +π/2.
        tvi(handle.IsSouth() ? -Math.PI / 2.0 : Math.PI / 2.0);
        // A zero tvf() aborts before the fixed constants and the base build run.
        if (tvf() == 0.0)
        {
            throw new ProjectionException(34);
        }

        tvq(0.994);
        tvm(2000000.0);
        tvo(2000000.0);
        tvk(0.0);
        base.Initialize(handle);
    }
}

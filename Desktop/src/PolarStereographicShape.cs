using System;

internal sealed class PolarStereographicShape : DrawableShape
{
    public PolarStereographicShape()
    {
        SetProj4Name(StringResolver.GetString(1490171691));
        SetProjectionName(StringResolver.GetString(1490171591));
    }

    protected override void Initialize(ResourceHandle2 handle)
    {
        // handle.IsSouth() selects −π/2, otherwise +π/2.
        SetLatitudeOfOrigin(handle.IsSouth() ? -Math.PI / 2.0 : Math.PI / 2.0);
        // A zero EccentricitySquaredValue() aborts before the fixed constants and the base build run.
        if (EccentricitySquaredValue() == 0.0)
        {
            throw new ProjectionException(34);
        }

        AssignScaleFactor(0.994);
        SetFalseEasting(2000000.0);
        SetFalseNorthing(2000000.0);
        AssignCentralMeridian(0.0);
        base.Initialize(handle);
    }
}

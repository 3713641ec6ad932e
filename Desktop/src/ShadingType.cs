/// <summary>How CloudRenderer shades the points: Full colours them; otherwise only sphere shading and eye-dome lighting.</summary>
public enum ShadingType
{
    Full
}

/// <summary>
/// The colour a point cloud carries, numbered by its colour components as the processing data's
/// ColorMode gives them.
/// </summary>
public enum ColorChannel
{
    None = 0,
    Intensity = 1,
    Rgb = 3
}

/// <summary>
/// Holds an index, a Line3 shape and a scale vector, and compares two instances within a tolerance.
/// A new instance scales by (1, 1, 0); Create instead gives index -1 and a zero scale.
/// </summary>
public sealed class ShapeInstance
{
    private int m_index;
    private Line3 m_shape;
    private Vector3 m_scale = new Vector3(1.0, 1.0, 0.0);

    public ShapeInstance()
    {
    }

    public int GetIndex()
    {
        return m_index;
    }

    public void SetIndex(int value)
    {
        m_index = value;
    }

    public Line3 GetShape()
    {
        return m_shape;
    }

    public void SetShape(Line3 shape)
    {
        m_shape = shape;
    }

    public Vector3 GetScale()
    {
        return m_scale;
    }

    public void SetScale(Vector3 value)
    {
        m_scale = value;
    }

    public static ShapeInstance Create(Line3 shape)
    {
        var result = new ShapeInstance();

        result.SetIndex(-1);

        result.SetShape(shape);

        result.SetScale(new Vector3(0.0, 0.0, 0.0));

        return result;
    }

    /// <summary>
    /// Index and scale must match exactly, while the shape's offset and each direction component
    /// may differ by at most epsilon; a null argument gives false.
    /// </summary>
    public bool IsNearlyEqual(ShapeInstance instance, double epsilon)
    {
        if (this == null ^ instance == null)
        {
            return false;
        }

        if (GetIndex() != instance.GetIndex() || GetScale() != instance.GetScale() || System.Math.Abs(GetShape().offset - instance.GetShape().offset) > epsilon)
        {
            return false;
        }

        if (System.Math.Abs(GetShape().Direction().X - instance.GetShape().Direction().X) > epsilon || System.Math.Abs(GetShape().Direction().Y - instance.GetShape().Direction().Y) > epsilon || System.Math.Abs(GetShape().Direction().Z - instance.GetShape().Direction().Z) > epsilon)
        {
            return false;
        }

        return true;
    }
}

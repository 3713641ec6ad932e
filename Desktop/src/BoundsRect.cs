/// <summary>
/// Holds four integer rectangle edges behind get/set methods and formats them as text. Nothing
/// checks order or range, so right may be less than left.
/// </summary>
internal struct BoundsRect
{
	private int left;
	private int top;
	private int right;
	private int bottom;
	
	/// <summary>
	/// Takes top before left, unlike the field order, so callers must pass (top, left, right,
	/// bottom).
	/// </summary>
	public BoundsRect(int top, int left, int right, int bottom) : this()
	{
		SetLeft(left);
		SetTop(top);
		SetRight(right);
		SetBottom(bottom);
		
		return;
	}
	
	public int GetLeft()
	{
		return left;
	}
	public void SetLeft(int value)
	{
		left = value;
		return;
	}
	public int GetTop()
	{
		return top;
	}
	public void SetTop(int value)
	{
		top = value;
		return;
	}
	public int GetRight()
	{
		return right;
	}
	public void SetRight(int value)
	{
		right = value;
		return;
	}
	public int GetBottom()
	{
		return bottom;
	}
	public void SetBottom(int value)
	{
		bottom = value;
		return;
	}
	public override string ToString()
	{
		var format = StringResolver.GetString(1490418425);
		
		var values = new object[4] { GetTop(), GetLeft(), GetRight(), GetBottom() };
		
		var text = string.Format(format, values);
		
		return text;
	}
}

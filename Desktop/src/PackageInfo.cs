/// <summary>
/// Stores a name, or a set of named values, together with a flag and a magnitude. Only the second
/// constructor marks an instance complete, and it leaves the name null. The values, the flag and
/// the magnitude can be changed afterwards through their setters.
/// </summary>
public sealed class PackageInfo
{
	private readonly bool isComplete;
	private readonly string name;
	private readonly string secondaryName;
	private readonly string tertiaryName;

	private string primaryValue;
	private string secondaryValue;

	private bool isFlagged;

	private double magnitude;

	/// <summary>
	/// Leaves the instance incomplete, with every other field at its default value.
	/// </summary>
	public PackageInfo(string name)
	{
		this.name = name;
	}

	public PackageInfo(string primaryValue, string secondaryName, string tertiaryName, string secondaryValue, bool isFlagged)
	{
		// An empty string is rejected as well as null, and both cases throw ArgumentNullException.
		// secondaryValue may be null or empty.
		if (string.IsNullOrEmpty(primaryValue) || string.IsNullOrEmpty(secondaryName) || string.IsNullOrEmpty(tertiaryName))
		{
			throw new System.ArgumentNullException();
		}

		// Every instance built by this constructor reports IsComplete as true.
		this.isComplete = true;

		this.secondaryName = secondaryName;
		this.tertiaryName = tertiaryName;
		SetPrimaryValue(primaryValue);
		SetSecondaryValue(secondaryValue);
		SetFlagged(isFlagged);
	}

	public bool IsComplete()
	{
		return isComplete;
	}

	public string GetName()
	{
		return name;
	}

	public string GetSecondaryName()
	{
		return secondaryName;
	}

	public string GetTertiaryName()
	{
		return tertiaryName;
	}

	public string GetPrimaryValue()
	{
		return primaryValue;
	}

	public void SetPrimaryValue(string primaryValue)
	{
		this.primaryValue = primaryValue;
	}

	public string GetSecondaryValue()
	{
		return secondaryValue;
	}

	public void SetSecondaryValue(string secondaryValue)
	{
		this.secondaryValue = secondaryValue;
	}

	public bool IsFlagged()
	{
		return isFlagged;
	}

	public void SetFlagged(bool isFlagged)
	{
		this.isFlagged = isFlagged;
	}

	public double GetMagnitude()
	{
		return magnitude;
	}

	public void SetMagnitude(double magnitude)
	{
		this.magnitude = magnitude;
	}
}

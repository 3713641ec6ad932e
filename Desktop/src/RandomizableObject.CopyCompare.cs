using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Copying and comparing by public instance properties, the same set RandomizeProperties walks.
/// </summary>
internal partial class RandomizableObject
{
	/// <summary>
	/// Copies each readable and writable public property from a source of the same type; any other
	/// source is ignored.
	/// </summary>
	protected virtual void RestoreState(object source)
	{
		if (source == null || source.GetType() != GetType())
		{
			return;
		}
		foreach (PropertyInfo propertyInfo in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
		{
			if (propertyInfo.CanRead && propertyInfo.CanWrite)
			{
				propertyInfo.SetValue(this, propertyInfo.GetValue(source, null), null);
			}
		}
	}

	/// <summary>
	/// Names every public property whose values differ, or the type when the other model is of
	/// another type; true when nothing was named.
	/// </summary>
	protected virtual bool CompareProperties(IComparableModel other, List<string> differences)
	{
		if (other == null || other.GetType() != GetType())
		{
			differences.Add(GetType().Name);
			return false;
		}
		foreach (PropertyInfo propertyInfo in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!ValuesEqual(propertyInfo.GetValue(this, null), propertyInfo.GetValue(other, null)))
			{
				differences.Add(propertyInfo.Name);
			}
		}
		return differences.Count == 0;
	}
}

[Serializable]
internal abstract class ModelBase
{
}

internal interface IComparableModel
{
	bool TryCompareWith(IComparableModel other, out List<string> differences);
}

internal interface IRandomizable
{
	void Randomize(Random random);
}

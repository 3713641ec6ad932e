/*
 * Gives a serializable model entry points to restore, compare and randomize, which hand off to
 * RestoreState, CompareProperties and RandomizeProperties. Randomizing walks the public instance
 * properties by reflection and passes the same Random to each property value that is itself
 * IRandomizable, so nested models are randomized in turn. ValuesEqual compares two values by kind:
 * comparable models first, then strings, then sequences item by item, then plain Equals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

[Serializable]
internal partial class RandomizableObject : ModelBase, IComparableModel, IRandomizable
{
	public void Restore(object source)
	{
		RestoreState(source);
	}

	public bool TryCompareWith(IComparableModel other, out List<string> differences)
	{
		// A new list is made on each call, so no differences carry over from an earlier
		// comparison.
		differences = new List<string>();
		return CompareProperties(other, differences);
	}

	public void Randomize(Random random)
	{
		RandomizeProperties(random);
	}

	protected virtual void RandomizeProperties(Random seed)
	{
		PropertyInfo[] properties = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
		foreach (PropertyInfo propertyInfo in properties)
		{
			IRandomizable value = propertyInfo.GetValue(this, null) as IRandomizable;
			if (value == null)
			{
				continue;
			}
			value.Randomize(seed);
		}
	}

	private static bool ValuesEqual(object left, object right)
	{
		IComparableModel leftModel = left as IComparableModel;
		IComparableModel rightModel = right as IComparableModel;
		if (leftModel != null && rightModel != null)
		{
			return TypeExtensions.IsCompatibleWith(leftModel, rightModel);
		}
		// Strings are tested before IEnumerable because a string is also enumerable and would
		// otherwise be compared character by character; a string on the left matches only a string
		// on the right.
		string leftText = left as string;
		if (leftText != null)
		{
			string rightText = right as string;
			if (rightText == null)
			{
				return false;
			}
			return leftText.Equals(rightText);
		}
		IEnumerable leftItems = left as IEnumerable;
		if (leftItems != null)
		{
			IEnumerable rightItems = right as IEnumerable;
			if (rightItems != null)
			{
				// The left sequence is walked against a cursor on the right; a shorter or longer
				// right side gives false.
				IEnumerator enumerator = rightItems.GetEnumerator();
				bool hasItem = enumerator.MoveNext();
				foreach (object item in leftItems)
				{
					if (!hasItem || !ValuesEqual(item, enumerator.Current))
					{
						return false;
					}
					hasItem = enumerator.MoveNext();
				}
				return !hasItem;
			}
			// Reached when right is not enumerable, which then counts as different.
			return false;
		}
		// Two nulls are equal; a null left with a non-null right ends in false.
		if (left == null && right == null)
		{
			return true;
		}
		if (left != null)
		{
			return left.Equals(right);
		}
		return false;
	}
}

using System.Collections.Generic;

internal struct DescendingKeyComparer : IComparer<aoq>
	{
	[Diagnostic]
	public int Compare(aoq x, aoq y)
		{
		// y is compared to x, which reverses the natural order so larger keys sort first.
		int nu = y.qax.mfg.kcx.CompareTo(x.qax.mfg.kcx);
		return nu;
		}
	}

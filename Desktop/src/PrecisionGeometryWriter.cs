/*
 * Runs a base path operation on coordinates converted with a power-of-ten scale. Each pushed line
 * or line list goes through Metrics with scale, and each closed or open output path comes back
 * through Metrics with inverseScale. Each TryTessellate call runs the operation in a try block,
 * always calls sgi afterwards, and turns any exception into a false result.
 */
using System;
using System.Runtime.CompilerServices;

[EncodingAttribute((byte)1)]
[LayoutAttribute((byte)0)]
internal sealed class PrecisionGeometryWriter : auj
{
	private readonly double scale, inverseScale;
	
	/// <summary>
	/// Allowed precision is -8 to 8. Precision 2 gives scale 100 and inverseScale 0.01; precision
	/// -1 gives 0.1 and 10.
	/// </summary>
	public PrecisionGeometryWriter(int precision = 2)
	{
		if (precision < -8 || precision > 8)
		{
			throw new wy(StringResolver.GetString(1490409108));
		}
		
		scale = Math.Pow(10, precision);
		inverseScale = 1.0 / scale;
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Push(Line2 line, ei mode, bool flag) => sgs(Metrics.gpw(line, scale), mode, flag);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Push(TextLineList lines, ei mode, bool flag) => sgt(Metrics.gpx(lines, scale), mode, flag);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushPlain(Line2 line) => Push(line, 0, false);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushFlagged(Line2 line) => Push(line, 0, true);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushAlternate(Line2 line) => Push(line, (ei)1, false);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushPlain(TextLineList lines) => Push(lines, 0, false);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushFlagged(TextLineList lines) => Push(lines, 0, true);
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void PushAlternate(TextLineList lines) => Push(lines, (ei)1, false);
	
	public bool TryTessellate(adl operation, pi fillRule, TextLineList result, TextLineList openResult)
	{
		afe closedPaths = new afe();
		afe openPaths = new afe();
		
		bool succeeded = true;
		
		// Outputs are cleared before the operation, so on failure the caller gets empty lists
		// rather than stale paths.
		result.Clear();
		openResult.Clear();
		
		try
		{
			shs(operation, fillRule);
			sjf(closedPaths, openPaths);
		}
		catch
		{
			succeeded = false;
		}
		
		// Runs after both success and failure, before the early return.
		sgi();
		
		if (!succeeded)
		{
			return false;
		}
		
		// Called with the path count before filling; the same call comes before the open-path
		// loop.
		bhu.xzh(result, closedPaths.Count);
		
		foreach (var path in closedPaths)
		{
			result.Add(Metrics.gpy(path, inverseScale));
		}
		
		bhu.xzh(openResult, openPaths.Count);
		
		foreach (var path in openPaths)
		{
			openResult.Add(Metrics.gpy(path, inverseScale));
		}
		
		return true;
	}
	
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool TryTessellate(adl operation, pi fillRule, TextLineList result)
	{
		return TryTessellate(operation, fillRule, result, new TextLineList());
	}
	
	public bool TryTessellate(adl operation, pi fillRule, fd tree, TextLineList openResult)
	{
		tree.eyc();
		openResult.Clear();
		
		// Set before the run; the list overload does not set seu.
		seu = true;
		
		tree.lre(scale);
		
		afe openPaths = new afe();
		
		bool succeeded = true;
		
		try
		{
			shs(operation, fillRule);
			sjj(tree, openPaths);
		}
		catch
		{
			succeeded = false;
		}
		
		sgi();
		
		if (!succeeded)
		{
			return false;
		}
		
		// With no open paths, openResult stays as cleared above.
		if (openPaths.Count <= 0)
		{
			return true;
		}
		
		bhu.xzh(openResult, openPaths.Count);
		
		foreach (var path in openPaths)
		{
			openResult.Add(Metrics.gpy(path, inverseScale));
		}
		
		return true;
	}
	
	public bool TryTessellate(adl operation, pi fillRule, fd tree)
	{
		return TryTessellate(operation, fillRule, tree, new TextLineList());
	}
}

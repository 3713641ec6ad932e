internal sealed class DoubleChannelProcessor : NarrowStageFilter
{
	public DoubleChannelProcessor() : base()
	{
		tvy(StringResolver.GetString(1490176150));
		__n978826d366502e3cb71d3fd1(StringResolver.GetString(1490176168));
	}
	
	/// <summary>
	/// Both hpa and hoy must have a value. If either is null, ProjectionException(99) is thrown and
	/// neither qou nor qos runs.
	/// </summary>
	protected override void Initialize(ResourceHandle2 handle)
	{
		double? value = handle.hpa();
		
		if (value.HasValue)
		{
			value = handle.hoy();
			
			if (value.HasValue)
			{
				// Each value is read a second time here rather than reused from the check, so both
				// reads must return the same value.
				value = handle.hpa();
				SetShapeM(value.Value);
				
				value = handle.hoy();
				SetShapeN(value.Value);
				
				return;
			}
		}
		
		throw new ProjectionException(99);
	}
}

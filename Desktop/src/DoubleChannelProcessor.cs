internal sealed class DoubleChannelProcessor : NarrowStageFilter
{
	public DoubleChannelProcessor() : base()
	{
		SetProjectionName(StringResolver.GetString(1490176150));
		SetProj4Name(StringResolver.GetString(1490176168));
	}
	
	/// <summary>
	/// Both GetShapeM and GetShapeN must have a value. If either is null, ProjectionException(99) is thrown and
	/// neither qou nor qos runs.
	/// </summary>
	protected override void Initialize(ResourceHandle2 handle)
	{
		double? value = handle.GetShapeM();
		
		if (value.HasValue)
		{
			value = handle.GetShapeN();
			
			if (value.HasValue)
			{
				// Each value is read a second time here rather than reused from the check, so both
				// reads must return the same value.
				value = handle.GetShapeM();
				SetShapeM(value.Value);
				
				value = handle.GetShapeN();
				SetShapeN(value.Value);
				
				return;
			}
		}
		
		throw new ProjectionException(99);
	}
}

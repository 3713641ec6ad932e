public sealed partial class SaveRecord
{
	// Load fills a record field by field.
	private SaveRecord()
	{
	}
}

using System;
using System.Xml.Linq;

/// <summary>
/// The reading half of VisitHistory: the pages Save2 wrote come back with their saved counts as
/// imported visits.
/// </summary>
internal sealed partial class VisitHistory
{
	private void Load()
	{
		try
		{
			var path = GetPath();
			if (!System.IO.File.Exists(path)) return;
			var save = new XElementSerializer().Deserialize<SaveFormat>(XElement.Load(path));
			foreach (var entry in save.Entries ?? new Entry[0])
			{
				var record = new VisitRecord();
				record.SetTitle(entry.Title);
				record.SetImportedVisits(entry.VisitCount);
				record.SetVisitCount(0);
				record.SetLastVisit(entry.LastVisit);
				_suggestions[entry.Uri] = record;
			}
		}
		catch (Exception) { }
	}
}

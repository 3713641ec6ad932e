/*
 * Tracks per-URI page titles, visit counts and last-visit times in a single shared in-memory
 * instance, which loads its saved state when constructed. RecordVisit creates a record or bumps
 * its count, and SetTitle renames only records that already exist. GetVisibleEntries filters
 * records by title prefix and host, then turns them into Entry snapshots. Save2 orders those
 * snapshots by last visit, keeps the newest ones and writes them to an XML file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

// Keeps a visit history of pages and saves the most recent ones
internal sealed partial class VisitHistory
{
	/// <summary>
	/// Created once, when the type is first used, so Load runs before any caller can record or
	/// save.
	/// </summary>
	public static readonly VisitHistory Instance = new VisitHistory();
	private readonly Dictionary<string, VisitRecord> _suggestions;

	private VisitHistory()
	{
		_suggestions = new Dictionary<string, VisitRecord>();
		Load();
	}

	/// <summary>
	/// The path is the data folder, then the executing assembly's file name without extension, then
	/// a resolved file name; an assembly named Foo.exe gives a Foo subfolder.
	/// </summary>
	private static string GetPath() =>
	System.IO.Path.Combine(
	AppState.GetDataFolder(),
	System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().Location),
	StringResolver.GetString(1490398475));

	/// <summary>
	/// Unknown URIs are ignored here, so a title can't create a record.
	/// </summary>
	public void SetTitle(string uri, string title)
	{
		if (_suggestions.ContainsKey(uri))
		{
			_suggestions[uri].SetTitle(title);
		}
	}

	public void RecordVisit(string uri, string title)
	{
		// Nothing changes while AppState.IsPrivate is true, not even the count of a known URI.
		if (AppState.IsPrivate) return;

		// For a known URI, a count of n becomes n+1 and the last visit becomes now, while the
		// stored title is kept and the passed one is not used.
		if (_suggestions.ContainsKey(uri))
		{
			var entry = _suggestions[uri];
			var count = entry.GetVisitCount();
			entry.SetVisitCount(count + 1);
			_suggestions[uri].SetLastVisit(DateTime.Now);
		}
		else
		{
			var entry = new VisitRecord();
			entry.SetTitle(title);
			entry.SetImportedVisits(0);
			entry.SetVisitCount(1);
			entry.SetLastVisit(DateTime.Now);
			_suggestions.Add(uri, entry);
		}
	}

	/// <summary>
	/// A count of 0 writes an empty list, and any exception stays inside this method.
	/// </summary>
	public void Save2(int count)
	{
		try
		{
			var path = GetPath();
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
			Entry[] entries = GetVisibleEntries().OrderByDescending(entry => entry.LastVisit).Take(count).ToArray();
			var save = new SaveFormat() { Entries = entries };
			var xelement = new XElementSerializer().ToElement(save, (XElement)null);
			xelement.Save(path);
		}
		catch (Exception) { }
	}

	/// <summary>
	/// Null, empty or unparseable input, such as a relative URI that makes the Uri constructor
	/// throw, gives false.
	/// </summary>
	private static bool IsKnownHost(string uri)
	{
		if (uri == null || uri.Length == 0)
		{
			return false;
		}
		try
		{
			string host = new Uri(uri).Host;
			if (!host.EndsWith(StringResolver.GetString(1490398480)) && !host.EndsWith(StringResolver.GetString(1490398496)))
			{
				return false;
			}
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}

	/// <summary>
	/// This is evaluated lazily, so each enumeration reads the live dictionary; with 3 imported and
	/// 2 recorded visits, VisitCount is 5.
	/// </summary>
	public IEnumerable<Entry> GetVisibleEntries() => _suggestions
	.Where(pair => !pair.Value.GetTitle().StartsWith(StringResolver.GetString(1490398549)))
	.Where(pair => !pair.Value.GetTitle().StartsWith(StringResolver.GetString(1490398568)))
	.Where(pair => IsKnownHost(pair.Key))
	.Select(pair => new Entry()
	{
		Title = pair.Value.GetTitle(),
		Uri = pair.Key,
		VisitCount = pair.Value.GetImportedVisits() + pair.Value.GetVisitCount(),
		LastVisit = pair.Value.GetLastVisit()
	});

	// Holds the visit state of a single page
	private sealed class VisitRecord
	{
		private string _title;
		private int _importedVisits;
		private int _visitCount;
		private DateTime _lastVisit;

		public string GetTitle()
		{
			return _title;
		}

		public void SetTitle(string title)
		{
			_title = title;
		}

		public int GetImportedVisits()
		{
			return _importedVisits;
		}

		public void SetImportedVisits(int count)
		{
			_importedVisits = count;
		}

		public int GetVisitCount()
		{
			return _visitCount;
		}

		public void SetVisitCount(int count)
		{
			_visitCount = count;
		}

		public DateTime GetLastVisit()
		{
			return _lastVisit;
		}

		public void SetLastVisit(DateTime time)
		{
			_lastVisit = time;
		}
	}

	public class Entry
	{
		private string _title;
		private string _uri;
		private int _visitCount;
		private DateTime _lastVisit;

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public string Uri
		{
			get { return _uri; }
			set { _uri = value; }
		}

		public int VisitCount
		{
			get { return _visitCount; }
			set { _visitCount = value; }
		}

		public DateTime LastVisit
		{
			get { return _lastVisit; }
			set { _lastVisit = value; }
		}

		/// <summary>
		/// One trailing suffix is removed: a 20-character title ending in a 4-character suffix
		/// shows its first 16 characters.
		/// </summary>
		public string DisplayTitle
		{
			get
			{
				var suffix = StringResolver.GetString(1490398586);
				if (Title.EndsWith(suffix))
				{
					return Title.Substring(0, Title.Length - suffix.Length);
				}
				return Title;
			}
		}
	}

	// Serialization container
	private class SaveFormat
	{
		/// <summary>
		/// Save2 fills this field before the container is serialized.
		/// </summary>
		private Entry[] _entries;

		public Entry[] Entries
		{
			get { return _entries; }
			set { _entries = value; }
		}
	}
}

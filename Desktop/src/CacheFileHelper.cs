/*
 * Saves SaveRecord data to files named by a key built from size, zoom, source and tile settings,
 * and loads them back. EnsureCachedFile starts the write on a background task and returns the path
 * at once, so the file may not exist yet; TryLoadCache accepts a file only when every stored field
 * matches the request.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;

public sealed class CacheFileHelper {
	public static string EnsureCachedFile(string cacheDir, int size, int zoom, string src, string tileSrs, int tileSize, float baseDepth, byte[] vectorData) {
		var job = new CacheSaveJob();
		job.Record = new SaveRecord(size, zoom, src, tileSrs, tileSize, baseDepth, vectorData);
		string path = BuildCacheKey(size, zoom, src, tileSrs, tileSize);
		job.Path = Path.Combine(cacheDir, path);
		_ = Task.Run(job.Save);
		return job.Path;
	}

	public static SaveRecord TryLoadCache(string cacheDir, int size, int zoom, string src, string tileSrs, int tileSize, float baseDepth) {
		if (!ProjectionDefaults.UseNormalizedInput || cacheDir==null)
			return null;
		string fileName = BuildCacheKey(size, zoom, src, tileSrs, tileSize);
		string fullPath = Path.Combine(cacheDir, fileName);
		if (!File.Exists(fullPath))
			return null;
		SaveRecord tile = null;
		using (var ifstr = File.OpenRead(fullPath))
			using (var reader = new BinaryReader(ifstr))
				tile = SaveRecord.Load(reader);

		// This check rejects key collisions like the one described in BuildCacheKey, and also a
		// differing baseDepth, which the file name leaves out.
		if (tile.GetId()!=size || tile.GetRevision()!=zoom || tile.GetName()!=src || tile.GetLabel()!=tileSrs || tile.GetLevel()!=tileSize || tile.GetScale() != baseDepth)
			return null;
		return tile;
	}

	public static string BuildCacheKey(int size, int zoom, string src, string tileSrs, int tileSize) {
		var sb = new StringBuilder();
		// Parts are joined without separators, so tileSize 25 with size 6 and tileSize 2 with size
		// 56 produce the same text "256".
		sb.Append(tileSrs);
		sb.Append(tileSize);
		sb.Append(size);
		sb.Append(zoom);
		sb.Append(src);
		return PathHelper.ComputeUrlToken(sb.ToString());
	}

	private sealed class CacheSaveJob {
		public string Path;
		public SaveRecord Record;

		internal void Save() {
			try {
				using (var ofstr = File.OpenWrite(Path))
					using (var writer = new BinaryWriter(ofstr))
						Record.Save(writer);
			} catch {
			}
		}
	}
}

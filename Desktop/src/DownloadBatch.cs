/*
 * Downloads and unpacks a batch of model packages into the render cache, tracks progress, and
 * collects one record per finished model. The constructor maps each model to its cache paths and
 * sums the sizes still to fetch. It then builds one unstarted task per model, largest first, and
 * hands them to a background loop that starts them while capping how many hold a slot. Each task
 * downloads in segments and unpacks, then queues a TileRecord under the cachedElements lock.
 * Callers poll with SnapshotResults or TakeResults, or block in WaitForResults, and a final task
 * failure is rethrown wrapped by ThrowIfFailedOrCancelled.
 */
using Desktop;
using Desktop.RPC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

public sealed class DownloadBatch
{
	CancellationToken ct;
	Exception exception;
	/// <summary>
	/// Tasks started but still holding a download slot; WaitAll increments it before starting a
	/// task, and a task decrements it at most once, guarded by its released flag.
	/// </summary>
	int runningCount;
	public readonly long totalSize;
	/// <summary>
	/// Advanced by reference inside the segmented downloader from every task, so it can be read
	/// against totalSize for progress.
	/// </summary>
	public long transferredBytes;
	readonly Task[] tasks;
	readonly Task processingCompletedTask;

	readonly List<TileRecord> cachedElements = new List<TileRecord>();
	/// <summary>
	/// Records produced since the last TakeResults; swapped for a new list under the cachedElements
	/// lock.
	/// </summary>
	List<TileRecord> pendingCachedElements = new List<TileRecord>();

	internal DownloadBatch(List<Response3DContextModel> models, CancellationToken ct, RenderCache.CacheOptions options)
	{
		var processingInfos = Create(models);
		// Only models whose working path is absent count, so sizes 30 and 50 with the second file
		// already present give a totalSize of 30.
		totalSize = models.Where(m => !File.Exists(processingInfos[m].cacheFile.GetWorkingPath())).Select(m => (long)m.DC4Size).Sum();

		this.ct = ct;
		tasks = CreateTasks(models, processingInfos, options);
		processingCompletedTask = WaitAll(tasks);

		RenderCache.CacheStore.AddAndPersist(processingInfos.Values.Select(p => p.cacheFile.GetWorkingPath()), null, null);
	}

	/// <summary>
	/// Shared by every batch and passed by reference into DoUnzipOrMove as the weight of in-flight
	/// downloads, measured in chunks.
	/// </summary>
	static int globalUnzipperCounter = 0;
	static readonly object unzipperLock = new object();
	static int batchCounter = 0;

	public int CountCompleted() => tasks.Count(a => a.IsCompleted);
	public int TaskCount() => tasks.Length;
	public bool IsComplete() => processingCompletedTask.IsCompleted;

	/// <summary>
	/// With no models the task array is empty, so the processing task finishes almost at once and
	/// totalSize is zero.
	/// </summary>
	public static DownloadBatch CreateEmpty() => new DownloadBatch(new List<Response3DContextModel>(), CancellationToken.None, null);

	public void ThrowIfFailedOrCancelled()
	{
		if (exception != null)
		{
			throw new WrappedException(exception);
		}

		// Cancellation is only reported here while processing is unfinished; once finished,
		// WaitAll has already turned it into the stored exception.
		if (!processingCompletedTask.IsCompleted && ct.IsCancellationRequested)
		{
			throw new WrappedException(new OperationCanceledException(ct));
		}
	}

	public void WaitFor(int millisecondsTimeout)
	{
		processingCompletedTask.Wait(millisecondsTimeout);
	}

	public List<TileRecord> SnapshotResults()
	{
		lock (cachedElements)
		{
			return new List<TileRecord>(cachedElements.Concat(pendingCachedElements));
		}
	}

	public List<TileRecord> WaitForResults()
	{
		// Polls in 500 ms steps so a cancellation or a recorded failure stops the wait while other
		// tasks may still be running.
		while (!processingCompletedTask.IsCompleted && !processingCompletedTask.Wait(500))
		{
			if (ct.IsCancellationRequested || exception != null)
			{
				break;
			}
		}

		ThrowIfFailedOrCancelled();

		lock (cachedElements)
		{
			return new List<TileRecord>(cachedElements.Concat(pendingCachedElements));
		}
	}

	/// <summary>
	/// Returns only records added since the previous call and moves them into cachedElements, so
	/// SnapshotResults still sees everything.
	/// </summary>
	public List<TileRecord> TakeResults()
	{
		lock (cachedElements)
		{
			cachedElements.AddRange(pendingCachedElements);
			var result = pendingCachedElements;
			pendingCachedElements = new List<TileRecord>();
			return result;
		}
	}

	Task WaitAll(Task[] tasks)
	{
		Task[] targetTasks = tasks;

		Task processingCompletedTask = Task.Run(async delegate
		{
			foreach (Task task in targetTasks)
			{
				Interlocked.Increment(ref runningCount);

				// The gate counts the task about to start, so at most ten downloads hold a slot;
				// the slot is released right after the download and unpack succeed, or after the
				// last attempt fails.
				while (!ct.IsCancellationRequested && runningCount > 10)
				{
					Thread.Sleep(10);
				}

				task.Start();
			}

			await Task.WhenAll(targetTasks);

			// Cancellation becomes the stored exception only when no task failure was recorded
			// first.
			if (exception == null && ct.IsCancellationRequested)
			{
				exception = new OperationCanceledException(ct);
			}
		});

		return processingCompletedTask;
	}

	Task[] CreateTasks(List<Response3DContextModel> models, Dictionary<Response3DContextModel, CacheItem> processingInformation, RenderCache.CacheOptions options)
	{
		// A token cancelled before construction yields no tasks, so WaitAll completes and records
		// an OperationCanceledException.
		if (ct.IsCancellationRequested)
		{
			return new Task[0];
		}

		var tasks = new List<Task>();

		foreach (Response3DContextModel model in models.OrderByDescending(m => m.DC4Size))
		{
			Task task = new Task(delegate
			{
				if (ct.IsCancellationRequested == true)
				{
					return;
				}

				CacheItem info = processingInformation[model];
				bool released = false;

				// Two attempts, i = 1 then i = 0; success breaks out, failure continues to the
				// next attempt.
				for (int i = 1; i >= 0; i--)
				{
					try
					{
						DoUnzipOrMove(model, info, options == null, ref globalUnzipperCounter, ref transferredBytes, () => ct.IsCancellationRequested);

						// The slot is freed before the record is built, so the next queued model
						// can start sooner.
						if (!released)
						{
							Interlocked.Decrement(ref runningCount);
							released = true;
						}

						// Null options means files-only mode, in which no record is produced.
						if (options != null && !ct.IsCancellationRequested)
						{
							var item = CreateCurrent(model, info, options);

							lock (cachedElements)
							{
								pendingCachedElements.Add(item);
							}
						}
					}
					catch (Exception ex)
					{
						// Removes the temporary directory, cache files and package files so the
						// retry starts from nothing.
						info.Cleanup();
						RenderFiles.DeletePackageFiles(info.cacheFile.GetPath());

						// Only the second failure is recorded and frees the slot; the first just
						// waits 500 ms.
						if (i == 0)
						{
							exception = ex;

							if (!released)
							{
								Interlocked.Decrement(ref runningCount);
								released = true;
							}
						}
						else
						{
							Thread.Sleep(500);
						}

						continue;
					}

					break;
				}
			});

			tasks.Add(task);
		}

		return tasks.ToArray();
	}

	static Dictionary<Response3DContextModel, CacheItem> Create(List<Response3DContextModel> models)
	{
		// The batch number is part of the destination directory, so batches with the same file key
		// get separate temporary folders.
		var batchNumber = batchCounter++;

		Dictionary<Response3DContextModel, CacheItem> data = new Dictionary<Response3DContextModel, CacheItem>();

		foreach (Response3DContextModel model in models)
		{
			string filename = model.Path;
			// The key hashes the model path up to its last separator string, plus a fixed suffix
			// and CacheVersion, so a version change gives a new key.
			string fileKey = PathHelper.ComputeUrlToken(filename.Substring(0, filename.LastIndexOf(StringResolver.GetString(1490412803)) + 1) + StringResolver.GetString(1490389892) + model.CacheVersion.ToString());

			CacheItem info = new CacheItem
			{
				cacheFile = new CacheFile(RenderCache.CacheStore.Root, fileKey),

				destinationDirectory = string.Format(StringResolver.GetString(1490389908), RenderCache.GetCachePath(), fileKey, SessionInfo.GetSessionId(), batchNumber)
			};

			data[model] = info;
		}

		return data;
	}

	static void DoUnzipOrMove(Response3DContextModel model, CacheItem info, bool isFilesOnly, ref int unzipperCounter, ref long transferred, Func<bool> isCancelled)
	{
		string sourcePath = model.Path.Substring(0, model.Path.LastIndexOf(StringResolver.GetString(1490412803)) + 1) + StringResolver.GetString(1490389892);
		string packagePath = info.cacheFile.GetPath() + StringResolver.GetString(1490389949);

		try
		{
			// An existing package is only validated; otherwise it is downloaded into the temporary
			// directory and written beside the cache file.
			if (!RenderFiles.PackageExists(packagePath, null))
			{
				string downloadPath = info.destinationDirectory + Path.GetFileNameWithoutExtension(info.cacheFile.GetPath()) + StringResolver.GetString(1490389949);

				if (!Directory.Exists(info.destinationDirectory))
				{
					Directory.CreateDirectory(info.destinationDirectory);
				}

				// One chunk per 10 MiB plus one, by integer division: 26,214,400 bytes gives 25 /
				// 10 + 1 = 3.
				int chunkCount = model.DC4Size / 1024 / 1024 / 10 + 1;

				Exception last = null;

				try
				{
					// The lock makes the check and the add one step for waiting callers. The limit
					// is 5 in files-only mode and 18 otherwise, checked before adding, so one
					// large package can push the total past it.
					lock (unzipperLock)
					{
						while (unzipperCounter > (isFilesOnly ? 5 : 18))
						{
							Thread.Sleep(50);
						}

						Interlocked.Add(ref unzipperCounter, chunkCount);
					}

					const int MAX_RETRIES = 3;

					// Up to three attempts, stopping on cancellation; the last error becomes the
					// inner exception below.
					for (int i = 0; i < MAX_RETRIES; i++)
					{
						if (isCancelled())
						{
							break;
						}

						try
						{
							new SegmentedDownloader(15 * 1000, isCancelled).DownloadFileSegmented(sourcePath, downloadPath, model.DC4Size, ref transferred, Settings.Instance.UseLocalRenderCache);
							break;
						}
						catch (Exception e)
						{
							last = e;
						}
					}
				}
				finally
				{
					// The chunk weight is returned even when the download throws.
					Interlocked.Add(ref unzipperCounter, -chunkCount);
				}

				// A cancelled download returns normally, so the calling task treats it as done
				// without recording an error.
				if (isCancelled())
				{
					return;
				}

				if (!File.Exists(downloadPath))
				{
					throw new Exception(StringResolver.GetString(1490389938) + sourcePath, last);
				}

				Action<string, Stream, string> streamProcessor = null;

				// A stream processor is used only when a particular file sits in the application
				// base directory; otherwise null is passed.
				if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StringResolver.GetString(1490412039))))
				{
					streamProcessor = (entryName, zippedEntryStream, destPath) => ArchiveAccess.ExtractEntryToStream(entryName, zippedEntryStream, destPath, ArchiveContext.None);
				}

				RenderFiles.WritePackage(downloadPath, streamProcessor, Directory.GetParent(info.cacheFile.GetPath()).FullName);
			}
			else
			{
				RenderFiles.ValidatePackage(packagePath);
			}
		}
		finally
		{
			// The temporary directory is removed in every outcome, and deletion errors are
			// ignored.
			try
			{
				if (Directory.Exists(info.destinationDirectory))
				{
					Directory.Delete(info.destinationDirectory, true);
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Reads options.OptionalId, so it is only called when options is non-null.
	/// </summary>
	static TileRecord CreateCurrent(Response3DContextModel model, CacheItem info, RenderCache.CacheOptions options)
	{
		return new TileRecord
		{
			BaseKey = info.cacheFile.GetPath(),
			Id = model.MaxID,
			Level = model.IDOffset,
			Description = model.Path,
			Position = new Vector3(model.OffsetX, model.OffsetY, model.OffsetZ),
			Label = string.Empty,
			Tag = string.Empty,
			Version = options.OptionalId,
			Title = model.FileName,
			Group = model.BaseModelID
		};
	}

	sealed class CacheItem
	{
		public CacheFile cacheFile;
		public string destinationDirectory;

		public void Cleanup()
		{
			try
			{
				Directory.Delete(destinationDirectory, true);
			}
			catch { }

			cacheFile.DeleteFiles();
		}
	}

	sealed class CacheFile
	{
		public readonly CacheDirectory source;
		public readonly string filePattern;

		public CacheFile(CacheDirectory source, string filePattern)
		{
			this.source = source;
			this.filePattern = filePattern;
		}

		public string GetPath() => string.Format(StringResolver.GetString(1490418765), source, filePattern);

		public string GetPartialPath() => GetPath() + StringResolver.GetString(1490389901);

		public string GetWorkingPath() => GetPartialPath();

		public string GetLockPath() => GetPath() + StringResolver.GetString(1490392303);

		public void DeleteFiles()
		{
			// Uses the file key as a search pattern in the cache directory and ignores each failed
			// delete.
			foreach (string file in Directory.GetFiles(Path.GetDirectoryName((string)source), filePattern))
			{
				try
				{
					File.Delete(file);
				}
				catch { }
			}
		}
	}
}

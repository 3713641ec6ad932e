/*
 * Holds the desktop app's settings as private fields behind plain get/set properties, with one
 * shared object kept in the static Instance. TempPath and SettingsFileName derive the folder and
 * file where that object is stored. Save serializes Instance to the settings file through
 * XElementSerializer. It writes the caller's clean flag into LastExitClean only for the file, then
 * restores the in-memory value. Instance must be assigned before Save is called.
 */
using Desktop.RPC;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace Desktop
{
	public class Settings
	{
		/// <summary>
		/// Static, so one value is shared process-wide; no member of this class reads or writes it.
		/// </summary>
		public static Desktop.RPC.Response3DContext Context;
		/// <summary>
		/// The shared settings object that Save writes out; a null here makes Save throw, because
		/// Save reads it before entering its try block.
		/// </summary>
		public static Settings Instance;

		private string environment;
		private string auth;
		private string webUri;
		private string proxyUrl;
		private int siteRightID;
		private int siteID;
		private string contextHandle;
		private string contextDumpPath;
		private bool limIt;
		private int maxPolys;
		private int maxPolysPerFrame;
		private bool ProgRend;
		private bool occllusionCulling;
		private bool ghostHidden;
		private int targetMS;
		private bool? enableDX11on12;
		private bool lastExitClean;
		private bool useLocalRenderCache;
		private string localRenderCachePath;
		private string tileHost;
		private string outClashResultFolder;
		private bool outClashResult;
		private int minLocalRenderCacheVersion;
		private bool showEdgeGridDebugLines;
		private string commandLogFile;
		private bool showEdgesSplatted;
		private string appInstallerPath;
		private string reportUrl;

		/// <summary>
		/// Recomputed on each get from the folder AppState.GetDataFolder returns plus the running
		/// assembly's file name without extension; e.g. a data folder D and an assembly at
		/// C:\app\Tool.exe give D\Tool.
		/// </summary>
		public static string TempPath
		{
			get
			{
				return System.IO.Path.Combine(AppState.GetDataFolder(), System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().Location));
			}
		}

		/// <summary>
		/// The settings file Save writes, named settings.txt inside TempPath; Save does not create
		/// that folder, so if it is missing the write fails and the error is swallowed.
		/// </summary>
		public static string SettingsFileName
		{
			get
			{
				return Path.Combine(TempPath, "settings.txt");
			}
		}

		public string Environment
        {
			get
            {
				return this.environment;
            }
			set
            {
				this.environment = value;
            }
        }
		public string Auth
        {
			get
            {
				return this.auth;
            }
			set
            {
				this.auth = value;
            }
        }
		public string WebUri
        {
			get
            {
				return this.webUri;
            }
			set
            {
				this.webUri = value;
            }
        }
		public string ProxyUrl
        {
			get
            {
				return this.proxyUrl;
            }
			set
            {
				this.proxyUrl = value;
            }
        }
		public int SiteRightID
        {
			get
            {
				return this.siteRightID;
            }
			set
            {
				this.siteRightID = value;
            }
        }
		public int SiteID
        {
			get
            {
				return this.siteID;
            }
			set
            {
				this.siteID = value;
            }
        }
		public string ContextHandle
        {
			get
            {
				return this.contextHandle;
            }
			set
            {
				this.contextHandle = value;
            }
        }

		/// <summary>
		/// Internal, so only code in this assembly sees it; it reads and writes the contextDumpPath
		/// field.
		/// </summary>
		internal string CompareContextHandle
		{
			get
			{
				return this.contextDumpPath;
			}
			set
			{
				this.contextDumpPath = value;
			}
		}

		/// <summary>
		/// Internal like CompareContextHandle, and backed by the limIt field.
		/// </summary>
		internal bool LimitRenderingToMemory
		{
			get
			{
				return this.limIt;
			}
			set
			{
				this.limIt = value;
			}
		}

		public int MaxPolys
        {
			get
            {
				return this.maxPolys;
            }
			set
            {
				this.maxPolys = value;
            }
        }
		public int MaxPolysPerFrame
        {
			get
            {
				return this.maxPolysPerFrame;
            }
			set
            {
				this.maxPolysPerFrame = value;
            }
        }
		public bool ProgressiveRender
        {
			get
            {
				return this.ProgRend;
            }
			set
            {
				this.ProgRend = value;
            }
        }
		public bool OcclusionCulling
        {
			get
            {
				return this.occllusionCulling;
            }
			set
            {
				this.occllusionCulling = value;
            }
        }
		public bool GhostHidden
        {
			get
            {
				return this.ghostHidden;
            }
			set
            {
				this.ghostHidden = value;
            }
        }
		public int TargetMS
        {
			get
            {
				return this.targetMS;
            }
			set
            {
				this.targetMS = value;
            }
        }

		/// <summary>
		/// Nullable, so besides true and false it can hold no value at all; the DataMember
		/// attribute marks it as not required in data-contract serialization.
		/// </summary>
		[DataMember(IsRequired = false)]
		public bool? EnableDX11On12
        {
			get
            {
				return this.enableDX11on12;
            }
			set
            {
				this.enableDX11on12 = value;
            }
        }
		/// <summary>
		/// Save sets this only while writing the file and then puts back the earlier value, so
		/// reading it here shows what was loaded or last set in code, not what Save last wrote.
		/// </summary>
		public bool LastExitClean
        {
			get
            {
				return this.lastExitClean;
            }
			set
            {
				this.lastExitClean = value;
            }
        }
		public bool UseLocalRenderCache
        {
			get
            {
				return this.useLocalRenderCache;
            }
			set
            {
				this.useLocalRenderCache = value;
            }
        }
		public string LocalRenderCachePath
        {
			get
            {
				return this.localRenderCachePath;
            }
			set
            {
				this.localRenderCachePath = value;
            }
        }
		/// <summary>
		/// Address of the 3-D map tile service the tileset and its tiles are fetched from (a server
		/// serving a folder of them), without a trailing slash.
		/// </summary>
		public string TileHost
        {
			get
            {
				return this.tileHost;
            }
			set
            {
				this.tileHost = value;
            }
        }
		public string OutClashResultFolder
        {
			get
            {
				return this.outClashResultFolder;
            }
			set
            {
				this.outClashResultFolder = value;
            }
        }
		public bool WriteClashResultToFile
        {
			get
            {
				return this.outClashResult;
            }
			set
            {
				this.outClashResult = value;
            }
        }
		public int MinLocalRenderCacheVersion
        {
			get
            {
				return this.minLocalRenderCacheVersion;
            }
			set
            {
				this.minLocalRenderCacheVersion = value;
            }
        }
		public bool ShowEdgeGridDebugLines
        {
			get
            {
				return this.showEdgeGridDebugLines;
            }
			set
            {
				this.showEdgeGridDebugLines = value;
            }
        }
		public string CommandLogFile
        {
			get
            {
				return this.commandLogFile;
            }
			set
            {
				this.commandLogFile = value;
            }
        }

		/// <summary>
		/// Backed by the showEdgesSplatted field.
		/// </summary>
		public bool Splatting
		{
			get
			{
				return this.showEdgesSplatted;
			}
			set
			{
				this.showEdgesSplatted = value;
			}
		}

		/// <summary>
		/// The app-installer file the update check reads (a path or address); unset, the built-in one.
		/// </summary>
		public string AppInstallerPath
		{
			get
			{
				return this.appInstallerPath;
			}
			set
			{
				this.appInstallerPath = value;
			}
		}

		/// <summary>
		/// Address of the server that takes error and start reports; unset, the built-in one.
		/// </summary>
		public string ReportUrl
		{
			get
			{
				return this.reportUrl;
			}
			set
			{
				this.reportUrl = value;
			}
		}

		/// <summary>
		/// Writes Instance to SettingsFileName with LastExitClean temporarily set to clean; e.g.
		/// Save(false) while LastExitClean is true stores false in the file and leaves true in
		/// memory.
		/// </summary>
		public static void Save(bool clean = true)
		{
			// Kept so the finally block can undo the temporary change.
			var preClean = Instance.LastExitClean;
			try
			{
				Instance.LastExitClean = clean;
				// Serializing happens after the flag is set, so the file captures the clean value.
				new XElementSerializer().ToElement(Instance, (XElement)null).Save(SettingsFileName);
			}
			catch
			{
			}
			finally
			{
				// Runs on success and failure alike, so a serializer or file error, which the
				// empty catch discards, still leaves LastExitClean as it was.
				Instance.LastExitClean = preClean;
			}
		}
	}
}

/*
 * Serves AppDomain resource-resolve requests raised by this assembly, mapping each resource name
 * to an AssemblyEntry in a table built once, lazily, under a lock on ownAssembly.
 * RegisterResourceResolver must be called first. Unknown names and nested requests on the same
 * thread get null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
	private sealed partial class AssemblyEntry
	{
		private readonly string assemblyName;

		private volatile Assembly assembly;

		internal AssemblyEntry(string a)
		{
			assemblyName = a;
		}

		/// <summary>
		/// Tries EmbeddedAssemblyResolver first and falls back to Assembly.Load only when that
		/// returns null.
		/// </summary>
		private static Assembly LoadAssembly(string a)
		{
			Assembly assembly = EmbeddedAssemblyResolver.LoadAssembly(a);
			if (assembly == null)
			{
				assembly = Assembly.Load(a);
			}
			return assembly;
		}
	}

	private static readonly Assembly ownAssembly;

	private static volatile Dictionary<string, AssemblyEntry> entries;

	/// <summary>
	/// A per-thread re-entry guard. It is set while ResolveResource runs, so a nested request on
	/// that same thread gets null.
	/// </summary>
	[ThreadStatic]
	private static bool resolving;

	static AssemblyResolver()
	{
		ownAssembly = typeof(AssemblyResolver).Assembly;
	}

	internal static void RegisterResourceResolver()
	{
		AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object a, ResolveEventArgs e)
	{
		if (e.RequestingAssembly != ownAssembly)
		{
			return null;
		}
		if (resolving)
		{
			return null;
		}
		return ResolveResource(e.Name);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Assembly ResolveResource(string a)
	{
		Assembly result = null;
		resolving = true;
		try
		{
			EnsureEntries();
			if (!entries.TryGetValue(a, out var value))
			{
				return result;
			}
			return value.GetAssembly();
		}
		finally
		{
			resolving = false;
		}
	}

	private static void EnsureEntries()
	{
		if (entries != null)
		{
			return;
		}
		lock (ownAssembly)
		{
			if (entries == null)
			{
				string item = StringResolver.GetString(1490167000);
				// Records are split on ':' and fields on '|'. Field 0 names the assembly, and each
				// later field is a resource name that shares that one entry. A repeated name makes
				// Dictionary.Add throw.
				string[] array = item.Split(':');
				Dictionary<string, AssemblyEntry> dictionary = new Dictionary<string, AssemblyEntry>(75, StringComparer.Ordinal);
				int num = array.Length;
				for (int i = 0; i < num; i++)
				{
					string[] array2 = array[i].Split('|');
					AssemblyEntry entry = new AssemblyEntry(array2[0]);
					int num2 = array2.Length;
					for (int j = 1; j < num2; j++)
					{
						string key = array2[j];
						dictionary.Add(key, entry);
					}
				}
				// The table is assigned only once it is filled, so the lock-free null check never
				// sees a partial table.
				entries = dictionary;
			}
		}
	}
}

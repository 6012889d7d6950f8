using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example [-- PLATFORM], then one command a line on standard
/// input (see Host).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		RuntimePlatform platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.Android;
		Host host = new Host(platform);
		string line;
		while ((line = Console.ReadLine()) != null && host.Execute(line)) { }
		if (line == null) host.Execute("quit");
	}
}

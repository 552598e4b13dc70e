/*
 * Finds exact-match command-line tokens, reading the arguments anew each time; an argument's data
 * is the next token, so -level 3 gives "3", or null when the argument is absent or last.
 */
using System;

public static class CmdLineParser
{
	public static bool HasArgument(string arg)
	{
		return GetArgId(arg) >= 0;
	}

	public static string GetArgumentData(string arg)
	{
		var id = GetArgId(arg);
		return id >= 0 && id + 1 < args.Length ? args[id + 1] : null;
	}

	private static int GetArgId(string arg)
	{
		return System.Array.IndexOf(args, arg);
	}

	public static string[] args
	{
		get
		{
			return Environment.GetCommandLineArgs();
		}
	}

	public static string commandLine
	{
		get
		{
			return Environment.CommandLine;
		}
	}
}

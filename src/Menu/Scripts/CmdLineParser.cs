using System;

public static class CmdLineParser
{
	public static bool HasArgument(string arg)
	{
		return false;
	}

	public static string GetArgumentData(string arg)
	{
		return null;
	}

	private static int GetArgId(string arg)
	{
		return System.Array.IndexOf(args, arg);
	}

	public static string[] args
	{
		get
		{
			return null;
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

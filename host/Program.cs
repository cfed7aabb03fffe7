using System;

/// <summary>The program's start: dotnet run --project host [-- prefs-file] &lt; commands</summary>
public static class Program
{
    public static void Main(string[] args)
    {
        GameHost.Start(args.Length > 0 ? args[0] : null);
        GameHost.Run(Console.In);
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using XWing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XWing.Tests
{
	/// <summary>
	/// Starts the program as Windows does: its entry point in this process, or XWing.exe under Mono, with
	/// xdotool as the user's keyboard and mouse.
	/// </summary>
	internal static class Launcher
	{
		internal static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

		internal static void Main(params string[] arguments)
		{
			try
			{
				typeof(ScreenSaver).Assembly.EntryPoint.Invoke(null, new object[] { arguments });
			}
			catch (TargetInvocationException invocation)
			{
				throw invocation.InnerException;
			}
		}

		internal static object Field(Type type, object owner, string name)
		{
			return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(owner);
		}

		internal static string Run(string command, string arguments)
		{
			Process process = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false, RedirectStandardOutput = true });
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}

		/// <summary>
		/// Starts XWing.exe and returns once its window lies under the mouse pointer.
		/// </summary>
		internal static Process Start(string arguments)
		{
			string desktop = Run("xdotool", "getmouselocation");
			Process saver = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "XWing.exe") + "\" " + arguments) { UseShellExecute = false });
			for (int tries = 0; tries < 100 && Run("xdotool", "getmouselocation") == desktop; tries++)
			{
				Thread.Sleep(100);
			}
			Thread.Sleep(500);
			return saver;
		}
	}
}

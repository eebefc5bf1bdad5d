/*
 * Starts XWing.exe under Mono, with no switch and with /s, and uses xdotool as the user. Pressing
 * Space must leave the saver running. A key, a mouse move, a button press or a wheel turn must end
 * it with exit code 0 within five seconds. A saver that is still running at the end is killed.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Xunit;

namespace XWing.Tests
{
	public class FullScreenTests
	{
		private static void Hold(string press, string release)
		{
			Launcher.Run("xdotool", press);
			Thread.Sleep(300);
			Launcher.Run("xdotool", release);
		}

		private static void EndsWith(Process saver, Action userAction)
		{
			try
			{
				userAction();
				Assert.True(saver.WaitForExit(5000), "the saver goes on");
				Assert.Equal(0, saver.ExitCode);
			}
			finally
			{
				if (!saver.HasExited)
				{
					saver.Kill();
				}
			}
		}

		[Fact]
		public void AKeyEndsTheSaverButSpaceDoesNot()
		{
			Process saver = Launcher.Start("");
			EndsWith(saver, delegate
			{
				Hold("keydown space", "keyup space");
				Thread.Sleep(500);
				Assert.False(saver.HasExited, "Space ended the saver");
				Hold("keydown a", "keyup a");
			});
		}

		[Theory]
		[InlineData("mousemove_relative 4 4", "mousemove_relative -- -4 -4")]
		[InlineData("mousedown 1", "mouseup 1")]
		[InlineData("click 4", "click 5")]
		public void AMouseMoveClickOrWheelTurnEndsTheSaver(string press, string release)
		{
			EndsWith(Launcher.Start("/s"), () => Hold(press, release));
		}
	}
}

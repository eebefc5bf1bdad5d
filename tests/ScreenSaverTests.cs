/*
 * Drives a ScreenSaver in this process and calls its private members and fields through
 * reflection. The camera test steps UpdateCamera directly. It presses Space by raising the
 * window's key events, because Keyboard reads the keys held in that window. TitleWatch replaces
 * Update, forces Draw to chosen moments and reads the title's red back from the screen. The last
 * test points Content at a copy of the content folder with one file removed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace XWing.Tests
{
	/// <summary>
	/// The rules the full-screen saver rests on, in this process through its own members.
	/// </summary>
	public class ScreenSaverTests
	{
		private static object Call(ScreenSaver saver, string method)
		{
			return typeof(ScreenSaver).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(saver, null);
		}

		private static float Camera(ScreenSaver saver, string field)
		{
			return (float)Launcher.Field(typeof(ScreenSaver), saver, field);
		}

		private static void Raise(Control window, string handler, EventArgs arguments)
		{
			// Invokes a protected handler such as OnKeyDown, which raises the form's event that
			// GameWindow uses to track held keys.
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { arguments });
		}

		[Fact]
		public void TheCameraApproachesThePlatformThenRisesAndSpaceStartsTheApproachAgain()
		{
			using (ScreenSaver saver = new ScreenSaver())
			{
				for (int frame = 0; frame < 100; frame++)
				{
					Call(saver, "UpdateCamera");
				}
				// Each step shrinks the distance's gap above 150 by a factor of 0.98, starting
				// from 20000. After 100 steps that gives 150 + 19850 × 0.1326, about 2782,
				// compared after rounding to whole units.
				Assert.Equal(150.0 + 19850.0 * Math.Pow(0.98, 100), Camera(saver, "cameraDistance"), 0);
				Assert.Equal(0.0f, Camera(saver, "cameraHeightIncrement"));

				for (int frame = 100; frame < 1000; frame++)
				{
					Call(saver, "UpdateCamera");
				}
				Assert.InRange(Camera(saver, "cameraDistance"), 150.0f, 150.01f);
				Assert.InRange(Camera(saver, "cameraHeightIncrement"), 0.3f, 0.5f);

				Control window = Control.FromHandle(saver.Window.Handle);
				Raise(window, "OnKeyDown", new KeyEventArgs(Keys.Space));
				Call(saver, "HandleInput");
				// Releasing Space takes it out of the window's held keys, so later reads do not
				// see it still down.
				Raise(window, "OnKeyUp", new KeyEventArgs(Keys.Space));
				Assert.Equal(20000.0f, Camera(saver, "cameraDistance"));
			}
		}

		/// <summary>
		/// Draws the given moments of a run, one a frame, and measures the brightest red of the title's
		/// first line on the screen after each.
		/// </summary>
		private class TitleWatch : ScreenSaver
		{
			internal readonly List<int> brightness = new List<int>();
			private readonly Queue<TimeSpan> moments;
			private bool drawn;

			internal TitleWatch(params double[] seconds)
			{
				moments = new Queue<TimeSpan>(seconds.Select(TimeSpan.FromSeconds));
			}

			protected override void Update(GameTime gameTime)
			{
			}

			/// <summary>
			/// What a Draw shows reaches the screen only at the Present that follows it, so each
			/// call first measures the previous moment. With 7 moments there are 7 Draws that draw
			/// and an eighth that only measures and exits.
			/// </summary>
			protected override void Draw(GameTime gameTime)
			{
				if (drawn)
				{
					brightness.Add(BrightestTitleRed());
				}
				if (moments.Count == 0)
				{
					Exit();
					return;
				}
				drawn = true;
				// GameTime's constructor is internal, so it is built through reflection with the
				// moment as its total time.
				base.Draw((GameTime)Activator.CreateInstance(typeof(GameTime), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { moments.Dequeue() }, null));
			}

			private static int BrightestTitleRed()
			{
				Size screen = Screen.PrimaryScreen.Bounds.Size;
				using (Bitmap title = new Bitmap(150, 40))
				{
					using (Graphics copy = Graphics.FromImage(title))
					{
						// Copies a 150 by 40 area that starts one twentieth of the way across and
						// down the screen, for example at (96, 54) on a 1920 by 1080 screen.
						copy.CopyFromScreen(screen.Width / 20, screen.Height / 20, 0, 0, title.Size);
					}
					int brightest = 0;
					for (int x = 0; x < title.Width; x++)
					{
						for (int y = 0; y < title.Height; y++)
						{
							brightest = Math.Max(brightest, title.GetPixel(x, y).R);
						}
					}
					return brightest;
				}
			}
		}

		[Fact]
		public void TheTitleFadesInAndOutFromTenToThirtySecondsOfEveryFifthMinute()
		{
			// The moments are 5 s before the fade starts, 12.5 s and 27.5 s halfway through the
			// fades, 20 s fully shown, and 35 s after the fade. At 320 s, five minutes plus 20 s,
			// the title is shown again, and at 80 s it is gone.
			using (TitleWatch saver = new TitleWatch(5, 12.5, 20, 27.5, 35, 320, 80))
			{
				saver.Run();

				// LightGray's red, 211, at full brightness; at half, half of it at half opacity.
				int[] brightness = saver.brightness.ToArray();
				Assert.Equal(new[] { 0, 211, 0, 211, 0 }, new[] { brightness[0], brightness[2], brightness[4], brightness[5], brightness[6] });
				Assert.InRange(brightness[1], 48, 56);
				Assert.InRange(brightness[3], 48, 56);
			}
		}

		[Fact]
		public void AMissingContentFileStopsTheStart()
		{
			string content = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Launcher.Run("cp", "-r \"" + Path.Combine(Launcher.Folder, "XWingContent") + "\" \"" + content + "\"");
			File.Delete(Path.Combine(content, "xwing", "x-wing.x"));
			using (ScreenSaver saver = new ScreenSaver())
			{
				// An absolute RootDirectory makes Path.Combine in Load drop the program's folder,
				// so the temporary copy is read.
				saver.Content.RootDirectory = content;
				// Run calls Initialize, which loads the content, so the exception comes from Run
				// itself.
				ContentLoadException missing = Assert.Throws<ContentLoadException>(() => saver.Run());
				Assert.Contains("xwing\\x-wing", missing.Message);
			}
		}
	}
}

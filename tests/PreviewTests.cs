/*
 * Runs the preview switch with a borderless host window at (40, 40) whose client area is 152 by
 * 112. Two seconds in, a timer reads the preview window's screen rectangle through GetWindowRect
 * and then hides the host, which must end Launcher.Main. The rectangle must match the host's: left
 * 40, top 40, right 40 + 152 = 192, bottom 40 + 112 = 152.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace XWing.Tests
{
	public class PreviewTests
	{
		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(System.IntPtr windowHandle, int[] windowRectangle);

		[Fact]
		public void ThePreviewTakesTheHostWindowsSizeAndEndsWhenTheHostClosesIt()
		{
			using (Form host = new Form { FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.Manual, Location = new Point(40, 40), ClientSize = new Size(152, 112) })
			{
				host.Show();
				int[] preview = new int[4];
				Timer close = new Timer { Interval = 2000 };
				close.Tick += delegate
				{
					close.Stop();
					ScreenSaver saver = (ScreenSaver)Launcher.Field(typeof(ScreenSaver).Assembly.GetType("XWing.Program"), null, "screenSaver");
					GetWindowRect(saver.Window.Handle, preview);
					host.Hide();
				};
				close.Start();

				Launcher.Main("/p", host.Handle.ToString());

				Assert.Equal(new[] { 40, 40, 192, 152 }, preview);
			}
		}
	}
}

/*
 * Checks the about box that the configure switch opens. In the first test a timer, running inside
 * the message loop that Launcher.Main keeps going while the box is open, reads the credits and
 * presses OK, so Main returns only after the box has closed. The link is clicked by calling
 * LinkLabel's protected OnLinkClicked through reflection. One test registers a browser with a
 * shell script from the stubs folder and waits for the visit that browser logs. Another removes or
 * rewrites the registry's command for html files and checks that the box stays open.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace XWing.Tests
{
	public class AboutBoxTests
	{
		private static readonly string Stubs = Path.GetFullPath(Path.Combine(Launcher.Folder, "..", "..", "..", "..", "stubs"));

		private static T Find<T>(Form form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		private static void ClickLink(SettingsForm about)
		{
			LinkLabel link = Find<LinkLabel>(about, "homepageLink");
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
		}

		[Theory]
		[InlineData("/c")]
		[InlineData("/c:1234")]
		public void ConfigureShowsTheAboutBoxWithItsCreditsUntilOk(string configureSwitch)
		{
			string credits = null;
			// A Windows Forms timer ticks only through a running message loop, so this fires while
			// Main is showing the box. It is stopped on its first tick so that it acts once.
			Timer click = new Timer { Interval = 500 };
			click.Tick += delegate
			{
				click.Stop();
				// Single fails the test unless the about box is the only open form.
				Form about = Application.OpenForms.Cast<Form>().Single();
				Assert.Equal("About XWing Screen Saver", about.Text);
				credits = Find<TextBox>(about, "creditsTextBox").Text;
				Find<Button>(about, "okButton").PerformClick();
			};
			click.Start();

			Launcher.Main(configureSwitch);

			Assert.Contains("X-Wing model by Dr. Sam Modeler (mesh), Jordan Painter & Casey Artist (textures)", credits);
			Assert.Contains("Platform model by Robin Builder", credits);
			Assert.Contains("Galaxy image by NASA", credits);
			Assert.Empty(Application.OpenForms);
		}

		[Fact]
		public void TheLinkOpensItsTextInTheRegisteredBrowser()
		{
			string visits = Path.Combine(Stubs, "browser.log");
			File.Delete(visits);
			Launcher.Run("sh", Path.Combine(Stubs, "register-browser"));
			using (SettingsForm about = new SettingsForm())
			{
				about.Show();
				ClickLink(about);

				// Polls up to 50 times at 100 ms, so about 5 s, because the browser runs as its
				// own process and writes the log when it gets there.
				for (int tries = 0; tries < 50 && !File.Exists(visits); tries++)
				{
					Thread.Sleep(100);
				}
				Assert.Equal("http://www.screensavers.example\n", File.ReadAllText(visits));
				Assert.True(about.Visible);
			}
		}

		[Theory]
		[InlineData(false, null)]
		[InlineData(true, null)]
		[InlineData(true, "browser %1")]
		public void WithoutAQuotedBrowserCommandTheLinkOpensNothingAndTheBoxStays(bool keyExists, string command)
		{
			const string commandKey = @"htmlfile\shell\open\command";
			// With false the call does not throw when the key is absent, so each case starts with
			// no command key.
			Registry.ClassesRoot.DeleteSubKeyTree(commandKey, false);
			try
			{
				if (keyExists)
				{
					using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(commandKey))
					{
						if (command != null)
						{
							// A null name sets the key's default value. The three cases are no
							// key, a key without a value, and an unquoted command.
							key.SetValue(null, command);
						}
					}
				}
				using (SettingsForm about = new SettingsForm())
				{
					about.Show();
					ClickLink(about);
					Assert.True(about.Visible);
				}
			}
			finally
			{
				Registry.ClassesRoot.DeleteSubKeyTree(commandKey, false);
			}
		}
	}
}

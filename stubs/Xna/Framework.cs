// Stands in for the XNA Framework 3.1 (Microsoft.Xna.Framework), which no registry serves for Mono: only the
// types and members that the screen saver calls. The game window is a Windows Forms form, the math is
// System.Numerics'.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Numerics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XnaKeys = Microsoft.Xna.Framework.Input.Keys;

namespace Microsoft.Xna.Framework
{
	public class Game : IDisposable
	{
		internal GraphicsDeviceManager graphicsDeviceManager;
		private bool exitRequested;

		public Game()
		{
			Window = new GameWindow();
			Window.form.FormClosed += delegate { exitRequested = true; };
			Window.form.HandleDestroyed += delegate { exitRequested = true; };
			Content = new ContentManager();
		}

		public ContentManager Content { get; private set; }

		public GameWindow Window { get; private set; }

		public GraphicsDevice GraphicsDevice
		{
			get { return graphicsDeviceManager.GraphicsDevice; }
		}

		/// <summary>
		/// Creates the device and shows the window, then updates and draws about 60 times a second,
		/// handling the window's events between frames, until Exit is called or the window is closed.
		/// </summary>
		public void Run()
		{
			Stopwatch clock = Stopwatch.StartNew();
			graphicsDeviceManager.CreateDevice(Window.form);
			Window.form.Show();
			Application.DoEvents();
			Initialize();
			while (!exitRequested)
			{
				// Update and Draw run once per pass, followed by a sleep for the rest of about 16
				// ms. XNA's fixed time step calls Update more than once to catch up after a slow
				// frame; here a slow frame is simply late.
				long nextFrame = clock.ElapsedMilliseconds + 16;
				GameTime gameTime = new GameTime(clock.Elapsed);
				Update(gameTime);
				Draw(gameTime);
				GraphicsDevice.Present();
				int rest = (int)(nextFrame - clock.ElapsedMilliseconds);
				Thread.Sleep(Math.Max(rest, 0));
				Application.DoEvents();
			}
		}

		public void Exit()
		{
			exitRequested = true;
		}

		public void Dispose()
		{
			Window.form.Dispose();
		}

		protected virtual void Initialize()
		{
			LoadContent();
		}

		protected virtual void LoadContent()
		{
		}

		protected virtual void Update(GameTime gameTime)
		{
		}

		protected virtual void Draw(GameTime gameTime)
		{
		}
	}

	/// <summary>
	/// The game window: keeps the keys held down in it and the mouse wheel's running total, which the
	/// latest game's Keyboard and Mouse read.
	/// </summary>
	public class GameWindow
	{
		internal static GameWindow current;
		internal readonly Form form = new Form();
		internal readonly HashSet<XnaKeys> keysHeld = new HashSet<XnaKeys>();
		internal int scrollWheelValue;

		internal GameWindow()
		{
			current = this;
			form.StartPosition = FormStartPosition.Manual;
			form.BackColor = System.Drawing.Color.Black;
			form.KeyDown += (sender, pressed) => keysHeld.Add((XnaKeys)pressed.KeyValue);
			form.KeyUp += (sender, released) => keysHeld.Remove((XnaKeys)released.KeyValue);
			form.MouseWheel += (sender, turned) => scrollWheelValue += turned.Delta;
		}

		public IntPtr Handle
		{
			get { return form.Handle; }
		}
	}

	public class GameTime
	{
		/// <summary>
		/// Only the total time since Run started is kept. XNA's GameTime also holds the elapsed
		/// time.
		/// </summary>
		internal GameTime(TimeSpan totalGameTime)
		{
			TotalGameTime = totalGameTime;
		}

		public TimeSpan TotalGameTime { get; private set; }
	}

	public class GraphicsDeviceManager
	{
		public GraphicsDeviceManager(Game game)
		{
			game.graphicsDeviceManager = this;
			PreferredBackBufferWidth = 800;
			PreferredBackBufferHeight = 600;
		}

		public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

		/// <summary>
		/// Never read here, so presenting never waits for the screen's refresh, unlike XNA when
		/// this is true.
		/// </summary>
		public bool SynchronizeWithVerticalRetrace { get; set; }

		public bool IsFullScreen { get; set; }

		public int PreferredBackBufferWidth { get; set; }

		public int PreferredBackBufferHeight { get; set; }

		public GraphicsDevice GraphicsDevice { get; private set; }

		internal void CreateDevice(Form window)
		{
			PresentationParameters parameters = new PresentationParameters
			{
				BackBufferWidth = PreferredBackBufferWidth,
				BackBufferHeight = PreferredBackBufferHeight,
				BackBufferFormat = SurfaceFormat.Color
			};
			if (PreparingDeviceSettings != null)
			{
				PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(new GraphicsDeviceInformation { PresentationParameters = parameters }));
			}
			if (IsFullScreen)
			{
				// Full screen here is a borderless topmost window over the primary screen that
				// shows the back buffer stretched at its preferred size. XNA switches the display
				// mode instead.
				window.FormBorderStyle = FormBorderStyle.None;
				window.TopMost = true;
				window.Bounds = Screen.PrimaryScreen.Bounds;
			}
			else
			{
				window.ClientSize = new Size(parameters.BackBufferWidth, parameters.BackBufferHeight);
			}
			GraphicsDevice = new GraphicsDevice(parameters, window);
		}
	}

	public class GraphicsDeviceInformation
	{
		public PresentationParameters PresentationParameters { get; set; }
	}

	public class PreparingDeviceSettingsEventArgs : EventArgs
	{
		internal PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
		{
			GraphicsDeviceInformation = graphicsDeviceInformation;
		}

		public GraphicsDeviceInformation GraphicsDeviceInformation { get; private set; }
	}

	public enum PlayerIndex
	{
		One
	}

	public static class MathHelper
	{
		public static float ToRadians(float degrees)
		{
			return degrees * (float)(Math.PI / 180.0);
		}
	}

	public struct Vector2
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}
	}

	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static Vector3 Up
		{
			get { return new Vector3(0.0f, 1.0f, 0.0f); }
		}

		internal System.Numerics.Vector3 ToNumerics()
		{
			return new System.Numerics.Vector3(X, Y, Z);
		}
	}

	/// <summary>
	/// A 4x4 matrix with XNA's conventions (row vectors, right-handed), which System.Numerics shares.
	/// </summary>
	public struct Matrix
	{
		internal static readonly Matrix Identity = new Matrix(Matrix4x4.Identity);
		internal Matrix4x4 value;

		private Matrix(Matrix4x4 value)
		{
			this.value = value;
		}

		public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
		{
			return new Matrix(Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
		}

		public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
		{
			return new Matrix(Matrix4x4.CreateLookAt(cameraPosition.ToNumerics(), cameraTarget.ToNumerics(), cameraUpVector.ToNumerics()));
		}

		public static Matrix CreateScale(float scale)
		{
			return new Matrix(Matrix4x4.CreateScale(scale));
		}

		public static Matrix CreateTranslation(float x, float y, float z)
		{
			return new Matrix(Matrix4x4.CreateTranslation(x, y, z));
		}

		public static Matrix CreateRotationY(float radians)
		{
			return new Matrix(Matrix4x4.CreateRotationY(radians));
		}

		public static Matrix operator *(Matrix left, Matrix right)
		{
			return new Matrix(left.value * right.value);
		}
	}

	public struct Color
	{
		public Color(float r, float g, float b) : this()
		{
			R = ToByte(r);
			G = ToByte(g);
			B = ToByte(b);
			A = 255;
		}

		public byte R { get; set; }

		public byte G { get; set; }

		public byte B { get; set; }

		public byte A { get; set; }

		public static Color Black
		{
			get { return From(System.Drawing.Color.Black); }
		}

		public static Color MidnightBlue
		{
			get { return From(System.Drawing.Color.MidnightBlue); }
		}

		public static Color LightGray
		{
			get { return From(System.Drawing.Color.LightGray); }
		}

		public static Color SlateGray
		{
			get { return From(System.Drawing.Color.SlateGray); }
		}

		internal System.Drawing.Color ToDrawing()
		{
			return System.Drawing.Color.FromArgb(A, R, G, B);
		}

		private static Color From(System.Drawing.Color color)
		{
			return new Color { R = color.R, G = color.G, B = color.B, A = color.A };
		}

		private static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Min(Math.Max(value, 0.0f), 1.0f) * 255.0f);
		}
	}
}

namespace Microsoft.Xna.Framework.Audio
{
	// The screen saver names this namespace but calls nothing in it.
	internal static class NamespaceMarker
	{
	}
}

namespace Microsoft.Xna.Framework.Storage
{
	// The screen saver names this namespace but calls nothing in it.
	internal static class NamespaceMarker
	{
	}
}

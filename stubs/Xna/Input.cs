// Stands in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the keyboard and the mouse as the game
// window sees them, and a game pad that is never connected.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
	/// <summary>
	/// Windows' virtual-key codes, as in XNA.
	/// </summary>
	public enum Keys
	{
		Space = 32
	}

	public enum ButtonState
	{
		Released,
		Pressed
	}

	public struct KeyboardState
	{
		private readonly Keys[] pressedKeys;

		internal KeyboardState(Keys[] pressedKeys)
		{
			this.pressedKeys = pressedKeys;
		}

		public bool IsKeyDown(Keys key)
		{
			return pressedKeys.Contains(key);
		}

		public Keys[] GetPressedKeys()
		{
			return (Keys[])pressedKeys.Clone();
		}
	}

	public static class Keyboard
	{
		public static KeyboardState GetState()
		{
			return new KeyboardState(GameWindow.current.keysHeld.ToArray());
		}
	}

	public struct MouseState
	{
		internal MouseState(Point position, MouseButtons buttons, int scrollWheelValue) : this()
		{
			X = position.X;
			Y = position.Y;
			ScrollWheelValue = scrollWheelValue;
			LeftButton = StateOf(buttons, MouseButtons.Left);
			MiddleButton = StateOf(buttons, MouseButtons.Middle);
			RightButton = StateOf(buttons, MouseButtons.Right);
			XButton1 = StateOf(buttons, MouseButtons.XButton1);
			XButton2 = StateOf(buttons, MouseButtons.XButton2);
		}

		public int X { get; private set; }

		public int Y { get; private set; }

		public int ScrollWheelValue { get; private set; }

		public ButtonState LeftButton { get; private set; }

		public ButtonState MiddleButton { get; private set; }

		public ButtonState RightButton { get; private set; }

		public ButtonState XButton1 { get; private set; }

		public ButtonState XButton2 { get; private set; }

		private static ButtonState StateOf(MouseButtons buttons, MouseButtons button)
		{
			return (buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
		}
	}

	public static class Mouse
	{
		/// <summary>
		/// The pointer's position in the game window, the buttons held and the wheel's running total.
		/// </summary>
		public static MouseState GetState()
		{
			GameWindow window = GameWindow.current;
			return new MouseState(window.form.PointToClient(Control.MousePosition), Control.MouseButtons, window.scrollWheelValue);
		}
	}

	public struct GamePadButtons
	{
		public ButtonState A { get; private set; }
	}

	public struct GamePadState
	{
		public GamePadButtons Buttons { get; private set; }
	}

	/// <summary>
	/// No game pad is ever connected: every button is released.
	/// </summary>
	public static class GamePad
	{
		public static GamePadState GetState(PlayerIndex playerIndex)
		{
			return new GamePadState();
		}
	}
}

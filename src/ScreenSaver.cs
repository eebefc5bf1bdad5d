/*
 * Runs an XNA screen saver that slowly orbits a camera around a landing platform and an X-Wing
 * model, set against a textured galaxy quad and a sphere of point stars. The constructor chooses
 * full-screen or a sized preview window. Initialize builds the projection and records the starting
 * mouse state, and LoadContent loads models, effect, font and texture and generates the stars.
 * Each Update checks input against that recorded mouse state and moves the camera, writing
 * viewMatrix. Draw then renders galaxy, stars, both models and a timed, fading title, all with
 * that viewMatrix and the fixed projectionMatrix.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Runtime.InteropServices;

namespace XWing
{
	public class ScreenSaver : Game
	{
		[DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr windowHandle, int index, int newValue);
		[DllImport("user32.dll")]
		private static extern int SetWindowPos(IntPtr windowHandle, IntPtr insertAfter, int x, int y, int width, int height, int flags);
		[DllImport("user32.dll")]
		private static extern bool IsWindowVisible(IntPtr windowHandle);
		/// <summary>
		/// Starting orbit radius for the fly-in; HandleInput also resets cameraDistance to this
		/// value on Space or gamepad A.
		/// </summary>
		private const float CameraDistance = 20000.0f;
		/// <summary>
		/// Radius of the star sphere: star positions are unit vectors scaled by this in drawStars,
		/// which stays inside the 100000 far plane.
		/// </summary>
		private const float StarDistance = 30000.0f;
		private const int StarsCount = 5000;
		private GraphicsDeviceManager graphics;
		private GraphicsDevice device;
		private Matrix projectionMatrix;
		private Matrix viewMatrix;
		private Effect effects;
		private float cameraDistance = CameraDistance;
		private float cameraRotationAngle = 0.0f;
		private float cameraHeight = 60.0f;
		/// <summary>
		/// Phase of the camera's vertical bob; it only starts growing once the fly-in has settled
		/// in UpdateCamera.
		/// </summary>
		private float cameraHeightIncrement = 0.0f;
		private int width;
		private int height;
		private bool isPreview;
		private VertexPositionTexture[] galaxyVertices;
		private VertexDeclaration galaxyVertexDeclaration;
		private Texture2D galaxyTexture;
		private VertexDeclaration starVertexDeclaration;
		private VertexPositionColor[] stars;
		private Vector3 platformPosition = new Vector3(0.0f, 0.0f, 0.0f);
		private Vector3 xWingPosition = new Vector3(0.0f, 0.0f, 0.0f);
		private Model platform;
		private Model xWing;
		private SpriteFont titleFont;
		private SpriteBatch titleSpriteBatch;
		private Vector2 titlePosition;
		/// <summary>
		/// Mouse state captured in Initialize; any later difference from these values counts as
		/// user activity and exits.
		/// </summary>
		private int originalScrollWheelValue;
		private int originalMouseX;
		private int originalMouseY;

		/// <summary>
		/// With no arguments it runs as a non-preview saver, so it is full-screen and width and
		/// height stay 0.
		/// </summary>
		public ScreenSaver() : this(false, 0, 0)
		{
		}

		public ScreenSaver(bool isPreview, int width, int height)
		{
			this.width = width;
			this.height = height;
			this.isPreview = isPreview;

			Content.RootDirectory = "XWingContent";
			graphics = new GraphicsDeviceManager(this);
			graphics.SynchronizeWithVerticalRetrace = false;
			// Preview mode is the only windowed case, because full-screen is the inverse of
			// isPreview.
			graphics.IsFullScreen = !this.isPreview;

			if (graphics.IsFullScreen)
			{
				// Full-screen uses the desktop's current display mode for the back buffer instead
				// of width and height.
				graphics.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(PreparingDeviceSettings);
			}
			else
			{
				if (!this.isPreview)
				{
					this.width = 1024;
					this.height = 768;
				}
			}
		}

		protected override void Initialize()
		{
			this.GraphicsDevice.RenderState.MultiSampleAntiAlias = true;

			device = graphics.GraphicsDevice;
			// 45-degree field of view with the aspect taken from the viewport; the far plane of
			// 100000 covers the galaxy at z -31000 and the stars at radius 30000.
			projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), (float)graphics.GraphicsDevice.Viewport.Width / (float)graphics.GraphicsDevice.Viewport.Height, 1.0f, 100000.0f);

			MouseState mouseState = Mouse.GetState();
			originalScrollWheelValue = mouseState.ScrollWheelValue;
			originalMouseX = mouseState.X;
			originalMouseY = mouseState.Y;

			base.Initialize();
		}

		protected override void LoadContent()
		{
			Random random = new Random();

			// In preview mode the window handle gets SetWindowLong with index -16 and value 0
			// before it is resized.
			if (this.isPreview)
			{
				SetWindowLong(this.Window.Handle, -16, 0);
			}

			if (!graphics.IsFullScreen)
			{
				graphics.PreferredBackBufferWidth = width;
				graphics.PreferredBackBufferHeight = height;
				// Places the window at the top-left corner with the requested size; flags value 64
				// is passed as given.
				SetWindowPos(this.Window.Handle, (IntPtr)0, 0, 0, width, height, 64);
			}

			effects = Content.Load<Effect>("effects");

			titleSpriteBatch = new SpriteBatch(GraphicsDevice);
			titleFont = Content.Load<SpriteFont>("TitleFont");
			titlePosition = new Vector2(graphics.GraphicsDevice.Viewport.Width / 20, graphics.GraphicsDevice.Viewport.Height / 20);

			galaxyTexture = Content.Load<Texture2D>("Galaxy");
			galaxyVertices = createGalaxyVertices();

			starVertexDeclaration = new VertexDeclaration(device, VertexPositionColor.VertexElements);
			stars = new VertexPositionColor[StarsCount];
			// Stars are generated once with a single Random and kept for the whole run.
			for (int i = 0; i < StarsCount; i++)
			{
				this.stars[i] = new VertexPositionColor(createStarPosition(random), createStarColor(random));
			}

			this.platform = Content.Load<Model>("LandingPlatform\\LandingPlatform");
			this.xWing = Content.Load<Model>("xwing\\x-wing");
		}

		protected override void Update(GameTime gameTime)
		{
            // A preview has no input handling, so it ends itself once its window is no longer
            // visible.
            if (this.isPreview && !IsWindowVisible(this.Window.Handle))
            {
                this.Exit();
            }

			HandleInput();
			UpdateCamera();

			base.Update(gameTime);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);

			// Culling is off, so the galaxy quad and model faces draw regardless of winding or
			// which side the camera is on.
			device.RenderState.CullMode = CullMode.None;

			drawGalaxy();
			drawStars();

			// Translation comes before scale, so the platform's offset is scaled too and it ends
			// up 525 units below the origin.
			drawModel(this.platform, Matrix.CreateTranslation(0.0f, -175.0f, 0.0f) * Matrix.CreateScale(3.0f));
			drawModel(this.xWing, Matrix.CreateScale(0.2f) * Matrix.CreateRotationY(MathHelper.ToRadians(270.0f)) * Matrix.CreateTranslation(80.0f, 0.0f, 75.0f));

            int cycleMillis;
            TimeSpan gameTimeSpan = gameTime.TotalGameTime;
            // Minutes is the minute component of total game time, so the title shows during
            // minutes 0, 5, 10 and so on, between seconds 10 and 30. It fades in over 10 to 15 s
            // (at 12.5 s brightness is 2500/5000 = 0.5), stays at 1 until 25 s, then fades out (at
            // 27.5 s it is 1 - 0.5 = 0.5).
            if (gameTimeSpan.Minutes % 5 == 0)
            {
                cycleMillis = gameTimeSpan.Seconds * 1000 + gameTimeSpan.Milliseconds;
                if (gameTimeSpan.Seconds >= 10 && gameTimeSpan.Seconds < 15)
                {
                    drawTitle(titlePosition, (cycleMillis - 10000) / 5000.0f);
                }
                else if (gameTimeSpan.Seconds >= 15 && gameTimeSpan.Seconds < 25)
                {
                    drawTitle(titlePosition, 1.0f);
                }
                else if (gameTimeSpan.Seconds >= 25 && gameTimeSpan.Seconds < 30)
                {
                    drawTitle(titlePosition, 1.0f - (cycleMillis - 25000) / 5000.0f);
                }
            }

			base.Draw(gameTime);
		}

		/// <summary>
		/// Two triangles make a 20 by 20 square in the XY plane, with texture coordinates running 0
		/// to 1 from the top-left corner. The vertex declaration is created here as a side effect
		/// and drawGalaxy relies on it.
		/// </summary>
		private VertexPositionTexture[] createGalaxyVertices()
		{
			VertexPositionTexture[] vertices = new VertexPositionTexture[6];

			vertices[0].Position = new Vector3(-10.0f, 10.0f, 0.0f);
			vertices[0].TextureCoordinate.X = 0.0f;
			vertices[0].TextureCoordinate.Y = 0.0f;

			vertices[1].Position = new Vector3(10.0f, -10.0f, 0.0f);
			vertices[1].TextureCoordinate.X = 1.0f;
			vertices[1].TextureCoordinate.Y = 1.0f;

			vertices[2].Position = new Vector3(-10.0f, -10.0f, 0.0f);
			vertices[2].TextureCoordinate.X = 0.0f;
			vertices[2].TextureCoordinate.Y = 1.0f;

			vertices[3].Position = new Vector3(10.0f, -10.0f, 0.0f);
			vertices[3].TextureCoordinate.X = 1.0f;
			vertices[3].TextureCoordinate.Y = 1.0f;

			vertices[4].Position = new Vector3(-10.0f, 10.0f, 0.0f);
			vertices[4].TextureCoordinate.X = 0.0f;
			vertices[4].TextureCoordinate.Y = 0.0f;

			vertices[5].Position = new Vector3(10.0f, 10.0f, 0.0f);
			vertices[5].TextureCoordinate.X = 1.0f;
			vertices[5].TextureCoordinate.Y = 0.0f;

			galaxyVertexDeclaration = new VertexDeclaration(device, VertexPositionTexture.VertexElements);
			return vertices;
		}

		/// <summary>
		/// Brightness is uniform in 0.5 to 1. A single draw random1 picks the tint and also sets
		/// its strength: below 0.5 the star is white; 0.5 to 0.7 gives blue-white (0.6 gives red =
		/// green = 0.8 and blue = 1); 0.7 to 0.85 gives red-white; above that gives yellow-white.
		/// </summary>
		private Color createStarColor(Random random)
		{
			float brightness = ((float)random.NextDouble()) * 0.5f + 0.5f;
			float red;
			float green;
			float blue;
			float random1 = (float)random.NextDouble();
			if (random1 < 0.5f)
			{
				red = 1.0f;
				green = 1.0f;
				blue = 1.0f;
			}
			else if (random1 < 0.7f)
			{
				red = 0.5f + 0.5f * random1;
				green = 0.5f + 0.5f * random1;
				blue = 1.0f;
			}
			else if (random1 < 0.85f)
			{
				red = 1.0f;
				green = 0.5f + 0.5f * random1;
				blue = 0.5f + 0.5f * random1;
			}
			else
			{
				red = 1.0f;
				green = 1.0f;
				blue = 0.5f + 0.5f * random1;
			}
			return new Color(red * brightness, green * brightness, blue * brightness);
		}

		/// <summary>
		/// Treats u as a longitude and v as an elevation angle, both over a full turn, and returns
		/// a point whose length is always 1 because cos²v(cos²u + sin²u) + sin²v = 1.
		/// </summary>
		private Vector3 createStarPosition(Random random)
		{
			double u = random.NextDouble();
			double v = random.NextDouble();
			double cos_u = Math.Cos(u * Math.PI * 2);
			double sin_u = Math.Sin(u * Math.PI * 2);
			double cos_v = Math.Cos(v * Math.PI * 2);
			return new Vector3((float)(cos_u * cos_v), (float)Math.Sin(v * Math.PI * 2), (float)(sin_u * cos_v));
		}

		/// <summary>
		/// Scales RGB and alpha alike, so brightness 0.5 gives alpha 127; values above 1 would
		/// overflow the byte casts.
		/// </summary>
		private Color dimColor(Color color, float brightness)
		{
			return new Color { R = (byte)(color.R * brightness), G = (byte)(color.G * brightness), B = (byte)(color.B * brightness), A = (byte)(255 * brightness) };
		}

		private void drawGalaxy()
		{
			this.effects.CurrentTechnique = this.effects.Techniques["Textured"];
			// Scaling by 1000 makes the 20-unit quad 20000 units wide, and the translation places
			// it 31000 units along -Z, just beyond the star sphere.
			this.effects.Parameters["xWorld"].SetValue(Matrix.CreateScale(1000.0f) * Matrix.CreateTranslation(500.0f, 10000.0f, -31000));
			this.effects.Parameters["xView"].SetValue(this.viewMatrix);
			this.effects.Parameters["xProjection"].SetValue(this.projectionMatrix);
			this.effects.Parameters["xTexture"].SetValue(this.galaxyTexture);

			this.effects.Begin();
			foreach (EffectPass pass in this.effects.CurrentTechnique.Passes)
			{
				pass.Begin();
                device.VertexDeclaration = this.galaxyVertexDeclaration;
				device.DrawUserPrimitives(PrimitiveType.TriangleList, this.galaxyVertices, 0, 2);
				pass.End();
			}
			this.effects.End();
		}

		/// <summary>
		/// Bone transforms are copied before drawMeshes, so any bone change made inside drawMeshes
		/// only shows up in the next call's copy. The additive blend states set here take effect
		/// only in the second, alpha-blended pass.
		/// </summary>
		private void drawModel(Model model, Matrix worldMatrix)
		{
			Matrix[] transforms = new Matrix[model.Bones.Count];
			model.CopyAbsoluteBoneTransformsTo(transforms);

			graphics.GraphicsDevice.RenderState.SourceBlend = Blend.One;
			graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
			graphics.GraphicsDevice.RenderState.BlendFunction = BlendFunction.Add;

			// The first pass draws opaque meshes whose names do not start with "windows"; the
			// second enables blending and draws only those that do.
			drawMeshes(model, worldMatrix, transforms, false, "windows");
			drawMeshes(model, worldMatrix, transforms, true, "windows");
		}

		private void drawMeshes(Model model, Matrix worldMatrix, Matrix[] boneTransforms, bool alphaBlend, string ignoredMeshes)
		{
			GraphicsDevice.RenderState.AlphaBlendEnable = alphaBlend;
			foreach (ModelMesh mesh in model.Meshes)
			{
				// The XOR selects meshes whose "starts with ignoredMeshes" flag equals alphaBlend:
				// with false, non-window meshes pass; with true, only window meshes pass.
				if (!(alphaBlend ^ mesh.Name.StartsWith(ignoredMeshes)))
				{
					if (mesh.Name.StartsWith("body") && !mesh.Name.Equals("body_1"))
					{
						// Moves every mesh named "body…" except "body_1" by a fixed offset through
						// its parent bone, and this persists on the shared model.
						mesh.ParentBone.Transform = Matrix.CreateTranslation(0.0f, -10.0f, 75.0f);
					}
					foreach (BasicEffect currentEffect in mesh.Effects)
						
						{
							currentEffect.World = boneTransforms[mesh.ParentBone.Index] * worldMatrix;
							currentEffect.View = viewMatrix;
							currentEffect.Projection = projectionMatrix;
							currentEffect.EnableDefaultLighting();
							currentEffect.PreferPerPixelLighting = true;
							// Fog from 1000 to 5000 units makes the models fade into a dark blue
							// while the camera is still far out in the fly-in.
							currentEffect.FogEnabled = true;
							currentEffect.FogColor = new Vector3(0.01f, 0.01f, 0.1f);
							currentEffect.FogStart = 1000.0f;
							currentEffect.FogEnd = 5000.0f;
							}

					mesh.Draw();
				}
			}
		}

		private void drawStars()
		{
			this.effects.CurrentTechnique = this.effects.Techniques["Colored"];
			this.effects.Parameters["xView"].SetValue(this.viewMatrix);
			this.effects.Parameters["xProjection"].SetValue(this.projectionMatrix);
			this.effects.Parameters["xWorld"].SetValue(Matrix.CreateScale(StarDistance));

			this.effects.Begin();
			foreach (EffectPass pass in this.effects.CurrentTechnique.Passes)
			{
				pass.Begin();
				this.device.VertexDeclaration = this.starVertexDeclaration;
				// Draws all StarsCount vertices as single points, each placed at radius
				// StarDistance by the world scale.
				GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, this.stars, 0, ScreenSaver.StarsCount);
				pass.End();
			}
			this.effects.End();
		}

		/// <summary>
		/// position is a struct copy, so the 1-pixel up-left offset of the main text does not
		/// affect the caller. The shadow stays at the given position behind it.
		/// </summary>
		public void drawTextWithShadow(string text, Vector2 origin, Vector2 position, float scale, bool highlighted, float brightness)
		{
			Color shadowColor = dimColor(Color.MidnightBlue, brightness);
			titleSpriteBatch.DrawString(titleFont, text, position, shadowColor, 0.0f, origin, scale, SpriteEffects.None, 0.5f);
			Color textColor = highlighted ? Color.LightGray : Color.SlateGray;
			textColor = dimColor(textColor, brightness);
			position.X -= 1.0f;
			position.Y -= 1.0f;
			titleSpriteBatch.DrawString(titleFont, text, position, textColor, 0.0f, origin, scale, SpriteEffects.None, 0.5f);
		}

		private void drawTitle(Vector2 titlePosition, float brightness)
		{
			// SaveState makes the sprite batch restore the render states afterwards, so the 3D
			// culling and blend settings are not left altered.
			titleSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
			Vector2 secondLinePosition;
			Vector2 origin = new Vector2(0.0f, 0.0f);
			drawTextWithShadow("X-Wing", origin, this.titlePosition, 1.5f, true, brightness);
			secondLinePosition.X = titlePosition.X;
			// Line offsets are in fixed pixels from titlePosition, which is 1/20 of the viewport
			// size from the top-left corner.
			secondLinePosition.Y = titlePosition.Y + 41.0f;
			drawTextWithShadow("screen saver", origin, secondLinePosition, 0.89f, true, brightness);

			secondLinePosition.X = titlePosition.X + 150.0f;
			secondLinePosition.Y = titlePosition.Y + 7.0f;
			drawTextWithShadow(
				"Created by Alex Sample - Get it for free at http://www.screensavers.example",
				origin, secondLinePosition, 0.48f, false, brightness);
			secondLinePosition.X = titlePosition.X + 150.0f;
			secondLinePosition.Y = titlePosition.Y + 7.0f + 15.0f;
			drawTextWithShadow(
				"X-Wing model by Dr. Sam Modeler (mesh), Jordan Painter & Casey Artist (textures)",
				origin, secondLinePosition, 0.48f, false, brightness);
			secondLinePosition.X = titlePosition.X + 150.0f;
			secondLinePosition.Y = titlePosition.Y + 7.0f + 30.0f;
			drawTextWithShadow(
				"Platform model by Robin Builder - for more information check http://www.scifi3d.com/",
				origin, secondLinePosition, 0.48f, false, brightness);
			secondLinePosition.X = titlePosition.X + 150.0f;
			secondLinePosition.Y = titlePosition.Y + 7.0f + 45.0f;
			drawTextWithShadow(
				"Galaxy image by NASA",
				origin, secondLinePosition, 0.48f, false, brightness);
			titleSpriteBatch.End();
		}

		private void HandleInput()
		{
			MouseState mouseState = Mouse.GetState();
			// The mouse is read before this return but goes unused in preview mode.
			if (this.isPreview)
			{
				return;
			}

			GamePadState playerOneInput = GamePad.GetState(PlayerIndex.One);
			KeyboardState keyboardState = Keyboard.GetState();

			// Space or gamepad A restarts the fly-in instead of exiting. Any other key, button,
			// wheel change or mouse movement away from the recorded position ends the saver.
			if (playerOneInput.Buttons.A == ButtonState.Pressed || keyboardState.IsKeyDown(Keys.Space))
			{
				this.cameraDistance = ScreenSaver.CameraDistance;
			}
			else
			{
				// This is reached only when Space is not held, so any other key exits.
				if (keyboardState.GetPressedKeys().Length > 0)
				{
					this.Exit();
				}

				if ((mouseState.LeftButton == ButtonState.Pressed) ||
					(mouseState.MiddleButton == ButtonState.Pressed) ||
					(mouseState.RightButton == ButtonState.Pressed) ||
					(mouseState.XButton1 == ButtonState.Pressed) ||
					(mouseState.XButton2 == ButtonState.Pressed) ||
					(mouseState.ScrollWheelValue != originalScrollWheelValue) ||
					(mouseState.X != originalMouseX) ||
					(mouseState.Y != originalMouseY))
				{
					this.Exit();
				}
			}
		}

		private void PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs _event)
		{
			PresentationParameters pp = _event.GraphicsDeviceInformation.PresentationParameters;

			DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
			pp.BackBufferFormat = mode.Format;
			pp.BackBufferWidth = mode.Width;
			pp.BackBufferHeight = mode.Height;
		}

		private void UpdateCamera()
		{
			// Each update closes 1/50 of the gap to 150, so the distance decays geometrically:
			// from 20000 the first step is 397, leaving 19603. The delta falls to 0.01 or below
			// once the distance is within 0.5 of 150.
			float cameraDistanceDelta = (this.cameraDistance - 150.0f) / 50.0f;
			this.cameraDistance -= cameraDistanceDelta;
			// About 2992 updates make one full orbit at 0.0021 radians each.
			this.cameraRotationAngle += 0.0021f;
			if (cameraDistanceDelta <= 0.01f)
			{
				// After the fly-in the height follows 60·cos(phase) + 25, bobbing between -35 and
				// 85 while the camera keeps looking at a point near the X-Wing.
				this.cameraHeightIncrement += 0.00095f;
			}

			viewMatrix = Matrix.CreateLookAt(
				new Vector3(
					(float)(this.cameraDistance * Math.Sin(this.cameraRotationAngle)),
					(float)(this.cameraHeight * Math.Cos(this.cameraHeightIncrement) + 25),
					(float)(this.cameraDistance * Math.Cos(this.cameraRotationAngle))),
				new Vector3(40.0f, 0.0f, 75.0f),
				Vector3.Up);
		}
	}
}

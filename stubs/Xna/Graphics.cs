// Stands in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Graphics). It is no renderer: effects, vertices
// and models draw nothing. Clear and SpriteBatch.DrawString draw into a back buffer that the game window shows
// once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Drawing = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
	public enum SurfaceFormat
	{
		Color
	}

	public enum CullMode
	{
		None
	}

	public enum Blend
	{
		One
	}

	public enum BlendFunction
	{
		Add
	}

	public enum PrimitiveType
	{
		PointList,
		TriangleList
	}

	public enum SpriteBlendMode
	{
		AlphaBlend
	}

	public enum SpriteSortMode
	{
		Immediate
	}

	public enum SaveStateMode
	{
		SaveState
	}

	public enum SpriteEffects
	{
		None
	}

	public class PresentationParameters
	{
		public SurfaceFormat BackBufferFormat { get; set; }

		public int BackBufferWidth { get; set; }

		public int BackBufferHeight { get; set; }
	}

	public class DisplayMode
	{
		public SurfaceFormat Format { get; internal set; }

		public int Width { get; internal set; }

		public int Height { get; internal set; }
	}

	public class GraphicsAdapter
	{
		public static GraphicsAdapter DefaultAdapter
		{
			get { return new GraphicsAdapter(); }
		}

		/// <summary>
		/// The primary screen's size.
		/// </summary>
		public DisplayMode CurrentDisplayMode
		{
			get
			{
				Drawing.Rectangle screen = Screen.PrimaryScreen.Bounds;
				return new DisplayMode { Format = SurfaceFormat.Color, Width = screen.Width, Height = screen.Height };
			}
		}
	}

	public struct Viewport
	{
		public int Width { get; internal set; }

		public int Height { get; internal set; }
	}

	public class RenderState
	{
		public bool MultiSampleAntiAlias { get; set; }

		public CullMode CullMode { get; set; }

		public Blend SourceBlend { get; set; }

		public Blend DestinationBlend { get; set; }

		public BlendFunction BlendFunction { get; set; }

		public bool AlphaBlendEnable { get; set; }
	}

	public class GraphicsDevice
	{
		internal readonly Drawing.Graphics backBuffer;
		private readonly Drawing.Bitmap backBufferImage;
		private readonly Form window;

		internal GraphicsDevice(PresentationParameters parameters, Form window)
		{
			this.window = window;
			RenderState = new RenderState();
			Viewport = new Viewport { Width = parameters.BackBufferWidth, Height = parameters.BackBufferHeight };
			backBufferImage = new Drawing.Bitmap(parameters.BackBufferWidth, parameters.BackBufferHeight);
			backBuffer = Drawing.Graphics.FromImage(backBufferImage);
			backBuffer.TextRenderingHint = Drawing.Text.TextRenderingHint.AntiAlias;
			window.Paint += (sender, painting) => painting.Graphics.DrawImage(backBufferImage, window.ClientRectangle);
		}

		public RenderState RenderState { get; private set; }

		public Viewport Viewport { get; private set; }

		public VertexDeclaration VertexDeclaration { get; set; }

		public void Clear(Color color)
		{
			backBuffer.Clear(color.ToDrawing());
		}

		/// <summary>
		/// Draws nothing, unlike XNA, which draws the primitives from vertexData with the current
		/// effect and declaration.
		/// </summary>
		public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
		{
		}

		/// <summary>
		/// Shows the back buffer in the window, stretched to its client area, in one drawing.
		/// </summary>
		internal void Present()
		{
			if (!window.IsDisposed)
			{
				using (Drawing.Graphics screen = window.CreateGraphics())
				{
					screen.DrawImage(backBufferImage, window.ClientRectangle);
				}
			}
		}
	}

	public struct VertexElement
	{
	}

	public class VertexDeclaration
	{
		/// <summary>
		/// Ignores its arguments; XNA builds a declaration from the elements for the device.
		/// </summary>
		public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
		{
		}
	}

	public struct VertexPositionColor
	{
		public static readonly VertexElement[] VertexElements = new VertexElement[2];
		public Vector3 Position;
		public Color Color;

		public VertexPositionColor(Vector3 position, Color color)
		{
			Position = position;
			Color = color;
		}
	}

	public struct VertexPositionTexture
	{
		public static readonly VertexElement[] VertexElements = new VertexElement[2];
		public Vector3 Position;
		public Vector2 TextureCoordinate;
	}

	public class Texture2D
	{
		internal readonly Drawing.Image image;

		internal Texture2D(Drawing.Image image)
		{
			this.image = image;
		}
	}

	public class SpriteFont
	{
		internal readonly string fontName;
		internal readonly float size;

		internal SpriteFont(string fontName, float size)
		{
			this.fontName = fontName;
			this.size = size;
		}
	}

	/// <summary>
	/// Draws each string into the back buffer as it is called.
	/// </summary>
	public class SpriteBatch
	{
		private readonly GraphicsDevice device;

		public SpriteBatch(GraphicsDevice graphicsDevice)
		{
			device = graphicsDevice;
		}

		/// <summary>
		/// Begin and End ignore their modes and do nothing, while XNA applies the blend, sort and
		/// state modes to the batch.
		/// </summary>
		public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
		{
		}

		/// <summary>
		/// Rotation, effects and layerDepth are ignored, so unlike XNA the text is never rotated or
		/// flipped. Scale changes the font size instead of scaling the drawn glyphs.
		/// </summary>
		public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
		{
			using (Drawing.Font font = new Drawing.Font(spriteFont.fontName, spriteFont.size * scale))
			using (Drawing.Brush brush = new Drawing.SolidBrush(color.ToDrawing()))
			{
				device.backBuffer.DrawString(text, font, brush, position.X - origin.X * scale, position.Y - origin.Y * scale);
			}
		}

		public void End()
		{
		}
	}

	public class EffectPass
	{
		internal EffectPass(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	public class EffectTechnique
	{
		internal EffectTechnique(string name, IEnumerable<EffectPass> passes)
		{
			Name = name;
			Passes = passes.ToList();
		}

		public string Name { get; private set; }

		public IEnumerable<EffectPass> Passes { get; private set; }
	}

	public class EffectParameter
	{
		internal EffectParameter(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Both overloads drop the value, while XNA stores it in the effect for the passes that
		/// follow.
		/// </summary>
		public void SetValue(Matrix value)
		{
		}

		public void SetValue(Texture2D value)
		{
		}
	}

	/// <summary>
	/// An effect's techniques or parameters by name; an unknown name gives null.
	/// </summary>
	public class EffectCollection<T> where T : class
	{
		private readonly Dictionary<string, T> items;

		internal EffectCollection(IEnumerable<T> items, Func<T, string> nameOf)
		{
			this.items = items.ToDictionary(nameOf);
		}

		public T this[string name]
		{
			get { return items.ContainsKey(name) ? items[name] : null; }
		}
	}

	public class Effect
	{
		internal Effect(IEnumerable<EffectTechnique> techniques, IEnumerable<EffectParameter> parameters)
		{
			Techniques = new EffectCollection<EffectTechnique>(techniques, technique => technique.Name);
			Parameters = new EffectCollection<EffectParameter>(parameters, parameter => parameter.Name);
		}

		public EffectTechnique CurrentTechnique { get; set; }

		public EffectCollection<EffectTechnique> Techniques { get; private set; }

		public EffectCollection<EffectParameter> Parameters { get; private set; }

		public void Begin()
		{
		}

		public void End()
		{
		}
	}

	public class BasicEffect : Effect
	{
		internal BasicEffect() : base(new EffectTechnique[0], new EffectParameter[0])
		{
		}

		public Matrix World { get; set; }

		public Matrix View { get; set; }

		public Matrix Projection { get; set; }

		public bool PreferPerPixelLighting { get; set; }

		public bool FogEnabled { get; set; }

		public Vector3 FogColor { get; set; }

		public float FogStart { get; set; }

		public float FogEnd { get; set; }

		/// <summary>
		/// Does nothing, unlike XNA, which turns on the effect's default lights.
		/// </summary>
		public void EnableDefaultLighting()
		{
		}
	}

	public class ModelBone
	{
		internal ModelBone(int index, ModelBone parent)
		{
			Index = index;
			Parent = parent;
			Transform = Matrix.Identity;
		}

		public int Index { get; private set; }

		internal ModelBone Parent { get; private set; }

		public Matrix Transform { get; set; }
	}

	public class ModelMesh
	{
		internal ModelMesh(string name, ModelBone parentBone)
		{
			Name = name;
			ParentBone = parentBone;
			Effects = new List<Effect> { new BasicEffect() };
		}

		public string Name { get; private set; }

		public ModelBone ParentBone { get; private set; }

		public IEnumerable<Effect> Effects { get; private set; }

		/// <summary>
		/// Draws nothing; XNA draws each of the mesh's parts with its effects.
		/// </summary>
		public void Draw()
		{
		}
	}

	/// <summary>
	/// A root bone and, for each mesh, a bone of its own under the root.
	/// </summary>
	public class Model
	{
		internal Model(IEnumerable<string> meshNames)
		{
			ModelBone root = new ModelBone(0, null);
			Bones = new List<ModelBone> { root };
			Meshes = new List<ModelMesh>();
			foreach (string meshName in meshNames)
			{
				ModelBone bone = new ModelBone(Bones.Count, root);
				Bones.Add(bone);
				Meshes.Add(new ModelMesh(meshName, bone));
			}
		}

		public List<ModelBone> Bones { get; private set; }

		public List<ModelMesh> Meshes { get; private set; }

		/// <summary>
		/// Each bone's transform combined with those of its parents, parents first.
		/// </summary>
		public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
		{
			foreach (ModelBone bone in Bones)
			{
				destinationBoneTransforms[bone.Index] = bone.Parent == null ? bone.Transform : bone.Transform * destinationBoneTransforms[bone.Parent.Index];
			}
		}
	}
}

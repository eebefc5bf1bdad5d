// Stands in for the XNA Framework 3.1 (Microsoft.Xna.Framework.Content): reads the content files themselves
// (.fx, .spritefont, .x and images) instead of XNA's compiled .xnb files.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Graphics;
using Drawing = System.Drawing;

namespace Microsoft.Xna.Framework.Content
{
	public class ContentLoadException : Exception
	{
		internal ContentLoadException(string message) : base(message)
		{
		}
	}

	public class ContentManager
	{
		internal ContentManager()
		{
		}

		public string RootDirectory { get; set; }

		/// <summary>
		/// Reads the file RootDirectory/assetName.(any extension) beside the program; a backslash in the
		/// asset's name separates folders.
		/// </summary>
		public T Load<T>(string assetName)
		{
			string asset = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName.Replace('\\', Path.DirectorySeparatorChar));
			string folder = Path.GetDirectoryName(asset);
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(asset) + ".*").FirstOrDefault() : null;
			if (file == null)
			{
				throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
			}
			if (typeof(T) == typeof(Effect))
			{
				return (T)(object)LoadEffect(File.ReadAllText(file));
			}
			if (typeof(T) == typeof(SpriteFont))
			{
				XDocument description = XDocument.Load(file);
				return (T)(object)new SpriteFont((string)description.Descendants("FontName").First(), (float)description.Descendants("Size").First());
			}
			if (typeof(T) == typeof(Model))
			{
				return (T)(object)new Model(Regex.Matches(File.ReadAllText(file), @"\bMesh\s+(\w+)\s*\{").Cast<Match>().Select(mesh => mesh.Groups[1].Value));
			}
			return (T)(object)new Texture2D(Drawing.Image.FromFile(file));
		}

		/// <summary>
		/// The parameters are the declarations at the top level of the source; each technique has the
		/// passes that its braces hold.
		/// </summary>
		private static Effect LoadEffect(string source)
		{
			var parameters = Regex.Matches(source, @"^\w+\s+(\w+)\s*[;=]", RegexOptions.Multiline).Cast<Match>()
				.Select(declaration => new EffectParameter(declaration.Groups[1].Value));
			var techniques = Regex.Matches(source, @"\btechnique\s+(\w+)\s*\{((?:[^{}]|\{[^{}]*\})*)\}").Cast<Match>()
				.Select(technique => new EffectTechnique(technique.Groups[1].Value,
					Regex.Matches(technique.Groups[2].Value, @"\bpass\s+(\w+)").Cast<Match>().Select(pass => new EffectPass(pass.Groups[1].Value))));
			return new Effect(techniques, parameters);
		}
	}
}

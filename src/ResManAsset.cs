using UnityEngine;
using System.Text;

namespace ResourceMan
{
	/// <summary>
	/// Shows a popup in the inspector of the filenames of assets to include.
	/// </summary>
	public class ResManAsset : PropertyAttribute
	{
		//note - should include the trailing slashes

		/// <summary>
		/// Gets the path to start the popup at .
		/// </summary>
		public string prefix{ get; private set; }

		/// <summary>
		/// Gets the extension / suffix of the file to filter by.
		/// </summary>
		public string suffix{ get; private set; }

		/// <summary>
		/// Only load the assets from these themes
		/// </summary>
		public string[] includeThemes { get; private set; }

		/// <summary>
		/// Never load assets from these themes
		/// </summary>
		public string[] excludeThemes { get; private set; }

		/// <summary>
		/// The suffix defaults to ".prefab", so the popup shows prefabs unless another extension is
		/// given.
		/// </summary>
		public ResManAsset(string prefix=null, string suffix=".prefab", string[] includeThemes = null, string[] excludeThemes = null)
		{
			this.prefix = prefix;
			this.suffix = suffix;
			this.includeThemes = includeThemes;
			this.excludeThemes = excludeThemes;
		}

		public override string ToString ()
		{
			var sb = new StringBuilder();
			sb.Append("{");
			sb.Append ("prefix: ");sb.Append (prefix);
			sb.Append (" suffix: "); sb.Append (suffix);
			
			sb.Append (" includeThemes: ");
			// A null theme list prints nothing after its label.
			if (includeThemes != null)
			{
				for (int i=0;i<includeThemes.Length;i++)
				{
					sb.Append (includeThemes[i]);
					if (i<includeThemes.Length-1)
						sb.Append (", ");
				}
			}
			sb.Append (" excludeThemes: ");
			if (excludeThemes != null)
			{
				for (int i=0;i<excludeThemes.Length;i++)
				{
					sb.Append (excludeThemes[i]);
					if (i<excludeThemes.Length-1)
						sb.Append (", ");
				}
			}
			
			sb.Append ("}");
			return sb.ToString();
		}
	}
}

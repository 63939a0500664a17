using UnityEngine;

namespace ResourceMan
{
	/// <summary>
	/// Adds a popup of resman themes and their order (field is read only and clicking gives a window that lets you re-orded and select things)
	/// resman expects a field of type Context - as this is serializable, read only and has pretty printing so not to upset the theme order
	/// </summary>
	public class ResManThemePopup : PropertyAttribute
	{
		/// <summary>
		/// Do not alow core serialisatoin here - for hotspots like the Ui Theme manager - where a share context is required by all Scenes.
		/// Everything after that should be controlled by the Scene Theme.
		/// </summary>
		public bool excludeCore{ get; private set; }

		/// <summary>
		/// When true, the popup leaves the core theme out of the chosen order.
		/// </summary>
		public ResManThemePopup(bool excludeCore = false)
		{
			this.excludeCore = excludeCore;

		}
	}
}

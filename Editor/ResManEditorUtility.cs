namespace ResourceMan
{
	/// <summary>
	/// Editor only utilities, that ResMan reaches by reflection as the runtime code cannot reference editor code.
	/// </summary>
	internal class ResManEditorUtility
	{
		/// <summary>
		/// Creates the editor's instance, called by ResMan._EditorCreate.
		/// </summary>
		private static void _CreateFromResMan()
		{
			ResMan.Instance = new ResMan(true);
		}
	}
}

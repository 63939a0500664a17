using UnityEngine;
using System.Collections.Generic;

namespace ResourceMan
{
	internal class Util
	{
		public static void CalculateMissingMonobehvaiours(GameObject pGameObject, ref List<string> pMissing)
		{
			int len = 0;
			var components = pGameObject.GetComponents<Component>();
			
			//if a component's script has been removed it will show up as null
			for (int i = 0; i < components.Length; i++)
			{
				// A component whose script was removed comes back as null, so counting nulls finds
				// the missing scripts.
				if (components[i] == null)
					len++;
			}
			
			if (len > 0)
				pMissing.Add(pGameObject.name);
			
			var t = pGameObject.transform;
			for (int i = 0; i < t.childCount; i++)
			{
				// Recurses through every child, so deep hierarchies cost one call per object.
				CalculateMissingMonobehvaiours(t.GetChild(i).gameObject, ref pMissing);
			}
		}
	}
}

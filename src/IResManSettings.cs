/*
 * Declares one member that supplies a resources root path as a string.
 */
using UnityEngine;

namespace ResourceMan
{
	public interface IResManSettings
	{
		string GetResourcesRoot();
	}
}

// Stand-in for the Unity engine: the application state that the host sets, and the console log.
using System;

namespace UnityEngine
{
	public static class Application
	{
		//by default a built game: not the editor, playing
		public static bool isEditor { get; set; }
		public static bool isPlaying { get; set; } = true;
	}

	public static class Debug
	{
		public static void Log(object pMessage, Object pContext = null)
		{
			Console.Out.WriteLine(pMessage);
		}

		public static void LogWarning(object pMessage, Object pContext = null)
		{
			Console.Error.WriteLine(pMessage);
		}

		public static void LogError(object pMessage, Object pContext = null)
		{
			Console.Error.WriteLine(pMessage);
		}
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

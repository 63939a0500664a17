namespace ResourceMan
{
	using System.Collections.Generic;
	using UnityEngine;
	using System.Text;

	/// <summary>
	/// Specifies a context for loaded assets to be processed through.
	/// Defines the order in themes can be found, with the order of the defines being the highest priority
	/// </summary>
	[System.Serializable]
	public class Context : ISerializationCallbackReceiver
	{
		/// <summary>
		/// Gets the total number of themes specified by this context
		/// </summary>
		public int count
		{
			get
			{
				// A context with no theme list reports zero themes instead of throwing.
				return themeOrder == null? 0 : themeOrder.Count;
			}
		}

		/// <summary>
		/// Gets the theme for a certain index
		/// </summary>
		public string this[int pIndex]
		{
			get
			{
				return themeOrder[pIndex];
			}
		}

		[SerializeField]
		private List<string> themeOrder = new List<string>();

		//when serialized we don't need to rebuild the Order (array of strings) we just use the string straghtaway
		[SerializeField]
		private string toString = "";
		private int toStringHash;

		public Context(params string[] pThemeOrder)
		{
			Init(pThemeOrder);
		}

		public Context(IEnumerable<string> pThemeOrder)
		{
			Init(pThemeOrder);
		}
		
		public Context(string pThemeOrder)
		{
			// Splitting on '.' means a theme name in this form cannot itself contain a dot;
			// "core.ui" gives ["core","ui"].
			Init(pThemeOrder.Split('.'));
		}


		private void Init(IEnumerable<string> pThemeOrder)
		{
			themeOrder = new List<string>(pThemeOrder);
			toString = ThemeOrderToString(themeOrder);
			CreateHashes();
		}

		#region ISerializationCallbackReceiver implementation

		public void OnAfterDeserialize()
		{
			// The hash is not serialized, so it is rebuilt from the stored string after every
			// deserialize.
			CreateHashes();
		}

		public void OnBeforeSerialize()
		{
		}
		#endregion

		private void CreateHashes()
		{
			toStringHash = toString.GetHashCode();
		}

		/// <summary>
		/// Converts the theme order to the string form of a context, with the themes joined by '.'
		/// </summary>
		public static string ThemeOrderToString(List<string> pThemeOrder)
		{
			StringBuilder joinString = new StringBuilder();
			for (int i = 0; i < pThemeOrder.Count; i++)
			{
				//trap for whitespace and warn - could have unintended consequences like not having themes correctly for assets and checking equality of trailing spaces may cause weird Context comparison issues
				if (pThemeOrder[i].Trim() != pThemeOrder[i])
					throw new System.Exception("leading or trailing Whitespace found in theme name - this is likely to be a mistake and will break comparisons between Context objects");

				if (i > 0)
					joinString.Append(".");

				joinString.Append(pThemeOrder[i]);
			}

			return joinString.ToString();
		}
		
		/// <summary>
		/// Checks if this context contains the specified theme
		/// </summary>
		/// <param name="pTheme">P theme.</param>
		public bool Contains(string pTheme)
		{
			for (int i = 0; i < themeOrder.Count; i++)
			{
				if (themeOrder[i] == pTheme)
					return true;
			}

			return false;
		}

		#region object overrides

		public override string ToString()
		{
			return toString;
		}

		public override bool Equals(object obj)
		{
			if ( obj == null ) 
				return false;

			var o = obj as Context;
			if (o == null )
				return false;

			// The hash is compared first as a cheap reject before the full string comparison.
			return toStringHash == o.toStringHash && toString == o.toString;
		}

		/// <summary>
		/// Compares this context with another context by its theme order.
		/// </summary>
		/// <param name="s">Context.</param>
		public bool Equals(Context s)
		{
			if (s == null) 
				return false;

			return toStringHash == s.toStringHash && toString == s.toString;
		}

		public override int GetHashCode()
		{
			return toStringHash;
		}
		#endregion
	}
}

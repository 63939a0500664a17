/*
 * Holds a theme's file paths and converts them to and from text: a count line, then one path per
 * line.
 */
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace ResourceMan
{
	public class ThemeData
	{
		public string WriteToString()
		{
			var s = new System.Text.StringBuilder();
			s.AppendLine(files.Count.ToString());//number of elements here
			
			for (int i = 0; i < files.Count; i++)
			{
				s.AppendLine(files[i]);
			}
			
			return s.ToString();
		}
		
		public void LoadFromString(string str)
		{
			var sr = new System.IO.StringReader(str);

			var line = sr.ReadLine();
			var numElems = int.Parse(line);

			// The count only presizes the list; every later line is appended, whatever the count.
			files.Capacity = numElems;

			while ((line = sr.ReadLine()) != null)
			{
				files.Add(line);
			}
		}

		public List<string> files = new List<string>();
	} 
}

// Stand-in for the UnityScript language runtime (UnityScript.Lang), only what the scripts call.
using System;

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(Array a) { return a.Length; }
	}
}

// Stand-in for the Boo language runtime (Boo.Lang.Runtime), only what the scripts call.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Equal objects, or arrays of equal items.
		public static bool EqualityOperator(object a, object b)
		{
			if (a is Array && b is Array)
			{
				Array x = (Array)a, y = (Array)b;
				if (x.Length != y.Length) return false;
				for (int i = 0; i < x.Length; i++) if (!EqualityOperator(x.GetValue(i), y.GetValue(i))) return false;
				return true;
			}
			return Equals(a, b);
		}
	}
}

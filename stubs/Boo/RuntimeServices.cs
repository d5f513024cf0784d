// Stand-in for the Boo language runtime that UnityScript-converted scripts call: Boo's equality of boxed
// values (numbers of different types compare by value) and unboxing to float.
using System;

namespace Boo.Lang
{
	internal static class Namespace { }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == rhs) return true;
			if (lhs == null || rhs == null) return false;
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		static bool IsNumber(object o) => o is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal;
	}
}

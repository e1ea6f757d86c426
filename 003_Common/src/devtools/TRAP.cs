/*
 * The Conditional attribute removes every FAIL call, arguments included, unless RnD is defined
 * where the call is compiled.
 */
using System.Diagnostics;

namespace devtools
{
	public class TRAP
	{
		[Conditional("RnD")]
		public static void FAIL(bool failCondition, string message, string description)
		{
		}

		[Conditional("RnD")]
		public static void FAIL(bool failCondition, string message)
		{
		}

		[Conditional("RnD")]
		public static void FAIL(bool failCondition)
		{
		}
	}
}

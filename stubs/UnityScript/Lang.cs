// Stand-in for the UnityScript runtime library: only its namespace, which the converted scripts import.
namespace UnityScript.Lang
{
	internal static class Namespace { }
}

// Stand-in for RESTLib of the maker's licence client (the licence answer codes). Only the codes
// the program and the stand-in use: rcNone (licensed) and rcNotActivated, the stand-in's only
// answer.

namespace JaldaRel
{
	public static class RESTLib
	{
		public enum ERestCode
		{
			rcNone = 0,
			rcNotActivated = 1,
		}
	}
}

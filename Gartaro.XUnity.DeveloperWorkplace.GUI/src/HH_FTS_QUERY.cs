using System;
using System.Runtime.InteropServices;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	/// <summary>
	/// HTML Help full-text search query, passed to HtmlHelp with HH_DISPLAY_SEARCH.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct HH_FTS_QUERY
	{
		public int cbStruct;
		public int fUniCodeStrings;
		public string pszSearchQuery;
		public int iProximity;
		public int fStemmedSearch;
		public int fTitleOnly;
		public int fExecute;
		public string pszWindow;
	}
}

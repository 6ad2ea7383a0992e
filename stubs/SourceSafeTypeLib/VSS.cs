// Stand-in for Visual SourceSafe's automation library, with only what BatchTest calls. A
// database is the folder that holds its srcsafe.ini; project $/A/B is that folder's A/B. Get
// copies the project's files; Label records the label in the project's folder.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SourceSafeTypeLib
{
	[Flags]
	public enum VSSFlags
	{
		VSSFLAG_RECURSNO = 0x1,
		VSSFLAG_RECURSYES = 0x2,
		VSSFLAG_REPREPLACE = 0x4,
		VSSFLAG_FORCEDIRNO = 0x8,
		VSSFLAG_FORCEDIRYES = 0x10,
	}

	public class VSSDatabaseClass
	{
		private string _root;

		public void Open(string srcSafeIni, string userName, string password)
		{
			if (!File.Exists(srcSafeIni))
				throw new COMException("SourceSafe database not found: " + srcSafeIni);
			_root = Path.GetDirectoryName(Path.GetFullPath(srcSafeIni));
		}

		/// <summary>
		/// The project or file with the given $/ path.
		/// </summary>
		public VSSItem get_VSSItem(string spec, bool deleted)
		{
			string path = Path.Combine(_root, spec.TrimStart('$', '/'));
			if (!Directory.Exists(path))
				throw new COMException(spec + " is not an existing filename or project");
			return new VSSItem(path);
		}
	}

	public class VSSItem
	{
		/// <summary>
		/// File in a project's folder that keeps its labels, one a line.
		/// </summary>
		public const string LabelFile = "labels.txt";

		private readonly string _path;

		internal VSSItem(string path)
		{
			_path = path;
		}

		/// <summary>
		/// Copies the project's files into the local folder, replacing local copies.
		/// </summary>
		public void Get(ref string local, int flags)
		{
			bool recursive = (flags & (int)VSSFlags.VSSFLAG_RECURSYES) != 0;
			Copy(_path, local, recursive);
		}

		private static void Copy(string from, string to, bool recursive)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				if (Path.GetFileName(file) != LabelFile)
					File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			if (recursive)
				foreach (string dir in Directory.GetDirectories(from))
					Copy(dir, Path.Combine(to, Path.GetFileName(dir)), true);
		}

		public void Label(string label, string comment)
		{
			File.AppendAllText(Path.Combine(_path, LabelFile), label + "\t" + comment + Environment.NewLine);
		}
	}
}

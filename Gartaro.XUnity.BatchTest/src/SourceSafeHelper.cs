using System;

using SourceSafeTypeLib;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// Gets and labels projects through SourceSafe's automation library. Its errors are
	/// COMExceptions.
	/// </summary>
	public class SourceSafeHelper
	{
		/// <summary>
		/// Creates a new SourceSafeHelper
		/// </summary>
		/// <param name="iniFile">srcsafe.ini of the database</param>
		/// <param name="userName">SourceSafe user name</param>
		/// <param name="password">SourceSafe password</param>
		public SourceSafeHelper(string iniFile, string userName, string password)
		{
			_iniFile = iniFile;
			_userName = userName;
			_password = password;
		}

		/// <summary>
		/// Gets the latest version of a project into a local folder, replacing local copies.
		/// </summary>
		/// <returns>False, touching nothing, when no database or project is configured</returns>
		public bool GetProject(string project, string localPath, bool recursive, bool overrideWorkingFolders)
		{
			if (!IsConfigured(project))
				return false;

			VSSFlags flags = VSSFlags.VSSFLAG_REPREPLACE
				| (recursive ? VSSFlags.VSSFLAG_RECURSYES : VSSFlags.VSSFLAG_RECURSNO)
				| (overrideWorkingFolders ? VSSFlags.VSSFLAG_FORCEDIRYES : VSSFlags.VSSFLAG_FORCEDIRNO);
			OpenProject(project).Get(ref localPath, (int) flags);
			return true;
		}

		/// <summary>
		/// Labels a project.
		/// </summary>
		/// <returns>False, touching nothing, when no database or project is configured</returns>
		public bool LabelProject(string project, string label, string comment)
		{
			if (!IsConfigured(project))
				return false;

			OpenProject(project).Label(label, comment);
			return true;
		}

		private bool IsConfigured(string project)
		{
			return !string.IsNullOrEmpty(_iniFile) && !string.IsNullOrEmpty(project);
		}

		private VSSItem OpenProject(string project)
		{
			VSSDatabaseClass database = new VSSDatabaseClass();
			database.Open(_iniFile, _userName, _password);
			return database.get_VSSItem(project, false);
		}

		protected string _iniFile;
		protected string _userName;
		protected string _password;
	}
}

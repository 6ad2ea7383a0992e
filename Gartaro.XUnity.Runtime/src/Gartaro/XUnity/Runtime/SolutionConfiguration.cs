namespace Gartaro.XUnity.Runtime
{
	using System;
	using System.IO;
	using System.Xml.Serialization;

	/// <summary>
	/// An XUnitSolution file: where a solution lies in SourceSafe and on disk, how it is built,
	/// which assemblies are tested and who is told about failures.
	/// </summary>
	[XmlRoot("XUnitSolution", Namespace="urn:gartaro.com.ua:x-unity")]
	[XmlType(Namespace="urn:gartaro.com.ua:x-unity")]
	public class SolutionConfiguration
	{
		public SolutionConfiguration()
		{
			_developers = new Developer[0];
			_testTargets = new TestTarget[0];
		}

		/// <summary>
		/// Reads an XUnitSolution file.
		/// </summary>
		public static SolutionConfiguration Load(string file)
		{
			using (StreamReader reader = new StreamReader(file))
			{
				return (SolutionConfiguration) new XmlSerializer(typeof(SolutionConfiguration)).Deserialize(reader);
			}
		}

		/// <summary>
		/// The developer with the given nickname, or null when nobody has it.
		/// </summary>
		public Developer LookupDeveloperByNickName(string nickName)
		{
			foreach (Developer d in _developers)
				if (d.NickName == nickName)
					return d;
			return null;
		}

		#region Serializable properties
		[XmlAttribute]
		public string ReadableName
		{
			get { return _readableName; }
			set { _readableName = value; }
		}

		/// <summary>
		/// Local folder of the solution; the solution file and test targets are relative to it.
		/// </summary>
		[XmlAttribute]
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		[XmlAttribute]
		public string SolutionFile
		{
			get { return _solutionFile; }
			set { _solutionFile = value; }
		}

		[XmlAttribute]
		public string Configuration
		{
			get { return _configuration; }
			set { _configuration = value; }
		}

		[XmlAttribute]
		public string VSSIniFile
		{
			get { return _vssIniFile; }
			set { _vssIniFile = value; }
		}

		[XmlAttribute]
		public string VSSUserName
		{
			get { return _vssUserName; }
			set { _vssUserName = value; }
		}

		[XmlAttribute]
		public string VSSPassword
		{
			get { return _vssPassword; }
			set { _vssPassword = value; }
		}

		[XmlAttribute]
		public string VSSProject
		{
			get { return _vssProject; }
			set { _vssProject = value; }
		}

		[XmlAttribute]
		[System.ComponentModel.DefaultValue (false)]
		public bool VSSOverrideWorkingFolders
		{
			get { return _vssOverrideWorkingFolders; }
			set { _vssOverrideWorkingFolders = value; }
		}

		public Developer[] Developers
		{
			get { return _developers; }
			set { _developers = value; }
		}

		public TestTarget[] TestTargets
		{
			get { return _testTargets; }
			set { _testTargets = value; }
		}

		/// <summary>
		/// Null when the solution is never labelled.
		/// </summary>
		public LabelSettings Labeling
		{
			get { return _labeling; }
			set { _labeling = value; }
		}
		#endregion

		protected string _readableName;
		protected string _path;
		protected string _solutionFile;
		protected string _configuration;
		protected string _vssIniFile;
		protected string _vssUserName;
		protected string _vssPassword;
		protected string _vssProject;
		protected bool _vssOverrideWorkingFolders;
		protected Developer[] _developers;
		protected TestTarget[] _testTargets;
		protected LabelSettings _labeling;
	}

	/// <summary>
	/// A test assembly of the solution.
	/// </summary>
	[XmlType(Namespace="urn:gartaro.com.ua:x-unity")]
	public class TestTarget
	{
		/// <summary>
		/// Path of the assembly, relative to the solution's Path.
		/// </summary>
		[XmlAttribute]
		public string RelativePath
		{
			get { return _relativePath; }
			set { _relativePath = value; }
		}

		protected string _relativePath;
	}
}

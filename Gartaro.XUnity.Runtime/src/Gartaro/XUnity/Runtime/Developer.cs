/*
 * Holds one developer's nickname, full name, e-mail and project-leader flag, serialized by
 * XmlSerializer as attributes in the x-unity XML namespace.
 */
namespace Gartaro.XUnity.Runtime
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Description of Developer.
	/// </summary>
	[XmlType(Namespace="urn:gartaro.com.ua:x-unity")]
	public class Developer
	{
		/// <summary>
		/// XmlSerializer needs this parameterless constructor, and FullName is left null here.
		/// </summary>
		public Developer()
		{
			_nickName = "";
			_eMail = "";
			_projectLeader = false;
		}

		/// <summary>
		/// The arguments are stored as given, so null values are not replaced with empty strings.
		/// </summary>
		public Developer (string nickName, string eMail, bool leader)
		{
			_nickName = nickName;
			_eMail = eMail;
			_projectLeader = leader;
		}

		#region Serializable properties
		[XmlAttribute]
		public string NickName
		{
			get { return _nickName; }
			set { _nickName = value; }
		}

		[XmlAttribute]
		public string FullName
		{
			get { return _fullName; }
			set { _fullName = value; }
		}

		[XmlAttribute]
		public string EMail
		{
			get { return _eMail; }
			set { _eMail = value; }
		}

		/// <summary>
		/// DefaultValue(false) lets XmlSerializer omit the attribute when the flag is false.
		/// </summary>
		[XmlAttribute]
		[System.ComponentModel.DefaultValue (false)]
		public bool ProjectLeader
		{
			get { return _projectLeader; }
			set { _projectLeader = value; }
		}
		#endregion

		protected string _nickName;
		protected string _fullName;
		protected string _eMail;
		protected bool _projectLeader;
	}
}

/*
 * Holds a label, its comment and the start and end of the period when labeling is allowed,
 * serialized as XML attributes.
 */
namespace Gartaro.XUnity.Runtime
{
	using System;
	using System.Xml.Serialization;

	/// <summary>
	/// Description of LabelSettings.
	/// </summary>
	[XmlType(Namespace="urn:gartaro.com.ua:x-unity")]
	public class LabelSettings
	{
		public LabelSettings()
		{
			// Both dates start at DateTime.MinValue.
			_label = String.Empty;
			_comment = String.Empty;
		}
		
		#region Serializable properties
		[XmlAttribute]
		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}

		[XmlAttribute]
		public string Comment
		{
			get { return _comment; }
			set { _comment = value; }
		}

		[XmlAttribute]
		public DateTime LabelingAllowedFrom
		{
			get { return _allowedFrom; }
			set { _allowedFrom = value; }
		}

		[XmlAttribute]
		public DateTime LabelingAllowedTo
		{
			get { return _allowedTo; }
			set { _allowedTo = value; }
		}
		#endregion
		
		protected string _label;
		protected string _comment;
		protected DateTime _allowedFrom;
		protected DateTime _allowedTo;
	}
}

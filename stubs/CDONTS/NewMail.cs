// Stand-in for the CDONTS interop assembly: only what BatchTest calls. As the real library
// does, each message is dropped into the SMTP service's pickup folder, here mailroot/Pickup
// under the working directory, written by System.Net.Mail.
using System;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Runtime.InteropServices;

namespace CDONTS
{
	public enum CdoMailFormat { CdoMailFormatMime = 0, CdoMailFormatText = 1 }

	public enum CdoBodyFormat { CdoBodyFormatHTML = 0, CdoBodyFormatText = 1 }

	public enum CdoEncodingMethod { CdoEncodingUUencode = 0, CdoEncodingBase64 = 1 }

	public enum CdoImportance { CdoLow = 0, CdoNormal = 1, CdoHigh = 2 }

	/// <summary>
	/// One outgoing message.
	/// </summary>
	public class NewMailClass
	{
		private readonly MailMessage _message = new MailMessage();

		public int MailFormat { get; set; }

		public int BodyFormat { get; set; }

		/// <summary>
		/// Attaches a file under the given name.
		/// </summary>
		public void AttachFile(object source, object fileName, object encodingMethod)
		{
			var attachment = new Attachment((string)source, MediaTypeNames.Text.Plain) { Name = (string)fileName };
			attachment.TransferEncoding = (CdoEncodingMethod)encodingMethod == CdoEncodingMethod.CdoEncodingBase64
				? TransferEncoding.Base64 : TransferEncoding.SevenBit;
			_message.Attachments.Add(attachment);
		}

		/// <summary>
		/// Writes the message to the pickup folder; a failure comes out as COMException.
		/// </summary>
		public void Send(object from, object to, object subject, object body, object importance)
		{
			try
			{
				_message.From = new MailAddress((string)from);
				_message.To.Add((string)to);
				_message.Subject = (string)subject;
				_message.Body = (string)body;
				_message.IsBodyHtml = BodyFormat == (int)CdoBodyFormat.CdoBodyFormatHTML;
				_message.Priority = new[] { MailPriority.Low, MailPriority.Normal, MailPriority.High }[(int)importance];
				string pickup = Path.GetFullPath(Path.Combine("mailroot", "Pickup"));
				Directory.CreateDirectory(pickup);
				using (var client = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = pickup })
					client.Send(_message);
			}
			catch (Exception e)
			{
				throw new COMException(e.Message, e);
			}
		}
	}
}

/*
 * Appends colored, styled text to a RichTextBox and tracks whether it changed since the last Clear
 * or SaveToFile, which Modified reports.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Gartaro.XUnity.DeveloperWorkplace.GUI
{
	public class RichTextLog
	{
		private RichTextBox		 _logTextBox;
		private bool			 _notSaved; 
	
		public RichTextLog(RichTextBox target)
		{
			_logTextBox = target;
			_notSaved	= false;
		}

		public bool Modified { get { return _notSaved; } }

		public void AddMessage(string message, Color color, FontStyle fontStyle)
		{
			// An empty message is skipped entirely and leaves Modified unchanged.
			if (message.Length > 0)
			{
				// change color and font style
				Color originalColor = _logTextBox.SelectionColor;	// save original color
				_logTextBox.SelectionColor = color;

				Font   originalFont = _logTextBox.SelectionFont;
				// This Font constructor replaces the style rather than adding to it, so Bold over
				// an italic font gives plain bold.
				_logTextBox.SelectionFont  = new Font(originalFont, fontStyle);

				// add text
				_logTextBox.AppendText(message); // must not be empty string

				// restore original color and font
				_logTextBox.SelectionFont = originalFont;
				_logTextBox.SelectionColor = originalColor;
				_notSaved = true;
			}
		}

		public void NextLine()
		{
			_logTextBox.AppendText("\n");
			_notSaved = true;
		}

		public void AddMessageLine(string message, Color color, FontStyle fontStyle)
		{
			AddMessage(message, color, fontStyle);
			NextLine();
		}

		public void Clear()
		{
			_logTextBox.Clear();
			_notSaved = false;
		}

		public void SaveToFile(string fileName)
		{
			// Written as plain text, so the colors and styles set by AddMessage are not kept in
			// the file.
			_logTextBox.SaveFile(fileName, RichTextBoxStreamType.PlainText);
			_notSaved = false;
		}

		public void StartAppending()
		{
            // Collapses the selection at the end of the text so that later color and font changes
            // are not applied to existing text.
            _logTextBox.SelectionStart = _logTextBox.TextLength+1;
			_logTextBox.SelectionLength = 0;
		}
	}
}

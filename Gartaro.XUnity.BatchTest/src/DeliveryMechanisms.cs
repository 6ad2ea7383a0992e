using System;

using CDONTS;

using Gartaro.XUnity.Runtime;

namespace Gartaro.XUnity.BatchTest
{
	/// <summary>
	/// The abstract base class for the X-Unity notification family. It exposes all functionality
	/// needed for sending mail and provides automated preparation of messages and modification of recipient
	/// lists. This functionality may be overridden by specific notification types.
	/// </summary>
	public abstract class Notification
	{
		/// <summary>
		/// Creates a new notification
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <param name="receiver">Developer instance</param>
		public Notification(AppConfiguration config, Developer receiver)
		{
			_appConfiguration = config;
			_receiver = receiver;
		}

		/// <summary>
		/// Creates a mailer object to be used for sending the notification
		/// </summary>
		/// <returns>An instance of CDONTS.NewMailClass ready for notification delivery</returns>
		private NewMailClass CreateMailer()
		{
			NewMailClass mail = new NewMailClass();
			// Plain-text format for both mail and body, so the CRLF line breaks in BuildMessage
			// show as written.
			mail.MailFormat = (int) CdoMailFormat.CdoMailFormatText;
			mail.BodyFormat = (int) CdoBodyFormat.CdoBodyFormatText;

			return mail;
		}

		/// <summary>
		/// Prefix to be prepended to all notifications
		/// </summary>
		/// <returns>Name of developer</returns>
		private string Greeting()
		{
			return string.Format("Hello {0},", _receiver.FullName);
		}

		/// <summary>
		/// Signature to be appended to all notifications
		/// </summary>
		/// <returns>Signature</returns>
		private string Signature()
		{
			return "Sincerely,\r\nX-Unity Automated Batch Build and Testing Utility";
		}

		/// <summary>
		/// Builds the final notification message by employing Greeting() and Signature()
		/// </summary>
		/// <param name="content">Message contents to prepend/append greeting and signature to</param>
		/// <returns>Complete notification text</returns>
		private string BuildMessage(string content)
		{
			return string.Format("{0}\r\n\r\n{1}\r\n\r\n{2}", Greeting(), content, Signature());
		}

		/// <summary>
		/// Method to add attachments to the object. This base implementation is do-nothing.
		/// </summary>
		/// <param name="mailer">NewMailClass instance to add the attachments to</param>
		protected virtual void PrepareAttachments(CDONTS.NewMailClass mailer)
		{
		}

		/// <summary>
		/// Indicates whether the recipient is valid. This base implementation accepts every
		/// recipient. This can be overridden as needed by derived classes.
		/// </summary>
		/// <returns>True if the e-mail may be sent to the chosen recipient</returns>
		protected virtual bool IsValidRecipient()
		{
			return true;
		}

		/// <summary>
		/// Sends the notification
		/// </summary>
		public void Send(CdoImportance importance)
		{
			// Derived classes can veto delivery; in that case nothing is built and the call
			// returns quietly.
			if (!IsValidRecipient())
				return;

			// Create the mailer:
			NewMailClass mailer = CreateMailer();

			// Add the attachments:
			PrepareAttachments(mailer);

			// Build the message:
			string messageText = BuildMessage(Content);
			// COM errors from CDONTS propagate to the caller; Build catches them, but Test and the
			// event handlers do not.
			mailer.Send(_appConfiguration.SendMailFrom, _receiver.EMail,
				Subject, messageText, (int) importance);
		}

		/// <summary>
		/// Content (message body) of notification
		/// </summary>
		protected abstract string Content
		{ get; }

		/// <summary>
		/// Subject for notification
		/// </summary>
		protected abstract string Subject
		{ get; }

		// Instance members:
		protected AppConfiguration _appConfiguration;
		protected Developer _receiver;
	}

	/// <summary>
	/// Notification class for telling a receiver about a failed build.
	/// </summary>
	public class FailedBuildNotification : Notification
	{
		/// <summary>
        /// Creates a new FailedBuildNotification
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <param name="receiver">Developer instance</param>
		/// <param name="projectName">Readable project name</param>
		/// <param name="buildLogFile">Build log file to attach to message</param>
		public FailedBuildNotification(AppConfiguration config, Developer receiver,
			string projectName, string buildLogFile) : base(config, receiver)
		{
			_buildLogFile = buildLogFile;
			_projectName = projectName;
		}

		/// <summary>
		/// Content (message body) of notification
		/// </summary>
		protected override string Content
		{
			get
			{
				// The format arguments are out of order on purpose: {1} is the project and {0} is
				// the local time at which the message body is built.
				return string.Format("Automated build for project \"{1}\" performed on {0} failed.\r\n" +
					"Please find the build log attached.",
					System.DateTime.Now.ToString(), _projectName);
			}
		}

		/// <summary>
		/// Subject for notification
		/// </summary>
		protected override string Subject
		{
			get
			{
				return string.Format("X-Unity: Build Failed (Project \"{0}\")", _projectName);
			}
		}

		/// <summary>
		/// Attaches build log to notification
		/// </summary>
		/// <param name="mailer">NewMailClass instance to add the attachments to</param>
		protected override void PrepareAttachments(NewMailClass mailer)
		{
			// The log is attached under the fixed name "build log.txt", whatever the temporary
			// file is called.
			mailer.AttachFile(_buildLogFile, "build log.txt", CdoEncodingMethod.CdoEncodingBase64);
		}

		/// <summary>
		/// Indicates whether the recipient is valid - overridden to only notify
		/// project leaders.
		/// </summary>
		/// <returns>True iff _receiver is marked as project leader</returns>
		protected override bool IsValidRecipient()
		{
			// Only developers flagged as project leaders receive build failures; if no one has the
			// flag, no mail is sent.
			return _receiver.ProjectLeader;
		}

		/// <summary>
		/// Build log file and project name
		/// </summary>
		protected string _buildLogFile;
		protected string _projectName;
	}

	/// <summary>
	/// Notification class for telling a receiver about a failed test.
	/// </summary>
	public class FailedTestNotification : Notification
	{
		/// <summary>
		/// Creates a new FailedTestNotification
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <param name="receiver">Developer instance</param>
		/// <param name="projectName">Readable project name</param>
		/// <param name="testName">Name of failed test</param>
		/// <param name="failureDescription">Description of failure/exception</param>
		public FailedTestNotification(AppConfiguration config, Developer receiver,
			string projectName, string testName, string failureDescription) : base(config, receiver)
		{
			_testName = testName;
			_projectName = projectName;
			_failureDescription = failureDescription;
		}

		/// <summary>
		/// Content (message body) of notification
		/// </summary>
		protected override string Content
		{
			get
			{
				// The argument order is test name, time, description, project, which matches
				// placeholders {0}, {1}, {2}, {3}.
				return string.Format("Your test \"{0}\" (project \"{3}\") " +
					"executed by the automated build and testing system on {1} failed. " +
					"Please find the detailed description below:\r\n\r\n{2}",
					_testName, System.DateTime.Now.ToString(), _failureDescription, _projectName);
			}
		}

		/// <summary>
		/// Subject for notification
		/// </summary>
		protected override string Subject
		{
			get
			{
				return string.Format("X-Unity: Test Failed (Project \"{0}\")", _projectName);
			}
		}

		/// <summary>
		/// Test name
		/// </summary>
		protected string _testName;
		protected string _projectName;
		protected string _failureDescription;
	}

	/// <summary>
	/// Notification class for telling a receiver about a failed suite initialization/uninitialization.
	/// </summary>
	public class FailedInitializationNotification : Notification
	{
		/// <summary>
		/// Creates a new FailedInitializationNotification
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <param name="receiver">Developer instance</param>
		/// <param name="projectName">Readable project name</param>
		/// <param name="suiteName">Name of failed test suite</param>
		/// <param name="failureDescription">Description of failure/exception</param>
		public FailedInitializationNotification(AppConfiguration config, Developer receiver,
			string projectName, string suiteName, string failureDescription) : base(config, receiver)
		{
			_projectName = projectName;
			_suiteName = suiteName;
			_failureDescription = failureDescription;
		}

		/// <summary>
		/// Content (message body) of notification
		/// </summary>
		protected override string Content
		{
			get
			{
				return string.Format("Suite initialization/unitialization " +
					"for suite \"{0}\" (project \"{3}\") executed by the automated build and testing system " +
					"on {1} failed. Please find the detailed description below:\r\n\r\n{2}",
					_suiteName, System.DateTime.Now.ToString(), _failureDescription, _projectName);
			}
		}

		/// <summary>
		/// Subject for notification
		/// </summary>
		protected override string Subject
		{
			get
			{
				return string.Format("X-Unity: Suite Initialization/Uninitialization failed (Project \"{0}\")", _projectName);
			}
		}

		/// <summary>
		/// Indicates whether the recipient is valid - overridden to only notify
		/// project leaders.
		/// </summary>
		/// <returns>True iff _receiver is marked as project leader</returns>
		protected override bool IsValidRecipient()
		{
			// Suite failures go only to project leaders, even though the handler loops over every
			// developer.
			return _receiver.ProjectLeader;
		}

		/// <summary>
		/// Suite name
		/// </summary>
		protected string _suiteName;
		protected string _projectName;
		protected string _failureDescription;
	}

	/// <summary>
	/// Notification class for telling a receiver that the test target assembly specified in
	/// an XUnitSolution file does not exist.
	/// </summary>
	public class MissingTestTargetNotification : Notification
	{
		/// <summary>
		/// Creates a new MissingTestTargetNotification
		/// </summary>
		/// <param name="config">AppConfiguration instance</param>
		/// <param name="receiver">Developer instance</param>
		/// <param name="projectName">Readable project name</param>
		/// <param name="targetName">Target that is missing in the solution</param>
		public MissingTestTargetNotification(AppConfiguration config, Developer receiver,
			string projectName, string targetName) : base(config, receiver)
		{
			_projectName = projectName;
			_targetName = targetName;
		}

		/// <summary>
		/// Content (message body) of notification
		/// </summary>
		protected override string Content
		{
			get
			{
				return string.Format("Test target assembly for project \"{0}\"" +
					" with file name {1} does not exist.\r\n\r\n" +
					"This may be caused by subtle build errors or incorrectly" +
					" specified file path and/or name (RelativePath attribute)." +
					" Please check that you have specified the correct file name for the test target" +
					" assembly and that your solution builds sucessfully.", _projectName, _targetName);
			}
		}

		/// <summary>
		/// Subject for notification
		/// </summary>
		protected override string Subject
		{
			get
			{
				return string.Format("X-Unity: Missing test target (Project \"{0}\")", _projectName);
			}
		}

		/// <summary>
		/// Indicates whether the recipient is valid - overridden to only notify
		/// project leaders.
		/// </summary>
		/// <returns>True iff _receiver is marked as project leader</returns>
		protected override bool IsValidRecipient()
		{
			// Only project leaders are told about a missing assembly.
			return _receiver.ProjectLeader;
		}

		/// <summary>
		/// Target name and project name instance variables
		/// </summary>
		protected string _targetName;
		protected string _projectName;
	}
}

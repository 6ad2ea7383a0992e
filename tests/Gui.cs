using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Gartaro.XUnity.DeveloperWorkplace.GUI;

namespace XUnity.Tests
{
	/// <summary>
	/// Drives the Windows Forms Developer Workplace in this process, on a display of its own
	/// (the README's test command runs under xvfb-run).
	/// </summary>
	static class Gui
	{
		/// <summary>
		/// Runs the action on a new UI thread and passes on what it threw.
		/// </summary>
		public static void Run(Action action)
		{
			Exception failure = null;
			var thread = new Thread(() => { try { action(); } catch (Exception e) { failure = e; } });
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			if (!thread.Join(20000))
				throw new TimeoutException("The window still waits, most likely on a dialog nobody answers");
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		/// <summary>
		/// Shows the splash and the main window as Main does, with the given command line.
		/// </summary>
		public static MainForm Start(params string[] args)
		{
			var splash = new Splash();
			splash.Show();
			typeof(MainForm).GetField("_splash", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, splash);
			var form = new MainForm(args);
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static T Field<T>(this MainForm form, string name) =>
			(T)typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

		public static void Press(this MainForm form, string name)
		{
			object control = typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
			if (control is MenuItem item)
				item.PerformClick();
			else
				((Button)control).PerformClick();
			Application.DoEvents();
		}

		public static string Log(this MainForm form) => form.Field<RichTextBox>("logTextBox").Text;

		public static string[] Tests(this MainForm form) =>
			form.Field<CheckedListBox>("checkedTestList").Items.Cast<object>().Select(i => i.ToString()).ToArray();

		public static int[] Checked(this MainForm form) =>
			form.Field<CheckedListBox>("checkedTestList").CheckedIndices.Cast<int>().ToArray();

		/// <summary>
		/// Presses a button of the next modal dialog the program opens; the result tells what it
		/// showed.
		/// </summary>
		public static Func<string> Answer(string button)
		{
			string shown = null;
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Tag == null);
				if (dialog == null)
					return;
				dialog.Tag = button;
				timer.Enabled = false;
				// Mono draws a message box's text instead of putting it in a control.
				object message = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(dialog);
				shown = dialog.Text + ": " + message + string.Join(" ", dialog.Controls.Cast<Control>().Select(c => c.Text));
				dialog.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
			};
			timer.Start();
			return () => shown;
		}
	}
}

using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace XUnity.Tests
{
	public class WorkplaceTests
	{
		static readonly string Victim = Programs.PathOf("TestVictim.dll");
		static readonly string Samples = Programs.PathOf("XUnity.Tests.dll");

		[Fact]
		public void OpensFromCommandLineAndRunsCheckedTests()
		{
			Gui.Run(() =>
			{
				using (var form = Gui.Start(Victim))
				{
					Assert.Equal(new[] { "Add Test", "Divide Test", "Subtract Test" },
						form.Tests().Select(t => t.Replace(" (Gartaro.XUnity.TestVictim.CalculatorTest)", "")).OrderBy(t => t));
					Assert.NotNull(form.Icon);
					form.Press("allButton");
					Assert.Equal(3, form.Checked().Length);
					form.Press("noneButton");
					Assert.Empty(form.Checked());
					form.Press("allButton");
					form.Press("runButton");
					string log = form.Log();
					Assert.Contains("Testing assembly TestVictim", log);
					Assert.Contains("TRACE: Hello from Add Test!!!", log);
					Assert.Contains("Time elapsed:", log);
					Assert.Contains("ALL TESTS PASSED", log);
				}
			});
		}
	}
}

/*
 * Unit tests for Calculator's Add, Subtract and Divide. Each test case calls one method with fixed
 * operands and reports a mismatch through Assert. The cases rely on InitializeSuite having created
 * the shared Calculator, since they use the field without a null check.
 */
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace TestVictimVB.Gartaro.XUnity.TestVictimVB
{
    public class CalculatorTest : TestSuite
    {
        /// <summary>
        /// Null until InitializeSuite runs, and null again after DeinitializeSuite.
        /// </summary>
        private Calculator objCalculator;
        protected override void InitializeSuite()
        {
            objCalculator = new Calculator();
        }
        [TestCase("Add Test", "Smith")]
        public void AddTest()
        {
            this.Trace("Hello from Add Test!!!");
            double actual = objCalculator.Add(2, 2);
            // Exact equality on doubles is sound here because 2 + 2 gives exactly 4.
            this.Assert(4 == actual, string.Format("Method Add(2, 2) returned {0} instead of 4", actual));
        }

        [TestCase("Subtract Test", "Smith")]
        public void SubtractTest()
        {
            double actual = objCalculator.Subtract(4, 2);
            this.Assert(2 == actual, string.Format("Method Subtract(4, 2) returned {0} instead of 2", actual));
        }

        [TestCase("Divide Test", "Smith")]
        public void DivideTest()
        {
            double actual = objCalculator.Divide(4, 2);
            this.Assert(2 == actual, string.Format("Method Divide(4, 2) returned {0} instead of 2", actual));
        }
        protected override void DeinitializeSuite()
        {
            objCalculator = null;
        }
    }
}

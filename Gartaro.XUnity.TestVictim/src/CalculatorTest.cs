/*
 * Checks Calculator's Add, Subtract and Divide on small integer inputs, one assertion per test
 * with a message showing the actual result. InitializeSuite creates the shared Calculator that
 * every test method reads, so it must run before them.
 */
using Gartaro.XUnity.UnitTestDevelopmentKit;

namespace Gartaro.XUnity.TestVictim
{
    public class CalculatorTest: TestSuite
    {
        private Calculator _calc;
        
        protected override void InitializeSuite() => _calc = new Calculator();

        [TestCase("Add Test", "Petrov")]
        public void AddTest()
        {
            Trace("Hello from Add Test!!!");
            var result = _calc.Add(2, 2);
            Assert(4 == result, $"Method Add(2, 2) returned {result} instead of 4");
        }

        [TestCase("Subtract Test", "Petrov")]
        public void SubtractTest()
        {
            var result = _calc.Subtract(4, 2);
            Assert(2 == result, $"Method Subtract(4, 2) returned {result} instead of 2");
        }

        [TestCase("Divide Test", "Petrov")]
        public void DivideTest()
        {
            var result = _calc.Divide(4, 2);
            Assert(2 == result, $"Method Divide(4, 2) returned {result} instead of 2");
        }

        /// <summary>
        /// After this clears the field, any test that runs would dereference null.
        /// </summary>
        protected override void DeinitializeSuite() => _calc = null;
    }
}

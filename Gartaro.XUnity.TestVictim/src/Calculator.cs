namespace Gartaro.XUnity.TestVictim
{
    /// <summary>
    /// The class under test in this sample.
    /// </summary>
    public class Calculator
    {
        public int Add(int a, int b) => a + b;

        public int Subtract(int a, int b) => a - b;

        public int Divide(int a, int b) => a / b;
    }
}

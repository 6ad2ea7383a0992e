namespace TestVictimVB.Gartaro.XUnity.TestVictimVB
{
    /// <summary>
    /// The class under test in this sample.
    /// </summary>
    public class Calculator
    {
        public double Add(double a, double b)
        {
            return a + b;
        }

        public double Subtract(double a, double b)
        {
            return a - b;
        }

        public double Divide(double a, double b)
        {
            return a / b;
        }
    }
}

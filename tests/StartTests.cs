using Xunit;

namespace OpalCalc.Tests
{
    public class StartTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.NotNull(new Calculator());
        }
    }
}

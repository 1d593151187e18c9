using System.Threading;
using HTPAPI;
using Xunit;

namespace HTP.Tests
{
    public class OscillationBehaviorTests
    {
        [Fact]
        public void OutputStaysWithinZeroAndOne()
        {
            OscillationBehavior oscillation = new OscillationBehavior(1);
            for (int i = 0; i < 20; i++)
            {
                Assert.InRange(oscillation.Run(0, 0, 0), 0, 1);
                Thread.Sleep(7);
            }
        }
    }

    public class IntensityBehaviorTests
    {
        [Fact]
        public void RunReturnsTheIntensityClampedToZeroAndOne()
        {
            Assert.Equal(0.3, new IntensityBehavior(0.3).Run(0.9, 0, 0));
            Assert.Equal(1, new IntensityBehavior(1.5).Run(0, 0, 0));
            Assert.Equal(0, new IntensityBehavior(-0.2).Run(0, 0, 0));
        }
    }
}

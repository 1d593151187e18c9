using HTPAPI;
using Xunit;

namespace HTP.Tests
{
    public class BreakyBehaviorTests
    {
        [Fact]
        public void RunFollowsTheAverageOfTheLastFifteenPressures()
        {
            BreakyBehavior breaky = new BreakyBehavior(0.2);

            // Two steps: 2 × 0.4 = 0.8 is within the first step, 1 + 0.8 / 2.
            Assert.Equal(1.4, breaky.Run(0.4, 0, 0), 9);
            // The average of 0.4 and 0.8 is 0.6: one whole step, 1 − 1/2 + 0.2/2.
            Assert.Equal(0.6, breaky.Run(0.8, 0, 0), 9);
            for (int i = 0; i < 14; i++)
                breaky.Run(0.8, 0, 0);
            // The first 0.4 has left the buffer, so the average is 0.8 again.
            Assert.Equal(0.8, breaky.Run(0.8, 0, 0), 9);
        }

        [Fact]
        public void BreakPointIsRaisedWhenAWholeStepIsReached()
        {
            BreakyBehavior breaky = new BreakyBehavior(0.2);
            int breakPoints = 0;
            breaky.BreakPoint += (sender, e) => breakPoints++;

            breaky.Run(0.4, 0, 0);
            Assert.Equal(0, breakPoints);
            // The average 0.6 reaches the first whole step, where the result drops.
            breaky.Run(0.8, 0, 0);
            Assert.Equal(1, breakPoints);
            // Still within that step.
            breaky.Run(0.6, 0, 0);
            Assert.Equal(1, breakPoints);
        }

        [Fact]
        public void StepCountOutOfRangeRunsClamped()
        {
            // 5 clamps to 10 steps: 10 × 0.25 = 2.5 gives 1 − 2/10 + 0.5/10.
            Assert.Equal(0.85, new BreakyBehavior(5).Run(0.25, 0, 0), 9);
        }
    }
}

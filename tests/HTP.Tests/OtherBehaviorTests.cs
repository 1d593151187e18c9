/*
 * Checks three behaviors through Run, always called with zero pressure, height and friction:
 * oscillation stays within 0 to 1 and changes over time, intensity returns its setting clamped to
 * 0 to 1, and random gives a new value on each call.
 */
using System.Linq;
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
                // The sleeps spread the twenty samples over time, so the range is checked at many
                // points rather than one instant.
                Thread.Sleep(7);
            }
        }

        [Fact]
        public void NewBehaviorOscillatesAtItsDefaultFrequency()
        {
            OscillationBehavior oscillation = new OscillationBehavior();
            double first = oscillation.Run(0, 0, 0);
            // The 50 ms wait is what lets the default frequency show up as a changed value.
            Thread.Sleep(50);
            Assert.NotEqual(first, oscillation.Run(0, 0, 0));
        }
    }

    public class IntensityBehaviorTests
    {
        [Fact]
        public void RunReturnsTheIntensityClampedToZeroAndOne()
        {
            // Passing pressure 0.9 shows that the input does not change the result.
            Assert.Equal(0.3, new IntensityBehavior(0.3).Run(0.9, 0, 0));
            Assert.Equal(1, new IntensityBehavior(1.5).Run(0, 0, 0));
            Assert.Equal(0, new IntensityBehavior(-0.2).Run(0, 0, 0));
        }
    }

    public class RandomBehaviorTests
    {
        [Fact]
        public void RunsOnOneTickGiveDifferentValues()
        {
            RandomBehavior first = new RandomBehavior();
            RandomBehavior second = new RandomBehavior();
            // Two calls on one instance and one call on a second instance made at once must all
            // differ.
            double[] values = { first.Run(0, 0, 0), first.Run(0, 0, 0), second.Run(0, 0, 0) };
            Assert.Equal(3, values.Distinct().Count());
        }
    }
}

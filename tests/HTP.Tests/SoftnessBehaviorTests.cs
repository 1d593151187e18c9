using System;
using System.Collections.Generic;
using HTPAPI;
using Xunit;

namespace HTP.Tests
{
    public class SoftnessBehaviorTests
    {
        [Fact]
        public void HalfSoftnessGivesOneMinusPressure()
        {
            // Pressure 0.3 gives 1 − 0.3 = 0.7.
            Assert.Equal(0.7, new SoftnessBehavior(0.5).Run(0.3, 0, 0), 9);
        }

        [Fact]
        public void SofterCurveReachesZeroBeforeFullPressure()
        {
            // Softness 0.75 gives a slope of −(1 + √2), which reaches 0 at √2 − 1, about 0.414.
            SoftnessBehavior softness = new SoftnessBehavior(0.75);

            Assert.Equal(Math.Sqrt(2) - 1, softness.EndPoint, 9);
            // At pressure 0.2 the result is 1 − 0.2 × 2.414 ≈ 0.517, still above 0.
            Assert.Equal(1 - 0.2 * (1 + Math.Sqrt(2)), softness.Run(0.2, 0, 0), 9);
            // Pressure 0.5 lies past the end point of 0.414, so the result stays at 0 rather than
            // going negative.
            Assert.Equal(0, new SoftnessBehavior(0.75).Run(0.5, 0, 0), 9);
        }

        [Fact]
        public void EqualStartAndEndPointsGiveTheMinimumAtThatPressure()
        {
            SoftnessBehavior softness = new SoftnessBehavior();
            // With the end point equal to the start, the curve has no width, yet Run at that
            // pressure must still return 0.
            softness.EndPoint = 0;

            Assert.Equal(0, softness.Run(0, 0, 0), 9);
        }

        [Fact]
        public void PressureChangedIsRaisedOnlyWhenThePressureDiffers()
        {
            SoftnessBehavior softness = new SoftnessBehavior();
            List<double> pressures = new List<double>();
            softness.PressureChanged += (sender, e) => pressures.Add(((BehaviorEventArgs)e).Pressure);

            softness.Run(0.3, 0, 0);
            // The repeated 0.3 raises no event, which is why the list holds only two entries.
            softness.Run(0.3, 0, 0);
            softness.Run(0.5, 0, 0);

            Assert.Equal(new[] { 0.3, 0.5 }, pressures);
        }

        [Fact]
        public void InverseReturnsOneMinusTheSoftnessResponse()
        {
            // 0.2 × (1 + √2) ≈ 0.483, which is 1 minus the 0.517 that the plain behavior gives.
            Assert.Equal(0.2 * (1 + Math.Sqrt(2)), new SoftBehaviorInverse(0.75).Run(0.2, 0, 0), 9);
        }

        [Fact]
        public void InverseRaisesPressureChangedWithTheInnerArguments()
        {
            SoftBehaviorInverse inverse = new SoftBehaviorInverse();
            List<BehaviorEventArgs> raised = new List<BehaviorEventArgs>();
            inverse.PressureChanged += (sender, e) => raised.Add((BehaviorEventArgs)e);

            // Distinct pressure, height and friction values show that each one arrives in its own
            // field.
            inverse.Run(0.3, 0.6, 0.1);

            BehaviorEventArgs args = Assert.Single(raised);
            Assert.Equal((0.3, 0.6, 0.1), (args.Pressure, args.Height, args.Friction));
        }
    }
}

/*
 * Produces a sine wave between 0 and 1 from wall-clock time, as a haptic behaviour output.
 * Frequency is set on a normalized 0 to 1 scale, which maps to 0 to 5 cycles per second. Run can
 * take frequency and weight from a spatial mapping on each call. When the running frequency
 * changes, a phase shift keeps the wave continuous instead of jumping.
 */
using System;

namespace HTPAPI {
    public class OscillationBehavior : HapticBehavior {
        
        #region properties and fields

        //TIME_MULTIPLIER makes the frequecy values more manageable to input and display.  (ie 5 is much smaller than 50000000)
        private const double TIME_MULTIPLIER = 10000000;
        //MAX_FREQUENCY is 5 cycles per second.
        private const double MAX_FREQUENCY = 5;

        private double shift = 0;
        private double currentHeight = 0;
        private double currentAngle = 0;
        private bool frequencyChange = false;
        private double lastUpdatedFreq = 0;
        private double currentTick = DateTime.Now.Ticks;

        //Set and get functions are multiplied by MAX_FREQUENCY to smooth the scale
        private double frequency;
        /// <summary>
        /// Example: setting 0.5 stores 2.5 cycles per second and reads back 0.5. Values above 1
        /// clamp to 5 and values below 0 clamp to 0.
        /// </summary>
        public double Frequency {
            get {
                return frequency / MAX_FREQUENCY;
            }
            set {
                //checks for bounds
                if (value < 0) {
                    frequency = 0;
                }
                else if (value > 1) {
                    frequency = MAX_FREQUENCY;
                }
                else
                    frequency = value * MAX_FREQUENCY;
                // After construction, only a move of more than 0.05 in the normalized value (0.25
                // cycles per second) reaches lastUpdatedFreq, the rate Run actually uses. Smaller
                // moves change Frequency alone.
                if (Math.Abs(lastUpdatedFreq/MAX_FREQUENCY - value) > .05) {
                    frequencyChange = true;
                    lastUpdatedFreq = frequency;
                }
                
            }
        }

        private SpatialBehaviorMapping frequencyMapping;
        public SpatialBehaviorMapping FrequencyMapping {
            get {
                return frequencyMapping;
            }
            set {
                frequencyMapping = value;
            }
        }

        #endregion properties and fields

        #region constructors

        public OscillationBehavior() {
            Frequency = .05;
            // With the default 0.05, the setter's threshold is not crossed, since 0.05 is not more
            // than 0.05. This assignment is therefore what sets the running rate to 0.25 cycles
            // per second.
            lastUpdatedFreq = frequency;
            hashcode = GetHashCode();
        }
        public OscillationBehavior(double frequency) {
            Frequency = frequency;
            lastUpdatedFreq = this.frequency;
            hashcode = GetHashCode();
        }

        #endregion constructor

        #region methods

        private void UpdateShift (double newFreq) {
            // Solves for the shift so the angle computed at currentTick with the new frequency
            // equals the last angle. A rate change then resumes the wave from the same point.
            shift = 2 * Math.PI * newFreq * currentTick / TIME_MULTIPLIER - currentAngle;
        }

        public override double Run(double pressure, double height, double friction) {
            currentTick = (double)DateTime.Now.Ticks;
            // With a mapping, both the frequency and this behaviour's weight in the HTP's mean are
            // refreshed on every call.
            if (frequencyMapping != null) {
                Frequency = frequencyMapping.GetValue();
                Ratio = frequencyMapping.GetAlpha();
            }
            if (frequencyChange) {
                frequencyChange = false;
                UpdateShift(lastUpdatedFreq);
            }
            // DateTime ticks are 100 ns, so 10,000,000 ticks are one second. At 2.5 cycles per
            // second, the angle advances 5π each second.
            currentAngle = 2 * Math.PI *currentTick * (lastUpdatedFreq / TIME_MULTIPLIER) - shift;
            currentHeight = (.5 * Math.Sin(currentAngle) + .5);
            if (currentHeight == 0)
                OnReturningZero(new EventArgs());
            if (currentHeight == 1)
                OnReturningOne(new EventArgs());
            return currentHeight;
        }

        public override string ToString() {
            return "Oscillation Behavior with Frequency:" + Frequency;
        }
        internal override HapticBehavior Clone() {
            OscillationBehavior b = new OscillationBehavior(Frequency);
            if (FrequencyMapping != null) {
                b.FrequencyMapping = (SpatialBehaviorMapping)FrequencyMapping.Clone(FrequencyMapping.ImageMap.Source.ToString());
                mapping_clone = b.FrequencyMapping;
            }

            // The clone keeps this behaviour's hashcode value rather than its own.
            b.hashcode = this.hashcode;
            
            return b;
        }
        #endregion methods
    }
}

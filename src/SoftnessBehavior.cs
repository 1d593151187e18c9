using System;
using System.Linq;

namespace HTPAPI
{
    /// <summary>
    /// A <see cref="HapticBehavior"/> that maps to the softness of an object. The softness refers to the height of the button
    /// changing with pressure applied to it. To make the button appear soft, the softness should be greatly increased. To make
    /// the button appear solid, the softness should be greatly decreased.
    /// </summary>
    public class SoftnessBehavior : LinearBehavior
    {
		#region Instance Variables

		/// <summary>
		/// The softness of the button (<see cref="Softness"/>).
		/// </summary>
		private double softness;

		/// <summary>
		/// The spatial behavior mapping associated with changing the softness (<see cref="SoftnessMapping"/>).
		/// </summary>
		private SpatialBehaviorMapping softnessMapping;

		#endregion

		#region Properties

		/// <summary>
		/// The spatial behavior mapping associated with changing the softness of this behavior.
		/// </summary>
		public SpatialBehaviorMapping SoftnessMapping
		{
			get { return softnessMapping; }
			set { softnessMapping = value; }
		}

         /// <summary>
		/// The softness of the button. The value should range from 0 to 1. If the value of the property is set to be greater than 1, then the
		/// softness is 1. If the value of the property is set to be less than 0, then the softness is set to 0.
		/// </summary>
		public double Softness
		{
			get { return softness; }
			set
			{
				if (value < 0)
				{
					// Clamped to the nearest bound, unlike the fallback values in LinearBehavior.
					softness = 0;
				}
                else if (value > 1)
                {
                    softness = 1;
                }
				else 
					softness = value;

                // Every assignment rebuilds the curve, so a run with a mapping rebuilds it on each
                // call.
                DetermineSolidity();
			}
		}

        /// <summary>
        /// Determines the end point and the minimum height of the transfer function from the softness.
        /// </summary>
        private void DetermineSolidity()
        {
            // Softness 0 to 1 maps to a slope of 0 down to a very large negative value; 0.5 gives
            // tan(-π/4) = -1.
            double tangent = Math.Tan(softness * (-(Math.PI/2)));
            double endSlope = 1.0;
            // Line through (StartPoint, MaximumHeight) evaluated at pressure 1. The defaults
            // (start 0, max 1, softness 0.5) give -1 * 1 + 1 = 0 with the end point at 1.
            double minimumHeight = tangent * (endSlope - StartPoint) + MaximumHeight;

            // The slope is never positive, so the result cannot exceed MaximumHeight and only the
            // below-0 case occurs. Softness 0.75 gives a slope of about -2.414 and -1.414 at
            // pressure 1, so the minimum becomes 0 and the end moves to about 0.414.
            if (minimumHeight < 0 || minimumHeight > 1)
            {
                minimumHeight = 0;
                endSlope = (-(MaximumHeight - minimumHeight) / (tangent)) + StartPoint;
            }

            // The EndPoint setter turns anything outside [0, 1] into 0.
            EndPoint = endSlope;
            MinimumHeight = minimumHeight;
        }
		#endregion

		#region Methods

        /// <summary>
        /// The default constructor of the <see cref="SoftnessBehavior"/> initialized the softness to be 0.5.
        /// </summary>
        public SoftnessBehavior()
        {
            // StartPoint and MaximumHeight must be set before DetermineSolidity, which reads both.
            softness = .5;
            StartPoint = 0;
            MaximumHeight = 1;
            
            hashcode = this.GetHashCode();
            DetermineSolidity();
        }

        /// <summary>
        /// Initialized the <see cref="SoftnessBehavior"/> with the given softness.
        /// </summary>
        /// <param name="softness">The softness of the haptic response.</param>
        public SoftnessBehavior(double softness)
        {
            Softness = softness;
            StartPoint = 0;
            MaximumHeight = 1;
            
            hashcode = this.GetHashCode();
            DetermineSolidity();
        }

        /// <summary>
        /// Runs the haptic behavior of the 
        /// <see cref="SoftnessBehavior"/>.
        /// </summary>
        /// <param name="pressure">The pressure on the HTP.</param>
        /// <param name="height">The height of the HTP.</param>
        /// <param name="friction">The friction of the HTP.</param>
        /// <returns>The heigth that the HTP associated with the haptic behavior should move to.
        /// The height should have a value between [0, 1], inclusive.</returns>
        public override double Run(double pressure, double height, double friction)
        {
            // The event fires only when pressure differs from the last run.
            if (pressure != previousPressure)
            {
                OnPressureChanged(new BehaviorEventArgs(pressure, height, friction));
            }

            previousPressure = pressure;

            if (softnessMapping != null)
            {
                // The mapping overrides any softness set directly, once per run.
                Softness = softnessMapping.GetValue();
                Ratio = softnessMapping.GetAlpha();
            }

            return GetHapticBehavior(pressure);
        }

        /// <summary>
        /// Gets the haptic response of the behavior for the given pressure.
        /// </summary>
        /// <param name="pressureRAW">The RAW pressure value on the HTP.</param>
        /// <returns>The height to move the HTP.</returns>
        private double GetHapticBehavior(double pressureRAW)
        {
            // Moving average over the last pressureBufferLength samples; with length 3, samples
            // 0.2, 0.4 and 0.6 average to 0.4.
            pressureBuffer.Enqueue(pressureRAW);

            if (pressureBuffer.Count > pressureBufferLength)
            {
                pressureBuffer.Dequeue();
            }

            double pressure = 0.0;
            foreach (double p in pressureBuffer)
            {
                pressure += p;
            }

            // Count is at least 1 here because of the enqueue above.
            pressure /= pressureBuffer.Count;

            return LinearResponse(pressure);
        }

        /// <summary>
        /// The string representation of the <see cref="SoftnessBehavior"/>.
        /// </summary>
        /// <returns>The <see cref="String"/> representation.</returns>
        public override string ToString()
        {
            return "Softness Behavior with Softness: " + Softness;
        }

		/// <summary>
		/// Clones the HapticBehavior.
		/// </summary>
		/// <returns>The cloned <see cref="HapticBehavior"/>.</returns>
		internal override HapticBehavior Clone()
		{
			// The new instance starts with an empty pressure buffer.
			SoftnessBehavior ret = new SoftnessBehavior(this.Softness);
			if(softnessMapping != null)
			{
				ret.SoftnessMapping = this.softnessMapping.Clone(this.softnessMapping.ImageMap.Source.ToString());
                this.mapping_clone = ret.softnessMapping;
			}

            ret.hashcode = this.hashcode;
			return ret;
		}

		#endregion
	}
}

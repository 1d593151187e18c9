using System;
using System.Linq;

namespace HTPAPI
{
    /// <summary>
    /// A <see cref="HapticBehavior"/> that maps to the softness of an object after the function has been inverted.
    /// The softness refers to the height of the button being dynamic. When the button is pushed it resists pressure,
    /// deciding that the button was not activated. However, it we do not push on the button hard enough, the behavior
    /// sees that we a re not activating the button, and it becomes soft due to the Softness parameter.
    /// </summary>
    /// <remarks>This behavior inverts the SoftnessBehavior.</remarks>
    public class SoftBehaviorInverse : LinearBehavior
    {
        /// <summary>
        /// The class used to calculate the haptic response.
        /// </summary>
        private SoftnessBehavior innerSoftnessBehavior;

        /// <summary>
        /// The spatial behavior mapping associated with changing the softness (<see cref="SoftnessMapping"/>).
        /// </summary>
        private SpatialBehaviorMapping softnessMapping;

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
			get { return innerSoftnessBehavior.Softness; }
			set
			{
				innerSoftnessBehavior.Softness = value;
			}
		}

		#endregion

		#region Methods

        /// <summary>
        /// The default constructor of the <see cref="SoftBehaviorInverse"/> initialized the softness to be 0.5.
        /// </summary>
        public SoftBehaviorInverse()
        {
            // The inner behavior holds the softness and the curve. Run never reads this object's
            // own LinearBehavior fields.
            innerSoftnessBehavior = new SoftnessBehavior();
            innerSoftnessBehavior.PressureChanged += InnerPressureChanged;
            // The hash is recorded once. Clones copy it so that removal by hashcode matches them
            // too.
            hashcode = this.GetHashCode();
        }

        /// <summary>
        /// Initialized the <see cref="SoftnessBehavior"/> with the given softness.
        /// </summary>
        /// <param name="softness">The softness of the haptic response.</param>
        public SoftBehaviorInverse(double softness)
        {
            innerSoftnessBehavior = new SoftnessBehavior(softness);
            innerSoftnessBehavior.PressureChanged += InnerPressureChanged;
            hashcode = this.GetHashCode();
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
            if (softnessMapping != null)
            {
                // The mapping is handed to the inner behavior on every run so that its Run reads
                // softness from it.
                innerSoftnessBehavior.SoftnessMapping = softnessMapping;
                // Ratio is taken from the mapping here; the inner Run sets the inner object's
                // Ratio separately.
                Ratio = innerSoftnessBehavior.SoftnessMapping.GetAlpha();
            }

            // Inverts the inner height, so 0.3 becomes 0.7. The inner PressureChanged is raised
            // again on this object.
            return 1.0 - innerSoftnessBehavior.Run(pressure, height, friction);
        }

        /// <summary>
        /// Raises this behavior's PressureChanged with the arguments of the inner behavior's.
        /// </summary>
        private void InnerPressureChanged(object sender, EventArgs e)
        {
            OnPressureChanged((BehaviorEventArgs)e);
        }

        /// <summary>
        /// The string representation of the <see cref="SoftnessBehavior"/>.
        /// </summary>
        /// <returns>The <see cref="String"/> representation.</returns>
        public override string ToString()
        {
            return "Softness Behavior Inverse with Softness: " + Softness;
        }

		/// <summary>
		/// Clones the HapticBehavior.
		/// </summary>
        /// <returns>The cloned <see cref="HapticBehavior"/>.</returns>
		internal override HapticBehavior Clone()
		{
            // Only the softness and the mapping are carried over; the pressure buffer starts
            // empty.
            SoftBehaviorInverse ret = new SoftBehaviorInverse(this.Softness);
			if(softnessMapping != null)
			{
				ret.SoftnessMapping = this.softnessMapping.Clone(this.softnessMapping.ImageMap.Source.ToString());
                // The original keeps a reference to its clone's mapping.
                this.mapping_clone = ret.softnessMapping;
			}

            // The clone shares the original's hashcode so a single removal finds both.
            ret.hashcode = this.hashcode;
			return ret;
		}

		#endregion
	}
}

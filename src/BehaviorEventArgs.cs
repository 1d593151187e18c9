using System;

namespace HTPAPI
{
    /// <summary>
    /// Contains arguments passed to an <see cref="HTPAPI.HapticBehavior"/>
    /// on run.
    /// </summary>
    public class BehaviorEventArgs : EventArgs
    {
        #region Instance variables
        /// <summary>
        /// The pressure when the percussive behavior was run.
        /// </summary>
        internal double pressure;

        /// <summary>
        /// The height of the HTP when the behavior was run.
        /// </summary>
        internal double height;

        /// <summary>
        /// The friction of the HTP when the behavior was run.
        /// </summary>
        internal double friction;
        #endregion

        #region Properties
        /// <summary>
        /// The pressure when the percussive behavior was run.
        /// </summary>
        public double Pressure
        {
            // Read-only in public; the fields can still be set inside the assembly.
            get { return pressure; }
        }

        /// <summary>
        /// The height of the HTP when the behavior was run.
        /// </summary>
        public double Height
        {
            get { return height; }
        }

        /// <summary>
        /// The friction of the HTP when the behavior was run.
        /// </summary>
        public double Friction
        {
            get { return friction; }
        }
        #endregion

		#region Methods
		/// <summary>
		/// Constructor used to create an instance of <see cref="BehaviorEventArgs"/>
        /// with arguments.
		/// </summary>
		/// <param name="pressure">The pressure on the HTP.</param>
		/// <param name="height">The height of the HTP.</param>
        /// <param name="friction">The friction of the HTP</param>
		public BehaviorEventArgs(double pressure, double height, double friction)
		{
            // Values as they were when the behavior ran, passed in by SoftnessBehavior.Run.
            this.friction = friction;
			this.pressure = pressure;
			this.height = height;
        }
		#endregion
	}
}

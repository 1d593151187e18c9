namespace HTPAPI
{
    /// <summary>
    /// A <see cref="HapticBehavior"/> that maps a linear system of haptic response. This class is abstract as
    /// it is up to the user to determine when the linear system relates.
    /// </summary>
    /// <remarks>It is not required to use this class to map a linear haptic response.</remarks>
    public abstract class LinearBehavior : HapticBehavior
    {
        #region Instance Variables

        /// <summary>
        /// The maximum height of the HTP (see <see cref="MaximumHeight"/>).
        /// </summary>
        private double maxHeight;

        /// <summary>
        /// The minimum height of the HTP (see <see cref="MinimumHeight"/>).
        /// </summary>
        private double minHeight;

        /// <summary>
        /// The start point of the transfer function where the maximum value should be equal to the maximum height.
        /// </summary>
        private double startPoint;

        /// <summary>
        /// The end point of the transfer function where teh minimum value should be equal to the minimum height.
        /// </summary>
        private double endPoint;

		#endregion

		#region Properties

		/// <summary>
		/// The minimal height of the haptic behavior. This must be between [0, 1], inclusive. Setting a value outside of the bounds
        /// of 0 or 1 will cause the minimum height to be immediately set to 0.
		/// </summary>
		public double MinimumHeight
		{
			get { return minHeight; }
			set
			{
				//Set the minimum height property of the haptic behavior.
				if (value >= 0 && value <= 1)
				{
					minHeight = value;
				}
				else //The value of the property is out of bounds.
				{
					// Out-of-range values fall back to 0 rather than being clamped, so 1.5 gives
					// 0.
					minHeight = 0;
				}
			}
		}

		/// <summary>
		/// The maximum height of the haptic behavior. This must be between [0, 1], inclusive. Setting a value outside of the bounds
		/// of 0 or 1 will cause the maximum height to be immediately set to 1.
		/// </summary>
		public double MaximumHeight
		{
			get { return maxHeight; }
			set
			{
				//Set the maximum pressure of the haptic behavior if it is within bounds.
				if (value >= 0 && value <= 1)
				{
					maxHeight = value;
				}
				else //The value passed was not within bounds.
				{
					// Out-of-range values fall back to 1, so -0.2 gives 1.
					maxHeight = 1;
				}
			}
		}

        /// <summary>
        /// Describes the transfer function. The start point is the beginning function where the 
        /// <see cref="MaximumHeight"/> is mapped.The start point of the transfer function where the maximum value should be equal to the maximum height.
        /// </summary>
	    public double StartPoint
        {
            get { return startPoint; }
            set 
            {
                // Out-of-range start points become 1; out-of-range end points become 0 (below).
                if (value >= 0 && value <= 1)
                    startPoint = value;
                else
                    startPoint = 1;
            }
        }

        /// <summary>
        ///  Describes the transfer function. The end point is the end value of the function where the
        /// <see cref="MinimumHeight"/> is mapped.
        /// </summary>
	    public double EndPoint
        {
            get { return endPoint; }
            set
            {
                if (value >= 0 && value <= 1)
                    endPoint = value;
                else
                    endPoint = 0;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new default instance of <see cref="LinearBehavior"/> with a maximum height of 1
        /// and a minimum height of 0.
        /// </summary>
        public LinearBehavior()
        {
            // StartPoint and EndPoint are left at 0 here.
            maxHeight = 1.0; 
            minHeight = 0.0;
        }

        /// <summary>
        /// Initializes a new default instance of <see cref="LinearBehavior"/> with the given maximum 
        /// pressure and minmum pressure.
        /// </summary>
        /// <param name="minHeight">The minimum height that the linear behavior should cause the HTP.</param>
        /// <param name="maxHeight">The maximum height that the linear behavior should cause the HTP.</param>
        /// <param name="startPoint">The start point of the linear transfer function.</param>
        /// <param name="endPoint">The end point of the linear transfer function.</param>
        public LinearBehavior(double minHeight, double maxHeight, double startPoint, double endPoint)
        {
            // Goes through the setters, so out-of-range arguments take the fallback values.
            MaximumHeight = maxHeight;
            MinimumHeight = minHeight;
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// Determines the height of the HTP based on the linear response of the system.
        /// </summary>
        /// <param name="pressure">The pressure on the HTP.</param>
        /// <returns>The HTP height.</returns>
        protected double LinearResponse(double pressure)
        {
            double alpha;
            
            // Pressures below StartPoint hold MaximumHeight and pressures from EndPoint on hold
            // MinimumHeight, so equal points never divide by zero. If EndPoint is below
            // StartPoint, every pressure lands in one of these two branches.
            if(pressure < startPoint)
                return maxHeight;
            else if(pressure >= endPoint)
                return minHeight;
            else
            {
                // Straight line from (StartPoint, max) to (EndPoint, min). With max 1, min 0,
                // start 0, end 0.5, alpha is -2 and pressure 0.25 gives 0.5.
                alpha = (minHeight - maxHeight) / (endPoint - startPoint);
                return maxHeight + (alpha * (pressure - startPoint));
            }
        }

        #endregion
    }
}

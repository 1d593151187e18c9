using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace HTPAPI
{
    public delegate void BreakPointHandler(Object sender, EventArgs e);
    public delegate void PressureChangedHandler(Object sender, EventArgs e);
    public delegate void HeightCheckHandler(Object sender, EventArgs e);

    /// <summary>
    /// Maintains information about the last time the haptic behavior was active using getMilliseconds()...
    /// </summary>
  
    public abstract class HapticBehavior
    {
        /// <summary>
        /// Identity used for removal. It is set from GetHashCode at construction and copied into
        /// clones, so an original and its clones share it.
        /// </summary>
        internal double hashcode;
        /// <summary>
        /// The mapping paired with this behavior in an HTPImage. Clone() overwrites it with the
        /// clone's copy of the mapping.
        /// </summary>
        internal SpatialBehaviorMapping mapping_clone;

        //Last received pressure value... 
        internal double previousPressure;

        /// <summary>
        /// Holds the last pressureBufferLength samples for BreakyBehavior's moving average.
        /// ResetBuffer empties it, so the next average starts from a single sample.
        /// </summary>
        protected Queue<double> pressureBuffer = new Queue<double>();
        protected int pressureBufferLength = 15;
        /// <summary>
        /// DateTime.Millisecond is only the 0–999 part of the time this object was built, not a
        /// full timestamp.
        /// </summary>
        protected float currentMilisec = DateTime.Now.Millisecond;

        /// <summary>
        /// Returns the feedback value for one update. BreakyBehavior, IntensityBehavior and
        /// RandomBehavior do not read height or friction.
        /// </summary>
        public abstract double Run(double pressure, double height, double friction);
       


        /// <summary>
        /// Behaviors with a mapping overwrite this with the mapping's alpha, 0–100; otherwise it
        /// stays 1.
        /// </summary>
        protected double ratio = 1;
        public double Ratio
        {
            get { return ratio; }
            set { ratio = value; }
        }

        /// <summary>
        /// Clones keep the original's hashcode, so removal by hashcode reaches them too.
        /// </summary>
        internal abstract HapticBehavior Clone(); 

        public void ResetBuffer()
        {
            pressureBuffer.Clear();
        }

        public HapticBehavior()
        {

        }

        public HapticBehavior(int ratio)
        {
            this.Ratio = ratio;
        }

        public event BeingPressedHandler PressureChanged;

        public virtual void OnPressureChanged(BehaviorEventArgs e)
        {
            if (null != PressureChanged)
            {
                PressureChanged(this, e);
            }
        }
        public event HeightCheckHandler ReturningZero;

        public virtual void OnReturningZero(EventArgs e)
        {
            if (null != ReturningZero)
            {
                ReturningZero(this, e);
            }
        }

        public event HeightCheckHandler ReturningOne;

        public virtual void OnReturningOne(EventArgs e)
        {
            if (null != ReturningOne)
            {
                ReturningOne(this, e);
            }
        }


    }

    public class BreakyBehavior : HapticBehavior
    {
        #region Attributes
        private const double BREAKY_STEPS_FINE = 10;
        private const double MAX_BREAKY_STEPS = 10;

        /// <summary>
        /// Holds the number of breaky steps specified by the developer. Limited to the range of [0.1, 1] because these
        /// correspond to breaky steps between 1 and 10. The values are scaled by a factor of 10.
        /// </summary>
        private double breakySteps = 5;
 
        /// <summary>
        /// If a SpatialBehaviorMapping is assigned to a BreakyBehavior, it overrides the value of breakySteps for that
        /// behavior based on its own rule.
        /// </summary>
        private SpatialBehaviorMapping breakyStepsMapping;

        /// <summary>
        /// The whole number of steps reached at the previous Run, to tell when a break point is passed.
        /// </summary>
        private double previousStep = 0;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the SpatialBehaviorMapping of this BreakyBehavior.
        /// Sets a new SpatialBehaviorMapping for this BreakyBehavior.
        /// If a SpatialBehaviorMapping is assigned to a BreakyBehavior, it overrides the value of breakySteps that is
        /// given to the BreakyBehavior.
        /// </summary>
        public SpatialBehaviorMapping BreakyStepsMapping
        {
            get { return breakyStepsMapping; }
            set { breakyStepsMapping = value; }
        }
        /// <summary>
        /// Gets the current number of breaky steps.
        /// Sets a new number of breaky steps.
        /// The number of breaky steps, which range from 1 to 10, is converted to a fractional range from 0.1 to 1 here.
        /// If the given value is out of range, it is set to the closest legal value.
        /// </summary>
        public double BreakySteps
        {
            get { return this.breakySteps / BREAKY_STEPS_FINE; }
            set
            {
                // Clamps to [0.1, 1] and stores ten times the value: 0.3 stores 3, 0 stores 1, 5
                // stores 10. The getter divides by 10 again.
                if (value < 0.1)
                {
                    breakySteps = 0.1 * BREAKY_STEPS_FINE;
                }
                else if (value > 1)
                {
                    breakySteps = MAX_BREAKY_STEPS;
                }
                else
                {
                    breakySteps = value * BREAKY_STEPS_FINE;
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new BreakyBehavior with breakySteps currently set to 0.2 * 10 = 2.0
        /// </summary>
        public BreakyBehavior()
        {
            this.BreakySteps = 0.2;
            this.hashcode = this.GetHashCode();
        }

        /// <summary>
        /// Creates a new BreakyBehavior with breakySteps set to the given value times 10, as the vibrator's resolution.
        /// If the value is out of range, breakySteps is set to the closest legal value.
        /// </summary>
        /// <param name="breakySteps">A double as the number of breaky steps (ranging from 0.1 to 1 which correspond to 1 to 10) for the behavior.</param>
        public BreakyBehavior(double breakySteps)
        {
            this.BreakySteps = breakySteps;
            this.hashcode = this.GetHashCode();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Calculates the fine pressure value based breaky steps.
        /// </summary>
        /// <param name="pressure">The pressure of the current HTP.</param>
        /// <param name="height">The height of the current HTP based on its SpatialBehaviorMapping.</param>
        /// <param name="friction">The friction of the current HTP based on its SpatialBehaviorMapping.</param>
        /// <returns>A double as the fine pressure value.</returns>
        public override double Run(double pressure, double height, double friction)
        {
            // A mapping replaces the step count and the ratio on every call, using the value from
            // the last MapBehavior call as the 0.1–1 fraction. Ratio becomes the alpha, 0–100.
            if (breakyStepsMapping != null)
            {
                BreakySteps = breakyStepsMapping.GetValue();
                this.Ratio = breakyStepsMapping.GetAlpha();
            }
            return GetHapticBehavior(pressure);
        }

        /// <summary>
        /// Calculates the result of a break point based on the number of breaky steps selected and the current pressure.
        /// </summary>
        /// <param name="pressureRAW">A double as the pressure of the current HTP.</param>
        /// <returns>The result of a break point calculation based on the given parameters.</returns>
        private double GetHapticBehavior(double pressureRAW)
        {
            // Enqueue comes before the average, so Count is at least 1 and the division is never
            // by zero.
            this.pressureBuffer.Enqueue(pressureRAW);
            

            // At most pressureBufferLength samples are kept, so the output follows the average of
            // the last 15 pressures.
            if (this.pressureBuffer.Count > this.pressureBufferLength)
            {
                this.pressureBuffer.Dequeue();
            }


            double pressureAVG = 0;
            
            foreach(double intPressure in pressureBuffer)
            {
                pressureAVG += intPressure;
            }

            pressureAVG = pressureAVG / pressureBuffer.Count;

            // With s steps and average p, n is the whole part of s·p and f its fraction; the
            // result is 1 − n/s + f/s. It rises within a step and drops by 1/s at each whole step.
            // With s = 2, p = 0.4 gives 1.4 and p = 0.75 gives 0.75.
            double breakycalc = this.breakySteps * pressureAVG;
            double pressureReturnValue = Math.Truncate(breakycalc);
            double percentageOfNextStep = breakycalc - pressureReturnValue; 

            // A higher whole step than at the previous Run is the break point where the result drops.
            if (pressureReturnValue > previousStep)
                OnBreakPoint(new EventArgs());
            previousStep = pressureReturnValue;

            return 1 - (pressureReturnValue / breakySteps) + (percentageOfNextStep / breakySteps);

        }



        /// <summary>
        /// Gets a string representation of this BreakyBehavior.
        /// </summary>
        /// <returns>A string as the current state of this BreakyBehavior.</returns>
        public override string ToString()
        {
            // Prints the stored step count, 1–10, not the 0.1–1 fraction the property exposes.
            return "Breaky Behavior with " + breakySteps + " break points";
        }

        internal override HapticBehavior Clone()
        {
            // The property hands back the fraction, which the constructor scales again, so the
            // step count carries over unchanged.
            BreakyBehavior clone = new BreakyBehavior(this.BreakySteps);
            clone.hashcode = this.hashcode;

            if (this.BreakyStepsMapping != null)
            {
                // Reloads the map from the URI string that Source.ToString() gives for a
                // BitmapImage loaded from a URI, so each clone samples its own Image.
                clone.BreakyStepsMapping = this.BreakyStepsMapping.Clone(this.BreakyStepsMapping.ImageMap.Source.ToString());
                // Points the original's mapping_clone at the new copy. AddHeightMapping and
                // AddFrictionMapping read it right after Clone().
                this.mapping_clone = clone.BreakyStepsMapping;
            }
            return clone;

        }
        #endregion
        #region Events
        /// <summary>
        /// Defines a single break point event.
        /// </summary>
        public event BreakPointHandler BreakPoint;
        /// <summary>
        /// Raises an event after a break point when the result of a behavior calculation decreases.
        /// </summary>
        /// <param name="e">An EventArgs inidicating a break point in the HapticBehavior calculation.</param>
        public virtual void OnBreakPoint(EventArgs e)
        {
            if (null != BreakPoint)
            {
                BreakPoint(this, e);
            }
        }
        #endregion
    }

    /// <summary>
    /// Samples one pixel of a grey-level map and keeps its intensity (0 to multiplier) and alpha
    /// (0–100) until the next MapBehavior call.
    /// </summary>
    public class SpatialBehaviorMapping : IBehaviorMapping
    {
        protected System.Windows.Controls.Image imageMap;
        private double intensity = 0;
        private int alpha = 0;

        private double multiplier = 1;
        public double Multiplier
        {
            get { return multiplier; }
            // Clamped to [0, 1], so intensity also stays within [0, 1].
            set
            {
                if (value < 0)
                {
                    multiplier = 0;
                }
                else if (value > 1)
                {
                    multiplier = 1;
                }
                else
                {
                    multiplier = value;
                }
            }
        }

        public System.Windows.Controls.Image ImageMap
        {
            get { return this.imageMap; }
            set { this.imageMap = value; }
        }

        public SpatialBehaviorMapping(BitmapImage imageMap)
        {
            this.imageMap = new System.Windows.Controls.Image();
            this.imageMap.Source = imageMap; 
        }
        /// <summary>
        /// filePath must be an absolute path or URI for new Uri to accept it.
        /// </summary>
        public SpatialBehaviorMapping(string filePath)
        {
            ImageMap = new System.Windows.Controls.Image();
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.UriSource = new Uri(filePath);
            b.EndInit(); 
            this.imageMap.Source = b;     
            

        }

        public SpatialBehaviorMapping(BitmapImage imageMap, double multiplier)
        {
            this.imageMap = new System.Windows.Controls.Image();
            this.imageMap.Source = imageMap;
            this.Multiplier = multiplier;
        }

        public SpatialBehaviorMapping(string filePath, double multiplier)
        {
            ImageMap = new System.Windows.Controls.Image();
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.UriSource = new Uri(filePath);
            b.EndInit();
            this.imageMap.Source = b;             
            this.Multiplier = multiplier;

        }
        /// <summary>
        /// Value from the last MapBehavior call; 0 before the first one.
        /// </summary>
        public double GetValue()
        {
            return intensity;
        }

        private void GetIntensityAndAlpha(int x, int y)
        {
            byte[] pixelvalues = new byte[4];

            try
            {
                System.Windows.Media.Imaging.CroppedBitmap crop = new System.Windows.Media.Imaging.CroppedBitmap(new System.Windows.Media.Imaging.FormatConvertedBitmap(this.imageMap.Source as System.Windows.Media.Imaging.BitmapSource, System.Windows.Media.PixelFormats.Bgra32, null, 0), new System.Windows.Int32Rect(x,  y, 1, 1)); 
                // Whatever the image's own format, the pixel is converted to 32-bit B, G, R, A, and
                // stride 4 copies it to be read below in that order. If the crop or the copy
                // throws, for example outside the image, the bytes stay 0 and both intensity and
                // alpha become 0.
                crop.CopyPixels(pixelvalues, 4, 0);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message); 
            }
           
            // Scales 0–255 to 0–100 and truncates: 255 gives 100, 128 gives 50.
            alpha = (int)(pixelvalues[3] / (255.0 / 100));

            byte r = pixelvalues[2];
            byte g = pixelvalues[1];
            byte b = pixelvalues[0];

            // The weights sum to 1, so white gives 1 × multiplier and grey 128 gives about 0.50 ×
            // multiplier.
            intensity = ((0.222 * r + 0.707 * g + 0.071 * b) / 255.00) * multiplier;
        }
        public int GetAlpha()
        {
            return alpha;
        }
        public void MapBehavior(int x, int y)
        {
            GetIntensityAndAlpha(x, y);
        }


        internal SpatialBehaviorMapping Clone(string filepath)
        {

           SpatialBehaviorMapping clone = new SpatialBehaviorMapping(filepath, multiplier);
           return clone;
        }
    }
    
    class Utilities
    {
        public static double DegreeToRadian(double angle)
        {
            // 180 gives π, 90 gives π/2.
            return (System.Math.PI * angle / 180.0);
        }

        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / System.Math.PI);
        }

        public class LazyLoader<T>
        {
            private T _value;
            private LazyLoaderDelegate _valueCalculator;
            private bool? isInit = default(bool?);

            public delegate T LazyLoaderDelegate();

            public LazyLoader(LazyLoaderDelegate valueCalculator)
            {
                _valueCalculator = valueCalculator;
            }

            public T Value
            {
                get
                {
                    // The calculator runs on the first read and again after Clear(). A set value
                    // counts as loaded and skips the call. Null and false are treated alike.
                    if (isInit == null || isInit == false)
                    {
                        _value = _valueCalculator();
                        isInit = true;
                    }
                    return _value;
                }
                set {
                    _value = value;
                    isInit = true;
                }
            }

            public void Clear()
            {
                isInit = false;
            }

        }  
    }

    public class IntensityBehavior : HapticBehavior
    {
        //This haptic behavior simply returns its current intensity
        private double intensity;
        public double Intensity
        {
            get { return intensity; }
            set
            {
                if (value < 0)
                {
                    intensity = 0;
                }
                else if (value > 1)
                {
                    intensity = 1;
                }
                else
                {
                    intensity = value;
                }

            }
        }

        SpatialBehaviorMapping intensityMapping;
        public SpatialBehaviorMapping IntensityMapping
        {
            get { return intensityMapping; }
            set { intensityMapping = value; }
        }

        public IntensityBehavior()
        {
            hashcode = this.GetHashCode(); 
        }

        public IntensityBehavior(double intensity)
        {
            this.Intensity = intensity;
            hashcode = this.GetHashCode(); 
        }

        public override double Run(double pressure, double height, double friction)
        {
            if (intensityMapping != null)
            {
                // Writes the field directly, bypassing the Intensity clamp. Mapping values stay in
                // [0, 1] because Multiplier is clamped.
                this.intensity = intensityMapping.GetValue();
                this.Ratio = intensityMapping.GetAlpha();
            }
            
            return intensity;
        }

        public override string ToString()
        {
            return "Intensity Behavior with value: " + intensity;
        }

        internal override HapticBehavior Clone()
        {
            IntensityBehavior clone = new IntensityBehavior(this.Intensity);
            clone.hashcode = this.hashcode; 

            if (this.IntensityMapping != null)
            {
                clone.IntensityMapping = this.IntensityMapping.Clone(this.IntensityMapping.ImageMap.Source.ToString());
                // As in BreakyBehavior.Clone, the original's mapping_clone now points at the
                // clone's copy.
                this.mapping_clone = clone.IntensityMapping; 
            }
            return clone; 

        }


    }

    public class RandomBehavior : HapticBehavior
    {
        Random r = new Random();
        public RandomBehavior()
        {

            this.hashcode = this.GetHashCode(); 
        }

        public override double Run(double pressure, double height, double friction)
        {
            double rand = r.NextDouble();
            return rand;
        }

        public override string ToString()
        {
            return "Random Behavior";
        }

        internal override HapticBehavior Clone()
        {
            RandomBehavior clone = new RandomBehavior();
            clone.hashcode = this.hashcode; 

            return clone; 
        }
    }



}

using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.Surface.Presentation.Controls;
using System.Windows.Threading;
using Phidgets;

namespace HTPAPI
{
    /// <summary>
    /// One puck: a height servo, an optional brake servo and a pressure sensor on an interface kit.
    /// A DispatcherTimer blends the weighted height and friction behaviours on each tick. Public
    /// members without XmlIgnore form the serializable configuration, and their setters rerun the
    /// activation check, so they can arrive in any order.
    /// </summary>
    public class HTP
    {
        #region fields and properties

        private HTPMarkerPointer marker;
        private UIElement visual;
        private UIElement pointer;
        private IHTPWidget currentWidget;

        /// <summary>
        /// These are the last commanded servo positions in degrees, not normalized values. Height
        /// and Friction convert them back.
        /// </summary>
        private double currentHeight = 0;
        private double currentFriction = 0;

        #region various properties for key variables

        public byte ID
        {
            get
            {
                return artefactID;
            }
            set
            {
                artefactID = value;
                TryActivation();
            }
        }
        [XmlIgnore]
        public double Height
        {
            get
            {
                // Inverts the same way SetHeight does, so a position nearer HeightMaximum reads as
                // a lower value.
                return 1 - (currentHeight - servoHeightMinimum) / (servoHeightMaximum - servoHeightMinimum);
            }
            set
            {
                //value should be normalized
                EnsureActivation();
                SetHeight(value);
            }
        }
        [XmlIgnore]
        public double Pressure
        {
            get
            {
                EnsureActivation();
                return GetNormalizedSensorValue();
            }
        }
        [XmlIgnore]
        public bool HitTestEnabled {
            get {
                return isHitTestEnabled;
            }
            set {
                isHitTestEnabled = value;
            }
        }
        [XmlIgnore]
        public double Offset {
            get {
                return offset;
            }
            set {
                offset = value;
            }
        }
        //current orientation of HTP
        [XmlIgnore]
        public double Orientation {
            get {
                return orientation;
            }
        }
        internal void SetOrientation(double angle) {
            orientation = angle;
        }
        internal void SetCenterPoint(double x, double y) {
            centerX = x;
            centerY = y;
        }
        internal void SetEndPoint(double x, double y) {
            endX = x;
            endY = y;
        }
        //return the current endpoint in Surface coordinates
        public Point EndPoint {
            get {
                return new Point(endX,endY);
            }
        }

        //return the current Center point in Surface coordinates
        public Point CenterPoint {
            get {
                return new Point(centerX, centerY);
            }
        }

        [XmlIgnore]
        public HTPMarkerPointer MarkerPointer
        {
            get
            {
                return marker;
            }
            set
            {
                marker = value;
            }
        }
        [XmlIgnore]
        public IHTPWidget CurrentHitTest {
            get {
                return currentWidget;
            }
            set {
                // Detaches from the previous widget before attaching to the new one. A null value
                // only detaches.
                if (currentWidget != null) {
                    currentWidget.RemoveHTP(this);
                }
                currentWidget = value;
                if (currentWidget != null) {
                    currentWidget.AddHTP(this);
                }
            }
        }

        [XmlIgnore]
        public List<IHTPWidget> HitTestWidgets {
            get {
                return hitTestWidgets;
            }
            set {
                this.hitTestWidgets = value;
            }
        }
        internal void AddHitTestWidget(IHTPWidget widget) {
            hitTestWidgets.Add(widget);
        }
        internal void RemoveHitTestWidget(IHTPWidget widget) {
            hitTestWidgets.Remove(widget);
        }
        //interval of the haptic loop iteration - default is 10 ms.
        public static int HAPTIC_LOOP_INTERVAL_IN_MILLISECONDS = 10;
        #endregion

        #region Hardware & Sensor settings

        #region height servo settings

        double servoMinimum = 0;
        double servoMaximum = 180;
        public int ServoHeightSerialNum
        {
            get
            {
                return servoHeightSerial;
            }
            set
            {
                // Non-positive serials are ignored.
                if (value > 0)
                    servoHeightSerial = value;
                TryActivation();
            }
        }
        public int InterfaceKitSerialNum
        {
            get
            {
                return interfaceKitSerial;
            }
            set
            {
                if (value > 0)
                    interfaceKitSerial = value;
                TryActivation();
            }
        }
        public int ServoHeightPort
        {
            get
            {
                return servoHeightPort;
            }
            set
            {
                servoHeightPort = value;
                TryActivation();
            }
        }
        public int SensorPort
        {
            get
            {
                return sensorPort;
            }
            set
            {
                sensorPort = value;
                TryActivation();
            }
        }

        /// <summary>
        /// Sets the maximum and minimum range for the height servo.  Valid values lie between 0 and 180.
        /// </summary>
        /// <param name="minimum">minumum valid position</param>
        /// <param name="maximum">maximum valid position</param>
        public void SetHeightRange(double minimum, double maximum)
        {
            // Each bound is validated on its own, with no check that minimum is below maximum.
            HeightMaximum = maximum;
            HeightMimimum = minimum;
            TryActivation();
        }
        public double HeightMimimum
        {
            get
            {
                return servoHeightMinimum;
            }
            set
            {
                // Positions outside 0..180 are ignored silently, so the previous bound stays.
                if (value >= 0 && value <= 180)
                    servoHeightMinimum = value;
                TryActivation();
            }
        }
        public double HeightMaximum
        {
            get
            {
                return servoHeightMaximum;
            }
            set
            {
                if (value >= 0 && value <= 180)
                    servoHeightMaximum = value;
                TryActivation();
            }
        }
        public double MinimumPressureValue
        {
            get
            {
                return minimumSensorValue;
            }
            set
            {
                // Values outside 0..750 are dropped silently, and then no activation check runs.
                if (value >= 0 && value <= 750)
                {
                    minimumSensorValue = value;
                    TryActivation();
                }
            }
        }
        public double MaximumPressureValue
        {
            get
            {
                return maximumSensorValue;
            }
            set
            {
                if (value >= 0 && value <= 750)
                {
                    maximumSensorValue = value;
                    TryActivation();
                }
            }
        }
        [XmlIgnore]
        internal Phidgets.AdvancedServoServo ServoHeight
        {
            get
            {
                return servoHeight;
            }
            set
            {
                servoHeight = value;
                TryActivation();
            }
        }
        [XmlIgnore]
        internal Phidgets.InterfaceKit InterfaceKit {
            get {
                return interfaceKit;
            }
            set {
                interfaceKit = value;
                TryActivation();
            }
        }

        #endregion height servo settings

        #region friction brake settings
        /// <summary>
        /// Normalized friction of the HTP.
        /// </summary>
        [XmlIgnore]
        public double Friction
        {
            get
            {
                // Inverts SetFriction, so 0 means the servo is at BrakeMove and 1 at BrakeStop. A
                // puck without a brake reads 0.
                if (!HasBrake)
                    return 0;
                return (currentFriction - servoBrakeMove) / (servoBrakeStop - servoBrakeMove);
            }
            set
            {
                EnsureActivation();
                EnsureBrakeActivation();
                SetFriction(value);
            }
        }
        [XmlIgnore]
        internal Phidgets.AdvancedServoServo ServoBrake
        {
            get
            {
                return servoBrake;
            }
            set
            {
                servoBrake = value;
                TryActivation();
            }
        }

        /// <summary>
        /// Sets the maximum and minimum range for the brake servo.  Valid values lie between 0 and 180.
        /// </summary>
        /// <param name="move">minumum servo position for the brake to "move"</param>
        /// <param name="stop">maximum servo position for the brake to "lock"</param>
        public void SetBrakeRange(double move, double stop)
        {
            BrakeMove = move;
            BrakeStop = stop;
            TryBrakeActivation();
        }
        public double BrakeMove
        {
            get
            {
                return servoBrakeMove;
            }
            set
            {
                if (value >= 0 && value <= 180)
                    servoBrakeMove = value;
                TryBrakeActivation();
            }
        }
        public double BrakeStop
        {
            get
            {
                return servoBrakeStop;
            }
            set
            {
                if (value >= 0 && value <= 180)
                    servoBrakeStop = value;
                TryBrakeActivation();
            }
        }
        public int ServoBrakeSerialNum
        {
            get
            {
                return servoBrakeSerial;
            }
            set
            {
                // Accepts 0 and up and, unlike the height settings, does not rerun any activation
                // check.
                if (value > -1)
                    servoBrakeSerial = value;
            }
        }
        public int ServoBrakePort
        {
            get
            {
                return servoBrakePort;
            }
            set
            {
                if (value > -1)
                    servoBrakePort = value;
            }
        }
        #endregion friction brake settings

        #endregion Hardware settings

        /// <summary>
        /// -1 marks an unset serial, port or brake position. 255 marks an unset ID, and the
        /// infinities an unset height range or pressure bound.
        /// </summary>
        private int interfaceKitSerial = -1;
        private int servoHeightSerial = -1;
        private int servoBrakeSerial = -1;

        private Phidgets.AdvancedServoServo servoHeight = null;
        private Phidgets.AdvancedServoServo servoBrake = null;
        private Phidgets.InterfaceKit interfaceKit = null;

        private int servoBrakePort = -1;
        private int servoHeightPort = -1;
        private int sensorPort = -1;

        private double servoBrakeMove = -1;
        private double servoBrakeStop = -1;
        private double servoHeightMaximum = Double.PositiveInfinity;
        private double servoHeightMinimum = Double.NegativeInfinity;

        private byte artefactID = 255;

        /// <summary>
        /// The parameterless DispatcherTimer binds to the dispatcher of the constructing thread, so
        /// hapticLoop_Cycle and every event it raises run on that thread. Create the HTP on the UI
        /// thread.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();

        private double maximumSensorValue = Double.PositiveInfinity;
        private double minimumSensorValue = Double.NegativeInfinity;

        List<HapticBehavior> heightBehaviorList = new List<HapticBehavior>();
        double heightBehaviorTotal = 0;

        List<HapticBehavior> frictionBehaviorList = new List<HapticBehavior>();
        double frictionBehaviorTotal = 0;

        bool isActivated = false;
        bool isBrakeActivated = false;

        private double offset = 0;

        private double endX = 0;
        private double endY = 0;
        private double centerX = 0;
        private double centerY = 0;

        private double orientation =  0;

        private List<IHTPWidget> hitTestWidgets = new List<IHTPWidget>();
        private bool isHitTestEnabled = true;

        /// <summary>
        /// Ensures the artefact specified is in the right working condition.
        /// </summary>
        private void EnsureActivation()
        {
            if (!isActivated)
            {
                throw new InactiveHTPException("The HTP device failed to activate properly: did you try setting all the parameters necessary for it to function?");
            }
        }

        /// <summary>
        /// Tries to activate the HTP.
        /// </summary>
        private void TryActivation()
        {
            //checks to make sure all the necessary tools are passed.
            if (artefactID != (byte)255 && servoHeight != null && servoHeightPort != -1 && sensorPort != -1 && interfaceKit != null && servoHeightMaximum != Double.PositiveInfinity && servoHeightMinimum != Double.NegativeInfinity)
            {
                // Activation is one-way: nothing here resets isActivated. Serial numbers, pressure
                // bounds and brake settings are not part of this check.
                isActivated = true;
            }
        }
        internal bool ActivateBrakeMotor() {
            // Reports readiness without changing state, and does not require a brake servo object.
            if (isActivated && servoBrakeStop != -1 && servoBrakeMove != -1 && servoBrakePort != -1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Ensures the brakes specified is in the right working condition.
        /// </summary>
        private void EnsureBrakeActivation()
        {
            TryBrakeActivation();
            // Throws only when all three brake settings are present and activation still failed,
            // meaning there is no servo object or the HTP is inactive. With any setting missing,
            // the call returns and the friction write goes ahead.
            if (!isBrakeActivated && (servoBrakeStop != -1 && servoBrakeMove != -1) && servoBrakePort != -1)
            {
                throw new InactiveBrakesException("The HTP's brakes failed to activate properly: did you try setting all the parameters necessary for it to function?");
            }
        }

        /// <summary>
        /// Tries to activate the brake system.
        /// </summary>

        public void TryBrakeActivation()
        {
            //checks to make sure all the necessary tools are passed.
            if (isActivated && servoBrakeStop != -1 && servoBrakeMove != -1 && servoBrakePort != -1 && servoBrake != null)
            {
                // Also one-way, and possible only once the HTP is activated. TryActivation never
                // calls this, so a brake configured earlier stays inactive until SetBrakeRange,
                // BrakeMove, BrakeStop or a Friction write triggers it.
                isBrakeActivated = true;
            }
        }

        #endregion fields and properties

        #region constructors

        public HTP() {
            DefaultMarkerPointer marker = new DefaultMarkerPointer();
            this.marker = new HTPMarkerPointer(marker);
            timer.Tick += new EventHandler(hapticLoop_Cycle);
        }

        public HTP(SurfaceUserControl visual) {
            this.marker = new HTPMarkerPointer(visual);
            timer.Tick += new EventHandler(hapticLoop_Cycle);
        }

        #endregion constructors

        #region methods

        #region behavior methods

        [XmlIgnore]
        public List<HapticBehavior> HeightBehaviors {
            get {
                return heightBehaviorList;
            }
            set {
                heightBehaviorList = value;
            }
        }
        [XmlIgnore]
        public List<HapticBehavior> FrictionBehaviors {
            get {
                return frictionBehaviorList;
            }
            set {
                frictionBehaviorList = value;
            }
        }
        public void AddHeightBehavior(HapticBehavior newBehavior){
            // Adding requires activation; removing does not.
            EnsureActivation();
            heightBehaviorList.Add(newBehavior);
        }
        public void RemoveHeightBehavior(HapticBehavior targetBehavior) {
            heightBehaviorList.Remove(targetBehavior);
        }
        /// <summary>
        /// updates the heightBehaviorTotal variable with the total for the given height behaviors.
        /// </summary>
        private void TotalizeHeightRatio(List<HapticBehavior> behaviors) {
            heightBehaviorTotal = 0;
            // A null HeightBehaviors list leaves the total at 0, which the loop treats as having
            // no behaviours.
            try {
                foreach (HapticBehavior behavior in behaviors) {
                    heightBehaviorTotal += behavior.Ratio;
                }
            }
            catch (NullReferenceException) {
                //its already null, don't need to bother
            }
        }
        public void AddFrictionBehavior(HapticBehavior newBehavior) {
            EnsureActivation();
            EnsureBrakeActivation();
            frictionBehaviorList.Add(newBehavior);
        }
        public void RemoveFrictiontBehavior(HapticBehavior targetBehavior) {
            frictionBehaviorList.Remove(targetBehavior);
        }
        /// <summary>
        /// updates the frictionBehaviorTotal variable with the total for the given friction behaviors.
        /// </summary>
        private void TotalizeFrictionRatio(List<HapticBehavior> behaviors) {
            frictionBehaviorTotal = 0;
            try {
                foreach (HapticBehavior behavior in behaviors) {
                    frictionBehaviorTotal += behavior.Ratio;
                }
            }
            catch (NullReferenceException) {
                //its already null, don't need to bother
            }
        }

        #endregion

        #region backend methods

        /// <summary>
        /// Gets the normalized sensor value for the current sensor.
        /// </summary>
        /// <returns></returns>
        private double GetNormalizedSensorValue() {
            if (interfaceKit != null && interfaceKit.Attached && maximumSensorValue >= minimumSensorValue) {
                // Bounds of 100 and 600 with a reading of 350 give 0.5, and a reading of 700 is
                // clamped to 1. Without an attached kit, or with reversed bounds, pressure reads
                // 0.
                double normalizedValue = (((double)interfaceKit.sensors[sensorPort].Value - minimumSensorValue) / (maximumSensorValue - minimumSensorValue));
                
                if (normalizedValue > 1)
                    normalizedValue = 1;
                else if (normalizedValue < 0)
                    normalizedValue = 0;
                

                return normalizedValue;
                
            }
            else
                return 0;
        }

        /// <summary>
        /// Call only after activation, because each tick sets Height and reads Pressure, and both
        /// throw InactiveHTPException otherwise. The interval is read only here, so a new
        /// HAPTIC_LOOP_INTERVAL_IN_MILLISECONDS takes effect at the next start after a stop. Repeat
        /// calls are ignored.
        /// </summary>
        public void StartHapticLoop()
        {
            if (!timerRunning) {
                timer.Interval = new TimeSpan(0, 0, 0, 0, HAPTIC_LOOP_INTERVAL_IN_MILLISECONDS);
                timer.Start();
                timerRunning = true;
            }
        }
        /// <summary>
        /// Always recentres the height and, with a brake fitted, moves it to BrakeStop, even if the
        /// loop was not running. The height write needs an activated HTP.
        /// </summary>
        public void StopHapticLoop()
        {
            if (timerRunning){
                timerRunning = false;
                timer.Stop();
            }
            Height = 0.5;
            if(HasBrake){
                Friction = 1;
            }
        }
        bool timerRunning = false;
        /// <summary>
        /// Both behaviour lists run before Height or Friction is written, so every behaviour sees
        /// last tick's values, and friction behaviours never see this tick's height.
        /// </summary>
        private void hapticLoop_Cycle(object sender, EventArgs e) {
            {
                // While a widget is under the HTP, it hands over the behaviours for where the HTP
                // is now, and they run for this tick only. With no widget, the HTP's own lists run.
                List<HapticBehavior> heightBehaviors = heightBehaviorList;
                List<HapticBehavior> frictionBehaviors = frictionBehaviorList;
                if (currentWidget != null) {
                    heightBehaviors = currentWidget.UpdateHeight(this);
                    frictionBehaviors = currentWidget.UpdateFriction(this);
                }
                double newHeight= 0;
                double newFriction = 0;

                try {
                    foreach (HapticBehavior behavior in heightBehaviors) {
                        // Weighted mean: ratios 1 and 3 with outputs 0.2 and 0.6 give 0.2 * 0.25 +
                        // 0.6 * 0.75 = 0.5. The ratios are totalled after the runs, so a ratio
                        // changed inside Run is weighted and totalled on the same tick.
                        newHeight += behavior.Run(this.Pressure, this.Height, this.Friction) * behavior.Ratio;
                    }
                    TotalizeHeightRatio(heightBehaviors);
                    newHeight /= heightBehaviorTotal;
                    // With no behaviours or a zero total, the division above yields infinity or
                    // NaN, so the height falls back to mid-range. The behaviours were still run.
                    if (heightBehaviors == null || heightBehaviors.Count == 0 || heightBehaviorTotal == 0)
                        newHeight = .5;
                }
                catch (NullReferenceException) {
                    //its already null, don't need to bother
                }

                if (HasBrake) {
                    // The catch also skips the assignment, so with a null list the brake keeps its
                    // last position.
                    try {
                        foreach (HapticBehavior behavior in frictionBehaviors) {
                            newFriction += behavior.Run(this.Pressure, this.Height, this.Friction) * behavior.Ratio;
                        }
                        TotalizeFrictionRatio(frictionBehaviors);
                        newFriction /= frictionBehaviorTotal;
                        // An empty list or zero total moves the brake to BrakeStop (friction 1).
                        if (frictionBehaviors == null || frictionBehaviors.Count == 0 || frictionBehaviorTotal == 0)
                            newFriction = 1;
                        Friction = newFriction;
                    }
                    catch (NullReferenceException) {
                        //its already null, don't need to bother
                    }
                    // These are exact comparisons on the read-back value. A value of 0 raises
                    // FrictionReachMaximum, and 1, reached when the servo sits at BrakeStop,
                    // raises FrictionReachMinimum.
                    if (Friction == 0)
                        OnFrictionReachMaximum(new HTPEventArgs(this));
                    if (Friction == 1)
                        OnFrictionReachMinimum(new HTPEventArgs(this));
                }
                Height = newHeight;

                // Raised on every tick, not only on a change of state. Each HTPEventArgs reads the
                // sensor again.
                if (Pressure > 0)
                    OnBeingPressed(new HTPEventArgs(this));
                else
                    OnNotBeingPressed(new HTPEventArgs(this));
                // Height reads 0 when the height servo is at HeightMaximum, because SetHeight
                // inverts the value.
                if (Height == 0)
                    OnHeightReachMaximum(new HTPEventArgs(this));
                if (Height == 1)
                    OnHeightReachMinimum(new HTPEventArgs(this));
            }

        }

        #endregion

        #region brake methods

        /// <summary>
        /// Function to set the brakes
        /// </summary>
        /// <param name="servoBrakeSerial">The servo's device's serial number</param>
        /// <param name="servoBrakePort">The specified servo port</param>
        /// <param name="servoBrakeMove">minumum servo position for the brake to "move"</param>
        /// <param name="servoBrakeStop">maximum servo position for the brake to "lock"</param>
        public void InitializeBrake(int servoBrakeSerial, int servoBrakePort, double servoBrakeMove, double servoBrakeStop)
        {
            this.servoBrakeSerial = servoBrakeSerial;
            this.servoBrakePort = servoBrakePort;
            // Assigns the fields directly, skipping the range checks of BrakeMove, BrakeStop and
            // the serial and port setters, and runs no activation check. The servo object still
            // comes from ServoBrake.
            this.servoBrakeMove = servoBrakeMove;
            this.servoBrakeStop = servoBrakeStop;
        }

        public bool HasBrake
        {
            get
            {
                // True once a servo object is assigned, whether or not the brake is activated.
                if (servoBrake != null)
                    return true;
                else
                    return false;
            }
        }

        public void SetBrakeStop()
        {
            SetServoPositionBrake(servoBrakeStop);
            currentFriction = servoBrakeStop;
        }
        public void SetBrakeMove()
        {
            SetServoPositionBrake(servoBrakeMove);
            currentFriction = servoBrakeMove;
        }
        /// <summary>
        /// Sets the brake servo's position from a normalized friction value.
        /// </summary>
        /// <param name="normalizedPosition">normalized friction between 0 and 1</param>
        private void SetFriction(double normalizedPosition)
        {
            // Linear map onto BrakeMove..BrakeStop: with 20 and 120, a value of 0.3 gives 50. The
            // clamps expect BrakeStop >= BrakeMove.
            double position = normalizedPosition * (servoBrakeStop - servoBrakeMove) + servoBrakeMove;
            if (position > servoBrakeStop)
                position = servoBrakeStop;
            else if (position < servoBrakeMove)
                position = servoBrakeMove;
            SetServoPositionBrake(position);
            // Recorded even when the servo write was skipped or its PhidgetException was
            // swallowed.
            currentFriction = position;
        }
        private void SetServoPositionBrake(double position)
        {
            if (servoBrake != null)
            {
                try
                {
                    servoBrake.Position = position;
                }
                catch (PhidgetException)
                {
                }
            }
        }
        #endregion

       

        #region height methods

        /// <summary>
        /// Sets the height for the Height Servo.
        /// </summary>
        /// <param name="position">angular position in degrees</param>
        private void SetServoPositionHeight(double position)
        {
            if (servoHeight != null)
            {
                try {
                    servoHeight.Position = position;
                }
                catch (PhidgetException) {
                }
            }
        }

        private void SetHeight(double normalizedPosition)
        {
            //reverse servo order on height: makes the device feel more natural
            normalizedPosition = 1 - normalizedPosition;
            // With a range of 0..180, a normalized 0.25 becomes 0.75 after the inversion and then
            // 135 degrees. The clamps expect HeightMaximum >= HeightMimimum.
            double position = normalizedPosition * (servoHeightMaximum - servoHeightMinimum) + servoHeightMinimum;
            if (position > servoHeightMaximum)
                position = servoHeightMaximum;
            else if (position < servoHeightMinimum)
                position = servoHeightMinimum;
            SetServoPositionHeight(position);
            currentHeight = position;
        }
        #endregion

        private double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        #endregion methods

        #region events
        /// <summary>
        /// Gets fired when the HTP is being pressed with positive pressure.
        /// </summary>
        public event BeingPressedHandler BeingPressed;
        /// <summary>
        /// Gets fired when the HTP is not being pressed with positive pressure.
        /// </summary>
        public event BeingPressedHandler NotBeingPressed;
        /// <summary>
        /// Gets fired when the HTP has reached maximum height: the servo has rotated to its maximum value.
        /// </summary>
        public event HeightCheckHandler HeightReachMaximum;
        /// <summary>
        /// Gets fired when the HTP has reached minimum height: the servo has rotated to its minimum value.
        /// </summary>
        public event HeightCheckHandler HeightReachMinimum;
        /// <summary>
        /// Gets fired when the HTP's friction motor has reached maximum speed.
        /// </summary>
        public event FrictionCheckHandler FrictionReachMaximum;
        /// <summary>
        /// Gets fired when the HTP's friction motor has reached minimum speed.
        /// </summary>
        public event FrictionCheckHandler FrictionReachMinimum;
        /// <summary>
        /// Gets fired when the HTP is seen down on the surface.
        /// </summary>
        public event HTPEventHandler HTPDown;
        /// <summary>
        /// Gets fired when an HTP's properties have been modified: focus has been lost, an artefact has been changed, or an artefact's position moved.
        /// </summary>
        public event HTPEventHandler HTPChanged;
        /// <summary>
        /// Gets fired when the HTP is placed up, resulting in complete loss of signal.
        /// </summary>
        public event HTPEventHandler HTPUp;

        #endregion

        #region event definitions



        public virtual void OnBeingPressed(HTPEventArgs e)
        {
            if (null != BeingPressed)
            {
                BeingPressed(this, e);

            }
            
        }
        public virtual void OnNotBeingPressed(HTPEventArgs e)
        {
            if (null != NotBeingPressed)
            {
                NotBeingPressed(this, e);
            }
        }
        public virtual void OnHeightReachMaximum(HTPEventArgs e)
        {
            if (null != HeightReachMaximum)
            {
                HeightReachMaximum(this, e);
            }
        }
        public virtual void OnHeightReachMinimum(HTPEventArgs e)
        {
            if (null != HeightReachMinimum)
            {
                HeightReachMinimum(this, e);
            }
        }

        public virtual void OnFrictionReachMaximum(HTPEventArgs e)
        {
            if (null != FrictionReachMaximum)
            {
                FrictionReachMaximum(this, e);
            }
        }
        public virtual void OnFrictionReachMinimum(HTPEventArgs e)
        {
            if (null != FrictionReachMinimum)
            {
                FrictionReachMinimum(this, e);
            }
        }
        public virtual void OnHTPDown(HTPEventArgs e)
        {
            if (null != HTPDown)
            {
                HTPDown(this, e);
            }
        }
        public virtual void OnHTPChanged(HTPEventArgs e)
        {
            if (null != HTPChanged)
            {
                HTPChanged(this, e);
            }
        }
        public virtual void OnHTPUp(HTPEventArgs e)
        {
            if (null != HTPUp)
            {
                HTPUp(this, e);
            }
        }

        #endregion
    }
}

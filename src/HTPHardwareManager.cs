using System.Collections.Generic;
using System;
using Phidgets.Events;

namespace HTPAPI
{
    /// <summary>A class for intializing HTPs and Phidgets.</summary>
    public class HTPHardwareManager
    {
        /// <summary>Holds the advanced servo controllers and their serial numbers.</summary>
        private Dictionary<int, Phidgets.AdvancedServo> advancedServoControllers = new Dictionary<int, Phidgets.AdvancedServo>();

        /// <summary>Attaches the Phidgets to the application. Note that if the HardwareManager already
        /// contains the given hardware, the hardware will not be re-attached</summary>
        /// <param name="advancedServoSerial">The serial number of the advanced servo controller.</param>
        /// <param name="interfaceKitSerial">The serial number of the interface kit.</param>
        public void InitializePhidgets(int advancedServoSerial, int interfaceKitSerial)
        {
            // Only controllers first opened here get an Attach handler; already-known serials set
            // the flag below from their board.
            Phidgets.AdvancedServo servoMotors = null;
            Phidgets.InterfaceKit interfaceKit = null;

            //If the servo motors are not found, capture them and attach on their event.
            bool contains = advancedServoControllers.ContainsKey(advancedServoSerial);
            // A serial that is already registered counts as attached once its board has attached,
            // so a retry after a timeout still waits. A new controller only raises the flag later,
            // from AdvancedServoController_Attach.
            if (!contains)
            {
                servoMotors = new Phidgets.AdvancedServo();
                servoMotors.Attach += new Phidgets.Events.AttachEventHandler(AdvancedServoController_Attach);
                servoMotors.open(advancedServoSerial);
                // Registering under the serial stops a later call with the same serial from
                // opening a second object for it.
                advancedServoControllers.Add(advancedServoSerial, servoMotors);
            }
            else
                isServoAttached = advancedServoControllers[advancedServoSerial].Attached;

            //If the interfacekit is not found, capture it and attach on its event. 
            contains = interfaceKits.ContainsKey(interfaceKitSerial);
            if (!contains)
            {
                interfaceKit = new Phidgets.InterfaceKit();
                interfaceKit.Attach += new Phidgets.Events.AttachEventHandler(interfaceKit_Attach);
                interfaceKit.open(interfaceKitSerial);
                interfaceKits.Add(interfaceKitSerial, interfaceKit);
            }
            else
                isInterfaceKitAttached = interfaceKits[interfaceKitSerial].Attached;
        }

        /// <summary>Initializes the brake associated with the HTP.</summary>
        /// <param name="htp">The HTP instance to receive the brake.</param>
        /// <param name="timeOut">The amout of time (seconds) to allow the servo controller to 
        /// initialize.</param>
        public void InitializeBrakes(HTP htp, int timeOut)
        {
            // The flag is cleared first so the wait below ends only on an attach seen during this
            // call or an already-known serial whose board has attached.
            isServoAttached = false;
            int servoSerial = htp.ServoBrakeSerialNum;
            Phidgets.AdvancedServo servoMotors = null;

            bool contains = advancedServoControllers.ContainsKey(servoSerial);
            if (!contains)
            {
                servoMotors = new Phidgets.AdvancedServo();
                servoMotors.Attach += new Phidgets.Events.AttachEventHandler(AdvancedServoController_Attach);
                servoMotors.open(htp.ServoBrakeSerialNum);
                advancedServoControllers.Add(servoSerial, servoMotors);
            }
            else
                isServoAttached = advancedServoControllers[servoSerial].Attached;

            // Counts changes of the clock's second, not elapsed time. The loop exits once timer
            // passes timeOut, so timeOut 2 waits until three second changes, about 2 to 3 seconds.
            int initialSecond = DateTime.Now.Second;
            int timer = 0;
            while (!(isServoAttached) && timer <= timeOut)
            {
                if (initialSecond != DateTime.Now.Second)
                {
                    initialSecond = DateTime.Now.Second;
                    timer++;
                }
            }

            // Throws only after the timeout; the controller stays registered, so a repeat call
            // waits for its attach again.
            if (!(isServoAttached))
            {
                throw new InactiveHTPException("Brake servo controller is not attached.");
            }

            // GetServoMotor returns null unless isServoAttached is true, so this must run before
            // the flag is reset below.
            htp.ServoBrake = GetServoMotor(htp.ServoBrakeSerialNum, htp.ServoBrakePort);

            // Reset so the next initialization waits for its own attach.
            isServoAttached = false;
        }

        /// <summary>Holds the interfacekits in the application.</summary>
        private Dictionary<int, Phidgets.InterfaceKit> interfaceKits = new Dictionary<int, Phidgets.InterfaceKit>();

        /// <summary>Gets the interface kits.</summary>
         private Dictionary<int, Phidgets.InterfaceKit> InterfaceKits
        {
            get { return interfaceKits; }
        }


        /// <summary>A helper function to get servo motors.</summary>
        /// <param name="serialNumber">The serial number of the advanced servo controller.</param>
        /// <param name="index">The index of the motor on the controller</param>
        /// <returns>The servo motor on the given board.</returns>
        private Phidgets.AdvancedServoServo GetServoMotor(int serialNumber, int index)
        {
            // Returns null when no attach was seen or no controller is registered at all.
            if (isServoAttached && advancedServoControllers.Count != 0)
                return advancedServoControllers[serialNumber].servos[index];

            return null;
        }

        private bool isServoAttached = false;
        private bool isInterfaceKitAttached = false;

        /// <summary>Generates the advanced servo controller configured correctly.</summary>
        /// <param name="sender">The advanced servo sending this event.</param>
        /// <param name="e">The event arguments.</param>
        private void AdvancedServoController_Attach(object sender, AttachEventArgs e)
        {
            Phidgets.AdvancedServo controller = (Phidgets.AdvancedServo)sender;
            try
            {
                // Every servo on the board is configured on attach, not only the port an HTP uses.
                foreach (Phidgets.AdvancedServoServo servo in controller.servos)
                {
                    //We set the type to the raw microsecond mode.
                    servo.Type = Phidgets.ServoServo.ServoType.RAW_us_MODE;
                    servo.Engaged = true;
                    servo.SpeedRamping = false; //Speed ramping is disabled.
                }
            }
            catch (Phidgets.PhidgetException)
            {
                //Occurs if the type is set twice.
            }
            // Set even when configuration threw, so any waiting loop ends.
            isServoAttached = true;
        }

        /// <summary>The advanced servo controllers attached to the app.</summary>
        public Dictionary<int, Phidgets.AdvancedServo> AdvancedServoControllers
        {
            get { return advancedServoControllers; }
        }

        /// <summary>Initializes the given HTP for use in the system.</summary>
        /// <param name="htp">The HTP instance to initialize.</param>
        /// <param name="timeOut">The amout of time (seconds) to allow the servo and interfacekit to 
        /// initialize.</param>
        public void InitializeHTP(HTP htp, int timeOut)
        {
            // Shares the same two flags as InitializeBrakes, so the two initializations have to
            // run one after the other.
            InitializePhidgets(htp.ServoHeightSerialNum, htp.InterfaceKitSerialNum);

            int initialSecond = DateTime.Now.Second;
            int timer = 0;
            while (!(isServoAttached && isInterfaceKitAttached) && timer <= timeOut)
            {
                if (initialSecond != DateTime.Now.Second)
                {
                    initialSecond = DateTime.Now.Second;
                    timer++;
                }
            }
            
            // These run before the checks below. The HTP receives its interface kit even when an
            // exception follows, and ServoHeight is null while the servo flag is false.
            htp.ServoHeight = GetServoMotor(htp.ServoHeightSerialNum, htp.ServoHeightPort);
            htp.InterfaceKit = interfaceKits[htp.InterfaceKitSerialNum];

            if (!isServoAttached)
            {
                throw new InactiveHTPException("Servo Controller is not attached.");
            }

            if (!isInterfaceKitAttached)
            {
                throw new InactiveHTPException("Interface Kit is not attached.");
            }

            // Both flags are reset so the next HTP waits for its own hardware.
            isServoAttached = false;
            isInterfaceKitAttached = false;

            Console.WriteLine("HTP INTIALIZED");
        }

        /// <summary>Terminates properly the HTP servo and interfacekit controllers.</summary>
        public void Terminate()
        {
            // Closes every registered controller, including those opened only for brakes.
            foreach (Phidgets.AdvancedServo ctrl in advancedServoControllers.Values)
            {
                ctrl.close();
            }

            foreach (Phidgets.InterfaceKit ik in interfaceKits.Values)
            {
                ik.close();
            }
        }

        /// <summary>Marks the interface kit as attached.</summary>
        /// <param name="sender">The interface kit sending the event.</param>
        /// <param name="e">The event arguments.</param>
        private void interfaceKit_Attach(object sender, AttachEventArgs e)
        {
            // Only records the attach; the interface kit itself is not configured here.
            isInterfaceKitAttached = true;
        }
    }
}

// Stand-in for the Phidgets .NET library and its boards (devices, not served by any registry):
// only the members the HTP library calls. A board is identified by its serial number, so every
// object opened on one serial shares that board's servos and sensors, as with the real device.
// Nothing moves or senses: a servo keeps the position written to it, and an analog input reads
// 0 until a caller writes it (as a hand pressing the puck would).
using System;
using System.Collections.Generic;
using Phidgets.Events;

namespace Phidgets
{
    /// <summary>A board that attaches when it is opened.</summary>
    public abstract class Phidget
    {
        /// <summary>The inputs and outputs of every board opened so far, by kind and serial.</summary>
        private static readonly Dictionary<(Type, int), object> boards = new Dictionary<(Type, int), object>();

        public event AttachEventHandler Attach;

        public bool Attached { get; private set; }

        /// <summary>Attaches the board with the given serial and raises Attach.</summary>
        public void open(int serial)
        {
            Connect(serial);
            Attached = true;
            if (Attach != null)
                Attach(this, new AttachEventArgs());
        }

        public void close()
        {
            Attached = false;
        }

        /// <summary>Takes the inputs or outputs of the board with the given serial.</summary>
        protected abstract void Connect(int serial);

        /// <summary>The eight channels of kind T on the board with the given serial, made on first use.</summary>
        protected static T[] Channels<T>(int serial) where T : new()
        {
            lock (boards)
            {
                if (!boards.TryGetValue((typeof(T), serial), out object channels))
                {
                    T[] made = new T[8];
                    for (int i = 0; i < made.Length; i++)
                        made[i] = new T();
                    boards.Add((typeof(T), serial), channels = made);
                }
                return (T[])channels;
            }
        }
    }

    /// <summary>A servo controller board with eight servos.</summary>
    public class AdvancedServo : Phidget
    {
        public AdvancedServoServo[] servos { get; private set; }

        protected override void Connect(int serial)
        {
            servos = Channels<AdvancedServoServo>(serial);
        }
    }

    /// <summary>An interface kit board with eight analog inputs.</summary>
    public class InterfaceKit : Phidget
    {
        public InterfaceKitAnalogSensor[] sensors { get; private set; }

        protected override void Connect(int serial)
        {
            sensors = Channels<InterfaceKitAnalogSensor>(serial);
        }
    }

    public class AdvancedServoServo
    {
        public ServoServo.ServoType Type { get; set; }
        public bool Engaged { get; set; }
        public bool SpeedRamping { get; set; }
        public double Position { get; set; }
    }

    public class ServoServo
    {
        public enum ServoType { RAW_us_MODE }
    }

    public class InterfaceKitAnalogSensor
    {
        public int Value { get; set; }
    }

    public class PhidgetException : Exception
    {
    }
}

namespace Phidgets.Events
{
    public delegate void AttachEventHandler(object sender, AttachEventArgs e);

    public class AttachEventArgs : EventArgs
    {
    }
}

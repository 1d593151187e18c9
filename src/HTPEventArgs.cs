/*
 * Copies one HTP's readings into event arguments: the constructor reads friction, pressure,
 * height, ID, end point, orientation and centre point once. Handlers therefore see the values from
 * when the event was raised, even if the device changes afterwards. CurrentHTP still gives the
 * live device.
 */
using System;
using Microsoft.Surface.Presentation.Controls;
using System.Windows;

namespace HTPAPI
{
    public class HTPEventArgs : EventArgs
    {
        #region properties and field

        double pressure;
        double height;
        double friction;
        double orientation;
        Point centerPoint;
        Point endPoint;
        byte id;
        public Point CenterPoint {
            get {
                return centerPoint;
            }
        }
        public Point EndPoint {
            get {
                return endPoint;
            }
        }
        public byte Id {
            get {
                return id;
            }
        }

        private HTP currentHTP;
        public HTP CurrentHTP {
            get {
                return currentHTP;
            }
        }
        public double Pressure {
            get {
                return pressure;
            }
        }
        public double Height {
            get {
                return height;
            }
        }
        public double Friction {
            get {
                return friction;
            }
        }
        public double Orientation {
            get {
                return orientation;
            }
        }
        #endregion

        /// <summary>
        /// Reading Pressure from an HTP that has not activated throws InactiveHTPException, so
        /// these arguments can only be built for an activated HTP. Friction reads 0 when the HTP
        /// has no brake servo.
        /// </summary>
        public HTPEventArgs(HTP currentHTP) {
            this.currentHTP = currentHTP;
            this.friction = this.currentHTP.Friction;
            this.pressure = this.currentHTP.Pressure;
            this.height = this.currentHTP.Height;
            this.id = this.currentHTP.ID;
            this.endPoint = this.currentHTP.EndPoint;
            this.orientation = this.currentHTP.Orientation;
            this.centerPoint = this.currentHTP.CenterPoint;
        }
    }
}

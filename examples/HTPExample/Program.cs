using System;
using System.Windows;
using System.Windows.Controls;
using HTPAPI;
using Microsoft.Surface.Presentation;

namespace HTPExample
{
    /// <summary>
    /// One HTP over one HTPButton. The host's part: the window and its surface, the puck's
    /// configuration and hardware, the button, the tracker and the haptic loop. Off the table, the
    /// Surface and Phidgets stand-ins let it run: a tag contact is raised over the button and the
    /// puck's pressure input is set, as the table and a hand would.
    /// </summary>
    public static class Program
    {
        const int ServoSerial = 1001;
        const int InterfaceKitSerial = 2001;

        [STAThread]
        public static void Main()
        {
            Application app = new Application();
            Grid surface = new Grid();
            TextBlock log = new TextBlock();
            surface.Children.Add(log);
            Window window = new Window { Title = "HTP example", Width = 640, Height = 480, Content = surface };

            // HTPButton measures the puck's point from its Margin, so it is placed by Margin.
            HTPButton button = new HTPButton
            {
                Width = 100,
                Height = 100,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(200, 150, 0, 0)
            };
            surface.Children.Add(button);

            HTP htp = new HTP();
            htp.ID = 1;
            htp.ServoHeightSerialNum = ServoSerial;
            htp.InterfaceKitSerialNum = InterfaceKitSerial;
            htp.ServoHeightPort = 0;
            htp.SensorPort = 0;
            htp.SetHeightRange(20, 160);
            htp.MinimumPressureValue = 100;
            htp.MaximumPressureValue = 600;
            new HTPHardwareManager().InitializeHTP(htp, 2);

            htp.HitTestWidgets.Add(button);
            button.AddHTP(htp);

            Action<string> print = line =>
            {
                Console.WriteLine(line);
                log.Text += line + Environment.NewLine;
            };
            button.ButtonBecamePressed += (sender, e) => print("Button pressed");
            button.ButtonBecameReleased += (sender, e) => print("Button released");
            htp.HTPDown += (sender, e) => print("HTP " + htp.ID + " down at " + htp.CenterPoint);

            new HTPTracker(surface, htp);
            htp.StartHapticLoop();

            window.ContentRendered += (sender, e) =>
            {
                // What the table does: the puck's tag is seen over the button.
                new Contact(htp.ID, surface, new Point(250, 200), 0).Raise(Contacts.ContactDownEvent, button);
                // What the hand does: it presses the puck past the button's threshold.
                Phidgets.InterfaceKit kit = new Phidgets.InterfaceKit();
                kit.open(InterfaceKitSerial);
                kit.sensors[htp.SensorPort].Value = 500;
            };
            app.Run(window);
        }
    }
}

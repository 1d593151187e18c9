using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System;

namespace HTPAPI
{
    /// <summary>A class for representing the HTPButtons in the system. This 
    /// is a button with three images that host haptic behaviors and interactive logic.</summary>
    public partial class HTPButton : Microsoft.Surface.Presentation.Controls.SurfaceUserControl, IHTPWidget
    {
        /// <summary>Representatives for the three states of the button.</summary>
        public enum State { Inactive, Hover, Pressed };

        /// <summary>The current image of the button.</summary>
        Image visibleImage;

        /// <summary>The inactive image of the button.</summary>
        private HTPImage inactiveImage;

        /// <summary>The hover image of the button.</summary>
        private HTPImage hoverImage;

        /// <summary>The pressed image of the button.</summary>
        private HTPImage pressedImage;

        /// <summary>A pair of all participating HTPs.</summary>
        private Dictionary<byte, HTP> activeHTPs = new Dictionary<byte, HTP>();

        /// <summary>The current state of the button (not sensed by sensors).</summary>
        State currentState = State.Inactive;

        /// <summary>The current mode of the button.</summary>
        HTPButtonMode currentMode = HTPButtonMode.SingleHTP;

        /// <summary>The height behaviors.</summary>
        List<HapticBehavior> heightBehaviors = new List<HapticBehavior>();

        /// <summary>The friction behaviors.</summary>
        List<HapticBehavior> frictionBehaviors = new List<HapticBehavior>();

        /// <summary>The pressure necessary to trigger a button press.</summary>
        private double pressedPressure = 0.5;

        /// <summary>The pressure necessary to trigger a button release. If this pressure is not set to
        /// be less than the pressed pressure, the button will not be interactable. It is encouraged to 
        /// keep a .2 - .3 units of differences between these two values (between 0 - 1 of the differences).</summary>
        private double releasedPressure = 0.3;

        /// <summary>The constructor for the widget.</summary>
        public HTPButton()
        {
            // The three state images are loaded from resources in the HTP assembly.
            BitmapImage inactive = new BitmapImage();
            inactive.BeginInit();
            inactive.UriSource = new Uri("pack://application:,,,/HTP;component/Resources/Buttons/inactiveButton.png", UriKind.RelativeOrAbsolute);
            inactive.EndInit();

            BitmapImage hover = new BitmapImage();
            hover.BeginInit();
            hover.UriSource = new Uri("pack://application:,,,/HTP;component/Resources/Buttons/hoverButton.png", UriKind.RelativeOrAbsolute);
            hover.EndInit();

            BitmapImage pressed = new BitmapImage();
            pressed.BeginInit();
            pressed.UriSource = new Uri("pack://application:,,,/HTP;component/Resources/Buttons/pressedButton.png", UriKind.RelativeOrAbsolute);
            pressed.EndInit();

            InactiveImage = new HTPImage(inactive);
            HoverImage = new HTPImage(hover);
            PressedImage = new HTPImage(pressed);

            currentState = State.Inactive;

            // Starts showing the inactive image until an HTP is added.
            visibleImage = new Image();
            visibleImage.Source = inactiveImage.VisibleImage.Source;
            this.Content = visibleImage;
        }

        /// <summary>The inactive image representation.</summary>
        public HTPImage InactiveImage
        {
            set { inactiveImage = value; }
            get { return inactiveImage; }
        }

        /// <summary>The pressed pressure threshold of the button.</summary>
        public double PressedPressure
        {
            // Values outside [0, 1] are ignored and the previous threshold is kept.
            set { if ((value >= 0) && (value <= 1)) pressedPressure = value; }
            get { return pressedPressure; }
        }

        /// <summary>The released pressure threshold of the button.</summary>
        public double ReleasedPressure
        {
            set { if ((value >= 0) && (value <= 1)) releasedPressure = value; }
            get { return releasedPressure; }
        }

        /// <summary>The hover image representation.</summary>
        public HTPImage HoverImage
        {
            set { hoverImage = value; }
            get { return hoverImage; }
        }

        /// <summary>The pressed image represenation.</summary>
        public HTPImage PressedImage
        {
            set { pressedImage = value; }
            get { return pressedImage; }
        }

        /// <summary>The visible explicitly image of the HTP active state.</summary>
        /// <returns>The image of the HTPButton in the active state.</returns>
        public System.Windows.UIElement GetVisibleContent()
        {
            return visibleImage;
        }
 
        /// <summary>Updates the height of the button and the backing images depending on the state of the 
        /// interaction.</summary>
        /// <param name="h">The current participating HTP.</param>
        /// <returns>A pair containing the HTPs and the behaviors associated for the motion of the HTP.</returns>
        public List<HapticBehavior> UpdateHeight(HTP h)
        {
            // Visual state is reset from the HTP count on every call, before the thresholds are
            // tested.
            if (activeHTPs.Count == 0)
            {
                currentState = State.Inactive;
                visibleImage.Source = inactiveImage.VisibleImage.Source;
            }
            else if (currentState == State.Inactive)
            {
                currentState = State.Hover;
                visibleImage.Source = hoverImage.VisibleImage.Source;
            }

            // Only the first entry in the dictionary's enumeration order can press or release the
            // button. With pressed 0.7 and released 0.4, a pressure of 0.5 keeps whichever state
            // is current.
            if ((activeHTPs.Count != 0) && (h == activeHTPs.ElementAt(0).Value))
            {
                if (currentState == State.Pressed)
                {
                    if (h.Pressure <= releasedPressure)
                    {
                        currentState = State.Hover;
                        // Handlers run after the state changes but before the image switches.
                        OnButtonBecameReleased(new HTPEventArgs(h));
                        visibleImage.Source = hoverImage.VisibleImage.Source;
                    }
                }
                else
                {
                    if (h.Pressure >= pressedPressure)
                    {
                        currentState = State.Pressed;
                        // Raised once per transition, because the state becomes Pressed before the
                        // next call.
                        OnButtonBecamePressed(new HTPEventArgs(h));
                        visibleImage.Source = pressedImage.VisibleImage.Source;
                    }
                }
            }


            //Delegate the haptic behavior to image.
            PlaceImages();
            switch (currentMode)
            {
                case HTPButtonMode.SingleHTP:
                    // Any other HTP on the button gets the hover image's behaviors.
                    if((activeHTPs.Count > 0) && (activeHTPs.ElementAt(0).Value == h))
                    {
                        if (currentState == State.Pressed)
                            heightBehaviors = pressedImage.UpdateHeight(h);
                        else
                            heightBehaviors = hoverImage.UpdateHeight(h);
                    }
                    else
                        heightBehaviors = hoverImage.UpdateHeight(h);
                    break;

                // Other modes return the previous list unchanged.
                default:
                    break;
            }

            return heightBehaviors;
        }

        /// <summary>Updates the friction of the button and the backing images depending on the state of the 
        /// interaction.</summary>
        /// <param name="h">The current participating HTP.</param>
        /// <returns>A pair containing the HTPs and the behaviors associated for the friction of the HTP.</returns>
        public List<HapticBehavior> UpdateFriction(HTP h)
        {
            // Repeats the state logic of UpdateHeight. A transition raised there is not raised
            // again here, because the state has already moved.
            if (activeHTPs.Count == 0)
            {
                currentState = State.Inactive;
                visibleImage.Source = inactiveImage.VisibleImage.Source;
            }
            else if (currentState == State.Inactive)
            {
                currentState = State.Hover;
                visibleImage.Source = hoverImage.VisibleImage.Source;
            }

            if ((activeHTPs.Count != 0) && (h == activeHTPs.ElementAt(0).Value))
            {
                if (currentState == State.Pressed)
                {
                    if (h.Pressure <= releasedPressure)
                    {
                        currentState = State.Hover;
                        OnButtonBecameReleased(new HTPEventArgs(h));
                        visibleImage.Source = hoverImage.VisibleImage.Source;
                    }
                }
                else
                {
                    if (h.Pressure >= pressedPressure)
                    {
                        currentState = State.Pressed;
                        OnButtonBecamePressed(new HTPEventArgs(h));
                        visibleImage.Source = pressedImage.VisibleImage.Source;
                    }
                }
            }


            //Delegate the haptic behavior to image.
            PlaceImages();
            switch (currentMode)
            {
                case HTPButtonMode.SingleHTP:
                    if ((activeHTPs.Count > 0) && (activeHTPs.ElementAt(0).Value == h))
                    {
                        if (currentState == State.Pressed)
                            frictionBehaviors = pressedImage.UpdateFriction(h);
                        else
                            frictionBehaviors = hoverImage.UpdateFriction(h);
                    }
                    else
                        frictionBehaviors = hoverImage.UpdateFriction(h);
                    break;

                default:
                    break;
            }

            return frictionBehaviors;
        }

        /// <summary>Gives the three images the button's placement, so they measure the HTP's point
        /// from where the button is.</summary>
        private void PlaceImages()
        {
            foreach (HTPImage image in new HTPImage[] { inactiveImage, hoverImage, pressedImage })
            {
                image.Margin = this.Margin;
                image.RenderTransform = this.RenderTransform;
            }
        }

        /// <summary>Adds the HTP to the widget.</summary>
        /// <param name="h">The HTP involved in the interaction.</param>
        public void AddHTP(HTP h)
        {
            // Keyed by ID but checked by value, so a different HTP with an ID already present
            // makes Add throw ArgumentException.
            if (!activeHTPs.ContainsValue(h))
            {
                activeHTPs.Add(h.ID, h);
            }
            inactiveImage.AddHTP(h);
            hoverImage.AddHTP(h);
            pressedImage.AddHTP(h);
        }

        /// <summary>Removes a given HTP from the widget.</summary>
        /// <param name="h">The HTP to remove.</param>
        public void RemoveHTP(HTP h)
        {
            // Removing an ID that is not present does nothing.
            activeHTPs.Remove(h.ID);
            inactiveImage.RemoveHTP(h);
            hoverImage.RemoveHTP(h);
            pressedImage.RemoveHTP(h);
            if (activeHTPs.Count == 0)
            {
                currentState = State.Inactive;
                visibleImage.Source = inactiveImage.VisibleImage.Source;
            }
        }

        /// <summary>The custom event handler for the pressed state.</summary>
        public event BeingPressedHandler ButtonBecamePressed;

        /// <summary>A virtual method for the pressed state to drive the event.</summary>
        /// <param name="e">The HTP body and the state of the button press</param>
        public virtual void OnButtonBecamePressed(HTPEventArgs e)
        {
            if (null != ButtonBecamePressed)
                ButtonBecamePressed(this, e);
        }

        /// <summary>The custom event handler for the released state.</summary>
        public event BeingPressedHandler ButtonBecameReleased;

        /// <summary>A virtual method for the released state to drive the event.</summary>
        /// <param name="e">The HTP body and the state of the button being released.</param>
        public virtual void OnButtonBecameReleased(HTPEventArgs e)
        {
            if (null != ButtonBecameReleased)
                ButtonBecameReleased(this, e);
        }
    }
}

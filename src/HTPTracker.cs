using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Surface.Presentation;

namespace HTPAPI
{
    /// <summary>
    /// Turns the table's tag contacts into HTP state. Made on the element that is the table
    /// surface, it places each HTP whose ID a byte tag carries, hit tests its widgets, and raises
    /// HTPDown, HTPChanged and HTPUp. Any other contact is left alone.
    /// </summary>
    public class HTPTracker
    {
        /// <summary>The element whose coordinates are the Surface coordinates of the HTPs.</summary>
        private UIElement surface;

        /// <summary>The tracked HTPs, by ID.</summary>
        private Dictionary<byte, HTP> htps = new Dictionary<byte, HTP>();

        /// <summary>Tracks the given HTPs on the surface.</summary>
        /// <param name="surface">The element that is the table surface.</param>
        /// <param name="htps">The HTPs, each found by its ID.</param>
        public HTPTracker(UIElement surface, params HTP[] htps)
        {
            this.surface = surface;
            foreach (HTP htp in htps)
            {
                this.htps[htp.ID] = htp;
            }
            Contacts.AddContactDownHandler(surface, new ContactEventHandler(surface_ContactDown));
            Contacts.AddContactChangedHandler(surface, new ContactEventHandler(surface_ContactChanged));
            Contacts.AddContactUpHandler(surface, new ContactEventHandler(surface_ContactUp));
        }

        private void surface_ContactDown(object sender, ContactEventArgs e)
        {
            HTP htp = Locate(e.Contact);
            if (htp != null)
                htp.OnHTPDown(new HTPEventArgs(htp));
        }

        private void surface_ContactChanged(object sender, ContactEventArgs e)
        {
            HTP htp = Locate(e.Contact);
            if (htp != null)
                htp.OnHTPChanged(new HTPEventArgs(htp));
        }

        private void surface_ContactUp(object sender, ContactEventArgs e)
        {
            HTP htp = FindHTP(e.Contact);
            if (htp == null)
                return;
            if (htp.HitTestEnabled)
                htp.CurrentHitTest = null;
            htp.OnHTPUp(new HTPEventArgs(htp));
        }

        /// <summary>The tracked HTP whose ID the contact's byte tag carries, or null.</summary>
        private HTP FindHTP(Contact contact)
        {
            HTP htp = null;
            if (contact.IsTagRecognized)
                htps.TryGetValue(contact.Tag.Byte.Value, out htp);
            return htp;
        }

        /// <summary>Places the contact's HTP and, when hit testing is enabled, attaches it to the
        /// widget under its end point.</summary>
        /// <returns>The HTP, or null for a contact that is no tracked HTP.</returns>
        private HTP Locate(Contact contact)
        {
            HTP htp = FindHTP(contact);
            if (htp == null)
                return null;

            Point center = contact.GetPosition(surface);
            double orientation = contact.GetOrientation(surface);
            double angle = Utilities.DegreeToRadian(orientation);
            htp.SetCenterPoint(center.X, center.Y);
            htp.SetOrientation(orientation);
            htp.SetEndPoint(center.X + htp.Offset * Math.Cos(angle), center.Y + htp.Offset * Math.Sin(angle));

            if (htp.HitTestEnabled)
            {
                IHTPWidget widget = HitTest(htp);
                // The setter detaches and attaches, so it runs only on a change.
                if (widget != htp.CurrentHitTest)
                    htp.CurrentHitTest = widget;
            }
            return htp;
        }

        /// <summary>The first of the HTP's widgets whose shown content contains its end point, or null.</summary>
        private IHTPWidget HitTest(HTP htp)
        {
            foreach (IHTPWidget widget in htp.HitTestWidgets)
            {
                UIElement content = widget.GetVisibleContent();
                if (content != null && content.IsVisible && new Rect(content.RenderSize).Contains(surface.TranslatePoint(htp.EndPoint, content)))
                    return widget;
            }
            return null;
        }
    }
}

// Stand-in for the Microsoft Surface SDK's contacts (the table's fingers and tags): only what the
// HTP library calls, plus a way to make a tag contact and raise it on an element, which the table
// itself does on real hardware.
using System;
using System.Windows;

namespace Microsoft.Surface.Presentation
{
    public delegate void ContactEventHandler(object sender, ContactEventArgs e);

    /// <summary>The routed events of the contacts on the table.</summary>
    public static class Contacts
    {
        public static readonly RoutedEvent ContactDownEvent = Register("ContactDown");
        public static readonly RoutedEvent ContactChangedEvent = Register("ContactChanged");
        public static readonly RoutedEvent ContactUpEvent = Register("ContactUp");

        public static void AddContactDownHandler(DependencyObject element, ContactEventHandler handler)
        {
            ((IInputElement)element).AddHandler(ContactDownEvent, handler);
        }

        public static void AddContactChangedHandler(DependencyObject element, ContactEventHandler handler)
        {
            ((IInputElement)element).AddHandler(ContactChangedEvent, handler);
        }

        public static void AddContactUpHandler(DependencyObject element, ContactEventHandler handler)
        {
            ((IInputElement)element).AddHandler(ContactUpEvent, handler);
        }

        private static RoutedEvent Register(string name)
        {
            return EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(ContactEventHandler), typeof(Contacts));
        }
    }

    public class ContactEventArgs : RoutedEventArgs
    {
        public ContactEventArgs(RoutedEvent routedEvent, Contact contact) : base(routedEvent)
        {
            Contact = contact;
        }

        public Contact Contact { get; private set; }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((ContactEventHandler)genericHandler)(genericTarget, this);
        }
    }

    /// <summary>A byte tag seen on the table, at a position and orientation relative to an element.</summary>
    public class Contact
    {
        private readonly UIElement element;
        private readonly Point position;
        private readonly double orientation;

        /// <param name="tag">The value of the byte tag.</param>
        /// <param name="element">The element that position and orientation are relative to.</param>
        /// <param name="position">The tag's centre.</param>
        /// <param name="orientation">The tag's orientation in degrees.</param>
        public Contact(byte tag, UIElement element, Point position, double orientation)
        {
            Tag = new TagData(tag);
            this.element = element;
            this.position = position;
            this.orientation = orientation;
        }

        public bool IsTagRecognized
        {
            get { return true; }
        }

        public TagData Tag { get; private set; }

        public Point GetPosition(IInputElement relativeTo)
        {
            return element.TranslatePoint(position, (UIElement)relativeTo);
        }

        /// <summary>The orientation in degrees, 0 to 360, as seen from the given element.</summary>
        public double GetOrientation(IInputElement relativeTo)
        {
            double radians = orientation * Math.PI / 180;
            Point ahead = element.TranslatePoint(new Point(position.X + Math.Cos(radians), position.Y + Math.Sin(radians)), (UIElement)relativeTo);
            Point centre = GetPosition(relativeTo);
            return (Math.Atan2(ahead.Y - centre.Y, ahead.X - centre.X) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>Raises one of the Contacts events for this contact on the element, as the table does.</summary>
        public void Raise(RoutedEvent routedEvent, UIElement target)
        {
            target.RaiseEvent(new ContactEventArgs(routedEvent, this));
        }
    }

    public class TagData
    {
        public TagData(byte value)
        {
            Byte = new ByteTag(value);
        }

        public ByteTag Byte { get; private set; }
    }

    public class ByteTag
    {
        public ByteTag(byte value)
        {
            Value = value;
        }

        public byte Value { get; private set; }
    }
}

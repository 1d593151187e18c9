using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Surface.Presentation.Controls;

namespace HTPAPI
{
    /// <summary>A class defining a widget that is essentially infinitesimal.</summary>
    public partial class HTPShape : Microsoft.Surface.Presentation.Controls.SurfaceUserControl, IHTPWidget
    {
        /// <summary>The shape object of the HTPShape.</summary>
        private Shape shape;

        /// <summary>The list of HTPs which are add to the widget.</summary>
        private Dictionary<byte, HTP> activeHTPs = new Dictionary<byte, HTP>();

        /// <summary>The behaviors associated with each HTP.</summary>
        private Dictionary<HTP, List<HapticBehavior>> heightBehaviors = new Dictionary<HTP, List<HapticBehavior>>();

        /// <summary>The friction behaviors associated with this HTP.</summary>
        private Dictionary<HTP, List<HapticBehavior>> frictionBehaviors = new Dictionary<HTP, List<HapticBehavior>>();

        /// <summary>The currently added HTPs of the widget.</summary>
        internal Dictionary<byte, HTP> ActiveHTPs
        {
            get { return activeHTPs; }
            set { activeHTPs = value; }
        }

        /// <summary>The shape associated with this HTPshape (what shape it represents).</summary>
        public Shape Shape
        {
            get { return shape; }
            set { shape = value; }
        }

        /// <summary>Retrieves the visible content of the control.</summary>
        /// <returns>The shape contained within this shape.</returns>
        public UIElement GetVisibleContent()
        {
            return shape;
        }

        /// <summary>The HTP height behaviors associated with this widget.</summary>
        public List<HapticBehavior> HeightBehaviors
        {
            // This widget's list for its first HTP. It throws when no HTP has been added.
            get { return heightBehaviors.ElementAt(0).Value; }
            set { heightBehaviors[heightBehaviors.ElementAt(0).Key] = value; }
        }

        /// <summary>The HTP friction behaviors associated with this widget.</summary>
        public List<HapticBehavior> FrictionBehaviors
        {
            get { return frictionBehaviors.ElementAt(0).Value; }
            set { frictionBehaviors[frictionBehaviors.ElementAt(0).Key] = value; }
        }

        /// <summary>Adds a height behavior to this widget.</summary>
        /// <param name="behavior">The behavior to add.</param>
        public void AddHeightBehavior(HapticBehavior behavior)
        {
            // Only HTPs present now receive the behavior; HTPs added later get none. Clones keep
            // per-HTP state, such as the pressure buffer, apart.
            int counter = 0; //We want the original object to be added once each widget. The rest are cloned.
            foreach (HTP h in activeHTPs.Values)
            {
                // The list exists because AddHTP creates both lists together with the entry.
                heightBehaviors[h].Add(counter == 0 ? behavior : behavior.Clone());
                counter++;
            }
        }

        /// <summary>Removes a height behavior to this widget.</summary>
        /// <param name="behavior">The behavior to remove.</param>
        public void RemoveHeightBehavior(HapticBehavior behavior)
        {
            foreach (List<HapticBehavior> behavs in heightBehaviors.Values)
            {
                foreach (HapticBehavior b in behavs)
                {
                    // Clones carry the original's hashcode, so one call removes the original and
                    // each clone, one per HTP list.
                    if (behavior.GetHashCode() == b.hashcode)
                    {
                        behavs.Remove(b);
                        // Leaves the loop right after Remove, because changing a list during its
                        // foreach would throw.
                        break;
                    }
                }
            }
        }

        /// <summary>Adds a friction behavior to this widget.</summary>
        /// <param name="behavior">The behavior to add.</param>
        public void AddFrictionBehavior(HapticBehavior behavior)
        {
            int counter = 0; //We want the original object to be added once each widget. The rest are cloned.
            foreach (HTP h in activeHTPs.Values)
            {
                frictionBehaviors[h].Add(counter == 0 ? behavior : behavior.Clone());
                counter++;
            }
        }

        /// <summary>Removes a friction behavior to this widget.</summary>
        /// <param name="behavior">The behavior to remove.</param>
        public void RemoveFrictionBehavior(HapticBehavior behavior)
        {
            foreach (List<HapticBehavior> behavs in frictionBehaviors.Values)
            {
                foreach (HapticBehavior b in behavs)
                {
                    if (behavior.GetHashCode() == b.hashcode)
                    {
                        behavs.Remove(b);
                        break;
                    }
                }
            }
        }

        /// <summary>A constructor for the widget.</summary>
        /// <param name="shape">The shape to which this widget is associated to.</param>
        public HTPShape(Shape shape)
        {
            InitializeComponent();
            this.shape = shape;
        }

        /// <summary>Updates the HTP before 
        /// sending information to the SDK's decision making module / </summary>
        /// <param name="h">The HTP which is participating with this widget and whose values
        /// are to be updated.</param>
        /// <returns>A pair containing the HTPs and the behaviors associated for the 
        /// motion of the HTP.</returns>
        public List<HapticBehavior> UpdateHeight(HTP h)
        {
            // Throws KeyNotFoundException for an HTP that was never added.
            return heightBehaviors[h];
        }

        /// <summary>Updates the HTP's friction parameters before 
        /// sending information to the SDK's decision making module / </summary>
        /// <param name="h">The HTP which is participating with this widget and whose values
        /// are to be updated.</param>
        /// <returns>A pair containing the HTPs and the behaviors associated for the 
        /// motion of the HTP.</returns>
        public List<HapticBehavior> UpdateFriction(HTP h)
        {
            return frictionBehaviors[h];
        }

        /// <summary>Adds the participating HTP to the widget.</summary>
        /// <param name="h">The HTP to add.</param>
        public void AddHTP(HTP h)
        {
            // Keyed by ID, so a second HTP with the same ID is ignored and gets no behavior lists.
            // An HTP that comes back keeps its lists.
            if (!activeHTPs.ContainsKey(h.ID))
            {
                activeHTPs.Add(h.ID, h);
                if (!heightBehaviors.ContainsKey(h))
                {
                    heightBehaviors.Add(h, new List<HapticBehavior>());
                    frictionBehaviors.Add(h, new List<HapticBehavior>());
                }
            }
        }

        /// <summary>Removes the HTP from the widget. Its lists stay, so UpdateHeight and
        /// UpdateFriction still work for it, but later behaviors are not added to it.</summary>
        /// <param name="h">The HTP to remove.</param>
        public void RemoveHTP(HTP h)
        {
            activeHTPs.Remove(h.ID);
        }
    }
}

using System.Collections.Generic;
using System.Windows;

namespace HTPAPI
{
    /// <summary>
    /// A widget on the surface that hands haptic behaviors to the HTPs over it.
    /// </summary>
    public interface IHTPWidget
    {
        /// <summary>Adds the HTP that entered the widget.</summary>
        void AddHTP(HTP h);

        /// <summary>Removes the HTP that left the widget.</summary>
        void RemoveHTP(HTP h);

        /// <summary>The height behaviors for the HTP, for the caller to Run.</summary>
        List<HapticBehavior> UpdateHeight(HTP h);

        /// <summary>The friction behaviors for the HTP, for the caller to Run.</summary>
        List<HapticBehavior> UpdateFriction(HTP h);

        /// <summary>The element shown on the surface, used for hit testing.</summary>
        UIElement GetVisibleContent();
    }
}

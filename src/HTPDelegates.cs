using System;

namespace HTPAPI
{
    /// <summary>Carries an HTPEventArgs from an HTP or a button, or a BehaviorEventArgs from a behavior.</summary>
    public delegate void BeingPressedHandler(Object sender, EventArgs e);
    public delegate void FrictionCheckHandler(Object sender, EventArgs e);
    public delegate void HTPEventHandler(Object sender, EventArgs e);
}

// Stand-in for the Microsoft Surface SDK (the tabletop's platform, not served by any registry):
// only what the HTP library uses. On the table the real SDK takes its place.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation.Controls")]

namespace Microsoft.Surface.Presentation.Controls
{
    /// <summary>A plain WPF UserControl in place of the Surface SDK's control.</summary>
    public class SurfaceUserControl : UserControl
    {
    }
}

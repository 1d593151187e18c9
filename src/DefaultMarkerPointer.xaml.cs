/*
 * A Surface user control that only loads its XAML-defined layout and adds no behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Surface.Presentation.Controls;

namespace HTPAPI
{
    /// <summary>
    /// Interaction logic for DefaultMarkerPointer.xaml
    /// </summary>
    public partial class DefaultMarkerPointer : SurfaceUserControl    
    {
        public DefaultMarkerPointer()
        {
            this.InitializeComponent();
        }
    }
}

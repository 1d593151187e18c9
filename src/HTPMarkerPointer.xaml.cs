/*
 * Shows a given Surface control as its content and holds two points, Origin and EndPoint, which
 * the constructors set either from arguments or from the visual's centre.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Surface.Presentation.Controls;

namespace HTPAPI
{
    /// <summary>
    /// Interaction logic for HTPMarkerPointer.xaml
    /// </summary>
    public partial class HTPMarkerPointer : SurfaceUserControl
    {
        Point startPoint;
        public Point EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }
        
        Point endPoint;
        public Point Origin
        {
            get { return this.startPoint; }
            set { this.startPoint = value; }
        }

        SurfaceUserControl visual;
        
        
        

        public HTPMarkerPointer(SurfaceUserControl visual, Point origin, Point end)
        {
            this.InitializeComponent(); 
            this.visual = visual;
            this.Content = this.visual;
            
            // The same origin serves both as RenderTransformOrigin and as Origin.
            this.RenderTransformOrigin = origin;
            this.startPoint = origin;
            this.endPoint = end;
        }

        public HTPMarkerPointer(SurfaceUserControl visual)
        {
            this.InitializeComponent();
            this.visual = visual;            
            this.Content = this.visual;
            
            // Before layout ActualWidth and ActualHeight are 0, so both points start at (0, 0)
            // until the visual's Loaded event runs.
            startPoint = new Point(this.visual.ActualWidth / 2, this.visual.ActualHeight / 2);
            endPoint = startPoint;

            this.visual.Loaded += new RoutedEventHandler(visual_Loaded);          


        }

        void visual_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: a visual 80 by 60 gives (40, 30); any EndPoint set before Loaded is
            // overwritten.
            startPoint = new Point(visual.ActualWidth / 2, visual.ActualHeight / 2);
            endPoint = startPoint;
        }

    }
}

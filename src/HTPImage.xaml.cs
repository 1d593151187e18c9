/*
 * Shows an image on a Surface control and keeps, for each HTP, its own lists of height and
 * friction behaviors plus the spatial mappings that feed them. AddHTP must run before an HTP
 * reaches the update methods, and a mapping added with AddHeightMapping or AddFrictionMapping
 * reaches only the HTPs active at that moment. UpdateHeight and UpdateFriction map the HTP's end
 * point into image coordinates, make that HTP's mappings sample the pixel there, and return the
 * behavior list whose Run calls then read the sampled values. Removal matches behaviors by the
 * hashcode that clones share with their original.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Microsoft.Surface.Presentation.Controls;

namespace HTPAPI
{
    /// <summary>
    /// Interaction logic for HTPImage.xaml
    /// </summary>
    public partial class HTPImage : SurfaceUserControl, IHTPWidget
    {
        /// <summary>
        /// Backs VisibleImage and GetVisibleContent; each constructor also places it in Content,
        /// which is what makes the control show it.
        /// </summary>
        private System.Windows.Controls.Image visibleImage;
        public System.Windows.Controls.Image VisibleImage
        {
            get { return visibleImage; }          
        }

        /// <summary>
        /// HTPs present now, keyed by ID; only these receive behaviors added by the mapping
        /// methods.
        /// </summary>
        private Dictionary<byte, HTP> activeHTPs = new Dictionary<byte, HTP>();
        /// <summary>
        /// Keyed by the HTP object rather than its ID; AddHTP creates all four lists for an HTP
        /// together and RemoveHTP leaves them in place.
        /// </summary>
        private Dictionary<HTP, List<SpatialBehaviorMapping>> heightMappings = new Dictionary<HTP, List<SpatialBehaviorMapping>>();
        private Dictionary<HTP, List<SpatialBehaviorMapping>> frictionMappings = new Dictionary<HTP, List<SpatialBehaviorMapping>>();
        private Dictionary<HTP, List<HapticBehavior>> heightBehaviors = new Dictionary<HTP, List<HapticBehavior>>();
        private Dictionary<HTP, List<HapticBehavior>> frictionBehaviors = new Dictionary<HTP, List<HapticBehavior>>();

        private double multiplier = 1; 

        /// <summary>
        /// fileName goes into new Uri(string), so it must be an absolute URI such as a full file
        /// path; UriSource has to be set between BeginInit and EndInit.
        /// </summary>
        public HTPImage(string fileName)
        {
            InitializeComponent();

            visibleImage = new System.Windows.Controls.Image();
            BitmapImage b = new BitmapImage();
            b.BeginInit();
            b.UriSource = new Uri(fileName);
            b.EndInit(); 
            visibleImage.Source = b;
           

           
            this.Content = visibleImage; 
            
        }

        public HTPImage(System.Windows.Controls.Image visibleImage)
        {
            InitializeComponent();            
            this.visibleImage = visibleImage;
            this.Content = this.visibleImage;
        }

        public HTPImage(BitmapImage visibleImage)
        {
            InitializeComponent();
            this.visibleImage = new System.Windows.Controls.Image();
            this.visibleImage.Source = visibleImage;
            this.Content = this.visibleImage;
        }
      
        

        public UIElement GetVisibleContent()
        {
            return visibleImage;
        }

     
        /// <summary>
        /// Precondition: h was passed to AddHTP, otherwise the heightMappings lookup throws. The
        /// returned list is the one stored for h, not a copy.
        /// </summary>
        public List<HapticBehavior> UpdateHeight(HTP h)
        {
		    double x,y;

            Point transformedPoint = h.EndPoint;
            // Undoes this control's RenderTransform, which is identity by default, so scaling or
            // rotating the image does not shift the sampled pixel.
            transformedPoint = this.RenderTransform.Inverse.Transform(transformedPoint);

            // Example: identity transform, margin (20, 10) and end point (120, 60) give x = 100, y
            // = 50, which Convert.ToInt32 below rounds to the nearest whole pixel.
            x = transformedPoint.X - this.Margin.Left;
            y = transformedPoint.Y - this.Margin.Top;
          

            // All four edges are tested, first against the rendered size and then against the
            // source size. Outside both, the mappings keep their previous values.
            if ((x >= 0) && (y >= 0) && (x < Math.Floor(this.visibleImage.ActualWidth)) && (y < Math.Floor(this.visibleImage.ActualHeight)))
            {
                foreach (SpatialBehaviorMapping sbm in heightMappings[h])
                {
                    // Only refreshes the mapping's stored intensity and alpha; behaviors holding
                    // this mapping read them through GetValue and GetAlpha when Run is called.
                    sbm.MapBehavior(Convert.ToInt32(x), Convert.ToInt32(y));
                }
            }
            else
            {
                // Reached when the point lies past the rendered size; for example, a source 400
                // wide rendered 300 wide still samples at x = 350.
                if ((x >= 0) && (y >= 0) && (x < Math.Floor(this.visibleImage.Source.Width)) && (y < Math.Floor(this.visibleImage.Source.Height)))
                {
                    foreach (SpatialBehaviorMapping sbm in heightMappings[h])
                    {
                        sbm.MapBehavior(Convert.ToInt32(x), Convert.ToInt32(y));
                    }
                }
            }

            return heightBehaviors[h];
        }

        /// <summary>
        /// Same path as UpdateHeight over the friction lists; h must likewise have gone through
        /// AddHTP first.
        /// </summary>
        public List<HapticBehavior> UpdateFriction(HTP h)
        {
          
            double x, y;

            Point transformedPoint = h.EndPoint;
            transformedPoint = this.RenderTransform.Inverse.Transform(transformedPoint);

            x = transformedPoint.X - this.Margin.Left;
            y = transformedPoint.Y - this.Margin.Top;


            if ((x >= 0) && (y >= 0) && (x < Math.Floor(this.visibleImage.ActualWidth)) && (y < Math.Floor(this.visibleImage.ActualHeight)))
            {
                foreach (SpatialBehaviorMapping sbm in frictionMappings[h])
                {
                    sbm.MapBehavior(Convert.ToInt32(x), Convert.ToInt32(y));
                }
            }
            else
            {
                if ((x >= 0) && (y >= 0) && (x < Math.Floor(this.visibleImage.Source.Width)) && (y < Math.Floor(this.visibleImage.Source.Height)))
                {
                    foreach (SpatialBehaviorMapping sbm in frictionMappings[h])
                    {                        
                        sbm.MapBehavior(Convert.ToInt32(x), Convert.ToInt32(y));
                    }
                }
            }

            return frictionBehaviors[h];
        }
        public void AddHeightMapping(HapticBehavior heightBehavior, SpatialBehaviorMapping mapping)
        {
            int firstHaptor = 0;

            // Set before the loop so the first HTP's mapping list receives the caller's own
            // mapping.
            heightBehavior.mapping_clone = mapping;


            // An HTP added later never gets this behavior. The first HTP that Values yields keeps
            // the original object; every other one gets a Clone sharing its hashcode.
            foreach (HTP node in activeHTPs.Values)
            {
                if (firstHaptor == 0)
                {
                    heightBehaviors[node].Add(heightBehavior);
                    heightMappings[node].Add(heightBehavior.mapping_clone);

                }
                else
                {
                    // Clone runs before the next line reads mapping_clone: when the behavior has
                    // its own mapping, Clone points the original's mapping_clone at the copy's new
                    // mapping, so this HTP's list holds the mapping that only this clone reads.
                    heightBehaviors[node].Add(heightBehavior.Clone());
                    heightMappings[node].Add(heightBehavior.mapping_clone);

                }
                firstHaptor++;
            }

        }
        /// <summary>
        /// Works like AddHeightMapping over the friction lists, with the same rule of original
        /// first, clones after.
        /// </summary>
        public void AddFrictionMapping(HapticBehavior frictionBehavior, SpatialBehaviorMapping mapping)
        {

            int firstHaptor = 0;

            frictionBehavior.mapping_clone = mapping;



            foreach (HTP node in activeHTPs.Values)
            {

                if (firstHaptor == 0)
                {
                    frictionBehaviors[node].Add(frictionBehavior);
                    frictionMappings[node].Add(frictionBehavior.mapping_clone);

                }
                else
                {
                    // As in AddHeightMapping, Clone must run first so mapping_clone names the
                    // copy's own mapping.
                    frictionBehaviors[node].Add(frictionBehavior.Clone());
                    frictionMappings[node].Add(frictionBehavior.mapping_clone);

                }


                firstHaptor++;
            }
        }

        /// <summary>
        /// Removes, from every HTP's height list, the first behavior whose hashcode equals the
        /// given behavior's GetHashCode; clones copy the original's hashcode, so passing the
        /// original removes every copy.
        /// </summary>
        public void RemoveHeightMapping(HapticBehavior heightBehavior, SpatialBehaviorMapping mapping)
        {
            foreach (List<HapticBehavior> lhb in heightBehaviors.Values)
            {
                foreach (HapticBehavior _hb in lhb)
                {
                    if (heightBehavior.GetHashCode() == _hb.hashcode)
                    {
                        lhb.Remove(_hb);
                        // Leaving right after Remove is needed, since continuing a foreach over a
                        // List that just changed throws InvalidOperationException.
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Same matching as RemoveHeightMapping, applied to the friction lists.
        /// </summary>
        public void RemoveFrictionMapping(HapticBehavior frictionBehavior, SpatialBehaviorMapping mapping)
        {
            foreach (List<HapticBehavior> lhb in frictionBehaviors.Values)
            {
                foreach (HapticBehavior _hb in lhb)
                {
                    if (frictionBehavior.GetHashCode() == _hb.hashcode)
                    {
                        lhb.Remove(_hb);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one pixel of the shown image, converted to 4 bytes, B, G, R, A. If building the
        /// crop throws, opaque grey (100, 100, 100) comes back. If only the copy fails, the zero
        /// bytes give transparent black.
        /// </summary>
        public Color GetPixel(double x, double y)
        {
            // Rounded to the nearest whole pixel of the source bitmap; no transform or margin is
            // applied here.
            int mapX = Convert.ToInt32(x);
            int mapY = Convert.ToInt32(y);

            try
            {

                CroppedBitmap crop = new CroppedBitmap(new FormatConvertedBitmap(this.visibleImage.Source as BitmapSource, PixelFormats.Bgra32, null, 0), new System.Windows.Int32Rect(mapX, mapY, 1, 1));


                byte[] pixelvalues = new byte[4];
                try
                {
                    crop.CopyPixels(pixelvalues, 4, 0);
                }
                catch (Exception ex)
                {
                    //Do nothing
                }


                byte a = (byte)(pixelvalues[3]);
                byte r = (byte)(pixelvalues[2]);
                byte g = (byte)(pixelvalues[1]);
                byte b = (byte)(pixelvalues[0]);

                return Color.FromArgb(a, r, g, b);
            }
            catch (Exception e)
            {
               return Color.FromArgb(255, 100, 100, 100);
            }
            
        }   

        /// <summary>
        /// An HTP whose ID is already known is ignored. An HTP that comes back keeps its lists.
        /// </summary>
        public void AddHTP(HTP h)
        {
            if (!activeHTPs.ContainsKey(h.ID))
            {
                activeHTPs.Add(h.ID, h);
                if (!heightBehaviors.ContainsKey(h))
                {
                    heightBehaviors.Add(h, new List<HapticBehavior>());
                    heightMappings.Add(h, new List<SpatialBehaviorMapping>());
                    frictionMappings.Add(h, new List<SpatialBehaviorMapping>());
                    frictionBehaviors.Add(h, new List<HapticBehavior>());
                }
            }

        }

        /// <summary>
        /// Only the active set changes, so the HTP gets no later mappings while its lists wait for
        /// a later AddHTP.
        /// </summary>
        public void RemoveHTP(HTP h)
        {
            activeHTPs.Remove(h.ID);
        }
    }
}

// Stand-in for the Bing Maps WPF control (not served here): a plain map area that holds its
// pins and layers and keeps Center, ZoomLevel and Heading. It draws no tiles.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    /// <summary>
    /// The map area; its children (Pushpin, MapLayer) are laid over it.
    /// </summary>
    public class Map : Grid
    {
        public Map()
        {
            Background = Brushes.LightGray;
        }

        public Location Center { get; set; }

        public double ZoomLevel { get; set; }

        public double Heading { get; set; }
    }

    public class MapLayer : Grid
    {
    }

    /// <summary>
    /// A red dot in the middle of the map, where the map's Center is.
    /// </summary>
    public class Pushpin : ContentControl
    {
        public Pushpin()
        {
            Content = new Ellipse { Width = 12, Height = 12, Fill = Brushes.Red };
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
        }

        public Location Location { get; set; }

        public double Heading { get; set; }
    }
}

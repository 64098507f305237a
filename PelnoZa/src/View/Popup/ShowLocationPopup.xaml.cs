/*
 * Window that centres a map on the given latitude and longitude strings at zoom level 17 and
 * places a pin at the same point.
 */
using System.Windows;

namespace PelnoZa.View.Popup
{
    public partial class ShowLocationPopup : Window
    {
        private string lat;
        private string lng;
        private bool type;

        public ShowLocationPopup(string lat, string lng, bool type)
        {
            InitializeComponent();
            this.lat = lat;
            this.lng = lng;
            this.type = type;
            this.InitMap();
        }

        public ShowLocationPopup(string searchText)
        {
            InitializeComponent();
        }

        private void InitMap()
        {
            // double.Parse uses the current culture and throws FormatException if lat or lng is
            // not a number in that format.
            this.myMap.Center = new Microsoft.Maps.MapControl.WPF.Location(double.Parse(this.lat), double.Parse(this.lng));
            this.myMap.ZoomLevel = 17;
            this.myPin.Location = new Microsoft.Maps.MapControl.WPF.Location(double.Parse(this.lat), double.Parse(this.lng));
            // The pin takes the map's current heading.
            this.myPin.Heading = this.myMap.Heading;
        }
    }
}

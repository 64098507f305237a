/*
 * Opens a window whose browser control is given inline HTML that loads an externally hosted
 * postcode-search script and immediately opens its search widget.
 */
using System.Windows;

namespace PelnoZa.View.Popup
{
    public partial class SearchPostNumberPopup : Window
    {
        public SearchPostNumberPopup()
        {
            InitializeComponent();
            Post.NavigateToString("<html><body><script src=\"http://dmaps.daum.net/map_js_init/postcode.v2.js\"></script><script>new daum.Postcode({ oncomplete: function(data) { }}).open();</script></body></html>");
        }
    }
}

/*
 * User control that edits one order line for a given agency product and hands it to subscribers of
 * OnOrderDetailCreated. Init copies the product's category, code, name and price into the current
 * OrderDetailVO with status WAIT, quantity 1, and ironing and quick clean set to N, then binds it
 * to OrderItemGrid. On each add the current object is passed to the event and replaced by a fresh
 * one, and the picked colour carries over to the new line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.VO;
using DevExpress.Xpf.Core;
using PelnoZa.View.ViewModel;
using System.Windows.Media;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// ProductItemControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductItemControl : UserControl
    {
        /// <summary>
        /// Signature of the event that receives each finished order line.
        /// </summary>
        public delegate void AddOrderDetailDelegate(OrderDetailVO orderDetail);

        public event AddOrderDetailDelegate OnOrderDetailCreated;

        private AgencyProductVO agencyProduct;
        /// <summary>
        /// The detail object being edited; each add hands it out and starts a fresh one.
        /// </summary>
        protected OrderDetailVO orderDetail = new OrderDetailVO();

        public ProductItemControl(AgencyProductVO vo)
        {
            this.InitializeComponent();

            this.agencyProduct = vo;
            this.Init();
        }

        private void Init()
        {
            this.orderDetail.ctgryCode = this.agencyProduct.ctgryCode;
            this.orderDetail.ctgryNm = this.agencyProduct.ctgryNm;
            // prdCode is stored in its string form.
            this.orderDetail.prdCode = "" + this.agencyProduct.prdCode;
            this.orderDetail.prdNm = this.agencyProduct.prdNm;
            this.orderDetail.prdPc = this.agencyProduct.prdPc;
            this.orderDetail.prdSttus = "WAIT";
            this.orderDetail.prdQy = 1;
            this.orderDetail.ironing = "N";
            this.orderDetail.quickClean = "N";
            
            // Rebinding here makes the grid edit whichever object is current after each add.
            this.OrderItemGrid.DataContext = this.orderDetail;
        }

        private void AddOrderButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnOrderDetailCreated != null)
            {
                // Subscribers get the object itself, not a copy, so it must be handed out before
                // the replacement below.
                this.OnOrderDetailCreated(this.orderDetail);
            }
            this.orderDetail = new OrderDetailVO();
            this.Init();
            // Init leaves prdColor unset, so the picker's current colour is copied again to keep
            // the same colour for the next line.
            if (this.ItemColorPicker.SelectedColor.HasValue)
            {
                this.orderDetail.prdColor = this.ItemColorPicker.SelectedColor.Value.ToString();
            }
        }

        /// <summary>
        /// Keeps prdColor in step with the picker as the colour's string form. For example, opaque
        /// red is stored as #FFFF0000.
        /// </summary>
        private void ItemColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Nullable<System.Windows.Media.Color>> e)
        {
            // A cleared picker gives a null value here.
            if (!this.ItemColorPicker.SelectedColor.HasValue)
            {
                this.orderDetail.prdColor = null;
                return;
            }
            System.Windows.Media.Color color = this.ItemColorPicker.SelectedColor.Value;
            this.orderDetail.prdColor = color.ToString();
        }

        private void ShowOptionGridButton_Click(object sender, RoutedEventArgs e)
        {
            this.OptionGrid.Visibility = System.Windows.Visibility.Visible;
            // With the options shown the item row is 100 high. Hiding them sets it back to 40.
            this.OrderItemGrid.Height = 100;
        }

        private void HideOptionGridButton_Click(object sender, RoutedEventArgs e)
        {
            this.OptionGrid.Visibility = System.Windows.Visibility.Collapsed;
            this.OrderItemGrid.Height = 40;
        }
    }
}

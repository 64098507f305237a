/*
 * Builds a one-field editor whose meaning depends on the update type, then applies the typed value
 * to the caller's product before saving it. If the save fails, both the old name and the old price
 * are put back.
 */
using System;
using System.Windows;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Renames a shop product or changes its price, and saves it through ProductManager. The
    /// product passed in shows the new value only when the save succeeds.
    /// </summary>
    public partial class SetAgencyProductPopup : Window
    {
        private AgencyProductVO product;
        private ProductManager.ProductUpdateType type;

        /// <summary>
        /// NAME edits prdNm; any other ProductUpdateType value edits the price.
        /// </summary>
        public SetAgencyProductPopup(AgencyProductVO product, ProductManager.ProductUpdateType type)
        {
            InitializeComponent();
            this.product = product;
            this.type = type;

            if (type == ProductManager.ProductUpdateType.NAME)
            {
                this.Title = "품목명 변경";
                ValueText.Watermark = "품목명";
                ValueText.Text = product.prdNm;
            }
            else
            {
                this.Title = "가격 변경";
                ValueText.Watermark = "가격";
                // prdPc is nullable, so a product without a price shows an empty box.
                ValueText.Text = product.prdPc.ToString();
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Blank input does nothing and the window stays open, without any message.
            if (string.IsNullOrWhiteSpace(ValueText.Text))
            {
                return;
            }

            // UpdateProduct receives the caller's own object, so the old values are kept here for
            // the rollback below.
            string oldName = product.prdNm;
            int? oldPrice = product.prdPc;

            if (type == ProductManager.ProductUpdateType.NAME)
            {
                product.prdNm = ValueText.Text;
            }
            else
            {
                int price;
                // Input such as "1,000" or a number beyond Int32 range fails here, and the product
                // is left unchanged.
                if (!Int32.TryParse(ValueText.Text, out price))
                {
                    MessageBox.Show("가격은 숫자만 입력 하세요");
                    return;
                }
                product.prdPc = price;
            }

            if (ProductManager.Instance.UpdateProduct(product))
            {
                MessageBox.Show("수정 성공");
                this.DialogResult = true;
            }
            else
            {
                product.prdNm = oldName;
                product.prdPc = oldPrice;
                MessageBox.Show("수정 실패");
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}

/*
 * A 128-by-64 point drawing surface: callers add points with AddSignXY and clear them with Clear,
 * and each change invalidates the control so OnPaint redraws the stored points as black squares on
 * white. SaveTo1BitBitmap packs the same points into a one-bit-per-pixel grid and writes it after
 * a fixed 62-byte header. The point list is the only state the drawing and saving paths share.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuadeRa
{
    public partial class Sign : UserControl
    {
        public Sign()
        {
            InitializeComponent();
            m_listXYs = new List<int[]>();
        }

        /// <summary>
        /// Each entry is a two-element array holding x then y, in 128-by-64 grid units rather than
        /// pixels.
        /// </summary>
        private List<int[]> m_listXYs;

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(this.Size.Width, this.Size.Height);
            Graphics g = Graphics.FromImage(bitmap);

            SolidBrush brush = new SolidBrush(Color.White);
            g.FillRectangle(brush, 0, 0, this.Size.Width, this.Size.Height);
            brush.Dispose();

            // Scale from grid units to pixels, rounded to nearest: width 256 gives 2.5 and so 2;
            // width 128 gives 1.5 and so 1; a width under 64 gives 0 and the points vanish.
            int mul = (int)((double)this.Size.Width / 128.0 + 0.5);

            brush = new SolidBrush(Color.Black);
            foreach (int[] xy in m_listXYs)
            {
                // Each point becomes a square two scale units wide, so neighbouring points overlap
                // into a continuous stroke.
                g.FillRectangle(brush, xy[0] * mul, xy[1] * mul, mul * 2, mul * 2);
            }
            brush.Dispose();

            // The whole frame is built off-screen, white fill included, and copied in one call.
            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmap.Dispose();
            g.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint already fills the full control area with white.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        public void AddSignXY(int x, int y)
        {
            m_listXYs.Add(new int[] { x, y });
            this.Invalidate();
        }

        public void Clear()
        {
            m_listXYs.Clear();
            this.Invalidate();
        }

        public void SaveTo1BitBitmap(string filepath)
        {
            // One byte holds eight horizontal pixels: 16 bytes cover 128 columns, over 64 rows;
            // 0xff means every pixel is white.
            byte[,] b8s = new byte[16, 64];
            for (int y = 0; y < 64; ++y)
            {
                for (int x = 0; x < 16; ++x)
                {
                    b8s[x, y] = 0xff;
                }
            }

            foreach (int[] xy in m_listXYs)
            {
                int x = xy[0] / 8;
                // Rows are stored bottom-up, so grid row 0 lands in the last stored row.
                int y = 63 - xy[1];
                // Case k clears bit 7 - k, so the leftmost of the eight pixels is the most
                // significant bit; e.g. x = 10 gives byte 1 and mask 0xdf. An x outside 0..127 or
                // a y outside 0..63 throws IndexOutOfRangeException.
                switch (xy[0] % 8)
                {
                    case 0:
                        b8s[x, y] &= 0x7f;
                        break;
                    case 1:
                        b8s[x, y] &= 0xbf;
                        break;
                    case 2:
                        b8s[x, y] &= 0xdf;
                        break;
                    case 3:
                        b8s[x, y] &= 0xef;
                        break;
                    case 4:
                        b8s[x, y] &= 0xf7;
                        break;
                    case 5:
                        b8s[x, y] &= 0xfb;
                        break;
                    case 6:
                        b8s[x, y] &= 0xfd;
                        break;
                    case 7:
                        b8s[x, y] &= 0xfe;
                        break;
                }
            }

            // 62 header bytes plus 16 * 64 = 1024 pixel bytes gives 1086.
            byte[] saveb = new byte[1086];

            saveb[0] = 0x42;
            saveb[1] = 0x4d;
            saveb[2] = 0x3e;
            saveb[3] = 0x04;
            saveb[4] = 0x00;
            saveb[5] = 0x00;
            saveb[6] = 0x00;
            saveb[7] = 0x00;
            saveb[8] = 0x00;
            saveb[9] = 0x00;
            saveb[10] = 0x3e;
            saveb[11] = 0x00;
            saveb[12] = 0x00;
            saveb[13] = 0x00;
            saveb[14] = 0x28;
            saveb[15] = 0x00;
            saveb[16] = 0x00;
            saveb[17] = 0x00;
            saveb[18] = 0x80;
            saveb[19] = 0x00;
            saveb[20] = 0x00;
            saveb[21] = 0x00;
            saveb[22] = 0x40;
            saveb[23] = 0x00;
            saveb[24] = 0x00;
            saveb[25] = 0x00;
            saveb[26] = 0x01;
            saveb[27] = 0x00;
            saveb[28] = 0x01;
            saveb[29] = 0x00;
            saveb[30] = 0x00;
            saveb[31] = 0x00;
            saveb[32] = 0x00;
            saveb[33] = 0x00;
            saveb[34] = 0x00;
            saveb[35] = 0x04;
            saveb[36] = 0x00;
            saveb[37] = 0x00;
            saveb[38] = 0x00;
            saveb[39] = 0x00;
            saveb[40] = 0x00;
            saveb[41] = 0x00;
            saveb[42] = 0x00;
            saveb[43] = 0x00;
            saveb[44] = 0x00;
            saveb[45] = 0x00;
            saveb[46] = 0x00;
            saveb[47] = 0x00;
            saveb[48] = 0x00;
            saveb[49] = 0x00;
            saveb[50] = 0x00;
            saveb[51] = 0x00;
            saveb[52] = 0x00;
            saveb[53] = 0x00;
            saveb[54] = 0x00;
            saveb[55] = 0x00;
            saveb[56] = 0x00;
            saveb[57] = 0x00;
            saveb[58] = 0xff;
            saveb[59] = 0xff;
            saveb[60] = 0xff;
            saveb[61] = 0x00;
            // Pixel data starts right after the header, row by row in the flipped order set above.
            int n = 62;
            for (int y = 0; y < 64; ++y)
            {
                for (int x = 0; x < 16; ++x)
                {
                    saveb[n++] = b8s[x, y];
                }
            }

            // File.Create overwrites any existing file at this path.
            System.IO.FileStream fs = System.IO.File.Create(filepath);
            fs.Write(saveb, 0, saveb.Length);
            fs.Close();
        }
    }
}

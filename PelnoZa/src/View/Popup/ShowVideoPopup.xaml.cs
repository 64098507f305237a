/*
 * Plays two videos for one order side by side: the first from the order's userPhoto1 address and
 * the second from userPhoto2. Each video has its own play, pause and stop buttons and sliders for
 * volume, speed and position. Handlers ending in 1 drive OrderMovie and those ending in 2 drive
 * PayMovie, and the two sets mirror each other. When a video opens, its timeline slider is sized
 * to the video length in milliseconds. OK closes the window with a true dialog result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Microsoft.Win32;
using PelnoZa.VO;
using PelnoZa.Management;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// ShowVideoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ShowVideoPopup : Window
    {
        OrderOrderDetailsVO order;
        public ShowVideoPopup(OrderOrderDetailsVO order)
        {
            InitializeComponent();
            this.order = order;

            // A blank address leaves that player without a source. Any other value must be an
            // absolute URI, or the Uri constructor throws.
            if (!string.IsNullOrWhiteSpace(order.userPhoto1))
                OrderMovie.Source = new Uri(order.userPhoto1);

            if (!string.IsNullOrWhiteSpace(order.userPhoto2))
                PayMovie.Source = new Uri(order.userPhoto2);

        }


        /// <summary>
        /// 확인버튼을 클릭한 경우. 
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ChangeMediaVolume1(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            OrderMovie.Volume = (double)volumeSlider1.Value;
        }

        private void ChangeMediaSpeedRatio1(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            OrderMovie.SpeedRatio = (double)speedRatioSlider1.Value;
        }

        private void Element_MediaOpened1(object sender, EventArgs e)
        {
            // The slider works in milliseconds, so a two-minute video gives a maximum of 120000.
            // NaturalDuration has a TimeSpan only once the media is open, which is why this runs
            // on MediaOpened.
            timelineSlider1.Maximum = OrderMovie.NaturalDuration.TimeSpan.TotalMilliseconds;
        }

        private void Element_MediaEnded1(object sender, EventArgs e)
        {
            // Stop rewinds to the start, so the next Play begins from the beginning.
            OrderMovie.Stop();
        }

        private void SeekToMediaPosition1(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            // The cast truncates, so a slider value of 1500.7 seeks to 1500 ms, that is 1.5 s.
            int SliderValue = (int)timelineSlider1.Value;
            // Create a TimeSpan with milliseconds equal to the slider value.
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, SliderValue);
            OrderMovie.Position = ts;
        }

        private void MediaTimeChanged1(object sender, EventArgs e)
        {
            // Keeps the slider following playback, in the same millisecond unit that the seek
            // handler uses.
            timelineSlider1.Value = OrderMovie.Position.TotalMilliseconds;
        }

        void InitializePropertyValues1()
        {
            // Copies the current slider settings into the player, so values chosen before playback
            // take effect.
            OrderMovie.Volume = (double)volumeSlider1.Value;
            OrderMovie.SpeedRatio = (double)speedRatioSlider1.Value;
        }

        
        private void ChangeMediaVolume2(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            PayMovie.Volume = (double)volumeSlider2.Value;
        }

        private void ChangeMediaSpeedRatio2(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            PayMovie.SpeedRatio = (double)speedRatioSlider2.Value;
        }

        private void Element_MediaOpened2(object sender, EventArgs e)
        {
            // Uses the same millisecond sizing as the first video.
            timelineSlider2.Maximum = PayMovie.NaturalDuration.TimeSpan.TotalMilliseconds;
        }

        private void Element_MediaEnded2(object sender, EventArgs e)
        {
            PayMovie.Stop();
        }

        private void SeekToMediaPosition2(object sender, RoutedPropertyChangedEventArgs<double> args)
        {
            int SliderValue = (int)timelineSlider2.Value;
            // Create a TimeSpan with milliseconds equal to the slider value.
            TimeSpan ts = new TimeSpan(0, 0, 0, 0, SliderValue);
            PayMovie.Position = ts;
        }

        void InitializePropertyValues2()
        {
            PayMovie.Volume = (double)volumeSlider2.Value;
            PayMovie.SpeedRatio = (double)speedRatioSlider2.Value;
        }

        private void StopVideo1Button_Click(object sender, RoutedEventArgs e)
        {
            OrderMovie.Stop();
        }

        private void PlayVideo1Button_Click(object sender, RoutedEventArgs e)
        {
            // The slider values are reapplied on every Play, so volume and speed match the sliders
            // each time playback starts.
            OrderMovie.Play();
            InitializePropertyValues1();
        }

        private void PauseVideo1Button_Click(object sender, RoutedEventArgs e)
        {
            OrderMovie.Pause();
        }
        

        private void StopVideo2Button_Click(object sender, RoutedEventArgs e)
        {
            PayMovie.Stop();
        }

        private void PlayVideo2Button_Click(object sender, RoutedEventArgs e)
        {
            PayMovie.Play();
            InitializePropertyValues2();
        }

        private void PauseVideo2Button_Click(object sender, RoutedEventArgs e)
        {
            PayMovie.Pause();
        }
        
    }
}

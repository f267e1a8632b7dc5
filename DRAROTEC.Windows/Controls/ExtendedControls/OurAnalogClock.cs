/*
 * Builds the dial once in a 100×100 canvas inside a Viewbox, then turns the three hands each
 * second by changing the angles of their RotateTransforms. Loading starts the timer and unloading
 * stops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace DRAROTEC.Windows.Controls.ExtendedControls
{
    /// <summary>
    /// An analog clock (dial, hour, minute and second hands) that scales to its size. It runs from
    /// when it is loaded; TimerStop freezes it and TimerStart sets it to the time and runs it again.
    /// </summary>
    public class OurAnalogClock : UserControl
    {
        private readonly DispatcherTimer m_Timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// Each hand rotates about the dial's centre (50, 50).
        /// </summary>
        private readonly RotateTransform m_rtOre = new RotateTransform(0, 50, 50);
        private readonly RotateTransform m_rtMin = new RotateTransform(0, 50, 50);
        private readonly RotateTransform m_rtSec = new RotateTransform(0, 50, 50);

        public OurAnalogClock()
        {
            Canvas quadrante = new Canvas { Width = 100, Height = 100 };
            quadrante.Children.Add(new Ellipse { Width = 100, Height = 100, Stroke = Brushes.Black, StrokeThickness = 3, Fill = Brushes.White });
            for (int i = 0; i < 12; i++)
            {
                // Twelve ticks 30° apart; those at 12, 3, 6 and 9 (i % 3 == 0) reach 14 instead of
                // 9, so they are longer.
                quadrante.Children.Add(new Line { X1 = 50, Y1 = 4, X2 = 50, Y2 = i % 3 == 0 ? 14 : 9, Stroke = Brushes.Black, StrokeThickness = 2, RenderTransform = new RotateTransform(i * 30, 50, 50) });
            }
            quadrante.Children.Add(Lancetta(28, 5, Brushes.Black, m_rtOre));
            quadrante.Children.Add(Lancetta(12, 3, Brushes.Black, m_rtMin));
            quadrante.Children.Add(Lancetta(8, 1, Brushes.Red, m_rtSec));
            quadrante.Children.Add(new Ellipse { Width = 6, Height = 6, Fill = Brushes.Black, Margin = new Thickness(47, 47, 0, 0) });
            Content = new Viewbox { Child = quadrante };

            m_Timer.Tick += (s, e) => Aggiorna();
            Loaded += (s, e) => TimerStart();
            Unloaded += (s, e) => TimerStop();
        }

        private static Line Lancetta(double dPunta, double dSpessore, Brush colore, RotateTransform rt)
        {
            // A hand runs from y 56, just past the centre, to dPunta; a smaller dPunta is nearer
            // the rim.
            return new Line { X1 = 50, Y1 = 56, X2 = 50, Y2 = dPunta, Stroke = colore, StrokeThickness = dSpessore, StrokeStartLineCap = PenLineCap.Round, StrokeEndLineCap = PenLineCap.Round, RenderTransform = rt };
        }

        private void Aggiorna()
        {
            DateTime now = DateTime.Now;
            // Minute and hour hands also creep: at 3:30:00 the hour angle is 90 + 15 = 105° and
            // the minute angle 180°.
            m_rtSec.Angle = now.Second * 6;
            m_rtMin.Angle = now.Minute * 6 + now.Second * 0.1;
            m_rtOre.Angle = (now.Hour % 12) * 30 + now.Minute * 0.5;
        }

        public void TimerStart()
        {
            // Sets the hands at once, without waiting a second for the first tick.
            Aggiorna();
            m_Timer.Start();
        }

        public void TimerStop()
        {
            m_Timer.Stop();
        }
    }
}

/*
 * Drives a busy spinner that runs while the control is visible. A visibility change calls Start or
 * Stop. Start shows the wait cursor and arms one DispatcherTimer for StartupDelay milliseconds.
 * Its first tick switches the same timer to rotation steps and restores the cursor. On load, the
 * canvas places nine dots on a circle. The cursor fields are shared by Start, the first tick and
 * Stop, so the earlier cursor is put back once per start.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Views
{
    public sealed partial class OpenIndicatorView
    {
        /// <summary>
        /// One timer serves both phases. Only its Tick handler and Interval are swapped between
        /// them.
        /// </summary>
        private readonly DispatcherTimer _dispatcherTimer;
        private Cursor _oldCursor;
        /// <summary>
        /// Both the first tick and Stop call ResetCursor. This flag lets only the first of those
        /// calls restore the saved cursor.
        /// </summary>
        private bool _isCursorReset;

        public OpenIndicatorView()
        {
            InitializeComponent();
            _dispatcherTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher);
        }

        public static readonly DependencyProperty StartupDelayProperty =
            DependencyProperty.Register("StartupDelay", typeof(int), typeof(OpenIndicatorView), new PropertyMetadata(100));

        public static readonly DependencyProperty RotationsPerMinuteProperty =
            DependencyProperty.Register("RotationsPerMinute", typeof(double), typeof(OpenIndicatorView), new PropertyMetadata(60.0));

        public int StartupDelay
        {
            get { return (int)GetValue(StartupDelayProperty); }
            set { SetValue(StartupDelayProperty, value); }
        }

        public double RotationsPerMinute
        {
            get { return (double)GetValue(RotationsPerMinuteProperty); }
            set { SetValue(RotationsPerMinuteProperty, value); }
        }

        private void Start()
        {
            HandleCursor();
            // With the default of 100, the wait cursor shows for 100 ms before rotation begins.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, StartupDelay);
            _dispatcherTimer.Tick += DispatcherTimerOnTick;
            _dispatcherTimer.Start();
        }

        private void DispatcherTimerOnTick(object sender, EventArgs eventArgs)
        {
            _dispatcherTimer.Stop();
            // The delay handler is detached before the rotation handler is attached, so it fires
            // only once.
            _dispatcherTimer.Tick -= DispatcherTimerOnTick;
            // Each tick turns the spinner 36°, so 10 ticks make one turn. With the default of 60
            // turns per minute, 6000/60 = 100 ms per tick, which gives one turn per second.
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, (int)(6000.0 / RotationsPerMinute));
            _dispatcherTimer.Tick += RotateTransformTimerTick;
            _dispatcherTimer.Start();
            ResetCursor();
        }

        private void Stop()
        {
            _dispatcherTimer.Stop();
            // Both handlers are removed because Stop can come in either phase. Removing a handler
            // that is not attached does nothing.
            _dispatcherTimer.Tick -= DispatcherTimerOnTick;
            _dispatcherTimer.Tick -= RotateTransformTimerTick;
            ResetCursor();
        }

        private void RotateTransformTimerTick(object sender, EventArgs eventArgs)
        {
            // The modulo keeps the angle in [0, 360). For example, 324 + 36 becomes 0.
            rotateTransform.Angle = (rotateTransform.Angle + 36.0) % 360;
        }

        private static void SetCircleAnimationSteps(Ellipse ellipse, double step)
        {
            // This places the dot on a radius-50 circle centred at (50, 50), with steps 36° apart.
            // Step 0 gives angle π: sin is 0 and cos is −1, so Left is 50 and Top is 0. Step 5
            // gives 2π, so Left is 50 and Top is 100.
            ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(Math.PI * (0.2 * step + 1)) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(Math.PI * (0.2 * step + 1)) * 50);
        }

        private void VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // In the designer, no timer starts and the cursor is left alone.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }

        private void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            // Steps 0 to 8 fill nine of the ten 36° positions, and position 9 stays empty.
            SetCircleAnimationSteps(Dot1, 0.0);
            SetCircleAnimationSteps(Dot2, 1.0);
            SetCircleAnimationSteps(Dot3, 2.0);
            SetCircleAnimationSteps(Dot4, 3.0);
            SetCircleAnimationSteps(Dot5, 4.0);
            SetCircleAnimationSteps(Dot6, 5.0);
            SetCircleAnimationSteps(Dot7, 6.0);
            SetCircleAnimationSteps(Dot8, 7.0);
            SetCircleAnimationSteps(Dot9, 8.0);
        }

        private void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloading stops the timer and restores the cursor even if visibility never changed.
            Stop();
        }

        private void HandleCursor()
        {
            // The previous override is saved so that ResetCursor can put it back.
            _oldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            _isCursorReset = false;
        }

        private void ResetCursor()
        {
            if (_isCursorReset == false)
            {
                Mouse.OverrideCursor = _oldCursor;
                _isCursorReset = true;
            }
        }
    }
}

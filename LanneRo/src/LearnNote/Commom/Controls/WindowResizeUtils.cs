using System;
using System.Windows;
using System.Windows.Input;

namespace LearnNote.Commom.Controls
{
    public class WindowResizeUtils
    {
        /// <summary>
        /// Dragging the handle with the left button makes the window's bottom-right corner follow
        /// the mouse; on release an IWindowResize window is told through OnWindowResized.
        /// </summary>
        public static void InitializeResize(Window window, FrameworkElement handle)
        {
            handle.MouseLeftButtonDown += (sender, e) =>
            {
                handle.CaptureMouse();
                e.Handled = true;
            };
            handle.MouseMove += (sender, e) =>
            {
                if (!handle.IsMouseCaptured)
                {
                    return;
                }
                Point point = e.GetPosition(window);
                window.Width = Math.Max(handle.ActualWidth, point.X);
                window.Height = Math.Max(handle.ActualHeight, point.Y);
            };
            handle.MouseLeftButtonUp += (sender, e) =>
            {
                if (!handle.IsMouseCaptured)
                {
                    return;
                }
                handle.ReleaseMouseCapture();
                (window as IWindowResize)?.OnWindowResized();
            };
        }
    }
}

/*
 * Converts window positions and sizes between WPF device-independent units and the pixel
 * coordinates of System.Windows.Forms.Screen. It keeps a window inside the working area of the
 * screen containing a given point. Every public method recomputes the scale ratio from the primary
 * screen. The private top and left helpers work in pixels. GetDisplayLocation and GetDisplaySize
 * divide by the ratio to return WPF units, while GetRealLocation and GetNextRealLocation return
 * pixels.
 */
using System;
using System.Windows;
using Point = System.Drawing.Point;
using Screen = System.Windows.Forms.Screen;

namespace Library.Wpf.Helpers;

public static class LocationHelper
{
    /// <summary>
    /// Takes a saved pixel position and picks the screen containing it. It clamps top and left
    /// using the offsets, then divides by the ratio for WPF use.
    /// </summary>
    public static (double realTop, double realLeft) GetDisplayLocation(
        int realTop,
        int realLeft,
        double windowHeight,
        double windowWidth,
        int topOffset,
        int bottomOffset,
        int leftOffset,
        int rightOffset)
    {
        double ratio = GetRatio();

        Screen screen = Screen.FromPoint(new Point(realLeft, realTop));
        return (GetRealTopLocation(windowHeight, screen, ratio, realTop, topOffset, bottomOffset) / ratio,
            GetRealLeftLocation(windowWidth, screen, ratio, realLeft, leftOffset, rightOffset) / ratio);
    }

    private static double GetRealTopLocation(
        double windowHeight,
        Screen screen,
        double ratio,
        int realTop,
        int topOffset,
        int bottomOffset)
    {
        // Example: height 400 at ratio 1.5 plus bottomOffset 20 gives 620. In a working area from
        // 0 to 1040 with topOffset 10, a realTop of 500 overflows (1120 > 1040) and becomes 10. A
        // window taller than the area minus both offsets is pinned to the area top without offset.
        double roundTop = windowHeight * ratio + bottomOffset;
        if (roundTop + topOffset > screen.WorkingArea.Height)
        {
            return screen.WorkingArea.Top;
        }

        return realTop - topOffset < screen.WorkingArea.Top || realTop + roundTop > screen.WorkingArea.Bottom
            ? screen.WorkingArea.Top + topOffset
            : realTop;
    }

    private static double GetRealLeftLocation(
        double windowWidth,
        Screen screen,
        double ratio,
        int realLeft,
        int leftOffset,
        int rightOffset)
    {
        double rightBottom = windowWidth * ratio + rightOffset;
        if (rightBottom + leftOffset > screen.WorkingArea.Width)
        {
            return screen.WorkingArea.Left;
        }

        return realLeft - leftOffset < screen.WorkingArea.Left || realLeft + rightBottom > screen.WorkingArea.Right
            ? screen.WorkingArea.Left + leftOffset
            : realLeft;
    }

    public static (int width, int height) GetDisplaySize(
        int realTop,
        int realLeft,
        int width,
        int height)
    {
        double ratio = GetRatio();

        Screen screen = Screen.FromPoint(new Point(realLeft, realTop));
        // Caps each dimension at the working area converted to WPF units, truncated to int.
        return (Math.Min(width, (int)(screen.WorkingArea.Width / ratio)),
            Math.Min(height, (int)(screen.WorkingArea.Height / ratio)));
    }

    public static (int realTop, int realLeft) GetRealLocation(
        double displayTop,
        double displayLeft)
    {
        double ratio = GetRatio();

        return ((int)(displayTop * ratio), (int)(displayLeft * ratio));
    }

    /// <summary>
    /// Computes a pixel position shifted by topOffset and leftOffset from the given WPF position.
    /// When the shifted window would overflow, it restarts at the working-area edge plus the
    /// offset.
    /// </summary>
    public static (int nextTop, int nextLeft) GetNextRealLocation(
        double displayTop,
        double displayLeft,
        double windowHeight,
        double windowWidth,
        int topOffset,
        int bottomOffset,
        int leftOffset,
        int rightOffset)
    {
        double ratio = GetRatio();

        Screen screen = Screen.FromPoint(new Point((int)(displayLeft * ratio), (int)(displayTop * ratio)));
        return ((int)GetNextRealTopLocation(windowHeight, screen, ratio, displayTop, topOffset, bottomOffset),
            (int)GetNextRealLeftLocation(windowWidth, screen, ratio, displayLeft, leftOffset, rightOffset));
    }

    private static double GetNextRealTopLocation(
        double windowHeight,
        Screen screen,
        double ratio,
        double displayTop,
        int topOffset,
        int bottomOffset)
    {
        double roundTop = windowHeight * ratio + topOffset + bottomOffset;
        if (roundTop > screen.WorkingArea.Height)
        {
            return screen.WorkingArea.Top;
        }

        double nextRealTop = displayTop * ratio;
        if (nextRealTop + roundTop > screen.WorkingArea.Bottom)
        {
            return screen.WorkingArea.Top + topOffset;
        }

        return nextRealTop + topOffset;
    }

    private static double GetNextRealLeftLocation(
        double windowWidth,
        Screen screen,
        double ratio,
        double displayLeft,
        int leftOffset,
        int rightOffset)
    {
        double rightBottom = windowWidth * ratio + leftOffset + rightOffset;
        if (rightBottom > screen.WorkingArea.Width)
        {
            return screen.WorkingArea.Left;
        }

        double nextRealLeft = displayLeft * ratio;
        if (nextRealLeft + rightBottom > screen.WorkingArea.Right)
        {
            return screen.WorkingArea.Left + leftOffset;
        }

        return nextRealLeft + leftOffset;
    }

    private static double GetRatio()
    {
        // Takes the larger of the width and height quotients; for example, a 1920-pixel working
        // width over a SystemParameters width of 1280 gives 1.5.
        return Math.Max(Screen.PrimaryScreen.WorkingArea.Width / SystemParameters.PrimaryScreenWidth,
            Screen.PrimaryScreen.WorkingArea.Height / SystemParameters.PrimaryScreenHeight);
    }
}

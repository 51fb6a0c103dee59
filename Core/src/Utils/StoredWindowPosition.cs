/*
 * Holds a window's placement, a maximized flag plus an integer rectangle, in a form that
 * application settings serialize as XML, and writes it back onto a WPF window. The constructors
 * capture the placement from a live window, build a centred one for a screen, or re-centre a new
 * size on an existing placement. Every constructor assigns through the Position setter, which
 * keeps any non-empty rectangle inside the working area of the screen it falls on. ApplyToWindow
 * and ApplyPosition write the stored state back and leave the window's bounds alone when the
 * rectangle is empty.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Configuration;
using System.Windows.Forms;

namespace Core.Utils
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public sealed class StoredWindowPosition
    {
        public StoredWindowPosition()
        {
            this.Maximized = false;
            this.Position = new Rectangle();
        }

        public StoredWindowPosition(System.Windows.Window source)
        {
            this.Maximized = (source.WindowState == WindowState.Maximized);
            // WPF coordinates are doubles and are truncated toward zero here.
            this.Position = new Rectangle((int)source.Left, (int)source.Top, (int)source.Width, (int)source.Height);
        }

        public StoredWindowPosition(Screen screen, int percentOfScreen, bool maximized)
        {
            this.Maximized = maximized;
            // Integer arithmetic: a 1920×1040 working area at 0,0 with 50 percent gives a 960×520
            // rectangle at 480,260.
            var width = screen.WorkingArea.Width * percentOfScreen / 100;
            var height = screen.WorkingArea.Height * percentOfScreen / 100;
            this.Position = new Rectangle(screen.WorkingArea.Left + (screen.WorkingArea.Width - width) / 2,
                                          screen.WorkingArea.Top + (screen.WorkingArea.Height - height) / 2,
                                          width, height);
        }

        public Screen Screen
        {
            get
            {
                return Screen.FromRectangle(this._position);
            }
        }

        public StoredWindowPosition(Screen screen, int width, int height, bool maximized)
        {
            this.Maximized = maximized;
            this.Position = new Rectangle(screen.WorkingArea.Left + (screen.WorkingArea.Width - width) / 2,
                                          screen.WorkingArea.Top + (screen.WorkingArea.Height - height) / 2,
                                          width, height);
        }

        public StoredWindowPosition(StoredWindowPosition source, int width, int height)
        {
            if (source.Position.IsEmpty) throw new ArgumentException("Empty position");

            var screen = System.Windows.Forms.Screen.FromRectangle(source.Position);
            // A maximized source is centred on its screen's working area rather than on its stored
            // rectangle, and the new position is always non-maximized.
            var bounds = source.Maximized ? screen.WorkingArea : source.Position;
            var middle = new System.Drawing.Point(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2);

            this.Maximized = false;
            this.Position = new Rectangle(middle.X - width / 2,
                                          middle.Y - height / 2,
                                          width, height);
        }

        public Boolean Maximized { get; set; }
        public Rectangle Position
        {
            get
            {
                return _position;
            }
            set
            {
                if (value.IsEmpty)
                {
                    // no restrictions on empty position
                    _position = value;
                    return;
                }

                var screen = System.Windows.Forms.Screen.FromRectangle(value);
                var area = screen.WorkingArea;

                // A rectangle that sticks out is first shrunk to at most the working area size and
                // then slid inside it: with an area of 0,0,1920,1040, the value 1800,100,400,300
                // keeps its size and moves to 1520,100.
                if (!area.Contains(value))
                {
                    // the window is NOT fully visible
                    var width = Math.Min(value.Width, screen.WorkingArea.Width);
                    var height = Math.Min(value.Height, screen.WorkingArea.Height);
                    this._position = new Rectangle(Math.Min(Math.Max(value.Left, screen.WorkingArea.Left), screen.WorkingArea.Right - width),
                                                   Math.Min(Math.Max(value.Top, screen.WorkingArea.Top), screen.WorkingArea.Bottom - height),
                                                   width,
                                                   height);
                }
                else
                {
                    this._position = value;
                }
            }
        }

        public void ApplyToWindow(System.Windows.Window destination)
        {
            destination.WindowStartupLocation = WindowStartupLocation.Manual;
            // The window state is set before the bounds, and it is set even when the rectangle is
            // empty.
            destination.WindowState = Maximized ? WindowState.Maximized : WindowState.Normal;

            Rectangle rect = Position;
            if (rect.IsEmpty)
            {
                return;
            }
            destination.Left = Position.Left;
            destination.Top = Position.Top;
            destination.Width = Position.Width;
            destination.Height = Position.Height;
        }

        /// <summary>
        /// Does nothing when either argument is null.
        /// </summary>
        public static void ApplyPosition(StoredWindowPosition source, System.Windows.Window destination)
        {
            if (source != null)
            {
                if (destination != null)
                {
                    source.ApplyToWindow(destination);
                }
            }
        }

        private Rectangle _position;
    }
}

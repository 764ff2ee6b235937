using System;
using System.Collections.Generic;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using RaldeVex.Model;
using RaldeVex.View.Texter;
using SlimDX;

namespace RaldeVex.Service
{
    /// <summary>
    /// Shows the texter window on the desktop and lets the held D-pad directions move or resize it.
    /// Its place and size are kept in the user's properties, so they last between runs.
    /// </summary>
    public class WindowsTexterViewService : IDisposable
    {
        private const int Step = 2;
        private const int MinimumSize = 100;

        private readonly HashSet<ControllerButtons> _DPadItems = new HashSet<ControllerButtons>();
        private TexterWindow _TexterWindow;

        public string SelectPath { get; set; }
        public string StartPath { get; set; }
        public bool MoveMode { get; set; }
        public bool ScaleMode { get; set; }

        /// <summary>
        /// Creates the window on first use, on the UI thread, and binds it to the service's stick
        /// events once.
        /// </summary>
        public void Show(ref IJoystixProService joystixProService)
        {
            var service = joystixProService;
            Globals.MainThreadDispatcher.Invoke(() =>
            {
                if (_TexterWindow == null)
                {
                    _TexterWindow = new TexterWindow();
                    _TexterWindow.BindService(ref service);
                }

                _TexterWindow.Left = Globals.UserProperties.TexterPosition.X;
                _TexterWindow.Top = Globals.UserProperties.TexterPosition.Y;
                _TexterWindow.Width = Globals.UserProperties.TexterWidth;
                _TexterWindow.Height = Globals.UserProperties.TexterHeight;
                _TexterWindow.Show();
            });
        }

        public void Hide()
        {
            _TexterWindow?.Dispatcher.Invoke(() => _TexterWindow.Hide());
        }

        public void SetDPadItems(ControllerButtons item, bool pressed)
        {
            lock (_DPadItems)
            {
                if (pressed)
                    _DPadItems.Add(item);
                else
                    _DPadItems.Remove(item);
            }
        }

        public bool DPadButtonPressed()
        {
            lock (_DPadItems)
                return _DPadItems.Count > 0;
        }

        /// <summary>
        /// One step in each held direction: up and down move the window vertically, left and
        /// right horizontally.
        /// </summary>
        public void Move()
        {
            _TexterWindow.Dispatcher.Invoke(() =>
            {
                _TexterWindow.Left += Step * (Held(ControllerButtons.DPadRight) - Held(ControllerButtons.DPadLeft));
                _TexterWindow.Top += Step * (Held(ControllerButtons.DPadDown) - Held(ControllerButtons.DPadUp));
                Globals.UserProperties.TexterPosition = new Vector2((float)_TexterWindow.Left, (float)_TexterWindow.Top);
            });
        }

        /// <summary>
        /// One step for each held direction: up and right grow the window, down and left shrink
        /// it, never below MinimumSize.
        /// </summary>
        public void Scale()
        {
            _TexterWindow.Dispatcher.Invoke(() =>
            {
                var change = Step * (Held(ControllerButtons.DPadUp) + Held(ControllerButtons.DPadRight)
                                     - Held(ControllerButtons.DPadDown) - Held(ControllerButtons.DPadLeft));
                _TexterWindow.Width = Math.Max(MinimumSize, _TexterWindow.Width + change);
                _TexterWindow.Height = Math.Max(MinimumSize, _TexterWindow.Height + change);
                Globals.UserProperties.TexterWidth = (int)_TexterWindow.Width;
                Globals.UserProperties.TexterHeight = (int)_TexterWindow.Height;
            });
        }

        private int Held(ControllerButtons item)
        {
            lock (_DPadItems)
                return _DPadItems.Contains(item) ? 1 : 0;
        }

        public void Dispose()
        {
            _TexterWindow?.Dispatcher.Invoke(() => _TexterWindow.Close());
            _TexterWindow = null;
        }
    }
}

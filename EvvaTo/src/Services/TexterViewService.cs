// ReSharper disable CommentTypo

using System;
using System.Threading;
using System.Threading.Tasks;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using RaldeVex.Model;
using RaldeVex.Service;
using Joystix_Pro_Communication;


namespace EvvaTo.Services
{
    /// <summary>
    /// Sends texter mode changes and controller buttons either to a separate texter window or to a
    /// DirectX ring overlay, chosen by the selected stik's WindowsTexter flag.
    /// </summary>
    public class TexterViewService : IDisposable
    {
        #region Fields

        /// <summary>
        /// Passed by ref to the window's Show, so that call can replace the service instance this
        /// field holds.
        /// </summary>
        private IJoystixProService _GaltatraProService;

        /// <summary>
        /// Null when the constructor gets null. TexterModeChange creates one on entering window
        /// mode, but the button handlers and leaving texter mode expect it to be set already.
        /// </summary>
        private WindowsTexterViewService _WindowsTexterViewService;
        private readonly IWebService _WebService;        
        private ITexterService _TexterService;
        private IntPtr _Handle;
        /// <summary>
        /// Set only through SetDirectXTexterService, which must run before TexterModeChange takes
        /// an overlay path.
        /// </summary>
        private DirectXTexterService _DirectXTexterService;
        private bool _InTexterMode;
        #endregion

        #region Constructors

        public TexterViewService(IJoystixProService galtatraProService,
            WindowsTexterViewService windowsTexterViewService)
        {
            _GaltatraProService = galtatraProService;
            _WindowsTexterViewService = windowsTexterViewService;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only while the texter window is shown. The press and release handlers ignore every
        /// button while it is false.
        /// </summary>
        public bool WindowsTexter { get; set; }

        /// <summary>
        /// Both paths are copied into the window service on every show, so a change applies at the
        /// next show.
        /// </summary>
        public string TexterStartPath { get; set; }
        public string TexterSelectPath { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Builds a new overlay for the given window handle and the current controller service.
        /// </summary>
        public void SetDirectXTexterService(IntPtr handle)
        {
            _Handle = handle;
            _DirectXTexterService = new DirectXTexterService(handle, _GaltatraProService);
        }

        private bool _ControllerFound;

        public void ControllerLost()
        {
            _ControllerFound = false;            
        }
        public void ControllerFound()
        {
            _ControllerFound = true;            
        }

        /// <summary>
        /// Does nothing unless a stik is selected and its WindowsTexter flag has a value; the
        /// window is shown when that value is true, the in-game DirectX overlay when it is false.
        /// </summary>
        public void TexterModeChange(bool inTexterMode)
        {
            if (inTexterMode)
            {
                if (Globals.SelectedStik != null)
                    if (Globals.SelectedStik.WindowsTexter != null)
                    {
                        _InTexterMode = true;
                        if (Globals.SelectedStik.WindowsTexter.Value)
                        {
                            WindowsTexter = true;
                            // Keeps a window service passed to the constructor or created earlier,
                            // and creates one only when none exists.
                            _WindowsTexterViewService = _WindowsTexterViewService ?? (_WindowsTexterViewService = new WindowsTexterViewService());
                            _WindowsTexterViewService.SelectPath = TexterSelectPath;
                            _WindowsTexterViewService.StartPath = TexterStartPath;
                            _WindowsTexterViewService.Show(ref _GaltatraProService);
                        }
                        else
                        {
                            _DirectXTexterService.ShowRingWindow(true);
                        }
                    }
            }
            else
            {
                // Out of texter mode the texter window takes no more controller input.
                WindowsTexter = false;
                // WindowsTexter is cleared even when no stik is selected, but hiding happens only
                // when the selected stik's flag has a value.
                if (Globals.SelectedStik != null)
                    if (Globals.SelectedStik.WindowsTexter != null)
                    {
                        _InTexterMode = false;                        
                        // The window is hidden whatever the flag says, and the overlay is hidden
                        // as well when the flag is false.
                        _WindowsTexterViewService.Hide();
                        if (!Globals.SelectedStik.WindowsTexter.Value)
                            _DirectXTexterService.ShowRingWindow(false);
                    }
            }
        }


        /// <summary>
        /// Runs the handler on a thread-pool task because it can loop for as long as a D-pad button
        /// stays down. Presses outside window mode are dropped.
        /// </summary>
        public void TexterButtonPressed(ControllerButtons changedItem)
        {
            if (WindowsTexter)
            {                
                Task.Factory.StartNew(() =>
                {
                    WindowsTexterButtonPressed(changedItem);
                });
            }            
        }

        public void TexterButtonReleased(ControllerButtons releasedItem)
        {
            if (WindowsTexter)
            {
                // Marks the released button as up, so a move or scale loop can end once
                // DPadButtonPressed reports no button down.
                _WindowsTexterViewService.SetDPadItems(releasedItem, false);                
            }
        }

        public void WindowsTexterButtonPressed(ControllerButtons changedItem)
        {
            // X toggles move mode and Y toggles scale mode, and each press turns the other mode
            // off.
            switch (changedItem)
            {
                case ControllerButtons.XButton:
                    _WindowsTexterViewService.MoveMode = !_WindowsTexterViewService.MoveMode;
                    _WindowsTexterViewService.ScaleMode = false;
                    break;
                case ControllerButtons.YButton:
                    _WindowsTexterViewService.ScaleMode = !_WindowsTexterViewService.ScaleMode;
                    _WindowsTexterViewService.MoveMode = false;
                    break;
            }

            // With neither mode on, every button, including the D-pad, is ignored.
            if (!_WindowsTexterViewService.MoveMode && !_WindowsTexterViewService.ScaleMode)
                return;

            if (changedItem == ControllerButtons.DPadDown ||
                changedItem == ControllerButtons.DPadUp ||
                changedItem == ControllerButtons.DPadLeft ||
                changedItem == ControllerButtons.DPadRight)
            {
                // Example: in move mode, holding DPadLeft calls Move about every 10 ms until
                // release, blocking this task's thread the whole time.
                _WindowsTexterViewService.SetDPadItems(changedItem, true);
                if (_WindowsTexterViewService.MoveMode)
                    while (_WindowsTexterViewService.DPadButtonPressed())
                    {
                        _WindowsTexterViewService.Move();
                        Thread.Sleep(TimeSpan.FromMilliseconds(10));
                    }
                else if (_WindowsTexterViewService.ScaleMode)
                    while (_WindowsTexterViewService.DPadButtonPressed())
                    {
                        _WindowsTexterViewService.Scale();
                        Thread.Sleep(TimeSpan.FromMilliseconds(10));
                    }
            }
            else
            {
                // Any other button, including X and Y, is recorded as not pressed.
                _WindowsTexterViewService.SetDPadItems(changedItem, false);
            }
        }

        #endregion

        #region Other

        /// <summary>
        /// Disposes the texter window service, including one passed in through the constructor,
        /// and the DirectX overlay, which unhooks it.
        /// </summary>
        public void Dispose()
        {
            _WindowsTexterViewService?.Dispose();
            _DirectXTexterService?.Dispose();
            _TexterService = null;
        }

        #endregion
    }
}

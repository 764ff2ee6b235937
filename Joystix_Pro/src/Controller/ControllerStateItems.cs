using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using static Joystix_Pro.Interfaces.ControllerStateItemsEventDelegates;

namespace Joystix_Pro.Controller
{
    /// <summary>
    /// This class keeps one boolean per button and raises ButtonAdded or ButtonRemoved only when a
    /// value actually changes. Stick input becomes the eight directional buttons unless the stick
    /// is analogue or TexterMode is on.
    /// </summary>
    public class ControllerStateItems : IControllerStateItems
    {
        /// <summary>
        /// This holds the buttons currently down, each at most once, in the order they were
        /// pressed. It changes only through ButtonStateChange.
        /// </summary>
        public List<ControllerButtons> Buttons { get; protected set; }

        #region Fields

        // ReSharper disable InconsistentNaming
        #pragma warning disable 3008, 1591
        /// <summary>
        /// Apply the state of all stick buttons when analogue stick is enabled
        /// </summary>
        protected ThumbStickState _LeftThumbStick;
        protected ThumbStickState _RightThumbStick;

        /// <summary>
        /// When the virtual analogue stick is enabled, this is set to either 
        /// left or right. Otherwise, it's null.
        /// </summary>
        private ThumbSticks? _AnalogStick;
        #pragma warning restore 3008, 1591

        /// <summary>
        /// Keeps track of which buttons are down to compare
        /// with the newly received events from the LeftThumbStick,
        /// maintains object state
        /// </summary>
        private OldEnumContainer<LeftThumbStickButtons> _LeftThumbStickButtonsDown = new OldEnumContainer<LeftThumbStickButtons>();
        /// <summary>
        /// Keeps track of which buttons are down to compare
        /// with the newly received events from the RightThumbStick,
        /// maintains object state
        /// </summary>
        private OldEnumContainer<RightThumbStickButtons> _RightThumbStickButtonsDown = new OldEnumContainer<RightThumbStickButtons>();

        // All buttons states shared with ControllerState are protected
#pragma warning disable 1591
        protected bool _AButton = false;
        protected bool _BButton = false;
        protected bool _XButton = false;
        protected bool _YButton = false;
        protected bool _SelButton = false;
        protected bool _StartButton = false;
        protected bool _LeftThumbButton = false;
        protected bool _RightThumbButton = false;
        protected bool _LeftBumperButton = false;
        protected bool _RightBumperButton = false;
        protected bool _LeftTriggerButton = false;
        protected bool _RightTriggerButton = false;
        protected bool _DPadUp = false;
        protected bool _DPadRight = false;
        protected bool _DPadDown = false;
        protected bool _DPadLeft = false;
        protected bool _LeftThumbStickRight = false;
        protected bool _LeftThumbStickDown = false;
        protected bool _LeftThumbStickLeft = false;
        protected bool _LeftThumbStickUp = false;
        protected bool _RightThumbStickRight = false;
        protected bool _RightThumbStickDown = false;
        protected bool _RightThumbStickLeft = false;
        protected bool _RightThumbStickUp = false;
#pragma warning restore 1591

        /// <summary>
        /// Set to true when in texter mode, which simulates a virtual analogue
        /// thumbstick when the physical thumbstick buttons are pressed
        /// </summary>
        private bool _texterMode;

        #endregion // Fields

        #region Events

        /// <summary>
        /// Event invoked when a new button has been pressed
        /// </summary>
        public event OnButtonsChange ButtonAdded;
        /// <summary>
        /// Event invoked when a new button has been released
        /// </summary>
        public event OnButtonsChange ButtonRemoved;

        /// <summary>
        /// Event invoked when the left thumb stick state has change
        /// </summary>
        public event OnThumbStickStateChange OnLeftThumbStickStateChange;
        /// <summary>
        /// Event invoked when the right thumb stick state has change
        /// </summary>
        public event OnThumbStickStateChange OnRightThumbStickStateChange;

        #endregion // Events

        #region Behaviours

        /// <summary>
        /// Constructor setting the thumbstick that acts as analogue. If null,
        /// the analogue virtualisation is off
        /// </summary>
        /// <param name="analogStick"></param>
        public ControllerStateItems(ThumbSticks? analogStick)
        {
            // A null value means neither stick acts as analogue, and both are turned into
            // directional buttons unless TexterMode is on.
            _AnalogStick = analogStick;

            this.Buttons = new List<ControllerButtons>();
            // Both stick states start non-null. The state-change methods only keep incoming
            // positions while the stored state is non-null.
            this._LeftThumbStick = new ThumbStickState();
            this._RightThumbStick = new ThumbStickState();
            // These replace the containers created by the field initialisers, so each instance
            // starts with no directions held.
            _LeftThumbStickButtonsDown = new OldEnumContainer<LeftThumbStickButtons>();
            _RightThumbStickButtonsDown = new OldEnumContainer<RightThumbStickButtons>();
        }

        /// <summary>
        /// When this is true, both sticks report position changes instead of directional buttons,
        /// overriding the stick chosen in the constructor. Switching it does not release directions
        /// already held.
        /// </summary>
        public bool TexterMode
        {
            get { return _texterMode; }
            set { _texterMode = value; }
        }

        #region Directly Exposed Controller Buttons

        /// <summary>
        /// Gets or sets a value whether A button was pressed or not
        /// </summary>
        public bool AButton
        {
            get { return this._AButton; }
            set
            {
                // An unchanged value returns early, so setting the same state on every poll raises
                // no events. The same guard is repeated on each button property below.
                if (_AButton == value)
                    return;

                _AButton = value;
                this.ButtonStateChange(ControllerButtons.AButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether B button was pressed or not
        /// </summary>
        public bool BButton
        {
            get { return this._BButton; }
            set
            {
                if (_BButton == value)
                    return;

                _BButton = value;
                this.ButtonStateChange(ControllerButtons.BButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether X button was pressed or not
        /// </summary>
        public bool XButton
        {
            get { return this._XButton; }
            set
            {
                if (_XButton == value)
                    return;

                _XButton = value;
                this.ButtonStateChange(ControllerButtons.XButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether Y button was pressed or not
        /// </summary>
        public bool YButton
        {
            get { return this._YButton; }
            set
            {
                if (_YButton == value)
                    return;

                _YButton = value;
                this.ButtonStateChange(ControllerButtons.YButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether Sel button was pressed or not
        /// </summary>
        public bool SelButton
        {
            get { return this._SelButton; }
            set
            {
                if (_SelButton == value)
                    return;

                _SelButton = value;
                this.ButtonStateChange(ControllerButtons.SelButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether Start button was pressed or not
        /// </summary>
        public bool StartButton
        {
            get { return this._StartButton; }
            set
            {
                if (_StartButton == value)
                    return;

                _StartButton = value;
                this.ButtonStateChange(ControllerButtons.StartButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether LeftThumb button of the thumb stick was pressed or not
        /// </summary>
        public bool LeftThumbButton
        {
            get { return this._LeftThumbButton; }
            set
            {
                if (_LeftThumbButton == value)
                    return;

                _LeftThumbButton = value;
                this.ButtonStateChange(ControllerButtons.LeftThumbButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether RightThumb button of the thumb stick was pressed or not
        /// </summary>
        public bool RightThumbButton
        {
            get { return this._RightThumbButton; }
            set
            {
                if (_RightThumbButton == value)
                    return;

                _RightThumbButton = value;
                this.ButtonStateChange(ControllerButtons.RightThumbButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether LeftBumper button was pressed or not
        /// </summary>
        public bool LeftBumperButton
        {
            get { return this._LeftBumperButton; }
            set
            {
                if (_LeftBumperButton == value)
                    return;

                _LeftBumperButton = value;
                // The bumper property reports the LeftShoulderButton value, so listeners see
                // shoulder names for the bumpers.
                this.ButtonStateChange(ControllerButtons.LeftShoulderButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether RightBumper button was pressed or not
        /// </summary>
        public bool RightBumperButton
        {
            get { return this._RightBumperButton; }
            set
            {
                if (_RightBumperButton == value)
                    return;

                _RightBumperButton = value;
                // The right bumper likewise reports RightShoulderButton.
                this.ButtonStateChange(ControllerButtons.RightShoulderButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether LeftTrigger button was pressed or not
        /// </summary>
        public bool LeftTriggerButton
        {
            get { return this._LeftTriggerButton; }
            set
            {
                if (_LeftTriggerButton == value)
                    return;

                _LeftTriggerButton = value;
                this.ButtonStateChange(ControllerButtons.LeftTriggerButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether RightTrigger button was pressed or not
        /// </summary>
        public bool RightTriggerButton
        {
            get { return this._RightTriggerButton; }
            set
            {
                if (_RightTriggerButton == value)
                    return;

                _RightTriggerButton = value;
                this.ButtonStateChange(ControllerButtons.RightTriggerButton, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether DPadUp button was pressed or not
        /// </summary>
        public bool DPadUp
        {
            get { return this._DPadUp; }
            set
            {
                if (_DPadUp == value)
                    return;

                _DPadUp = value;
                this.ButtonStateChange(ControllerButtons.DPadUp, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether DPadRight button was pressed or not
        /// </summary>
        public bool DPadRight
        {
            get { return this._DPadRight; }
            set
            {
                if (_DPadRight == value)
                    return;

                _DPadRight = value;
                this.ButtonStateChange(ControllerButtons.DPadRight, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether DPadDown button was pressed or not
        /// </summary>
        public bool DPadDown
        {
            get { return this._DPadDown; }
            set
            {
                if (_DPadDown == value)
                    return;

                _DPadDown = value;
                this.ButtonStateChange(ControllerButtons.DPadDown, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether DPadLeft button was pressed or not
        /// </summary>
        public bool DPadLeft
        {
            get { return this._DPadLeft; }
            set
            {
                if (_DPadLeft == value)
                    return;

                _DPadLeft = value;
                this.ButtonStateChange(ControllerButtons.DPadLeft, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the LeftThumbstick was pushed to the right beyond its threshold or not
        /// </summary>
        public bool LeftThumbStickRight
        {
            get { return this._LeftThumbStickRight; }
            set
            {
                if (_LeftThumbStickRight == value)
                    return;

                _LeftThumbStickRight = value;
                this.ButtonStateChange(ControllerButtons.LeftThumbStickRight, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the LeftThumbstick was pushed bellow its threshold or not
        /// </summary>
        public bool LeftThumbStickDown
        {
            get { return this._LeftThumbStickDown; }
            set
            {
                if (_LeftThumbStickDown == value)
                    return;

                _LeftThumbStickDown = value;
                this.ButtonStateChange(ControllerButtons.LeftThumbStickDown, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the LeftThumbstick was pushed to the left beyond its threshold or not
        /// </summary>
        public bool LeftThumbStickLeft
        {
            get { return this._LeftThumbStickLeft; }
            set
            {
                if (_LeftThumbStickLeft == value)
                    return;

                _LeftThumbStickLeft = value;
                this.ButtonStateChange(ControllerButtons.LeftThumbStickLeft, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the LeftThumbstick was pushed above its threshold or not
        /// </summary>
        public bool LeftThumbStickUp
        {
            get { return this._LeftThumbStickUp; }
            set
            {
                if (_LeftThumbStickUp == value)
                    return;

                _LeftThumbStickUp = value;
                this.ButtonStateChange(ControllerButtons.LeftThumbStickUp, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the RightThumbstick was pushed to the right beyond its threshold or not
        /// </summary>
        public bool RightThumbStickRight
        {
            get { return this._RightThumbStickRight; }
            set
            {
                if (_RightThumbStickRight == value)
                    return;

                _RightThumbStickRight = value;
                this.ButtonStateChange(ControllerButtons.RightThumbStickRight, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the RightThumbstick was pushed bellow its threshold or not
        /// </summary>
        public bool RightThumbStickDown
        {
            get { return this._RightThumbStickDown; }
            set
            {
                if (_RightThumbStickDown == value)
                    return;

                _RightThumbStickDown = value;
                this.ButtonStateChange(ControllerButtons.RightThumbStickDown, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the RightThumbstick was pushed to the left beyond its threshold or not
        /// </summary>
        public bool RightThumbStickLeft
        {
            get { return this._RightThumbStickLeft; }
            set
            {
                if (_RightThumbStickLeft == value)
                    return;

                _RightThumbStickLeft = value;
                this.ButtonStateChange(ControllerButtons.RightThumbStickLeft, value);
            }
        }
        /// <summary>
        /// Gets or sets a value whether the RightThumbstick was pushed above its threshold or not
        /// </summary>
        public bool RightThumbStickUp
        {
            get { return this._RightThumbStickUp; }
            set
            {
                if (_RightThumbStickUp == value)
                    return;

                _RightThumbStickUp = value;
                this.ButtonStateChange(ControllerButtons.RightThumbStickUp, value);
            }
        }

        /// <summary>
        /// Gets or sets the state and position of the LeftThumbstick
        /// <para/>Calling set will apply the previous state of each index
        /// as pressed buttons on LeftThumbStickButtons. ie. When LeftThumbstick
        /// state is passed Left, the output will look as such:
        /// <para/> LeftThumbStickLeft = true
        /// <para/> LeftThumbStickDown = false
        /// <para/> LeftThumbStickRight = false
        /// <para/> LeftThumbStickUp = false
        /// <para/> This works vice versa for the RightThumbStick
        /// </summary>
        public ThumbStickState LeftThumbStick { get => _LeftThumbStick;
            set
            {
                // Analogue or texter mode bypasses the directional-button conversion entirely. The
                // stick state is forwarded as a position change, and _LeftThumbStickButtonsDown is
                // not touched here. Directions recorded before the mode took effect therefore stay
                // in the container and in Buttons until a later non-analogue set compares against
                // them.
                if ((this._AnalogStick.HasValue && _AnalogStick.Value == ThumbSticks.Left) || TexterMode)
                {
                    this.LeftThumbStickStateChange(value);
                    return;
                }

                // This relies on GetButtons returning values whose numbers match
                // LeftThumbStickButtons, and those in turn matching ControllerButtons. Both casts
                // are numeric, so renumbering any of the three enums would map a direction to the
                // wrong button.
                var thumbStick = value.GetButtons(ThumbSticks.Left).Select(lsb => (LeftThumbStickButtons)lsb);

                // Except also drops duplicates, so a direction repeated by GetButtons is pressed
                // at most once. Both queries are lazy and are only evaluated when enumerated
                // below.
                var addedButtons = thumbStick.Except(this._LeftThumbStickButtonsDown.OldItems);
                var removedButtons = this._LeftThumbStickButtonsDown.OldItems.Except(thumbStick);
                
                var rmButtons = removedButtons.Select(b => (ControllerButtons) b);
                var addButtons = addedButtons.Select(b => (ControllerButtons) b);

                // The ToList calls fix the diff before any property setter or event runs, so
                // handlers that set the stick again cannot change which buttons this call releases
                // or presses.
                var remove = rmButtons.ToList();
                var add = addButtons.ToList();
                // Releases are applied before presses. A move from Left to Up therefore raises
                // ButtonRemoved for LeftThumbStickLeft before ButtonAdded for LeftThumbStickUp,
                // and Buttons never holds both at once.
                ConvertControllerButtonsToProperties(remove, false);
                ConvertControllerButtonsToProperties(add, true);

                // The tracking container is updated only after the events, so it records what this
                // call applied. The next set diffs against it. For example, if it holds {Left} and
                // the new state gives {Up}, Left is released and Up is pressed.
                this._LeftThumbStickButtonsDown.RemoveItems(removedButtons);
                this._LeftThumbStickButtonsDown.AddItems(addedButtons);
            }
        }
        /// <summary>
        /// Gets or sets the state and position of the RightThumbstick
        /// <para/>Calling set will apply the previous state of each index
        /// as pressed buttons on RightThumbStickButtons. ie. When RightThumbstick
        /// state is passed Left, the output will look as such:
        /// <para/> RightThumbStickLeft = true
        /// <para/> RightThumbStickDown = false
        /// <para/> RightThumbStickRight = false
        /// <para/> RightThumbStickUp = false
        /// <para/> This works vice versa for the LeftThumbStick
        /// </summary>
        public ThumbStickState RightThumbStick { get => _RightThumbStick;
            set
            {
                // This is the same bypass as for the left stick. TexterMode sends both sticks down
                // this path, whatever _AnalogStick holds.
                if ((this._AnalogStick.HasValue && _AnalogStick.Value == ThumbSticks.Right) || TexterMode)
                {
                    this.RightThumbStickStateChange(value);
                    return;
                }

                // This relies on the same numeric enum correspondence as the left stick, here
                // through RightThumbStickButtons.
                var thumbStick = value.GetButtons(ThumbSticks.Right).Select(rsb => (RightThumbStickButtons)rsb);

                var addedButtons = thumbStick.Except(this._RightThumbStickButtonsDown.OldItems);
                var removedButtons = this._RightThumbStickButtonsDown.OldItems.Except(thumbStick);

                var rmButtons = removedButtons.Select(b => (ControllerButtons)b);
                var addButtons = addedButtons.Select(b => (ControllerButtons)b);

                var remove = rmButtons.ToList();
                var add = addButtons.ToList();
                // Releases come before presses for the same reason as on the left stick.
                ConvertControllerButtonsToProperties(remove, false);
                ConvertControllerButtonsToProperties(add, true);

                // The container changes only after the events fire, so the next call diffs against
                // the state just applied.
                this._RightThumbStickButtonsDown.RemoveItems(removedButtons);
                this._RightThumbStickButtonsDown.AddItems(addedButtons);
                
            }
        }
        #endregion

        /// <summary>
        /// Evaluates whether the button is pressed or not, then invokes 
        /// the add/remove from list whether the button was pressed/released
        /// </summary>
        /// <param name="item"></param>
        /// <param name="down"></param>
        protected void ButtonStateChange(ControllerButtons item, bool down)
        {
            // Buttons is kept free of duplicates. A button is added only when absent and removed
            // only when present, so a repeated press or release raises no second event.
            var contains = this.Buttons.Contains(item);
            if (contains && !down)
            {
                this.Buttons.Remove(item);
                // ButtonRemoved is raised after the list is updated, so a handler reading Buttons
                // no longer sees the released button.
                if (ButtonRemoved != null)
                    this.ButtonRemoved(item);
            }
            else if (!contains && down)
            {
                // ButtonAdded is raised after the list is updated, so a handler reading Buttons
                // already sees the new button.
                this.Buttons.Add(item);
                if (ButtonAdded != null)
                    this.ButtonAdded(item);
            }
        }


        #region Thumb Stick handling

        /// <summary>
        /// Applies the latest state of the thumb stick. This is exposed
        /// for testing purposes
        /// </summary>
        /// <param name="state"></param>
        protected void LeftThumbStickStateChange(ThumbStickState state)
        {
            // null check
            if (this._LeftThumbStick != null)
            { 
                // compare previous and new state
                // I'd be lying if I said I know exactly what the threshold to capture the thumbstick position should be
                if (Math.Abs(state.Position.X) > 0.1 || Math.Abs(state.Position.Y) > 0.1)
                {
                    //save to previous state
                    this._LeftThumbStick = state;
                    // Only a position beyond 0.1 on either axis is kept. For example, (0.05, 0.3)
                    // is stored and raised as given, while (0.05, -0.08) falls through and is
                    // reported as a zeroed state. The test is on each axis separately, not on the
                    // distance from the centre.
                    this.OnLeftThumbStickStateChangeEvent(state);
                    return;
                }
            }

            // zero out the thumb stick

            this._LeftThumbStick = new ThumbStickState
            {
                Zone = null,
                Degree = null,
                Position = new Vector2(0, 0)
            };
            // An event is raised on every call, even when the stick was already centred. Listeners
            // therefore receive repeated zero states while the stick rests. The zeroed state
            // carries null Zone and Degree, so handlers must accept nulls there.
            this.OnLeftThumbStickStateChangeEvent(this._LeftThumbStick);
        }
        /// <summary>
        /// Protecting event invokation
        /// </summary>
        /// <param name="state"></param>
        private void OnLeftThumbStickStateChangeEvent(ThumbStickState state)
        {
            if (this.OnLeftThumbStickStateChange != null)
                this.OnLeftThumbStickStateChange(state);
        }

        /// <summary>
        /// Applies the latest state of the thumb stick. This is exposed
        /// for testing purposes
        /// </summary>
        /// <param name="state"></param>
        protected void RightThumbStickStateChange(ThumbStickState state)
        {
            // null check
            if (this._RightThumbStick != null)
            {
                // compare previous and new state
                // I'd be lying if I said I know exactly what the threshold to capture the thumbstick position should be
                if (Math.Abs(state.Position.X) > 0.1 || Math.Abs(state.Position.Y) > 0.1)
                {
                    //save to previous state
                    this._RightThumbStick = state;
                    // The right stick uses the same 0.1 per-axis threshold. Any value kept here
                    // replaces the stored state and is raised unchanged.
                    this.OnRightThumbStickStateChangeEvent(state);
                    return;
                }
            }

            // zero out the thumb stick

            this._RightThumbStick = new ThumbStickState
            {
                Zone = null,
                Degree = null,
                Position = new Vector2(0, 0)
            };
            // As on the left stick, a centred or near-centred stick still raises an event, with
            // null Zone and Degree and position (0, 0).
            this.OnRightThumbStickStateChangeEvent(this._RightThumbStick);
        }
        /// <summary>
        /// Protecting event invokation
        /// </summary>
        /// <param name="state"></param>
        private void OnRightThumbStickStateChangeEvent(ThumbStickState state)
        {
            if (this.OnRightThumbStickStateChange != null)
                this.OnRightThumbStickStateChange(state);
        }
        #endregion

        private static readonly object _Locker = new object();
        /// <summary>
        /// Applies the value of the thumbstick to the buttons. This is done
        /// to keep event support for controller buttons.
        /// </summary>
        private void ConvertControllerButtonsToProperties(List<ControllerButtons> buttons, bool down)
        {
            // The list is walked in order, so events fire in the order the diff produced.
            for (int i = 0; i < buttons.Count; i++)
                this.ConvertControllerButtonsToProperties(buttons[i], down);
        }
        /// <summary>
        /// Applies the value of the thumbstick to the buttons. This is done
        /// to keep event support for controller buttons.
        /// </summary>
        private void ConvertControllerButtonsToProperties(ControllerButtons button, bool down)
        {
            // Only the eight stick directions are handled. Any other button passed in is ignored
            // without error.
            switch (button)
            {
                case ControllerButtons.LeftThumbStickRight:
                    this.LeftThumbStickRight = down;
                    break;
                case ControllerButtons.LeftThumbStickDown:
                    this.LeftThumbStickDown = down;
                    break;
                case ControllerButtons.LeftThumbStickLeft:
                    this.LeftThumbStickLeft = down;
                    break;
                case ControllerButtons.LeftThumbStickUp:
                    this.LeftThumbStickUp = down;
                    break;
                case ControllerButtons.RightThumbStickRight:
                    this.RightThumbStickRight = down;
                    break;
                case ControllerButtons.RightThumbStickDown:
                    this.RightThumbStickDown = down;
                    break;
                case ControllerButtons.RightThumbStickLeft:
                    this.RightThumbStickLeft = down;
                    break;
                case ControllerButtons.RightThumbStickUp:
                    this.RightThumbStickUp = down;
                    break;
            }
        }

        #endregion // Behaviours
    }
}

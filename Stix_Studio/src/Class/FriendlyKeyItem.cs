/*
 * Wraps a KeyItem for data binding, together with a display label, a toggle flag and a WPF
 * visibility. Assigning KeyItem recomputes the label in Keys. The label comes from the key and its
 * modifiers or, when the key is None, from the wheel direction, the mode change or the Texter
 * flag. The constructor replaces a null item with a new KeyItem and assigns KeyItem before the
 * other properties, so Keys is already set when construction finishes.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using VirtualKeyCode = Joystix_Pro.Enums.VirtualKeyCode;
using Stix_Studio.Services;

namespace Stix_Studio.Class
{
    public class FriendlyKeyItem
    {
        private KeyItem _KeyItem;
        private bool _Toggle;
        private string _Keys;
        private Visibility _IsVisible;

        /// <summary>
        /// friendly keyitem for databinding
        /// </summary>
        /// <param name="item">the keyitem</param>
        /// <param name="toggle">is it a toggle?</param>
        public FriendlyKeyItem(KeyItem item, bool toggle, Visibility isVisible = Visibility.Visible)
        {
            // The KeyItem setter reads value.Key without a null check, so a null item would throw
            // there.
            if (item == null) item = new KeyItem();
            try {
                this.KeyItem = item;
                this.Toggle = toggle;
                this.IsVisible = isVisible;
            }
            catch (System.Exception e) {
                // A setter failure is printed to the console and then rethrown, so construction
                // still fails rather than returning a partly set object.
                System.Console.WriteLine(e.ToString());
                throw;
            }
        }

        public KeyItem KeyItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _KeyItem;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _KeyItem = value;
                // This text is the final label whenever Key is not None. For None it is replaced
                // below, unless the wheel or mode value matches no case, in which case this text
                // stays.
                Keys = StixHelper.GetDescriptionWithModifiers(value);
                // None means no real key, so the label comes from the wheel direction, then
                // the mode change, then the Texter flag, checked in that order.
                if (value.Key == VirtualKeyCode.None) {
                    // MouseWheelMove takes priority. Once it is non-null, Mode and Texter are not
                    // looked at, even if the wheel value matches neither case.
                    if (_KeyItem.MouseWheelMove != null)
                        switch (_KeyItem.MouseWheelMove.GetValueOrDefault()) {
                            case MouseWheel.Up:
                                Keys = "MouseWheelUp";
                                break;
                            case MouseWheel.Down:
                                Keys = "MouseWheelDown";
                                break;
                        }
                    else if (_KeyItem.Mode != null)
                        switch (_KeyItem.Mode.GetValueOrDefault()) {
                            case 1:
                                Keys = GamePadModes.ChangeMode1;
                                break;
                            case 2:
                                Keys = GamePadModes.ChangeMode2;
                                break;
                        }
                    else if (_KeyItem.Texter)
                        Keys = GamePadButtons.Texter;
                    else Keys = "";
                }

            }
        }

        public bool Toggle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Toggle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _Toggle = value;
            }
        }

        public string Keys
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _Keys;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only stores the text. A Keys value set by hand lasts until KeyItem is next
                // assigned, which overwrites it.
                _Keys = value;
            }
        }

        public Visibility IsVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsVisible;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsVisible = value;
            }
        }
    }
}

/*
 * Backs an editor for one key binding: an action name, the bound keys, a toggle flag and an
 * optional mouse-speed reduction. Outside design mode the item is empty until SetValues supplies a
 * FriendlyKeyItem, so that call must come before any property that reads it. SetKey opens a
 * SetKeyView dialog, and its capture event swaps in a new KeyItem. OnOk reports whether the
 * binding can be accepted.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Stix_Studio.Class;
using Stix_Studio.View;

namespace Stix_Studio.ViewModel
{
    public class BindingEditorViewModel : ViewModelBase
    {
        private string _ActionName;
        private FriendlyKeyItem _FriendlyKeyItem;
        private RelayCommand _SetKey;
        private SetKeyView _SetKeyView;

        public BindingEditorViewModel()
        {
            // In design mode the fields are filled with sample data for the designer.
            if (IsInDesignMode)
            {
                _ActionName = "Right";
                _FriendlyKeyItem = new FriendlyKeyItem(new KeyItem
                                                       {
                                                           Key = VirtualKeyCode.Left,
                                                           Modifiers = new System.Collections.Generic.List<VirtualKeyCode>
                                                                       {
                                                                           VirtualKeyCode.Shift,
                                                                           VirtualKeyCode.Control
                                                                       }
                                                       }, true, Visibility.Visible);
                    _FriendlyKeyItem.KeyItem.ReduceMouseSpeed = 1;
            }
        }

        public void SetValues(string actionName, FriendlyKeyItem friendlyKeyItem)
        {
            ActionName = actionName;
            FriendlyKeyItem = friendlyKeyItem;
        }


        /// <summary>
        /// Hidden rather than Collapsed, so the layout keeps the slot for the speed control when it
        /// is unchecked.
        /// </summary>
        public Visibility ReduceMouseSpeedVisible => ReduceMouseSpeedChecked ? Visibility.Visible : Visibility.Hidden;

        public bool ReduceMouseSpeedChecked
        {
            // There is no separate flag: the box counts as checked whenever the item holds a speed
            // value.
            get { return ReduceMouseSpeed.HasValue; }
            set
            {
                // Checking the box starts the speed at 1 and unchecking it clears the value to
                // null. Both properties are raised because ReduceMouseSpeedVisible is derived from
                // this one.
                if (value == true)
                {
                    ReduceMouseSpeed = 1;
                }
                else
                {
                    ReduceMouseSpeed = null;
                }
                RaisePropertyChanged(nameof(ReduceMouseSpeedChecked));
                RaisePropertyChanged(nameof(ReduceMouseSpeedVisible));
            }
        }

        public decimal? ReduceMouseSpeed
        {
            get { return _FriendlyKeyItem.KeyItem.ReduceMouseSpeed; }
            set
            {
                if (value.HasValue)
                {
                    // Values are stored rounded to two decimals, so 0.456 becomes 0.46. This
                    // setter does not raise ReduceMouseSpeedChecked.
                    _FriendlyKeyItem.KeyItem.ReduceMouseSpeed = Math.Round(value.Value, 2);
                }
                else
                {
                    _FriendlyKeyItem.KeyItem.ReduceMouseSpeed = null;
                }
                RaisePropertyChanged(nameof(ReduceMouseSpeed));
            }
        }

        public FriendlyKeyItem FriendlyKeyItem
        {
            get { return _FriendlyKeyItem; }
            set
            {
                _FriendlyKeyItem = value;
                RaisePropertyChanged(nameof(FriendlyKeyItem));
            }
        }

        public string ActionName
        {
            get { return _ActionName; }
            set
            {
                _ActionName = value;
                RaisePropertyChanged(nameof(ActionName));
            }
        }

        public bool Toggle
        {
            get { return _FriendlyKeyItem.Toggle; }
            set
            {
                _FriendlyKeyItem.Toggle = value;
                RaisePropertyChanged(nameof(Toggle));
            }
        }

        /// <summary>
        /// Keys is read-only and raises no change of its own; after a capture the view refreshes it
        /// through the FriendlyKeyItem change notice.
        /// </summary>
        public string Keys => _FriendlyKeyItem.Keys;

        public RelayCommand SetKey => _SetKey ?? (_SetKey = new RelayCommand(SetKeyCommand, false));

        private void SetKeyCommand()
        {
            // The speed is saved first because a capture replaces the whole KeyItem, which would
            // drop it. ShowDialog blocks until the dialog closes, and then the saved value is put
            // back on whichever KeyItem is current.
            decimal? reduceMouseSpeed = ReduceMouseSpeed;
            _SetKeyView = new SetKeyView();
            _SetKeyView.OnKeysCaptured += setKeyView_OnKeysCaptured;
            _SetKeyView.ShowDialog();
            _FriendlyKeyItem.KeyItem.ReduceMouseSpeed = reduceMouseSpeed;
        }

        /// <summary>
        /// The captured item replaces the old one, the binding is refreshed, and the dialog is
        /// closed, which lets SetKeyCommand continue past ShowDialog.
        /// </summary>
        private void setKeyView_OnKeysCaptured(KeyItem keyItem)
        {
            FriendlyKeyItem.KeyItem = keyItem;
            RaisePropertyChanged(nameof(FriendlyKeyItem));
            _SetKeyView.Close();
        }

        /// <summary>
        /// The binding is accepted only when both the action name and the key text are non-empty.
        /// </summary>
        public bool OnOk()
        {
            if (string.IsNullOrEmpty(ActionName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(_FriendlyKeyItem.Keys))
            {
                return false;
            }
            return true;
        }



    }
}

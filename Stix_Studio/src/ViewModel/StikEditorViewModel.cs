/*
 * Backs the profile editor window. It wraps one Stik profile and exposes, for the current
 * controller mode, a string property for the short and the long press of each button, which the
 * view binds to combo boxes. Reading a button property finds that button's mapping in
 * ButtonMappings under the current mode's key. Writing one goes through ChangeMapping or
 * ChangeLongMapping, which copy key data from the ActionList view into the mapping. Every edit
 * sets _Changed and calls SetBoundActions to refresh the unbound-action count, and a mode switch
 * re-notifies every button property. Outside design mode the profile comes from SetStik, and save
 * and game-path changes go through an IStixProvider resolved from the shared container.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using Autofac;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.GenericClasses;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;
using RaldeVex.Model;
using Microsoft.Win32;
using Stix_Studio.Class;
using Stix_Studio.View;
using ObservableObject = GalaSoft.MvvmLight.ObservableObject;

namespace Stix_Studio.ViewModel
{
    /// <summary>
    /// ViewModelBase supplies IsInDesignMode and RaisePropertyChanged. Notifications here pass
    /// property names as strings, so each string must match a property name exactly or the bound
    /// control is not refreshed.
    /// </summary>
    public class StikEditorViewModel : ViewModelBase
    {

        /// <summary>
        /// The profile being edited. Every bound property reads and writes this object directly, so
        /// edits take effect in memory at once, and SaveCommand hands this same object to the
        /// provider.
        /// </summary>
        private Stik _Stik;



        /// <summary>
        /// In design mode it builds a sample profile with two mode lists so the designer shows
        /// filled combo boxes. At run time it only loads images and selects the first mode, and the
        /// profile arrives later through SetStik.
        /// </summary>
        public StikEditorViewModel()
        {
            if (IsInDesignMode)
            {
                // The sample stores a Y speed of -15, which MouseInvertYAxis reads as inverted and
                // MouseSpeedY shows as 15. The mouse uses the left stick, so MouseLeftStick reads
                // Hidden.
                _Stik = new Stik { StikName = "4XI_(Rev_-_2013-05-01)", GamePath = @"D:\Games\Doom4Xi\Launch_DooM4Xi.exe", ActionList = new Dictionary<string, KeyItem>() , MouseSpeedX = 10, MouseSpeedY = -15, MouseThumbStick = ThumbSticks.Left};
                // Keys follow the "Name,Toggle" form that the ActionList property and
                // SetBoundActions split at the last comma.
                _Stik.ActionList.Add("Fire,True", new KeyItem { Key = VirtualKeyCode.Left, Modifiers = new List<VirtualKeyCode> { VirtualKeyCode.Shift } });
                _Stik.ActionList.Add("Fire,False", new KeyItem { Key = VirtualKeyCode.Left, Modifiers = new List<VirtualKeyCode>() });

                // Keys 0 and 1 match the First_Mode and Second_Mode enum values, which GetMapping
                // uses as indexes into ButtonMappings.
                _Stik.ButtonMappings = new Dictionary<int, List<ControllerToButtonMapping>>
                {
                    {0, new List<ControllerToButtonMapping>()},
                    {1, new List<ControllerToButtonMapping>()}
                };
                // A mapping names its button through GamePadbutton, and the getters read the first
                // mapping in a mode's list that names a given button.
                _Stik.ButtonMappings[0].Add(new ControllerToButtonMapping { ActionName = "Fire,True", GamePadbutton = ControllerButtons.LeftTriggerButton });
                _Stik.ButtonMappings[1].Add(new ControllerToButtonMapping { ActionName = "Move Forward,False", GamePadbutton = ControllerButtons.LeftTriggerButton });
                _Stik.ButtonMappings[1].Add(new ControllerToButtonMapping { ActionName = "Fire,True", GamePadbutton = ControllerButtons.RightTriggerButton });



                // The four face-button images start in their normal state. The hover commands
                // further down swap them, and the end-hover commands swap them back.
                AButtonImage = new BitmapImage(new System.Uri("/Images/A_Button.png", System.UriKind.Relative));
                BButtonImage = new BitmapImage(new System.Uri("/Images/B_Button.png", System.UriKind.Relative));
                XButtonImage = new BitmapImage(new System.Uri(@"/Images/X_Button.png", System.UriKind.Relative));
                YButtonImage = new BitmapImage(new System.Uri(@"/Images/Y_Button.png", System.UriKind.Relative));



                // Setting CurrentMode runs ChangeMode for the second mode, which may add a list
                // and the Move Forward placeholder to this sample profile. The SetBoundActions
                // call inside it returns at once in design mode.
                CurrentMode = Modes.Second_Mode;
                SetBoundActions();
            }
            else
            {
                AButtonImage = new BitmapImage(new System.Uri(@"/Images/A_Button.png", System.UriKind.Relative));
                BButtonImage = new BitmapImage(new System.Uri(@"/Images/B_Button.png", System.UriKind.Relative));
                XButtonImage = new BitmapImage(new System.Uri(@"/Images/X_Button.png", System.UriKind.Relative));
                YButtonImage = new BitmapImage(new System.Uri(@"/Images/Y_Button.png", System.UriKind.Relative));
                // At this point _Stik is still unset. The First_Mode branch of ChangeMode only
                // swaps images, so it does not touch the profile.
                CurrentMode = Modes.First_Mode;
            }

            // These lists are created only after CurrentMode has been set. Nothing before this
            // point calls SetBoundActions outside design mode. The empty _UnboundActions makes
            // UnboundActionCount read 0 until a profile is set.
            _BoundActions = new List<string>();
            _UnboundActions = new List<string>();
        }


        /// <summary>
        /// Names of actions that are used by any mapping in any mode, short and long.
        /// SetBoundActions rebuilds it after each edit.
        /// </summary>
        private List<string> _BoundActions;
        /// <summary>
        /// A lazy query over the ActionList names that are missing from _BoundActions. It is
        /// enumerated again each time it is read.
        /// </summary>
        private IEnumerable<string> _UnboundActions;
        /// <summary>
        /// Recomputes which action names are bound and tells the view that UnboundActionCount
        /// changed. For example, with ActionList keys "Fire,True" and "Jump,False" and a single
        /// mapping named "Fire", _BoundActions becomes ["Fire"], the unbound names are ["Jump"],
        /// and the count reads 1. Callers run it after any change to ActionList or ButtonMappings.
        /// </summary>
        private void SetBoundActions()
        {
            // The design-mode constructor calls this before _BoundActions exists, so it must
            // return here.
            if (IsInDesignMode) return;
            // Clearing keeps the same list object that the lazy Except query captured, so that
            // query always sees the current contents.
            _BoundActions.Clear();
            // Collects names across every mode, so an action bound in any mode counts as bound.
            // The Where reads _BoundActions while it is being filled, so repeated short names are
            // added once. Long names are added whenever their mapping passes that check.
            foreach (ControllerToButtonMapping mapping in _Stik.ButtonMappings.SelectMany((buttonMappingList) => buttonMappingList.Value).Where((mapping) => !_BoundActions.Contains(mapping.ActionName)))
            {
                _BoundActions.Add(mapping.ActionName);
                // A long name counts as bound too, so an action that is used only on a long press
                // is not reported as unbound.
                if (!string.IsNullOrEmpty(mapping.LongActionName))
                {
                    _BoundActions.Add(mapping.LongActionName);
                }
            }
            // ActionList keys have the form "Name,Toggle", for example "Fire,True". Cutting at the
            // last comma gives "Fire", the name that mappings store. Except is lazy, so
            // UnboundActionCount re-evaluates this each time it is read.
            _UnboundActions = _Stik.ActionList.Select((al) => al.Key.Remove(al.Key.LastIndexOf(','))).Except(_BoundActions);

            // The count is not stored anywhere, so this notification is all the view needs before
            // it enumerates the query again.
            RaisePropertyChanged("UnboundActionCount");
        }
        /// <summary>
        /// Each read runs the Except query again and counts the result. The setter does nothing, so
        /// any value written by the view is dropped.
        /// </summary>
        public int UnboundActionCount
        {
            get { return _UnboundActions.Count(); }
            set { }
        }
        /// <summary>
        /// Replaces the edited profile. Bound actions and long-press state are recomputed from it.
        /// </summary>
        public void SetStik(Stik stik)
        {
            _Stik = stik;
            SetBoundActions();
            // Long press counts as on when any mapping in any mode has a long button.
            _LongPressEnabled = _Stik.ButtonMappings.SelectMany((bm) => bm.Value).Any((b) => b.HasLongButton());
            // SetStik sets the backing field directly, so the LongPressEnabled setter and its
            // confirmation prompt never run here. The visibility is therefore set by hand to
            // match.
            if (_LongPressEnabled)
            {
                LongPressVisible = Visibility.Visible;
            }
            else
            {
                LongPressVisible = Visibility.Hidden;
            }
            // Raised after the field has been set, so the checkbox reads the profile's own state.
            RaisePropertyChanged("LongPressEnabled");
        }
        /// <summary>
        /// Read-only. The editor shows the profile name but never changes it.
        /// </summary>
        public string StikName
        {
            get { return _Stik.StikName; }
        }

        /// <summary>
        /// True as soon as any path is stored, whether or not the file exists. DropCommand and
        /// SelectGamePathCommand raise this property after they change the path.
        /// </summary>
        public bool GameLocationSet
        {
            get { return !string.IsNullOrEmpty(_Stik.GamePath); }
        }
        /// <summary>
        /// Backing field for CurrentMode. Its numeric value is the key that the button getters and
        /// setters use into ButtonMappings.
        /// </summary>
        private Modes _CurrentMode;
        /// <summary>
        /// Mode values are used as keys into ButtonMappings, for example Second_Mode = 1 reads
        /// ButtonMappings[1]. The field is set and ChangeMode runs before the notifications,
        /// because the button getters index the list for the new mode when they re-read.
        /// </summary>
        private Modes CurrentMode
        {
            get { return _CurrentMode; }
            set
            {
                _CurrentMode = value;
                ChangeMode(value);
                RaisePropertyChanged("FriendlyModeName");
                RaiseAllButtonsChanged();
            }
        }
        /// <summary>
        /// Swaps the mode button images. For the second and third modes, it also makes sure the
        /// mapping list and the placeholder action for that mode exist before any button getter
        /// indexes them.
        /// </summary>
        private void ChangeMode(Modes mode)
        {
  

            // Each branch sets all three images, so exactly one of them shows its Enabled variant.
            switch (mode)
            {
                case Modes.First_Mode:
                    FirstModeImage = new BitmapImage(new System.Uri(@"/Images/First_Mode_Enabled.png", System.UriKind.Relative));
                    SecondModeImage = new BitmapImage(new System.Uri(@"/Images/Second_Mode.png", System.UriKind.Relative));
                    ThirdModeImage = new BitmapImage(new System.Uri(@"/Images/Third_Mode.png", System.UriKind.Relative));
                    break;
                case Modes.Second_Mode:
                    FirstModeImage = new BitmapImage(new System.Uri(@"/Images/First_Mode.png", System.UriKind.Relative));
                    SecondModeImage = new BitmapImage(new System.Uri(@"/Images/Second_Mode_Enabled.png", System.UriKind.Relative));
                    ThirdModeImage = new BitmapImage(new System.Uri(@"/Images/Third_Mode.png", System.UriKind.Relative));
                    // Adds the list for mode 1 when the profile reports one mode, so
                    // ButtonMappings[1] exists before GetMapping reads it.
                    if (_Stik.ModeCount == 1)
                    {
                        _Stik.ButtonMappings.Add(1, new List<ControllerToButtonMapping>());
                    }
                    // The Move Forward action with KeyItem Mode 1 is added when the profile lacks
                    // it. Mapping it to a button through ChangeMapping then sets that mapping's
                    // ModeChange to 1.
                    if (!_Stik.ActionList.ContainsKey("Move Forward,True"))
                    {
                        _Stik.ActionList.Add("Move Forward,True",
                            new KeyItem { Mode = 1 });
                        // The new action is not mapped yet, so the unbound count goes up by one,
                        // and the ActionList notification refreshes the grid and the combo boxes.
                        SetBoundActions();
                        RaisePropertyChanged("ActionList");
                        // Returning here skips nothing, since only the break follows.
                        return;
                    }
                    break;
                case Modes.Third_Mode:
                    FirstModeImage = new BitmapImage(new System.Uri(@"/Images/First_Mode.png", System.UriKind.Relative));
                    SecondModeImage = new BitmapImage(new System.Uri(@"/Images/Second_Mode.png", System.UriKind.Relative));
                    ThirdModeImage = new BitmapImage(new System.Uri(@"/Images/Third_Mode_Enabled.png", System.UriKind.Relative));
                    // The third mode repeats the second mode's checks first, so the mode-1 list
                    // and the Move Forward action are handled before the mode-2 ones.
                    if (_Stik.ModeCount == 1)
                    {
                        _Stik.ButtonMappings.Add(1, new List<ControllerToButtonMapping>());
                    }
                    if (!_Stik.ActionList.ContainsKey("Move Forward,True"))
                    {
                        _Stik.ActionList.Add("Move Forward,True",
                            new KeyItem { Mode = 1 });
                        SetBoundActions();
                        RaisePropertyChanged("ActionList");
                    }
                    // The third mode needs list 2. The block above has already ensured list 1.
                    if (_Stik.ModeCount == 2)
                    {
                        _Stik.ButtonMappings.Add(2, new List<ControllerToButtonMapping>());
                    }
                    // The Horse Mode action with KeyItem Mode 2 gives any mapping that uses it a
                    // ModeChange of 2.
                    if (!_Stik.ActionList.ContainsKey("Horse Mode,True"))
                    {
                        _Stik.ActionList.Add("Horse Mode,True",
                            new KeyItem { Mode = 2 });
                        SetBoundActions();
                        RaisePropertyChanged("ActionList");
                    }
                    break;
            }
           
        }
        /// <summary>
        /// For example, Second_Mode shows as "Second Mode".
        /// </summary>
        public string FriendlyModeName
        {
            get { return CurrentMode.ToString().Replace('_', ' '); }
        }

        /// <summary>
        /// SetStik writes this field directly. Only the view's writes go through the property
        /// setter with its prompt.
        /// </summary>
        private bool _LongPressEnabled;
        /// <summary>
        /// Turning long press off asks first. On Yes, every long half in every mode is cleared. On
        /// No, the field is put back to true and the notification below makes the checkbox re-read
        /// it.
        /// </summary>
        public bool LongPressEnabled
        {
            get { return _LongPressEnabled; }
            set
            {
                // The field takes the new value before the prompt, so a No answer has to restore
                // it further down.
                _LongPressEnabled = value;
                if (value == false)
                {
                    // The box offers only Yes and No, so every result other than Yes leaves all
                    // mappings untouched.
                    if (MessageBox.Show("This will delete all your define long actions.\n\rAre you sure you wish to disable long press?", "Long Press Clear Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        LongPressVisible = Visibility.Hidden;
                        // Uses 0..Count-1 as keys, so the modes must be keyed 0, 1, 2 without
                        // gaps.
                        for (int i = 0; i < _Stik.ButtonMappings.Count; i++)
                        {
                            // RemoveLong changes mappings in place and removes none, so it is
                            // allowed to walk this Where over the same list.
                            foreach (ControllerToButtonMapping bm in _Stik.ButtonMappings[i].Where( (b) => b.HasLongButton()))
                            {
                                RemoveLong(bm);
                            }
                        }
                        // On Yes, the profile is marked changed even if no mapping had a long
                        // half.
                        _Changed = true;
                        SetBoundActions();
                        // The long combo boxes re-read their mappings and now get "", the blank
                        // ActionList entry.
                        RaiseAllButtonsChanged();
                    }
                    else
                    {
                        _LongPressEnabled = true;
                    }
                }
                else
                {
                    // Turning the option on changes no mappings. It only shows the long-press
                    // controls again.
                    LongPressVisible = Visibility.Visible;
                }
                RaisePropertyChanged("LongPressEnabled");
            }
        }
        /// <summary>
        /// Backing field for the long-press controls' visibility. Hidden, unlike Collapsed, keeps
        /// the space those controls take up in the layout.
        /// </summary>
        private Visibility _LongPressVisible;
        public Visibility LongPressVisible
        {
            get { return _LongPressVisible; }
            set
            {
                _LongPressVisible = value;
                RaisePropertyChanged("LongPressVisible");
            }
        }
        /// <summary>
        /// Passed to and from the profile unchanged, and any write marks the profile changed.
        /// </summary>
        public int TimeToLong
        {
            get { return _Stik.TimeToLong; }
            set
            {
                _Stik.TimeToLong = value;
                _Changed = true;
                RaisePropertyChanged("TimeToLong");
            }
        }
        /// <summary>
        /// Unlike the Y speed, the X speed keeps the sign it was entered with.
        /// </summary>
        public int MouseSpeedX
        {
            get { return _Stik.MouseSpeedX; }
            set
            {
                _Stik.MouseSpeedX = value;
                _Changed = true;
                RaisePropertyChanged("MouseSpeedX");
            }
        }
        /// <summary>
        /// The sign of the stored Y speed holds the inversion, and this property shows only the
        /// size. For example, a stored -15 shows as 15 with MouseInvertYAxis true. Setting 20 while
        /// inverted stores -20.
        /// </summary>
        public int MouseSpeedY
        {
            get { return System.Math.Abs(_Stik.MouseSpeedY); }
            set
            {
                int val = value;
                if (MouseInvertYAxis)
                {
                    val *= -1;
                }
                // For example, entering 8 while the stored value is -3 stores -8, so the inversion
                // survives the edit.
                _Stik.MouseSpeedY = val;
                _Changed = true;
                RaisePropertyChanged("MouseSpeedY");
            }
        }
        /// <summary>
        /// Flips the sign only when the stored sign disagrees with the requested state. A stored
        /// speed of 0 reads as not inverted, and setting this to true leaves it at 0.
        /// </summary>
        public bool MouseInvertYAxis
        {
            get { return _Stik.MouseSpeedY < 0; }
            set
            {
                // For example, a stored 10 set to true becomes -10, and a stored -10 set to false
                // becomes 10. Setting the state that is already stored changes nothing and raises
                // no notification.
                if ((_Stik.MouseSpeedY > 0 && value) || (_Stik.MouseSpeedY < 0 && !value))
                {
                    _Stik.MouseSpeedY = _Stik.MouseSpeedY * -1;
                    _Changed = true;
                    RaisePropertyChanged("MouseInvertYAxis");
                }
            }
        }

        /// <summary>
        /// None is stored as null, and null reads back as None.
        /// </summary>
        public ThumbSticks MouseThumbStick
        {
            get { return _Stik.MouseThumbStick ?? ThumbSticks.None; }
            set
            {
                // Changing the stick also changes which direction bindings are hidden, hence the
                // two extra notifications.
                if (value == ThumbSticks.None)
                {
                    _Stik.MouseThumbStick = null;
                }
                else
                {
                    _Stik.MouseThumbStick = value;
                }
                _Changed = true;
                RaisePropertyChanged("MouseThumbStick");
                RaisePropertyChanged("MouseLeftStick");
                RaisePropertyChanged("MouseRightStick");
            }
        }

        /// <summary>
        /// Rebuilt on every read, so each notification gives the view a new dictionary. Each
        /// ActionList[...] lookup in ChangeMapping also builds the dictionary again. Every stored
        /// key must contain a comma, because Remove with the -1 that LastIndexOf returns for a key
        /// without one throws.
        /// </summary>
        public IDictionary<string, FriendlyKeyItem> ActionList
        {
            get
            {
                if (_Stik.ActionList == null)
                {
                    // A profile without an action list gets an empty one stored on it, so later
                    // adds go into the profile itself.
                    _Stik.ActionList = new Dictionary<string, KeyItem>();
                }
                // Builds the grid and combo-box view from the stored keys. "Fire,True" becomes
                // name "Fire" with Toggle true. The key "," becomes name "" and is collapsed.
                // Action names must be unique once the suffix is cut, or ToDictionary throws.
                // AddGridItemCommand keeps them unique.
                var actionList = _Stik.ActionList.Select(al => new
                    {
                        Action = al.Key.Remove(al.Key.LastIndexOf(',')),
                        Keys = new FriendlyKeyItem(al.Value, al.Key.Contains(",") && !al.Key.EndsWith(",") ? bool.Parse(al.Key.Split(',').Last()) : false, al.Key == "," ? Visibility.Collapsed: Visibility.Visible)
                    }).ToDictionary(l => l.Action, l => l.Keys);

                // Makes sure an empty entry exists, so selecting it in a button combo box passes
                // "" to ChangeMapping and clears that button. The SortedDictionary places ""
                // first.
                if (!actionList.Keys.Contains(""))
                {
                    // For example, stored keys "Jump,False" and "Fire,True" give a view with "",
                    // "Fire" (Toggle true) and "Jump" (Toggle false), in that order.
                    var blankDictionary = new SortedDictionary<string, FriendlyKeyItem> { { "", new FriendlyKeyItem(new KeyItem(), false, Visibility.Collapsed) } };
                    foreach (var kvp in actionList)
                    {
                        blankDictionary.Add(kvp.Key, kvp.Value);
                    }

                    // A SortedDictionary with the default string comparer sorts the names, so the
                    // combo boxes list them in that order.
                    return blankDictionary;
                }
                // When a stored "," key has already produced the "" entry, the dictionary is only
                // sorted.
                var sortedDictionary = new SortedDictionary<string, FriendlyKeyItem>(actionList);
                return sortedDictionary;
            }

        }

        /// <summary>
        /// The grid row that the user picked. A default KeyValuePair has a null Value, which the
        /// edit and delete commands treat as no selection.
        /// </summary>
        public KeyValuePair<string, FriendlyKeyItem> GridSelectedValue { get; set; }

        private BitmapImage _FirstModeImage;
        /// <summary>
        /// Bound to the mode buttons. ChangeMode assigns all three mode images on every mode
        /// switch.
        /// </summary>
        public BitmapImage FirstModeImage
        {
            get { return _FirstModeImage; }
            set
            {
                _FirstModeImage = value;
                RaisePropertyChanged("FirstModeImage");
            }
        }
        private BitmapImage _SecondModeImage;
        public BitmapImage SecondModeImage
        {
            get { return _SecondModeImage; }
            set
            {
                _SecondModeImage = value;
                RaisePropertyChanged("SecondModeImage");
            }
        }
        private BitmapImage _ThirdModeImage;
        public BitmapImage ThirdModeImage
        {
            get { return _ThirdModeImage; }
            set
            {
                _ThirdModeImage = value;
                RaisePropertyChanged("ThirdModeImage");
            }
        }

        private BitmapImage _AButtonImage;
        /// <summary>
        /// Changed by the A hover command and reset by the A end-hover command. The B, X and Y
        /// images below work the same way.
        /// </summary>
        public BitmapImage AButtonImage
        {
            get { return _AButtonImage; }
            set
            {
                _AButtonImage = value;
                RaisePropertyChanged("AButtonImage");
            }
        }
        private BitmapImage _BButtonImage;
        public BitmapImage BButtonImage
        {
            get { return _BButtonImage; }
            set
            {
                _BButtonImage = value;
                RaisePropertyChanged("BButtonImage");
            }
        }
        private BitmapImage _XButtonImage;
        public BitmapImage XButtonImage
        {
            get { return _XButtonImage; }
            set
            {
                _XButtonImage = value;
                RaisePropertyChanged("XButtonImage");
            }
        }
        private BitmapImage _YButtonImage;
        public BitmapImage YButtonImage
        {
            get { return _YButtonImage; }
            set
            {
                _YButtonImage = value;
                RaisePropertyChanged("YButtonImage");
            }
        }

        /// <summary>
        /// The right stick's direction bindings are hidden while the mouse uses that stick.
        /// </summary>
        public Visibility MouseRightStick
        {
            get { return _Stik.MouseThumbStick == ThumbSticks.Right ? Visibility.Hidden : Visibility.Visible; }
        }

        /// <summary>
        /// Same rule for the left stick: its direction bindings read Hidden while the mouse uses
        /// the left stick.
        /// </summary>
        public Visibility MouseLeftStick
        {
            get { return _Stik.MouseThumbStick == ThumbSticks.Left ? Visibility.Hidden : Visibility.Visible; }
        }


        /// <summary>
        /// Set by every edit and cleared only by a successful save. ClosingCommand reads it to
        /// decide whether to prompt.
        /// </summary>
        private bool _Changed;

        private RelayCommand _Closing;
        // ReSharper disable once InconsistentNaming
        public RelayCommand Closing
        {
            get { return _Closing ?? (new RelayCommand(ClosingCommand)); }
        }

        /// <summary>
        /// Returns to the first mode before the unsaved-changes prompt.
        /// </summary>
        private void ClosingCommand()
        {
            // Switching back to the first mode runs the mode notifications, so the window ends on
            // the first mode's bindings.
            FirstModeCommand();
            if (_Changed)
            {
                // Answering No to leaving without saving runs SaveCommand, so No saves and Yes
                // discards. This method does not stop the window from closing.
                if (MessageBox.Show("You have unsaved changes, are you sure you want to exit without saving?", "Leave Unsaved?", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    SaveCommand();
            }
        }

        private RelayCommand _DeleteGridItem;
        // ReSharper disable once InconsistentNaming
        public RelayCommand DeleteGridItem
        {
            get
            {
                return _DeleteGridItem ?? (new RelayCommand(DeleteGridItemCommand));
            }
        }

        /// <summary>
        /// Rebuilds the stored key from name and Toggle. bool.ToString gives "True"/"False", which
        /// matches the key suffix.
        /// </summary>
        void DeleteGridItemCommand()
        {
            // No row is selected, so nothing is deleted.
            if (GridSelectedValue.Value == null) return;
            // For example, the row "Fire" with Toggle true gives the key "Fire,True".
            var key = GridSelectedValue.Key + "," + GridSelectedValue.Value.Toggle.ToString();
            if (_Stik.ActionList.ContainsKey(key))
            {

                // Mappings that use the action keep their name and keys. The action is no longer
                // in ActionList, so it does not count as unbound either.
                _Stik.ActionList.Remove(key);
            }
            // The profile is marked changed even when the rebuilt key was not found.
            _Changed = true;
            SetBoundActions();
        
            RaisePropertyChanged("ActionList");
        }



        private RelayCommand _AddGridItem;
        // ReSharper disable once InconsistentNaming
        public RelayCommand AddGridItem
        {
            get
            {
                return _AddGridItem ?? (new RelayCommand(AddGridItemCommand));
            }
        }

        /// <summary>
        /// Opens the binding editor for a new action. It is added only if no stored action already
        /// has that name once the suffix is cut, which keeps the ActionList view free of duplicate
        /// names.
        /// </summary>
        void AddGridItemCommand()
        {
            // Gets the BindingEditor view model from a new locator. SetValues fills it with a
            // blank action before the dialog shows, and the results are read back from vm
            // afterwards.
            BindingEditorViewModel vm = new ViewModelLocator().BindingEditor;
            vm.SetValues("", new FriendlyKeyItem(new KeyItem(), false, Visibility.Visible));
            BindingEditorView bindingEditorView = new BindingEditorView();
            // ShowDialog blocks until the editor closes. Only a true result adds anything.
            bool? result = bindingEditorView.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // For example, with "Fire,True" stored, adding "Fire" with the toggle off is
                // refused without a message, although the grid is still refreshed.
                if (_Stik.ActionList.Select((s) => s.Key.Remove(s.Key.LastIndexOf(','))).Count((action) => action == vm.ActionName) == 0)
                {
                    // Joining a bool into the string gives "True" or "False", the same suffix the
                    // ActionList property parses.
                    _Stik.ActionList.Add(vm.ActionName + "," + vm.Toggle, vm.FriendlyKeyItem.KeyItem);
                    _Changed = true;
                }
                RaisePropertyChanged("ActionList");
            }
          
            // This also runs after a cancel, and then it only refreshes the count.
            SetBoundActions();
        }

        private RelayCommand _EditGridItem;
        // ReSharper disable once InconsistentNaming
        public RelayCommand EditGridItem
        {
            get
            {
                return _EditGridItem ?? (new RelayCommand(EditGridItemCommand));
            }
        }
        /// <summary>
        /// Edits the selected action. The mode actions and Texter are not editable here.
        /// </summary>
        void EditGridItemCommand()
        {
            BindingEditorViewModel vm = new ViewModelLocator().BindingEditor;
      

            if (GridSelectedValue.Value == null) return;
            if (GridSelectedValue.Key == "First_Mode" || GridSelectedValue.Key == "Second_Mode" || GridSelectedValue.Key == "Texter") { return; }
            // InvariantCulture gives the same "True"/"False" text as the plain ToString in
            // DeleteGridItemCommand, so the two build keys the same way.
            string key = GridSelectedValue.Key + "," + GridSelectedValue.Value.Toggle.ToString(CultureInfo.InvariantCulture);
            if (_Stik.ActionList.ContainsKey(key))
            {
                // The editor starts from the stored KeyItem and the row's toggle.
                vm.SetValues(GridSelectedValue.Key, new FriendlyKeyItem(_Stik.ActionList[key], GridSelectedValue.Value.Toggle, Visibility.Visible));
                BindingEditorView bindingEditorView = new BindingEditorView();
                bool? result = bindingEditorView.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // A new name that another action already uses is refused, as in
                    // AddGridItemCommand, which keeps the ActionList view free of duplicate names.
                    if (vm.ActionName != GridSelectedValue.Key && _Stik.ActionList.Select((s) => s.Key.Remove(s.Key.LastIndexOf(','))).Count((action) => action == vm.ActionName) > 0) return;

                    // The toggle is part of the key, so an edit is a remove and re-add under the
                    // new key.
                    _Stik.ActionList.Remove(key);
                    // For example, renaming "Fire,True" to "Shoot" with the toggle off stores
                    // "Shoot,False" with the edited KeyItem.
                    _Stik.ActionList.Add(vm.ActionName + "," + vm.Toggle,vm.FriendlyKeyItem.KeyItem);
                    // Pushes the new name, keys and toggle into every short and long mapping that
                    // uses this action under its old name. The wheel, texter and mode flags follow
                    // the new keys, as in ChangeMapping.
                    if (_Stik.ButtonMappings.Any((bm) => bm.Value.Any((bi) => bi.ActionName == GridSelectedValue.Key || bi.LongActionName == GridSelectedValue.Key)))
                    {
                        // This walks the keys 0 to Count-1, so it relies on the mode lists being
                        // keyed 0, 1, 2 without gaps, as LongPressEnabled does.
                        for (int i = 0; i < _Stik.ButtonMappings.Count; i++)
                        {
                            var buttonMappingList = _Stik.ButtonMappings[i];
                            // GridSelectedValue still holds the old name here, because the grid is
                            // refreshed only after these loops.
                            foreach (var mapping in buttonMappingList.Where((bm) => bm.ActionName == GridSelectedValue.Key))
                            {
                                mapping.ActionName = vm.ActionName;
                                mapping.Toggle = vm.Toggle;
                                // Replaces the mapping's keys with a one-item list that holds the
                                // edited KeyItem.
                                mapping.KeyItems = new List<KeyItem>() {vm.FriendlyKeyItem.KeyItem};
                                mapping.MouseWheelMove = vm.FriendlyKeyItem.KeyItem.MouseWheelMove;
                                mapping.Texter = vm.FriendlyKeyItem.KeyItem.Texter;
                                mapping.ModeChange = vm.FriendlyKeyItem.KeyItem.Mode;
                            }

                            // The same update for long halves that use the old name. A mapping can
                            // match in both loops when it uses the action for both presses.
                            foreach (var longmapping in buttonMappingList.Where((bm) => bm.LongActionName == GridSelectedValue.Key))
                            {
                                longmapping.LongActionName = vm.ActionName;
                                longmapping.LongToggle = vm.Toggle;
                                longmapping.LongKeyItems = new List<KeyItem>() { vm.FriendlyKeyItem.KeyItem };
                                longmapping.LongMouseWheelMove = vm.FriendlyKeyItem.KeyItem.MouseWheelMove;
                                longmapping.LongTexter = vm.FriendlyKeyItem.KeyItem.Texter;
                                longmapping.LongModeChange = vm.FriendlyKeyItem.KeyItem.Mode;
                            }

                        }
                    }
                 
                    _Changed = true;
                    SetBoundActions();
                    RaisePropertyChanged("ActionList");
                    // The rebuilt list drops the old name from the combo boxes, so they re-read
                    // the renamed mappings.
                    RaiseAllButtonsChanged();

                }
            }
            
        }
        private RelayCommand _FirstMode;
        // ReSharper disable once InconsistentNaming
        public RelayCommand FirstMode
        {
            get { return _FirstMode ?? (_FirstMode = new RelayCommand(FirstModeCommand, false)); }
        }

        /// <summary>
        /// Setting CurrentMode swaps the mode images and re-notifies every button property.
        /// SecondModeCommand and ThirdModeCommand below go through the same setter.
        /// </summary>
        void FirstModeCommand()
        {
            CurrentMode = Modes.First_Mode;
        }

        private RelayCommand _SecondMode;
        // ReSharper disable once InconsistentNaming
        public RelayCommand SecondMode
        {
            get { return _SecondMode ?? (_SecondMode = new RelayCommand(SecondModeCommand, false)); }
        }

        void SecondModeCommand()
        {
            // May add the mode-1 list and the Move Forward action to the profile, as ChangeMode
            // describes.
            CurrentMode = Modes.Second_Mode;
        }

        private RelayCommand _ThirdMode;
        // ReSharper disable once InconsistentNaming
        public RelayCommand ThirdMode
        {
            get { return _ThirdMode ?? (_ThirdMode = new RelayCommand(ThirdModeCommand, false)); }
        }

        void ThirdModeCommand()
        {
            // May add the lists and placeholder actions for the second and third modes before the
            // button properties read list 2.
            CurrentMode = Modes.Third_Mode;
        }

        private RelayCommand _Save;
        // ReSharper disable once InconsistentNaming
        public RelayCommand Save
        {
            get { return _Save ?? (_Save = new RelayCommand(SaveCommand, false)); }
        }

        /// <summary>
        /// Any exception from the provider shows the error box and leaves _Changed set.
        /// </summary>
        void SaveCommand()
        {
            try
            {
                // The provider is resolved from the shared container on each save.
                Globals.UtilitiesContainer.Resolve<IStixProvider>().SaveStik(_Stik);
                // Reached only when SaveStik returns without throwing, so a failed save keeps the
                // prompt on close.
                _Changed = false;
                MessageBox.Show("Save Complete", "Save");
            }
            catch
            {
                MessageBox.Show(
                    "Not Save complete.  Joystix Pro exceptions occurred.  This can be the result of your Joystix Pro connection being lost and/or Joystix Pro crashing.  Please restart Joystix Pro or the Joystix Pro Console.",
                    "Save Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private RelayCommand<DragEventArgs> _Drop;
        // ReSharper disable once InconsistentNaming
        public RelayCommand<DragEventArgs> Drop
        {
            get { return _Drop ?? (_Drop = new RelayCommand<DragEventArgs>(DropCommand, false)); }
        }

        /// <summary>
        /// Only file drops are handled. The game path is set to whatever
        /// ConvertFilePathToProperFormat returns, which may be "".
        /// </summary>
        void DropCommand(DragEventArgs e)
        {
            var filePath = string.Empty;


            // Other drag data, such as plain text, falls through and changes nothing.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                // The as cast gives null when the data is not a string array.
                string[] objectsDraggedOnForm = e.Data.GetData(System.Windows.DataFormats.FileDrop, true) as string[];

                // When there is no array, the path stays "" and is still passed to the provider
                // below.
                if (objectsDraggedOnForm != null)
                { filePath = ConvertFilePathToProperFormat(objectsDraggedOnForm.ToList()); }

                // The path goes through the provider, and the message that follows asks the user
                // to save.
                Globals.UtilitiesContainer.Resolve<IStixProvider>().ChangeGamePath(_Stik, filePath);

                _Changed = true;
                MessageBox.Show("Do not forget to save your changes.");
                RaisePropertyChanged("GameLocationSet");
            }
        }

        /// <summary>
        /// Picks a game path from a list of files. Each matching file overwrites gamePath, so the
        /// last one wins. For example, dropping a.exe and then b.lnk gives the target of b.lnk. A
        /// list with no match gives "".
        /// </summary>
        private string ConvertFilePathToProperFormat(List<string> droppedFilePaths)
        {
            var gamePath = string.Empty;

            // The Contains filter also lets through names that only contain these letters, such as
            // x.exe.txt. The exact extension checks below then skip those names.
            foreach (var dfp in droppedFilePaths.Where((dfp) => dfp.Contains(".lnk") || dfp.Contains(".url") || dfp.Contains(".exe")))
            {
                if (Path.GetExtension(dfp) == ".lnk")
                {
                    // A shortcut is replaced by the Path that ShellShortcut reports for it.
                    var shortcut = new ShellShortcut(dfp);
                    gamePath = shortcut.Path;

                }
                else if (Path.GetExtension(dfp) == ".url")
                {
                    var steamLine = File.ReadAllLines(dfp).Where((s) => s.Contains("steam://")).FirstOrDefault();
                    if (steamLine != null)
                    {
                        gamePath = steamLine.Replace("URL=", string.Empty);

                    }
                }
                else if (Path.GetExtension(dfp) == ".exe")
                {
                    // An .exe is used as it stands.
                    gamePath = dfp;
                }
            }
            return gamePath;
        }


        private RelayCommand _SelectGamePath;
        // ReSharper disable once InconsistentNaming
        public RelayCommand SelectGamePath
        {
            get { return _SelectGamePath ?? (_SelectGamePath = new RelayCommand(SelectGamePathCommand, false)); }
        }

        void SelectGamePathCommand()
        {
            // The WPF OpenFileDialog from Microsoft.Win32, whose ShowDialog returns a nullable
            // bool.
            OpenFileDialog dlg = new OpenFileDialog();
            // Opens the dialog at the current game file when it still exists.
            if (!string.IsNullOrEmpty(_Stik.GamePath) && File.Exists(_Stik.GamePath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(_Stik.GamePath);
                dlg.FileName = Path.GetFileName(_Stik.GamePath);

            }


            bool? result = dlg.ShowDialog();
            // The chosen file goes through the same conversion as a drop, so a .lnk resolves to
            // its target.
            if (result.HasValue && result.Value && File.Exists(dlg.FileName))
            {

                 Globals.UtilitiesContainer.Resolve<IStixProvider>().ChangeGamePath(_Stik,ConvertFilePathToProperFormat(new List<string>{ dlg.FileName }));

                MessageBox.Show("Do not forget to save your changes.");
                // Set only when a file was chosen and exists, so cancelling the dialog changes
                // nothing.
                _Changed = true;
                RaisePropertyChanged("GameLocationSet");
            }

        
        }


        /// <summary>
        /// The hover and end-hover commands swap each face button's image while the pointer is over
        /// its combo box. The A pair is below, followed by identical pairs for B, X and Y.
        /// </summary>
        private RelayCommand _AButtonComboBoxHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand AButtonComboBoxHover
        {
            get { return _AButtonComboBoxHover ?? (_AButtonComboBoxHover = new RelayCommand(AButtonComboBoxHoverCommand, false)); }
        }

        private void AButtonComboBoxHoverCommand()
        {
            AButtonImage = new BitmapImage(new System.Uri(@"/Images/A_Button_Hover.png", System.UriKind.Relative));
        }
        private RelayCommand _AButtonComboBoxEndHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand AButtonComboBoxEndHover
        {
            get { return _AButtonComboBoxEndHover ?? (_AButtonComboBoxEndHover = new RelayCommand(AButtonComboBoxEndHoverCommand, false)); }
        }

        private void AButtonComboBoxEndHoverCommand()
        {
            AButtonImage = new BitmapImage(new System.Uri(@"/Images/A_Button.png", System.UriKind.Relative));
        }

        /// <summary>
        /// B counterpart of the A hover pair.
        /// </summary>
        private RelayCommand _BButtonComboBoxHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand BButtonComboBoxHover
        {
            get { return _BButtonComboBoxHover ?? (_BButtonComboBoxHover = new RelayCommand(BButtonComboBoxHoverCommand, false)); }
        }

        private void BButtonComboBoxHoverCommand()
        {
            BButtonImage = new BitmapImage(new System.Uri(@"/Images/B_Button_Hover.png", System.UriKind.Relative));
        }
        private RelayCommand _BButtonComboBoxEndHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand BButtonComboBoxEndHover
        {
            get { return _BButtonComboBoxEndHover ?? (_BButtonComboBoxEndHover = new RelayCommand(BButtonComboBoxEndHoverCommand, false)); }
        }

        private void BButtonComboBoxEndHoverCommand()
        {
            BButtonImage = new BitmapImage(new System.Uri(@"/Images/B_Button.png", System.UriKind.Relative));
        }



        /// <summary>
        /// X counterpart of the A hover pair.
        /// </summary>
        private RelayCommand _XButtonComboBoxHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand XButtonComboBoxHover
        {
            get { return _XButtonComboBoxHover ?? (_XButtonComboBoxHover = new RelayCommand(XButtonComboBoxHoverCommand, false)); }
        }

        private void XButtonComboBoxHoverCommand()
        {
            XButtonImage = new BitmapImage(new System.Uri(@"/Images/X_Button_Hover.png", System.UriKind.Relative));
        }
        private RelayCommand _XButtonComboBoxEndHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand XButtonComboBoxEndHover
        {
            get { return _XButtonComboBoxEndHover ?? (_XButtonComboBoxEndHover = new RelayCommand(XButtonComboBoxEndHoverCommand, false)); }
        }

        private void XButtonComboBoxEndHoverCommand()
        {
            XButtonImage = new BitmapImage(new System.Uri(@"/Images/X_Button.png", System.UriKind.Relative));
        }



        /// <summary>
        /// Y counterpart of the A hover pair.
        /// </summary>
        private RelayCommand _YButtonComboBoxHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand YButtonComboBoxHover
        {
            get { return _YButtonComboBoxHover ?? (_YButtonComboBoxHover = new RelayCommand(YButtonComboBoxHoverCommand, false)); }
        }

        private void YButtonComboBoxHoverCommand()
        {
            YButtonImage = new BitmapImage(new System.Uri(@"/Images/Y_Button_Hover.png", System.UriKind.Relative));
        }
        private RelayCommand _YButtonComboBoxEndHover;
        // ReSharper disable once InconsistentNaming
        public RelayCommand YButtonComboBoxEndHover
        {
            get { return _YButtonComboBoxEndHover ?? (_YButtonComboBoxEndHover = new RelayCommand(YButtonComboBoxEndHoverCommand, false)); }
        }

        private void YButtonComboBoxEndHoverCommand()
        {
            YButtonImage = new BitmapImage(new System.Uri(@"/Images/Y_Button.png", System.UriKind.Relative));
        }




        /// <summary>
        /// Each button property reads the current mode's mapping through GetMapping and writes
        /// through ChangeMapping, then notifies its own name. The Long variants do the same with
        /// the long-press half through GetLongMapping and ChangeLongMapping.
        /// </summary>
        public string LeftTrigger
        {
            get { return GetMapping(ControllerButtons.LeftTriggerButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftTriggerButton);
                RaisePropertyChanged("LeftTrigger");

            }
        }

        /// <summary>
        /// Long-press half of the left trigger's mapping, stored on the same mapping object as the
        /// short half.
        /// </summary>
        public string LeftTriggerLong
        {
            get { return GetLongMapping(ControllerButtons.LeftTriggerButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.LeftTriggerButton);
                RaisePropertyChanged("LeftTriggerLong");

            }
        }
        public string RightTrigger
        {
            get { return GetMapping(ControllerButtons.RightTriggerButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightTriggerButton);
                RaisePropertyChanged("RightTrigger");

            }
        }
        public string RightTriggerLong
        {
            get { return GetLongMapping(ControllerButtons.RightTriggerButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.RightTriggerButton);
                RaisePropertyChanged("RightTriggerLong");

            }
        }
        public string LeftShoulder
        {
            get { return GetMapping(ControllerButtons.LeftShoulderButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftShoulderButton);
                RaisePropertyChanged("LeftShoulder");

            }
        }

        public string LeftShoulderLong
        {
            get { return GetLongMapping(ControllerButtons.LeftShoulderButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.LeftShoulderButton);
                RaisePropertyChanged("LeftShoulderLong");

            }
        }
        public string RightShoulder
        {
            get { return GetMapping(ControllerButtons.RightShoulderButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightShoulderButton);
                RaisePropertyChanged("RightShoulder");

            }
        }
        public string RightShoulderLong
        {
            get { return GetLongMapping(ControllerButtons.RightShoulderButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.RightShoulderButton);
                RaisePropertyChanged("RightShoulderLong");

            }
        }
 
        /// <summary>
        /// Maps LeftThumbButton. It is separate from the four LeftThumbStick direction values
        /// further down, and it has its own Long variant.
        /// </summary>
        public string LeftThumbStick
        {
            get { return GetMapping(ControllerButtons.LeftThumbButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftThumbButton);
                RaisePropertyChanged("LeftThumbStick");

            }
        }

        public string LeftThumbStickLong
        {
            get { return GetLongMapping(ControllerButtons.LeftThumbButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.LeftThumbButton);
                RaisePropertyChanged("LeftThumbStickLong");

            }
        }
        public string RightThumbStick
        {
            get { return GetMapping(ControllerButtons.RightThumbButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightThumbButton);
                RaisePropertyChanged("RightThumbStick");

            }
        }
        public string RightThumbStickLong
        {
            get { return GetLongMapping(ControllerButtons.RightThumbButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.RightThumbButton);
                RaisePropertyChanged("RightThumbStickLong");

            }
        }
        public string AButton
        {
            get { return GetMapping(ControllerButtons.AButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.AButton);
                RaisePropertyChanged("AButton");

            }
        }

        public string AButtonLong
        {
            get { return GetLongMapping(ControllerButtons.AButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.AButton);
                RaisePropertyChanged("AButtonLong");

            }
        }
        public string BButton
        {
            get { return GetMapping(ControllerButtons.BButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.BButton);
                RaisePropertyChanged("BButton");
            }
        }
        public string BButtonLong
        {
            get { return GetLongMapping(ControllerButtons.BButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.BButton);
                RaisePropertyChanged("BButtonLong");
            }
        }
        public string XButton
        {
            get { return GetMapping(ControllerButtons.XButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.XButton);
                RaisePropertyChanged("XButton");
            }
        }
        public string XButtonLong
        {
            get { return GetLongMapping(ControllerButtons.XButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.XButton);
                RaisePropertyChanged("XButtonLong");
            }
        }
        public string YButton
        {
            get { return GetMapping(ControllerButtons.YButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.YButton);
                RaisePropertyChanged("YButton");
            }
        }
        public string YButtonLong
        {
            get { return GetLongMapping(ControllerButtons.YButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.YButton);
                RaisePropertyChanged("YButtonLong");
            }
        }
        public string DpadLeft
        {
            get { return GetMapping(ControllerButtons.DPadLeft); }
            set
            {
                ChangeMapping(value, ControllerButtons.DPadLeft);
                RaisePropertyChanged("DpadLeft");

            }
        }
        public string DpadLeftLong
        {
            get { return GetLongMapping(ControllerButtons.DPadLeft); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.DPadLeft);
                RaisePropertyChanged("DpadLeftLong");

            }
        }

        public string DpadUp
        {
            get { return GetMapping(ControllerButtons.DPadUp); }
            set
            {
                ChangeMapping(value, ControllerButtons.DPadUp);
                RaisePropertyChanged("DpadUp");

            }
        }

        public string DpadUpLong
        {
            get { return GetLongMapping(ControllerButtons.DPadUp); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.DPadUp);
                RaisePropertyChanged("DpadUpLong");

            }
        }
        public string DpadRight
        {
            get { return GetMapping(ControllerButtons.DPadRight); }
            set
            {
                ChangeMapping(value, ControllerButtons.DPadRight);
                RaisePropertyChanged("DpadRight");

            }
        }
        public string DpadRightLong
        {
            get { return GetLongMapping(ControllerButtons.DPadRight); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.DPadRight);
                RaisePropertyChanged("DpadRightLong");

            }
        }
        public string DpadDown
        {
            get { return GetMapping(ControllerButtons.DPadDown); }
            set
            {
                ChangeMapping(value, ControllerButtons.DPadDown);
                RaisePropertyChanged("DpadDown");

            }
        }
        public string DpadDownLong
        {
            get { return GetLongMapping(ControllerButtons.DPadDown); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.DPadDown);
                RaisePropertyChanged("DpadDownLong");

            }
        }
        /// <summary>
        /// Back binds to SelButton, so the property name and the enum name differ.
        /// </summary>
        public string Back
        {
            get { return GetMapping(ControllerButtons.SelButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.SelButton);
                RaisePropertyChanged("Back");

            }
        }
        public string BackLong
        {
            get { return GetLongMapping(ControllerButtons.SelButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.SelButton);
                RaisePropertyChanged("BackLong");

            }
        }
        public string Start
        {
            get { return GetMapping(ControllerButtons.StartButton); }
            set
            {
                ChangeMapping(value, ControllerButtons.StartButton);
                RaisePropertyChanged("Start");

            }
        }
        public string StartLong
        {
            get { return GetLongMapping(ControllerButtons.StartButton); }
            set
            {
                ChangeLongMapping(value, ControllerButtons.StartButton);
                RaisePropertyChanged("StartLong");

            }
        }
        /// <summary>
        /// The eight stick-direction properties have no Long variant. RaiseAllButtonsChanged
        /// notifies them with the short set.
        /// </summary>
        public string LeftThumbStickLeft
        {
            get { return GetMapping(ControllerButtons.LeftThumbStickLeft); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftThumbStickLeft);
                RaisePropertyChanged("LeftThumbStickLeft");
            }
        }
        public string LeftThumbStickUp
        {
            get { return GetMapping(ControllerButtons.LeftThumbStickUp); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftThumbStickUp);
                RaisePropertyChanged("LeftThumbStickUp");
            }
        }
        public string LeftThumbStickRight
        {
            get { return GetMapping(ControllerButtons.LeftThumbStickRight); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftThumbStickRight);
                RaisePropertyChanged("LeftThumbStickRight");
            }
        }
        public string LeftThumbStickDown
        {
            get { return GetMapping(ControllerButtons.LeftThumbStickDown); }
            set
            {
                ChangeMapping(value, ControllerButtons.LeftThumbStickDown);
                RaisePropertyChanged("LeftThumbStickDown");
            }
        }
        public string RightThumbStickLeft
        {
            get { return GetMapping(ControllerButtons.RightThumbStickLeft); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightThumbStickLeft);
                RaisePropertyChanged("RightThumbStickLeft");
            }
        }
        public string RightThumbStickUp
        {
            get { return GetMapping(ControllerButtons.RightThumbStickUp); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightThumbStickUp);
                RaisePropertyChanged("RightThumbStickUp");
            }
        }
        public string RightThumbStickRight
        {
            get { return GetMapping(ControllerButtons.RightThumbStickRight); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightThumbStickRight);
                RaisePropertyChanged("RightThumbStickRight");
            }
        }
        public string RightThumbStickDown
        {
            get { return GetMapping(ControllerButtons.RightThumbStickDown); }
            set
            {
                ChangeMapping(value, ControllerButtons.RightThumbStickDown);
                RaisePropertyChanged("RightThumbStickDown");
            }
        }
        /// <summary>
        /// Sets the short-press action of one button in the current mode. An empty name clears the
        /// short half, and a name is looked up in the display ActionList, so it must be an existing
        /// action name without its ",True"/",False" suffix. A name that isn't there makes the
        /// ActionList indexer throw. A null, which a combo box writes when a rebuilt ActionList no
        /// longer holds its selection, is ignored while the button's action is still listed.
        /// </summary>
        private void ChangeMapping(string actionName, ControllerButtons controllerButton)
        {
            // GetMapping returns "" when the button has no mapping, and the ActionList view always
            // holds "", so a null for an unmapped button is ignored as well.
            if (actionName == null && ActionList.ContainsKey(GetMapping(controllerButton))) return;

            // Clearing. If the mapping has no long action, the whole mapping is removed. Otherwise
            // only its short half is blanked so the long press survives.
            if (string.IsNullOrEmpty(actionName))
            {
                // Looks up the button in the current mode's list only, so a button can hold
                // different actions in each mode.
                var map = _Stik.ButtonMappings[(int)CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
                // A missing mapping gives null and index -1, so neither branch below runs, and the
                // call only refreshes the count and marks the profile changed.
                int index = _Stik.ButtonMappings[(int)CurrentMode].IndexOf(map);
                if (map != null && string.IsNullOrEmpty(map.LongActionName))
                {
                    _Stik.ButtonMappings[(int)CurrentMode].Remove(map);
                }
                else if (index > -1)
                {
                    RemoveShort(_Stik.ButtonMappings[(int) CurrentMode][index]);
                }

                SetBoundActions();
                _Changed = true;
                return;
            }
            
            // Setting a name. An existing mapping for the button is updated in place, so its long
            // half stays as it was.
            var mapping = _Stik.ButtonMappings[(int) CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
            if (mapping == null)
            {
                if (string.IsNullOrEmpty(actionName)) return;
                // A new mapping takes its name, button, one-item key list and toggle from the
                // action's entry in the ActionList view.
                mapping = new ControllerToButtonMapping
                {
                    ActionName = actionName,
                    GamePadbutton = controllerButton,
                    KeyItems = new List<KeyItem>
                    {
                        ActionList[actionName].KeyItem
                    },
                    Toggle = ActionList[actionName].Toggle
                };
                _Stik.ButtonMappings[(int) CurrentMode].Add(mapping);
                SetBoundActions();
                _Changed = true;
                return;
            }
            // An unknown name throws at the first ActionList lookup below, before any later field
            // of the mapping is changed.
            mapping.ActionName = actionName;
            mapping.GamePadbutton = controllerButton;
            mapping.KeyItems = new List<KeyItem>
            {
                ActionList[actionName].KeyItem
            };
            mapping.MouseWheelMove = ActionList[actionName].KeyItem.MouseWheelMove;
            mapping.Toggle = ActionList[actionName].Toggle;
            // The Texter flag and the mode switch come from the action's KeyItem, as a new
            // mapping gets them through KeyItems, so any other action clears them.
            mapping.Texter = ActionList[actionName].KeyItem.Texter;
            mapping.ModeChange = ActionList[actionName].KeyItem.Mode;

            SetBoundActions();
            _Changed = true;
        }


        /// <summary>
        /// Mirror of ChangeMapping for the long-press half. Clearing removes the whole mapping only
        /// when it has no short action left.
        /// </summary>
        private void ChangeLongMapping(string actionName, ControllerButtons controllerButton)
        {
            // GetLongMapping returns "" when there is no long half, and the view always lists "",
            // so a null is ignored in that case as well.
            if (actionName == null && ActionList.ContainsKey(GetLongMapping(controllerButton))) return;

            if (string.IsNullOrEmpty(actionName))
            {
                var map = _Stik.ButtonMappings[(int)CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
                int index = _Stik.ButtonMappings[(int)CurrentMode].IndexOf(map);
                // A mapping that still has a short action is kept, and only its long half is
                // blanked.
                if (map != null && string.IsNullOrEmpty(map.ActionName))
                {
                    _Stik.ButtonMappings[(int)CurrentMode].Remove(map);
                }
                else if (index > -1)
                {
                    RemoveLong(_Stik.ButtonMappings[(int)CurrentMode][index]);
                }

                SetBoundActions();
                _Changed = true;
                return;
            }

            var mapping = _Stik.ButtonMappings[(int)CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
            if (mapping == null)
            {
                if (string.IsNullOrEmpty(actionName)) return;
                // A mapping created here has only a long half. Its ActionName stays unset, so
                // clearing the long half later removes the whole mapping.
                mapping = new ControllerToButtonMapping
                {
                    LongActionName = actionName,
                    GamePadbutton = controllerButton,
                    LongKeyItems = new List<KeyItem>
                    {
                        ActionList[actionName].KeyItem
                    },
                    LongToggle = ActionList[actionName].Toggle
                };
                _Stik.ButtonMappings[(int)CurrentMode].Add(mapping);
                SetBoundActions();
                _Changed = true;
                return;
            }
            // Only the long fields change, so an existing short action on this button is kept.
            mapping.LongActionName = actionName;
            mapping.GamePadbutton = controllerButton;
            mapping.LongKeyItems = new List<KeyItem>
            {
                ActionList[actionName].KeyItem
            };
            mapping.LongMouseWheelMove = ActionList[actionName].KeyItem.MouseWheelMove;
            mapping.LongToggle = ActionList[actionName].Toggle;
            mapping.LongTexter = ActionList[actionName].KeyItem.Texter;
            mapping.LongModeChange = ActionList[actionName].KeyItem.Mode;


            SetBoundActions();
            _Changed = true;
        }

        /// <summary>
        /// Blanks the short half and leaves GamePadbutton and the long half in place. The mapping
        /// object stays in its list.
        /// </summary>
        private void RemoveShort(ControllerToButtonMapping mapping)
        {
            // The empty string counts as no short action wherever ActionName is tested with
            // IsNullOrEmpty, for example in ChangeLongMapping's clearing step.
            mapping.ActionName = string.Empty;
            mapping.KeyItems = new List<KeyItem>();
            mapping.Toggle = false;
            mapping.ModeChange = null;
            mapping.Texter = false;
            mapping.MouseWheelMove = null;
        }

        /// <summary>
        /// Blanks the long half. Its LongTexter flag is cleared too.
        /// </summary>
        private void RemoveLong(ControllerToButtonMapping mapping)
        {
            // The empty string counts as no long action for ChangeMapping's clearing step and for
            // SetBoundActions.
            mapping.LongActionName = string.Empty;
            mapping.LongKeyItems = new List<KeyItem>();
            mapping.LongToggle = false;
            mapping.LongModeChange = null;
            mapping.LongTexter = false;
            mapping.LongMouseWheelMove = null;
        }
        /// <summary>
        /// Returns the short action name for a button in the current mode, or "" when there is
        /// none. If ActionName is empty, this fills it from FriendlyActionName or sets it to
        /// "Texter". Reading the value therefore writes to the mapping, and the written name is
        /// what a later save carries.
        /// </summary>
        private string GetMapping(ControllerButtons controllerButton)
        {
            // Indexes the current mode's list, so that key must exist before the view reads.
            // ChangeMode adds the lists for modes 1 and 2 when needed.
            var mapping = _Stik.ButtonMappings[(int)CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
            
            if (mapping != null)
            {
                if (!string.IsNullOrEmpty(mapping.ActionName))
                {
                    return mapping.ActionName;
                }
                else if (!string.IsNullOrEmpty(mapping.FriendlyActionName))
                {
                    mapping.ActionName = mapping.FriendlyActionName;
                    return mapping.FriendlyActionName;
                }
                else if (mapping.IsTexter())
                {
                    mapping.ActionName = "Texter";
                    return mapping.ActionName;
                }


            }

            // No mapping, or one with no name that is not a texter, reads as "", which selects the
            // blank ActionList entry.
            return string.Empty;
        }

        /// <summary>
        /// Long-press counterpart of GetMapping, with the same write-back into LongActionName.
        /// </summary>
        private string GetLongMapping(ControllerButtons controllerButton)
        {
            var mapping = _Stik.ButtonMappings[(int)CurrentMode].FirstOrDefault((bm) => bm.GamePadbutton.HasValue && bm.GamePadbutton.Value == controllerButton);
            
            if (mapping != null)
            {
                if (!string.IsNullOrEmpty(mapping.LongActionName))
                {
                    return mapping.LongActionName;
                }
                else if (!string.IsNullOrEmpty(mapping.LongFriendlyActionName))
                {
                    mapping.LongActionName = mapping.LongFriendlyActionName;
                    return mapping.LongFriendlyActionName;
                }
                else if (mapping.IsLongTexter())
                {
                    mapping.LongActionName = "Texter";
                    return mapping.LongActionName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Notifies the 24 short and 16 long button properties by name after a mode switch or a
        /// bulk edit. A new button property has to be added here too, or it keeps showing the
        /// previous mode's value.
        /// </summary>
        private void RaiseAllButtonsChanged()
        {
            RaisePropertyChanged("LeftTrigger");
            RaisePropertyChanged("RightTrigger");
            RaisePropertyChanged("LeftShoulder");
            RaisePropertyChanged("RightShoulder");
            RaisePropertyChanged("LeftThumbStick");
            RaisePropertyChanged("RightThumbStick");
            RaisePropertyChanged("AButton");
            RaisePropertyChanged("BButton");
            RaisePropertyChanged("XButton");
            RaisePropertyChanged("YButton");
            RaisePropertyChanged("DpadLeft");
            RaisePropertyChanged("DpadUp");
            RaisePropertyChanged("DpadRight");
            RaisePropertyChanged("DpadDown");
            RaisePropertyChanged("Back");
            RaisePropertyChanged("Start");
            RaisePropertyChanged("LeftThumbStickLeft");
            RaisePropertyChanged("LeftThumbStickUp");
            RaisePropertyChanged("LeftThumbStickRight");
            RaisePropertyChanged("LeftThumbStickDown");
            RaisePropertyChanged("RightThumbStickLeft");
            RaisePropertyChanged("RightThumbStickUp");
            RaisePropertyChanged("RightThumbStickRight");
            RaisePropertyChanged("RightThumbStickDown");

            RaisePropertyChanged("LeftTriggerLong");
            RaisePropertyChanged("RightTriggerLong");
            RaisePropertyChanged("LeftShoulderLong");
            RaisePropertyChanged("RightShoulderLong");
            RaisePropertyChanged("LeftThumbStickLong");
            RaisePropertyChanged("RightThumbStickLong");
            RaisePropertyChanged("AButtonLong");
            RaisePropertyChanged("BButtonLong");
            RaisePropertyChanged("XButtonLong");
            RaisePropertyChanged("YButtonLong");
            RaisePropertyChanged("DpadLeftLong");
            RaisePropertyChanged("DpadUpLong");
            RaisePropertyChanged("DpadRightLong");
            RaisePropertyChanged("DpadDownLong");
            RaisePropertyChanged("BackLong");
            RaisePropertyChanged("StartLong");
        }

        /// <summary>
        /// The numbers are ButtonMappings keys, so they must stay 0, 1 and 2 in this order.
        /// </summary>
        private enum Modes
        {
            First_Mode = 0,
            Second_Mode = 1,
            Third_Mode = 2
        }
    }
}

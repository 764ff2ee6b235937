/*
 * Holds one Stik and a Thickness for a view to bind to, and each setter raises its own change
 * notification. In the designer only, the constructor fills Stik with a sample game, so the view
 * has a name and an image to preview.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using Joystix_Pro.Stix;

namespace EvvaTo.ViewModel
{
    public class StikViewModel : ViewModelBase
    {
        private Stik _stik;
        private Thickness _thickness;

        public Stik Stik
        {
            get => _stik;
            set
            {
                _stik = value;
                RaisePropertyChanged(nameof(Stik));
            }
        }

        public Thickness Thickness
        {
            get => _thickness;
            set
            {
                _thickness = value;
                RaisePropertyChanged(nameof(Thickness));
            }
        }

        public StikViewModel()
        {
            // At run time Stik stays null until something assigns it.
            if (IsInDesignMode)
            {
                Stik = new Stik
                {
                    GameImagePath =
                        @"pack://application:,,,/Game Stix;component/Games/009.%20Left%20Cross%20and%20Low%20Hook%20Combo.png",
                    GameName = @"Left Cross and Low Hook Combo"
                };
            }
        }
    }
}

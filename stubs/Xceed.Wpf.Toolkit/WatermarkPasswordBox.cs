// Stand-in for the Xceed.Wpf.Toolkit WPF control library (no registry serves it): only the
// members this project uses, as plain WPF. The box is a PasswordBox with its watermark text
// shown behind it while nothing is typed.
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkPasswordBox : ContentControl
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            nameof(Watermark), typeof(object), typeof(WatermarkPasswordBox), new PropertyMetadata(null));

        private readonly PasswordBox _box = new PasswordBox { Background = System.Windows.Media.Brushes.Transparent };
        private readonly ContentPresenter _watermark = new ContentPresenter { IsHitTestVisible = false, Margin = new Thickness(3, 1, 0, 0) };

        public WatermarkPasswordBox()
        {
            _watermark.SetBinding(ContentPresenter.ContentProperty, new System.Windows.Data.Binding(nameof(Watermark)) { Source = this });
            _box.PasswordChanged += (s, e) => _watermark.Visibility = _box.Password.Length == 0 ? Visibility.Visible : Visibility.Hidden;
            var grid = new Grid();
            grid.Children.Add(_watermark);
            grid.Children.Add(_box);
            Content = grid;
            Focusable = false;
        }

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        public string Password
        {
            get => _box.Password;
            set => _box.Password = value;
        }

        public SecureString SecurePassword => _box.SecurePassword;
    }
}

// Stand-in for the Transitionals WPF control library (no registry serves it): only the types and
// members this project uses, as plain WPF. A transition here is a marker: TransitionElement swaps
// its content at once, whatever transition it is given.
using System.Windows;
using System.Windows.Controls;

namespace Transitionals
{
    /// <summary>
    /// The effect a TransitionElement plays when its content changes.
    /// </summary>
    public abstract class Transition : DependencyObject
    {
    }
}

namespace Transitionals.Transitions
{
    /// <summary>
    /// Wipes the new content in from one side.
    /// </summary>
    public class HorizontalWipeTransition : Transition
    {
    }
}

namespace Transitionals.Controls
{
    /// <summary>
    /// Shows one content at a time and carries the transition to use when it changes.
    /// </summary>
    public class TransitionElement : ContentControl
    {
        public static readonly DependencyProperty TransitionProperty = DependencyProperty.Register(
            nameof(Transition), typeof(Transition), typeof(TransitionElement), new PropertyMetadata(null));

        public Transition Transition
        {
            get => (Transition)GetValue(TransitionProperty);
            set => SetValue(TransitionProperty, value);
        }
    }
}

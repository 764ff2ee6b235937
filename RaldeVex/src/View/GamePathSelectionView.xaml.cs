/*
 * Code-behind for a path selection window: the OK click runs the view model's OnOk and marks the
 * dialog accepted, while any other way of closing the window empties the chosen game path.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace RaldeVex.View
{
    public partial class GamePathSelectionView
    {
        public GamePathSelectionView()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!DialogResult.HasValue || !DialogResult.Value)
            {
                var vm = (ViewModel.GamePathSelectionViewModel)DataContext;
                vm.GamePath = string.Empty;
            }
        }

        private void OkMouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = (ViewModel.GamePathSelectionViewModel)DataContext;
            vm.OnOk();
            // DialogResult must be true before Close so that Window_Closing sees an accepted
            // dialog and keeps the path.
            DialogResult = true;
            Close();
        }

        private void CancelMouseUp(object sender, MouseButtonEventArgs e)
        {
            // DialogResult stays unset here, so Window_Closing also clears the view model's
            // GamePath.
            RaldeVex.Model.Globals.SelectedStik.GamePath=string.Empty;
            Close();
        }
    }
}

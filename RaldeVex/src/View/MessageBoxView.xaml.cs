using System.Windows;

namespace RaldeVex.View
{
	/// <summary>
	/// Interaction logic for MessageBoxView.xaml
	/// </summary>
	public partial class MessageBoxView
	{
		public MessageBoxView()
		{
			InitializeComponent();
		}

	    private void btnOk_Click(object sender, RoutedEventArgs e)
	    {
			// No DialogResult is set, so a modal caller gets false.
			Close();
	    }
	}
}

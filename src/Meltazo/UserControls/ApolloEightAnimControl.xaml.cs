using System.Windows;
using System.Windows.Controls;

namespace Meltazo
{
	/// <summary>
	/// Interaction logic for ApolloEightAnimControl.xaml
	/// </summary>
	public partial class ApolloEightAnimControl : UserControl
	{
		public ApolloEightAnimControl()
		{
			// Loads the XAML markup; named elements stay null until this runs.
			this.InitializeComponent();
		}
	}
}

/*
 * Code-behind of the options screen view; InitializeComponent loads its XAML layout.
 */
using System.Windows.Controls;

namespace Itx2DevicePlugin.Options.Views
{
    public partial class ItxOptionsScreenView : UserControl
    {
        public ItxOptionsScreenView()
        {
            InitializeComponent();
        }
    }
}

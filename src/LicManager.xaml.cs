using System.Windows;

namespace JalvaTra
{
    /// <summary>
    /// The licence manager window, opened from the License Manager button.
    /// </summary>
    public partial class LicManager : Window
    {
        public LicManager()
        {
            InitializeComponent();
        }
    }
}

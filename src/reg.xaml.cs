using System.Windows;

namespace JalvaTra
{
    /// <summary>
    /// The registration window, shown when the licence check refuses the product key.
    /// </summary>
    public partial class reg : Window
    {
        public reg()
        {
            InitializeComponent();
        }
    }
}

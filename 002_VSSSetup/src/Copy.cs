/*
 * A form with no behaviour of its own beyond building its designer layout.
 */
using System.Windows.Forms;

namespace VSS_Setup
{
    public partial class Copy : Form
    {
        public Copy()
        {
            InitializeComponent();
        }
    }
}

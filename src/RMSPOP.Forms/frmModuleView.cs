using System;
using System.Windows.Forms;

namespace MELDADEX.RMSPOP.Forms
{
    // Filled by the collation issue.
    public class frmModuleView : Form
    {
        public frmModuleView(string connectionString)
        {
        }

        public void LoadLicenses()
        {
            throw new NotImplementedException();
        }
    }
}

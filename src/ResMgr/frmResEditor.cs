using System.Windows.Forms;

namespace MELDADEX.APP.ResMgr
{
    // Filled by the query window issue.
    public class frmResEditor : Form
    {
    }
}

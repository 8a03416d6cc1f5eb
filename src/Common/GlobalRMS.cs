using System.Windows.Forms;
using MELDADEX.APP.Resources;

namespace MELDADEX.APP.Common
{
    /// <summary>
    /// Reports errors and failed validations to the user.
    /// </summary>
    public static class GlobalRMS
    {
        public static void HandleError(string message)
        {
            MessageBox.Show(message, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void HandleValidation(string message)
        {
            MessageBox.Show(message, AppResource.STORE_OPR_ADMIN, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// The error texts of MELDADEX.APP.Resources.ResAppText, filled with their arguments.
    /// </summary>
    public static class ResAppText
    {
        public static string Text(string key, params object[] args)
        {
            return string.Format(MELDADEX.APP.Resources.ResAppText.ResourceManager.GetString(key, MELDADEX.APP.Resources.ResAppText.Culture), args);
        }
    }
}

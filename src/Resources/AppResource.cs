/*
 * Exposes each caption and message as a static string property. Each property looks up its key,
 * which is spelled the same as the property name, in the embedded resources under the
 * ResourceManager's base name, for the culture in Culture. Every read repeats the lookup, so
 * setting Culture affects all later reads without reloading anything. The forms read these
 * properties directly, for example the query window's title and its row-count messages.
 */
using System.Globalization;
using System.Resources;

namespace MELDADEX.APP.Resources
{
    /// <summary>
    /// The captions and messages of the application, in the culture that Culture sets.
    /// </summary>
    public class AppResource
    {
        /// <summary>
        /// The base name must match the manifest name of the embedded resources in this assembly.
        /// If no resources exist under it, not even for the neutral culture, GetString throws
        /// MissingManifestResourceException.
        /// </summary>
        public static readonly ResourceManager ResourceManager = new ResourceManager("MELDADEX.APP.Admin.Resources.AppResource", typeof(AppResource).Assembly);

        /// <summary>
        /// While Culture is null, GetString uses the current thread's UI culture. A culture with no
        /// entry of its own falls back through its parent cultures to the neutral resources.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// A key found in no culture gives null rather than an exception.
        /// </summary>
        public static string ATN_Delete { get { return ResourceManager.GetString("ATN_Delete", Culture); } }
        /// <summary>
        /// Title of the resource editor window.
        /// </summary>
        public static string FRM_RESOURCE_EDITOR { get { return ResourceManager.GetString("FRM_RESOURCE_EDITOR", Culture); } }
        /// <summary>
        /// Title of the query window.
        /// </summary>
        public static string FRM_TITLE_NEW_QUERY { get { return ResourceManager.GetString("FRM_TITLE_NEW_QUERY", Culture); } }
        /// <summary>
        /// Each key is a string literal written separately from its property name. If a property is
        /// renamed without its string, or the string without the property, the property reads a
        /// different entry or gets null.
        /// </summary>
        public static string FRM_TITLE_RESOURCE { get { return ResourceManager.GetString("FRM_TITLE_RESOURCE", Culture); } }
        public static string GRP_QRY { get { return ResourceManager.GetString("GRP_QRY", Culture); } }
        public static string LBL_ABOUT { get { return ResourceManager.GetString("LBL_ABOUT", Culture); } }
        public static string LBL_BACKUP { get { return ResourceManager.GetString("LBL_BACKUP", Culture); } }
        public static string LBL_DATABASE { get { return ResourceManager.GetString("LBL_DATABASE", Culture); } }
        public static string LBL_DB { get { return ResourceManager.GetString("LBL_DB", Culture); } }
        public static string LBL_DB_NAME { get { return ResourceManager.GetString("LBL_DB_NAME", Culture); } }
        public static string LBL_DELETE_UP_TO { get { return ResourceManager.GetString("LBL_DELETE_UP_TO", Culture); } }
        public static string LBL_LANGUAGE { get { return ResourceManager.GetString("LBL_LANGUAGE", Culture); } }
        public static string LBL_LOGIN { get { return ResourceManager.GetString("LBL_LOGIN", Culture); } }
        public static string LBL_NEXT_TRANS_NO { get { return ResourceManager.GetString("LBL_NEXT_TRANS_NO", Culture); } }
        public static string LBL_PASSWORD { get { return ResourceManager.GetString("LBL_PASSWORD", Culture); } }
        public static string LBL_SERVER { get { return ResourceManager.GetString("LBL_SERVER", Culture); } }
        public static string LBL_STORE_PICTURE { get { return ResourceManager.GetString("LBL_STORE_PICTURE", Culture); } }
        public static string LBL_STOREADMINISTRATOR { get { return ResourceManager.GetString("LBL_STOREADMINISTRATOR", Culture); } }
        public static string MENU_TOOLS { get { return ResourceManager.GetString("MENU_TOOLS", Culture); } }
        public static string MNU_CHANGE_COLL { get { return ResourceManager.GetString("MNU_CHANGE_COLL", Culture); } }
        public static string MNU_CREATE { get { return ResourceManager.GetString("MNU_CREATE", Culture); } }
        public static string MNU_DEL_TRANS { get { return ResourceManager.GetString("MNU_DEL_TRANS", Culture); } }
        public static string MNU_DELETE_AUDIT_LOG { get { return ResourceManager.GetString("MNU_DELETE_AUDIT_LOG", Culture); } }
        public static string MNU_REINDEX { get { return ResourceManager.GetString("MNU_REINDEX", Culture); } }
        public static string MNU_SELECT { get { return ResourceManager.GetString("MNU_SELECT", Culture); } }
        public static string MNU_SET_TRANS_NO { get { return ResourceManager.GetString("MNU_SET_TRANS_NO", Culture); } }
        public static string MSG_BACKUP_DONE { get { return ResourceManager.GetString("MSG_BACKUP_DONE", Culture); } }
        public static string MSG_CANNOT_DROPDB { get { return ResourceManager.GetString("MSG_CANNOT_DROPDB", Culture); } }
        public static string MSG_CHECK_BLANK_DATABASE { get { return ResourceManager.GetString("MSG_CHECK_BLANK_DATABASE", Culture); } }
        public static string MSG_DB_CREATED { get { return ResourceManager.GetString("MSG_DB_CREATED", Culture); } }
        public static string MSG_DB_REMOVE { get { return ResourceManager.GetString("MSG_DB_REMOVE", Culture); } }
        public static string MSG_DELETE_CONFIRMATION { get { return ResourceManager.GetString("MSG_DELETE_CONFIRMATION", Culture); } }
        public static string MSG_DELETE_DATABASE { get { return ResourceManager.GetString("MSG_DELETE_DATABASE", Culture); } }
        public static string MSG_DELETE_DB_HEADER { get { return ResourceManager.GetString("MSG_DELETE_DB_HEADER", Culture); } }
        public static string MSG_EXECUTE_SCRIPTS_TO_RECREATE_CUSTOM_TABLES { get { return ResourceManager.GetString("MSG_EXECUTE_SCRIPTS_TO_RECREATE_CUSTOM_TABLES", Culture); } }
        public static string MSG_NAME_REQUIRED { get { return ResourceManager.GetString("MSG_NAME_REQUIRED", Culture); } }
        public static string MSG_OPRT_CANCELLED { get { return ResourceManager.GetString("MSG_OPRT_CANCELLED", Culture); } }
        public static string MSG_REINDEX_DONE { get { return ResourceManager.GetString("MSG_REINDEX_DONE", Culture); } }
        public static string MSG_REQUEST_CHECK_LOG { get { return ResourceManager.GetString("MSG_REQUEST_CHECK_LOG", Culture); } }
        /// <summary>
        /// The query window passes this through string.Format with one argument, the reader's
        /// RecordsAffected. The text may therefore use only {0}; a placeholder such as {1} makes
        /// Format throw FormatException.
        /// </summary>
        public static string MSG_ROWS_AFFECTED { get { return ResourceManager.GetString("MSG_ROWS_AFFECTED", Culture); } }
        public static string MSG_ROWS_DELETED { get { return ResourceManager.GetString("MSG_ROWS_DELETED", Culture); } }
        /// <summary>
        /// Formatted like MSG_ROWS_AFFECTED, but with the number of rows loaded into the grid's
        /// table; a SELECT that returned 12 rows gives 12.
        /// </summary>
        public static string MSG_ROWS_RETURNED { get { return ResourceManager.GetString("MSG_ROWS_RETURNED", Culture); } }
        public static string MSG_TABLES_UPDATED_FAILED { get { return ResourceManager.GetString("MSG_TABLES_UPDATED_FAILED", Culture); } }
        public static string MSG_TABLES_UPDATED_SUCCESSFULLY { get { return ResourceManager.GetString("MSG_TABLES_UPDATED_SUCCESSFULLY", Culture); } }
        public static string MSG_TITLE_STORE_ADMIN { get { return ResourceManager.GetString("MSG_TITLE_STORE_ADMIN", Culture); } }
        /// <summary>
        /// Dialog.HandleErrorCancel uses this as the caption of its OK/Cancel error box.
        /// </summary>
        public static string STORE_OPR_ADMIN { get { return ResourceManager.GetString("STORE_OPR_ADMIN", Culture); } }
        public static string TAB_DATABASE { get { return ResourceManager.GetString("TAB_DATABASE", Culture); } }
        public static string TAB_SERVER { get { return ResourceManager.GetString("TAB_SERVER", Culture); } }
        public static string TOOL_CONFIGURATION { get { return ResourceManager.GetString("TOOL_CONFIGURATION", Culture); } }
        public static string TOOL_CONNECT { get { return ResourceManager.GetString("TOOL_CONNECT", Culture); } }
        public static string TOOL_DISCONNECT { get { return ResourceManager.GetString("TOOL_DISCONNECT", Culture); } }
        public static string TOOL_EXIT { get { return ResourceManager.GetString("TOOL_EXIT", Culture); } }
        /// <summary>
        /// Title of the module licence window.
        /// </summary>
        public static string TOOL_LICENSE { get { return ResourceManager.GetString("TOOL_LICENSE", Culture); } }
        public static string VAL_APP_NOT_INITIALISED { get { return ResourceManager.GetString("VAL_APP_NOT_INITIALISED", Culture); } }
        public static string VAL_INVALID_DB1 { get { return ResourceManager.GetString("VAL_INVALID_DB1", Culture); } }
        public static string VAL_INVALID_DB2 { get { return ResourceManager.GetString("VAL_INVALID_DB2", Culture); } }
    }
}

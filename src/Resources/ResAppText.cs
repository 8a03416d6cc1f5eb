using System.Globalization;
using System.Resources;

namespace MELDADEX.APP.Resources
{
    /// <summary>
    /// The error texts of the application, in the culture that Culture sets.
    /// </summary>
    public class ResAppText
    {
        public static readonly ResourceManager ResourceManager = new ResourceManager("MELDADEX.APP.Admin.Resources.ResAppText", typeof(ResAppText).Assembly);

        public static CultureInfo Culture { get; set; }
    }
}

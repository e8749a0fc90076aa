/*
 * Returns the end-user agreement text for the current locale, read from a UTF-8 embedded resource
 * in this assembly, as an empty string rather than null.
 */
using System.Reflection;
using System.IO;
using System.Text;
using ElvaFen.Forms.Resources.Localize;

namespace ElvaFen.Forms.Resources.Eula
{
    public static class Eula
    {
        public static string Get()
        {
            var text = "";
            // With locale identifier en, the resource name ends in Eula_en.txt.
            var assembly = Assembly.GetExecutingAssembly();

            // Load Eula file.
            var resource = "ElvaFen.Forms.Resources.Eula.Eula_" + LocalizeStrings.LocaleIdentifer + ".txt";
            // Read the content.
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource), Encoding.GetEncoding("utf-8")))
            {
                text = reader?.ReadToEnd();
            }

            return text ?? "";
        }
    }
}

/*
 * Returns the licence text from one fixed embedded resource in this assembly, decoded as UTF-8;
 * unlike the agreement text, it does not vary by locale.
 */
using System.Reflection;
using System.IO;
using System.Text;

namespace ElvaFen.Forms.Resources.Licence
{
    public static class Licence
    {
        public static string Get()
        {
            var text = "";
            var assembly = Assembly.GetExecutingAssembly();

            // Load licence file.
            var resource = "ElvaFen.Forms.Resources.Licence.Licence.txt";
            // Read the content.
            using (StreamReader reader = new StreamReader(assembly.GetManifestResourceStream(resource), Encoding.GetEncoding("utf-8")))
            {
                text = reader?.ReadToEnd();
            }

            // A null result becomes an empty string, so callers never receive null.
            return text ?? "";
        }
    }
}

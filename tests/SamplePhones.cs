using System.IO;

namespace JalroTor.Tests
{
    /// <summary>
    /// The sample phones of the phone stand-in (stubs/phone/samples), copied where a test wants them.
    /// </summary>
    public static class SamplePhones
    {
        public const string NokiaN95 = "NokiaN95", Nokia6300 = "Nokia6300";

        public static string Copy(string phone, string phonesFolder)
        {
            string source = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "phone", "samples", phone));
            string target = Path.Combine(phonesFolder, phone);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target;
        }

        /// <summary>
        /// Before a start: a phone's phone.xml with texts replaced (each text followed by its replacement).
        /// </summary>
        public static System.Action<string> Edit(string phone, params string[] replacements)
        {
            return phonesFolder =>
            {
                string xml = Path.Combine(phonesFolder, phone, "phone.xml");
                string text = File.ReadAllText(xml);
                for (int i = 0; i < replacements.Length; i += 2)
                    text = text.Replace(replacements[i], replacements[i + 1]);
                File.WriteAllText(xml, text);
            };
        }
    }
}

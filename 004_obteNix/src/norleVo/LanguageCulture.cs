/*
 * Holds a culture name, set on construction, and a file name.
 */
namespace norleVo
{
    public class LanguageCulture
    {
        public string Culture, Filename;

        public LanguageCulture(string culture)
        {
            Culture = culture;
        }
    }
}

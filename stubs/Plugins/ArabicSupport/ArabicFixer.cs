// Stand-in for the ArabicSupport plug-in: shapes Persian/Arabic letters into their contextual
// presentation forms and puts the text in left-to-right display order.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        /// <summary>Each letter, the code of its isolated form, and how many forms follow it (isolated, final, initial, medial).</summary>
        static readonly Dictionary<char, (int first, int count)> forms = new Dictionary<char, (int, int)>
        {
            { 'ء', (0xFE80, 1) }, { 'آ', (0xFE81, 2) }, { 'أ', (0xFE83, 2) }, { 'ؤ', (0xFE85, 2) }, { 'إ', (0xFE87, 2) },
            { 'ئ', (0xFE89, 4) }, { 'ا', (0xFE8D, 2) }, { 'ب', (0xFE8F, 4) }, { 'ة', (0xFE93, 2) }, { 'ت', (0xFE95, 4) },
            { 'ث', (0xFE99, 4) }, { 'ج', (0xFE9D, 4) }, { 'ح', (0xFEA1, 4) }, { 'خ', (0xFEA5, 4) }, { 'د', (0xFEA9, 2) },
            { 'ذ', (0xFEAB, 2) }, { 'ر', (0xFEAD, 2) }, { 'ز', (0xFEAF, 2) }, { 'س', (0xFEB1, 4) }, { 'ش', (0xFEB5, 4) },
            { 'ص', (0xFEB9, 4) }, { 'ض', (0xFEBD, 4) }, { 'ط', (0xFEC1, 4) }, { 'ظ', (0xFEC5, 4) }, { 'ع', (0xFEC9, 4) },
            { 'غ', (0xFECD, 4) }, { 'ف', (0xFED1, 4) }, { 'ق', (0xFED5, 4) }, { 'ك', (0xFED9, 4) }, { 'ل', (0xFEDD, 4) },
            { 'م', (0xFEE1, 4) }, { 'ن', (0xFEE5, 4) }, { 'ه', (0xFEE9, 4) }, { 'و', (0xFEED, 2) }, { 'ى', (0xFEEF, 2) },
            { 'ي', (0xFEF1, 4) }, { 'پ', (0xFB56, 4) }, { 'چ', (0xFB7A, 4) }, { 'ژ', (0xFB8A, 2) }, { 'ک', (0xFB8E, 4) },
            { 'گ', (0xFB92, 4) }, { 'ی', (0xFBFC, 4) }
        };

        static bool IsArabic(char c)
        {
            return (c >= 0x0600 && c <= 0x06FF) || (c >= 0xFB50 && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF);
        }

        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
            var shaped = new StringBuilder(text.Length);
            bool anyArabic = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                anyArabic |= IsArabic(c);
                if (!forms.TryGetValue(c, out var f))
                {
                    shaped.Append(c);
                    continue;
                }
                bool joinsBefore = i > 0 && forms.TryGetValue(text[i - 1], out var p) && p.count == 4;
                bool joinsAfter = f.count == 4 && i + 1 < text.Length && forms.ContainsKey(text[i + 1]);
                // Lam followed by alef is shaped here as two separate joined letters, whereas the
                // ArabicSupport plug-in replaces that pair with a single lam-alef ligature.
                int form = f.count == 1 ? 0 : joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
                shaped.Append((char)(f.first + form));
            }
            if (!anyArabic) return text;

            // Left-to-right runs (Latin letters, digits, and neutrals between two of them) keep their order.
            string s = shaped.ToString();
            var ltr = new bool[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                ltr[i] = char.IsLetterOrDigit(s[i]) && !IsArabic(s[i]);
            }
            for (int i = 0; i < s.Length; i++)
            {
                if (ltr[i] || IsArabic(s[i]) || char.IsLetterOrDigit(s[i])) continue;
                int before = i - 1, after = i + 1;
                while (before >= 0 && !char.IsLetterOrDigit(s[before])) before--;
                while (after < s.Length && !char.IsLetterOrDigit(s[after])) after++;
                ltr[i] = before >= 0 && after < s.Length && ltr[before] && ltr[after];
            }
            var result = new StringBuilder(s.Length);
            int end = s.Length;
            while (end > 0)
            {
                int start = end - 1;
                if (ltr[start])
                {
                    while (start > 0 && ltr[start - 1]) start--;
                    result.Append(s, start, end - start);
                }
                else
                {
                    result.Append(s[start]);
                }
                end = start;
            }
            return result.ToString();
        }
    }
}

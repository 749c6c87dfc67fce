// Stand-in for K10.Localization: per-culture string tables (Resources/Localization/<culture>.json) and a TMP localizer.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace K10.Localization
{
    /// <summary>
    /// Culture list = the table files present; the chosen culture is kept in PlayerPrefs. A table is a flat
    /// JSON object key -> text. "Key&lt;param" style codes ("Key&amp;&lt;p0&amp;&lt;p1") fill {0}, {1}, ... with the params.
    /// </summary>
    public static class RosettaStone
    {
        public const string DefaultCulture = "en";
        private const string PrefsKey = "K10.Localization.Culture";
        private const string ParamSeparator = "&<";

        private static string _current;
        private static List<string> _cultures;
        private static readonly Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Stand-in's own: raised after the culture changes (TextMeshLocalizers re-localize).</summary>
        public static event Action OnCultureChange;

        /// <summary>Stand-in's own: folder of the tables (defaults to Resources/Localization beside the app).</summary>
        public static string TablesFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization");

        public static IReadOnlyList<string> PossibleCultures
        {
            get
            {
                if (_cultures == null)
                {
                    _cultures = new List<string>();
                    if (Directory.Exists(TablesFolder))
                    {
                        foreach (string file in Directory.GetFiles(TablesFolder, "*.json"))
                        {
                            _cultures.Add(Path.GetFileNameWithoutExtension(file));
                        }
                    }
                    _cultures.Sort(StringComparer.Ordinal);
                    if (_cultures.Remove(DefaultCulture) || _cultures.Count == 0)
                    {
                        _cultures.Insert(0, DefaultCulture);
                    }
                }
                return _cultures;
            }
        }

        public static string CurrentCulture
        {
            get
            {
                if (_current == null)
                {
                    string saved = PlayerPrefs.GetString(PrefsKey, DefaultCulture);
                    _current = PossibleCultures != null && _cultures.Contains(saved) ? saved : DefaultCulture;
                }
                return _current;
            }
        }

        public static void ChangeCulture(string culture)
        {
            if (string.IsNullOrEmpty(culture) || culture == CurrentCulture)
            {
                return;
            }
            _current = culture;
            PlayerPrefs.SetString(PrefsKey, culture);
            OnCultureChange?.Invoke();
        }

        /// <summary>The text for a code in the current culture; the key itself when the table lacks it.</summary>
        public static string Interpret(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return code;
            }
            string[] parts = code.Split(new[] { ParamSeparator }, StringSplitOptions.None);
            string key = parts[0];
            string text = Table(CurrentCulture).TryGetValue(key, out string found) ? found : key;
            for (int i = 1; i < parts.Length; i++)
            {
                text = text.Replace("{" + (i - 1) + "}", parts[i]);
            }
            return text;
        }

        /// <summary>Stand-in's own: forget cached tables, cultures and the current culture (re-read on next use).</summary>
        public static void Reload()
        {
            _tables.Clear();
            _cultures = null;
            _current = null;
        }

        private static Dictionary<string, string> Table(string culture)
        {
            if (!_tables.TryGetValue(culture, out Dictionary<string, string> table))
            {
                string file = Path.Combine(TablesFolder, culture + ".json");
                table = File.Exists(file)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                _tables[culture] = table;
            }
            return table;
        }
    }

    /// <summary>Sits beside a TextMeshProUGUI; its text is Interpret(TextCode), again after each culture change.</summary>
    public class TextMeshLocalizer : MonoBehaviour
    {
        [SerializeField] private string _textCode;

        public string TextCode
        {
            get => _textCode;
            set
            {
                _textCode = value;
                Localize();
            }
        }

        public void Localize()
        {
            TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
            if (text != null && _textCode != null)
            {
                text.text = RosettaStone.Interpret(_textCode);
            }
        }

        private void Awake()
        {
            RosettaStone.OnCultureChange += Localize;
            Localize();
        }

        private void OnDestroy()
        {
            RosettaStone.OnCultureChange -= Localize;
        }
    }
}

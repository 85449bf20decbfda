/*
 * Localization helpers for labels and strings. SetLabelText routes the key through the label's
 * UILocalize component, then formats the parameters into the label text. When the label has no
 * UILocalize, it logs a warning and uses the raw text. GetString looks a key up in
 * Localization.instance and formats the result.
 */
using UnityEngine;

public static class UIUtils
{
    public static void SetLabelText(UILabel a_label, string a_text, params object[] a_parameters)
    {
        UILocalize localize = a_label.GetComponent<UILocalize>();

        if(localize != null)
        {
            localize.key = a_text;
            localize.Localize();

            // Formatting runs on the label text as it stands after Localize, so that string must
            // contain the {0}-style placeholders.
            if(a_parameters.Length <= 0) { return; }

            a_label.text = string.Format(a_label.text, a_parameters);
        }
        else
        {
            Debug.LogWarning("UIUtils.SetLabelText - unlocalized label " + a_label.name, a_label);
            // Any parameters are ignored on this unlocalized path.
            a_label.text = a_text;
        }
    }

    public static string GetString(this string a_text, params object[] a_parameters)
    {
        if(string.IsNullOrEmpty(a_text))
        {
            return a_text;
        }

        string text = Localization.instance.Get(a_text);

        if(a_parameters == null || a_parameters.Length == 0)
        {
            return text;
        }

        return string.Format(text, a_parameters);
    }
}

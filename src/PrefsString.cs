/*
 * Caches one PlayerPrefs string in the same way: read once on construction, saved only on change,
 * and returned by both ToString and the implicit conversion.
 */
using UnityEngine;

public class PrefsString
{
    private string key;
    private string value;

    public PrefsString(string key, string defaultValue)
    {
        // Without an integration service the suffix is "dev", so key "name" becomes "namedev".
        this.key = string.Format("{0}{1}", key, Session.IntegrationService == null ? "dev" : Session.IntegrationService.GetClientId());
        value = PlayerPrefs.GetString(this.key, defaultValue);
    }

    public void SetValue(string newValue)
    {
        if (value != newValue)
        {
            value = newValue;
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }
    }

    public override string ToString()
    {
        return value;
    }

    public static implicit operator string(PrefsString x)
    {
        return x.value;
    }
}

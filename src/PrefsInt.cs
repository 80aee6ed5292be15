/*
 * Caches one PlayerPrefs integer that is read once on construction and written and saved only when
 * the value changes; it converts implicitly to int.
 */
using UnityEngine;

public class PrefsInt
{
    private string key;
    private int value;  
  
    public PrefsInt(string key, int defaultValue)
    {
        // Key "volume" with client id "7" becomes "volume7"; Session.IntegrationService must
        // already be set here.
        this.key = string.Format("{0}{1}", key, Session.IntegrationService.GetClientId());
        value = PlayerPrefs.GetInt(this.key, defaultValue);
    }

    public void SetValue(int newValue)
    {
        if (value != newValue)
        {
            value = newValue;
            PlayerPrefs.SetInt(key, value);
            PlayerPrefs.Save();
        }
    }


    public static implicit operator int(PrefsInt x)
    {
        return x.value;
    }
}

/*
 * Holds a player token string, empty by default, and formats it for display.
 */
using UnityEngine;

class PlayerToken
{
    public string playerToken = string.Empty;

    public override string ToString()
    {
        return string.Format("PlayerToken: {0}", playerToken);
    }
}

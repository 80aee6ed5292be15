/*
 * Feature switches for one partner; all default to false, so PartnerSetup sets only enabled ones.
 */
using UnityEngine;

class PartnerConfig
{
    public bool ProfilesEnabled;

    public bool KeyOptionsEnabled;

    public bool FullMultiplayer;

    public bool MultiplayerDisabled;

    public bool ChatDisabled;

    public bool RealMoneyPurchaseDisabled;

    public bool AuthDisabled;
}

/*
 * Web platform for the Dalderio portal that takes payments through PayPal and offers no friends or
 * sharing features. Purchase builds an InitPayment, wraps it with the session's general request
 * fields and hands it to ProcessPayment. On that callback it calls a page-side JavaScript function
 * with the returned data and leaves fullscreen. Prices are read from localization keys with the
 * msa_ prefix, and msa is also the source code sent in GetAuthRequest.
 */
using System;
using UnityEngine;

internal class DalderioPaymentService : AbstractWebPlatform
{

    public override AuthRequest GetAuthRequest()
    {
        AuthRequest authRequest = new AuthRequest(uid, "msa");
        return authRequest;
    }

    public override void InviteFriends()
    {
        Debug.Log("Inviting friends:" + GetPartnerName());
    }
    public override bool IsFriendsSupported()
    {
        return false;
    }

    public override void ShareCollectArtifact(Artifact artifact)
    {
    }

    public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
    {
    }

    public override void ShareUpgrade(BuildingKind kind, int level)
    {
    }

    public override void ShareUnlock(BuildingKind kind)
    {
    }

    public override void ShareUpgrade(MonsterKind kind, int level)
    {
    }

    public override void ShareUnlock(MonsterKind kind)
    {
    }

    public override void ShareUpgrade(SpellKind kind, int level)
    {
    }

    public override void ShareUnlock(SpellKind kind)
    {
    }

    public override void ShareLevelUp(int level)
    {
    }

    public override string GetPartnerCurrencyIcon()
    {
        return "paypal";
    }

    public override bool CanShare()
    {
        return false;
    }

    public override string GetPartnerName()
    {
        return "DALDERIO_COM";
    }

    public override void Purchase(ItemType type)
    {
        InitPayment initPayment = InitPaymentRequest();
        // Null means there is no authenticated session or the wrap threw, so the purchase stops
        // without any message to the player.
        if (initPayment == null)
        {
            return;
        }

        initPayment.type = type.ToString();
        ProcessPayment(initPayment, delegate(string data)
        {
            // Backslashes are escaped first so the backslashes added for quotes and line breaks
            // aren't doubled; the result goes inside a single-quoted JavaScript string.
            string safeData = (data ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
            // Premium account purchases open the VIP variant of the PayPal page; every other item
            // type uses the same plain function.
            if (type == ItemType.premium_account)
            {
                Application.ExternalEval("OpenPaymentPaypalVip('" + safeData + "')");
            }
            else
            {
                Application.ExternalEval("OpenPaymentPaypal('" + safeData + "')");
            }
            Screen.fullScreen = false;
        });
    }

    public override void SyncFriends(string data)
    {
    }

    public InitPayment InitPaymentRequest()
    {
        if (Session.IntegrationService.currentAuth == null)
        {
            //we are single player
            return null;
        }

        InitPayment objectToSend = new InitPayment("PAYPAL");

        //add general variables to each request
        try
        {
            Session.IntegrationService.WrapRequest(objectToSend);

            return objectToSend;
        }
        catch (Exception ex)
        {
            Debug.LogError("Error:" + ex);
        }
        return null;
    }

    public override string GetItemPrice( ItemType type)
    {
        // Example: ItemType.premium_account looks up the key msa_premium_account, and the
        // localized string itself is the price that gets shown.
        String typeKey = "msa_";
        typeKey += type.ToString();
        string result = Localization.Localize(typeKey);
        Debug.Log("Item:" + typeKey + " price:" + result);
        return result;
    }

}

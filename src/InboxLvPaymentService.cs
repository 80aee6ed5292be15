/*
 * Payment platform for the "INBOX_LV" partner: authentication uses method "ila", friends and
 * sharing are reported as unsupported, and prices come from localization. A purchase wraps an
 * InitPayment request through the session's integration service, then hands it to the inherited
 * ProcessPayment, whose callback string is escaped and passed to a script in the hosting page.
 */
using System;
using UnityEngine;
internal class InboxLvPaymentService : AbstractWebPlatform
{
    public override AuthRequest GetAuthRequest()
    {
        var request = new AuthRequest(this.uid, "ila");
        return request;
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
        throw new NotImplementedException();
    }

    public override void ShareWin(int starsCount, DifficultyLevel difficultyLevel)
    {
        throw new NotImplementedException();
    }

    public override void ShareUpgrade(BuildingKind kind, int level)
    {
        throw new NotImplementedException();
    }

    public override void ShareUnlock(BuildingKind kind)
    {
        throw new NotImplementedException();
    }

    public override void ShareUpgrade(MonsterKind kind, int level)
    {
        throw new NotImplementedException();
    }

    public override void ShareUnlock(MonsterKind kind)
    {
        throw new NotImplementedException();
    }

    public override void ShareUpgrade(SpellKind kind, int level)
    {
        throw new NotImplementedException();
    }

    public override void ShareUnlock(SpellKind kind)
    {
        throw new NotImplementedException();
    }

    public override void ShareLevelUp(int level)
    {
        throw new NotImplementedException();
    }


    public override string GetPartnerCurrencyIcon()
    {
        return "inbox";
    }


    public override bool CanShare()
    {
        return false;
    }

    public override string GetPartnerName()
    {
        return "INBOX_LV";
    }

    /// <summary>
    /// Logs the exception and returns null instead of throwing when wrapping fails, and Purchase
    /// treats null as a reason to stop.
    /// </summary>
    public InitPayment InitPaymentRequest()
    {
        var request = new InitPayment("INBOX_LV");
        try
        {
            Session.IntegrationService.WrapRequest(request);
            return request;
        }
        catch(Exception e)
        {
            Debug.LogError("Error:" + e);
        }
        return null;
    }

    public override void Purchase(ItemType type)
    {
        var request = InitPaymentRequest();
        if(request == null)
        {
            return;
        }
        request.type = type.ToString();
        // Leaves full-screen mode before the overlay is opened in the page.
        Screen.fullScreen = false;
        ProcessPayment(request, x => {
			// The callback value sits inside single quotes of a JavaScript call, so it is escaped
			// first; a null value concatenates as empty, giving OpenLightboxOverlay('').
			Application.ExternalEval("OpenLightboxOverlay('"+EscapeForScript(x)+"')");
        });
    }

    /// <summary>
    /// Backslashes are doubled before quotes are escaped, so the backslash added for a quote is not
    /// doubled again; e.g. a'b\c becomes a\'b\\c.
    /// </summary>
    private static string EscapeForScript(string value)
    {
        if(value == null)
        {
            return null;
        }
        return value.Replace("\\", "\\\\").Replace("'", "\\'");
    }

    public override void SyncFriends(string data)
    {

    }

    /// <summary>
    /// Looks up the localized price under "ila_" plus the item type's name, e.g. a type named X
    /// gives the key "ila_X".
    /// </summary>
    public override string GetItemPrice(ItemType type)
    {
        var id = "ila_";
        id += type.ToString();
        var price = Localization.Localize(id);
        Debug.Log("Item:" + id + " price:" + price);
        return price;
    } 
}

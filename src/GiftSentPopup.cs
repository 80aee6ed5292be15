/*
 * Declares a popup type that adds no members to IngamePopup.
 */
using UnityEngine;

public class GiftSentPopup : IngamePopup
{    
}

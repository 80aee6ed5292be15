/*
 * Popup with no members of its own beyond what IngamePopup provides.
 */
using UnityEngine;

public class NotEnoughGoldPopup:IngamePopup
{
}

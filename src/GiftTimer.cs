/*
 * Each time the object is enabled, starts a countdown from the session's gift timer, using the
 * CountDown on the same GameObject or adding one. When no time is left, it shows 00:00 instead.
 */
using System;
using UnityEngine;

public class GiftTimer : MonoBehaviour
{
    internal Action onTimerFinish;
    public bool hideSeconds;

    private void OnEnable() {
        CountDown countdown = (GetComponent<CountDown>() ?? gameObject.AddComponent<CountDown>());
        if (countdown != null) {
            var left = 0f;
            if (Session.IntegrationService.LoginData.giftTimer != null)
            {
                left = Session.IntegrationService.LoginData.giftTimer.Left();
            }
            
            if (left > 0)
            {
                countdown.SetTimer(left, 0, hideSeconds);   
                // onTimerFinish is read only here, so it must be set before the object is enabled
                // to reach the countdown.
                if (onTimerFinish != null)
                {
                    countdown.action = onTimerFinish;                    
                }
                else
                {
                    Debug.Log("Timer finish!");   
                }
            }
            else
            {
                Debug.LogWarning("Gift timer = 0");
                
                countdown.GetComponent<UILabel>().text = "00:00";   
            }
        }
    }		
}

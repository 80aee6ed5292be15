/*
 * Counts down on a UILabel. The visible mode uses unscaled time from IgnoreTimeScale and shows
 * h:mm:ss or m:ss. The invisible mode only shows 0:00 until its timeout ends. Both modes call
 * action once when time runs out, and SetTimer picks the mode.
 */
using UnityEngine;
using System;

public class CountDown : IgnoreTimeScale {

	UILabel myLabel;
	public float myTimer = 20;
	bool timerEnabled = false;
	bool invisibleTimerEnabled = false;
	bool hideSeconds = false;
	public Action action;

	// Use this for initialization
	void Start () {
		if (transform.GetComponent<UILabel>() != null){
			myLabel = transform.GetComponent<UILabel>();
		}
		else{
			Debug.LogWarning("CountDown trebujet UILabel dlja raboti");
		}
	}

	// Update is called once per frame
	void Update () {
		if (timerEnabled) {
			float delta = UpdateRealTimeDelta();
			myTimer -= delta;
			int h = 0, m = 0, s = 00;
			if (myTimer > 0) {
				// Example: 3725.4 seconds gives h=1, m=floor(62.09-60)=2 and
				// s=floor(3725.4-120-3600)=5, shown as 1:02:05, or 1:02 with hideSeconds.
				h = Mathf.FloorToInt(myTimer / 3600);
				m = Mathf.FloorToInt(myTimer / 60 - h * 60);
				s = Mathf.FloorToInt(myTimer - m * 60 - h*3600);
			}
			else { 
				// h, m and s stay zero here, so the final frame shows 0:00.
				Debug.Log("Disable");
				timerEnabled = false;
				if(action != null){
					action();
				}
			}
			if (h > 0){
				if(hideSeconds){
					myLabel.text = string.Format("{0:0}:{1:00}", h, m);
				}
				else{
					myLabel.text = string.Format("{0:0}:{1:00}:{2:00}", h, m, s);
				}
			}
			else{
				myLabel.text = string.Format("{0:0}:{1:00}", m, s);
			}
		}
		
		else if (invisibleTimerEnabled) {
			myTimer -= Time.deltaTime;
			if (myTimer <= 0) {
				Debug.Log("Disable");
				invisibleTimerEnabled = false;
				if(action != null){
					action();
				}
			}
			myLabel.text = string.Format("{0:0}:{1:00}", 0, 0);
		}
	}

	#region Set Timer

	/// <summary>
	/// A positive timer starts the visible mode. Otherwise a positive invisibleTimeout starts the
	/// invisible mode. If neither is positive, no mode flag is changed.
	/// </summary>
	public void SetTimer(float timer, int invisibleTimeout = 0, bool hideSeconds = false)
	{
		this.hideSeconds = hideSeconds;
		myTimer = timer;
		if (timer > 0) {
			timerEnabled = true;
			invisibleTimerEnabled = false;
		} 
		else {
			if(invisibleTimeout>0){
				myTimer = invisibleTimeout;
				timerEnabled = false;
				invisibleTimerEnabled = true;
			}
		}
	}

	#endregion

}

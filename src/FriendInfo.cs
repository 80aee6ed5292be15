/*
 * Holds one friend's profile and loads two extras lazily. Server-side details come through
 * GetAdditionalData and are cached in friendInfoResponse. The photo is downloaded once from the
 * photo URL into mTex and reused after that. The class is not a MonoBehaviour, so the download
 * coroutine runs on GuiBase.uiRoot2D, and SetTexture scales the texture to the requested photo
 * box.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendInfo
{
	public string uid;
	public string name;
	public string lastName;
	public string photo;
	public Dictionary<string, int> campaigns;

	private Texture2D mTex;

	internal FriendInfoResponse friendInfoResponse;

	private System.Action<FriendInfoResponse> additionalDataCallback;

	public void GetAdditionalData(System.Action<FriendInfoResponse> additionalCallback, bool forced = false)
	{
		// Only the latest callback is kept, so if two calls overlap, the earlier caller's callback
		// is replaced.
		additionalDataCallback = additionalCallback;

		// Passing forced skips the cached response and asks the server again.
		if (friendInfoResponse == null || forced)
            Session.IntegrationService.GetFriendInfo(this, GetFriendInfoCallback);
		else
			GetFriendInfoCallback(friendInfoResponse);
	}

	private void GetFriendInfoCallback(FriendInfoResponse response)
	{
		friendInfoResponse = response;

		additionalDataCallback(response);
	}

	internal void GetPhoto(GameObject loading, UITexture photoTexture, int photoW = 100, int photoH = 100)
	{
		if (mTex == null)
		{
			GuiBase.uiRoot2D.StartCoroutine(StartDownload(loading, photoTexture, photoW, photoH));
		}
		else
		{
			SetTexture(loading, photoTexture, photoW, photoH);
		}
	}

	private System.Collections.IEnumerator StartDownload(GameObject loading, UITexture photoTexture, int photoW, int photoH)
	{
		NGUITools.SetActive(loading, true);
		WWW www = new WWW(photo);
		yield return www;

		// On error mTex stays null, so the next GetPhoto call tries the download again.
		if (www.error != null)
		{
			Debug.Log(www.error);
			NGUITools.SetActive(loading, false);
		}
		else
		{
			mTex = www.texture;

			if (mTex != null)
				SetTexture(loading, photoTexture, photoW, photoH);

			www.Dispose();
		}
	}

	private void SetTexture(GameObject loading, UITexture photoTexture, int photoW, int photoH)
	{
		float width = mTex.width;
		float height = mTex.height;

		if (width < photoW)
		{
			height *= photoW / width;
			width = photoW;
		}
		if (height < photoH)
		{
			width *= photoH / height;
			height = photoH;
		}
		// Traced with a 100x100 box: a 300x120 texture scales to 100x40 and then back up to
		// 250x100, while a 50x80 texture becomes 100x160 in the first branch; the divisions are
		// float because width and height are floats.
		if (width > photoW && height > photoH)
		{
			if (width > photoW)
			{
				height *= photoW / width;
				width = photoW;
			}
			if (height < photoH)
			{
				width *= photoH / height;
				height = photoH;
			}
		}

		photoTexture.mainTexture = mTex;
		photoTexture.MakePixelPerfect();
		photoTexture.color = Color.white;
		photoTexture.transform.localScale = new Vector2(width, height);
		NGUITools.SetActive(loading, false);
	}


	public override string ToString()
	{
		return string.Format("Uid: {0}, Name: {1}, Photo: {2}", uid, name, photo);
	}
}

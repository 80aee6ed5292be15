/*
 * Gives platform payment services a shared base. Init stores the integration and purchase
 * callbacks. RequestAuthCoroutine posts the subclass's AuthRequest, reports each outcome through
 * the integration callback and sets Session.IntegrationService.Ready. On success it stores an
 * AuthData, whose token WrapRequest later adds to requests as a header; when no token comes back
 * it retries once a minute until one does. Init has to run before authorization starts, because
 * the coroutine calls the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the login token; WrapRequest copies it into a request's loginToken header.
/// </summary>
public class AuthData
{
	internal string loginToken;

	public AuthData(string loginToken)
	{
		this.loginToken = loginToken;
	}
	
	internal void WrapRequest(Request request)
	{
		request.AddHeader("loginToken", this.loginToken);
	}
}
public abstract class AbstractPaymentService : SingletonScript, IPaymentService
{
	internal string playerName = string.Empty;
	protected IntegrationCallback integrationCallback;
	protected IPurchaseCallback purchaseCallback;
    
	protected AbstractPaymentService()
	{
	}

	/// <summary>
	/// Only stores the callbacks, so subclasses that authenticate call Auth after this to have both
	/// set first.
	/// </summary>
	public virtual void Init(IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		integrationCallback = aCallback;
		purchaseCallback = anPurchaseCallback;
	}

	public IEnumerator RequestAuthCoroutine(AuthRequest request)
	{
		yield return new WaitForSeconds(0.1f);
        WWWRequest auth = WWWRequestEncoder.EncodeRequestWWWPost(request);

	    float startTime = Time.time;
		yield return StartCoroutine(auth.www.WaitForResponse());
	    float finishTime = Time.time - startTime;

	    LoginToken loginToken = null;
		try
		{
			// A transport error becomes a plain Exception so that the general catch below handles
			// it.
			if (auth.www.exception != null)
			{
				throw new Exception("Connection problems: "+auth.www.exception);
			}

			loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(auth);
			Debug.LogWarning(Time.time + ": (" + finishTime + ") loginToken" +  loginToken);
		} catch (Error error)
		{
		    Error error1 = error;
			Debug.LogWarning(Time.time + ": Error" + error1);
			StatisticCollector.Error(LogType.Error, error1.error, "RequestAuthCoroutine", true);
			switch (error1.error)
			{
				case "TooManyDevices":
				case "AuthenticationException":
					integrationCallback.OnConnectionFailed(error1.error);
					Session.IntegrationService.Ready = true;
					yield break;
				// Clears the saved login and password and blanks them in the request, so neither
				// is reused.
				case "LoginCredentialsWrong":
					PlayerPrefs.DeleteKey("login");
					PlayerPrefs.DeleteKey("password");
					request.email = string.Empty;
					request.password = string.Empty;
					integrationCallback.OnLoginFailed(error1.error);
					Session.IntegrationService.Ready = true;
					yield break;
				// This code breaks instead of ending the coroutine: it turns on wwwFallback, sets
				// Ready after the switch, and then reaches the retry loop below because loginToken
				// is still null.
				case "Signature is wrong":
					HTTP.Request.wwwFallback = true;
					integrationCallback.OnConnectionFailed(error1.error);
					break;
				default:
					integrationCallback.OnConnectionFailed(error1.error);
					Session.IntegrationService.Ready = true;
					yield break;
			}
			Session.IntegrationService.Ready = true;
		} catch (Exception e)
		{
		    Exception ex = e;
			Debug.LogError("Error while connecting:" + ex);
			integrationCallback.OnConnectionFailed("No internet connection or problem with server:" + ex);
			Session.IntegrationService.Ready = true;
			HTTP.Request.wwwFallback = true;
		}
		Debug.LogWarning(Time.time + ": loginToken? "+ loginToken);
		// The token becomes CurrentAuth and the full response becomes LoginData before the
		// callback and OnAuthorized run, so both can rely on them.
		if (loginToken != null)
		{
			Session.IntegrationService.CurrentAuth = new AuthData(loginToken.loginToken);
			Session.IntegrationService.LoginData = new LoginData(loginToken);
			integrationCallback.OnAuthorizationSuccessSaveReady();
			OnAuthorized();
			Session.IntegrationService.Ready = true;
		}
		else
		{
			// Ready is set at once. After one second the request is re-encoded and posted every 60
			// seconds until a token decodes; failures are only logged, and the loop has no other
			// exit.
			Session.IntegrationService.Ready = true;
			yield return new WaitForSeconds(1f);
			while (true)
			{
				auth = WWWRequestEncoder.EncodeRequestWWWPost(request);
				yield return StartCoroutine(auth.www.WaitForResponse());
				if (auth.www.exception != null)
				{
					Debug.Log(Time.time + ": onFail(auth.error)" + auth.www.exception);
				}
				else
				{
					try
					{
						loginToken = WWWRequestEncoder.DecodeResponse<LoginToken>(auth);
					}
					catch (Exception e)
					{
						Debug.Log(Time.time + ": onFail(decode)" + e);
					}
					if (loginToken != null)
					{
						break;
					}
					
				}
				yield return new WaitForSeconds(60);
			}
			// This path sets only CurrentAuth and calls OnAuthorized; LoginData is not set here.
			Session.IntegrationService.CurrentAuth = new AuthData(loginToken.loginToken);
			OnAuthorized();
		}
	}

	/// <summary>
	/// Does not wait for the reply. Send returns, the coroutine ends, and callback runs later with
	/// the WWWRequest in both the failure and the success case, so callers must decode or check it
	/// themselves.
	/// </summary>
	protected IEnumerator SendPostRequest(Request request, Action<WWWRequest> callback)
	{
		WWWRequest www = WWWRequestEncoder.EncodeRequestWWWPost(request);
		www.www.Send((HTTP.Request request1) =>
		{
			if (request1.exception != null)
			{
				Debug.Log("Exception while processing request " + www.www.exception);
				callback.Invoke(www);
            }
			else
			{
				callback.Invoke(www);
			}
		});
		yield break;
	}

	/// <summary>
	/// Passes the body text to callback even after an error, which is only logged.
	/// </summary>
	protected IEnumerator SendSimpleRequestToUrl(string url, Action<string> callback)
	{
		var www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Error while sending request to " + url + " error: " + www.error);
		}
		callback.Invoke(www.text);
	}

	public void SetCallback(IntegrationCallback aCallback)
	{
		integrationCallback = aCallback;
	}

	public string GetClientName()
	{
		return playerName;
	}

	public virtual string GetItemPrice(ItemType type)
	{
		return string.Empty;
	}

	public virtual bool IsFriendsSupported()
	{
		return false;
	}
	
	public abstract AuthRequest GetAuthRequest();
	public abstract void Auth(string userID);
	
	public abstract string GetPartnerCurrencyIcon();

	public abstract bool CanShare();
	
	public abstract void InviteFriends();
	
	public abstract string GetPartnerName();
	
	public abstract void OverwriteUserId(string userid);
	
	public abstract void Purchase(ItemType type);
	
	public abstract void OnFirstRun();
	
	public abstract void SyncFriends(string data);

	public abstract void OnAuthorized();

	public abstract string GetClientId();

	public abstract void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType);
	
	public abstract void ParseParams(string userid = "");
	
	public abstract void ShareCollectArtifact(Artifact artifact);
	
	public abstract void ShareWin(int starsCount, DifficultyLevel difficultyLevel);
	
	public abstract void ShareUpgrade(BuildingKind kind, int level);
	
	public abstract void ShareUnlock(BuildingKind kind);
	
	public abstract void ShareUpgrade(MonsterKind kind, int level);
	
	public abstract void ShareUnlock(MonsterKind kind);
	
	public abstract void ShareUpgrade(SpellKind kind, int level);
	
	public abstract void ShareUnlock(SpellKind kind);
	
	public abstract void ShareLevelUp(int level);
}

/*
 * Shared base for browser-hosted platforms. ParseParams reads uid and data from
 * Application.srcValue. Init stores the callbacks and authenticates straight away, and
 * OnAuthorized starts an endless loop that copies server balances into Session.IntegrationService.
 * ProcessPayment posts a payment request and hands the returned external link to the caller.
 */
using System;
using System.Collections;
using UnityEngine;

internal abstract class AbstractWebPlatform : AbstractPaymentService
{
	protected string uid;
	protected string data;

	protected AbstractWebPlatform()
	{
	}

	public override void OnWealthChanged(WealthType type, int newValue, int delta, TransactionType txType)
	{
	}

	/// <summary>
	/// Splits on '?' and '&amp;' and takes everything after the first '=' of any piece containing
	/// uid= or data=. For x?uid=42&amp;data=a=b, uid becomes 42 and data becomes a=b; with no
	/// query, uid keeps the passed userid.
	/// </summary>
	public override void ParseParams(string userid = "")
	{
		uid = userid;
		string[] strArray = Application.srcValue.Split(new char[] { '?', '&' });
		if (strArray.Length > 1)
		{
			foreach (string str in strArray)
			{
				if (str.Contains("uid="))
				{
					string[] strArray2 = str.Split(new char[] { '=' }, 2);
					uid = strArray2[1].Trim();
				}
				else if (str.Contains("data="))
				{
					string[] strArray3 = str.Split(new char[] { '=' }, 2);
					data = strArray3[1].Trim();
				}
			}
		}
	}

	public override void OverwriteUserId(string userid)
	{
		uid = userid;
	}

	public override void Auth(string userID)
	{
		AuthRequest request = GetAuthRequest();
		StartCoroutine(RequestAuthCoroutine(request));
	}

	public override void OnAuthorized()
	{
		Debug.Log("Authorized!");
		StartCoroutine(SyncWealthCoroutine());
	}

	/// <summary>
	/// The first sync runs one second after authorization, then every 21 seconds (20 plus 1).
	/// </summary>
	private IEnumerator SyncWealthCoroutine()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			SyncWealth();
			yield return new WaitForSeconds(20f);
		}
	}

	/// <summary>
	/// Only Error is caught. A null Payment is logged, and onSuccess is not called.
	/// </summary>
	protected void ProcessPayment(InitPayment payment, Action<string> onSuccess)
	{
		StartCoroutine(SendPostRequest(payment, delegate(WWWRequest request)
		{
			try
			{
				Payment payment1 = WWWRequestEncoder.DecodeResponse<Payment>(request);
				if (payment1 != null)
				{
					onSuccess(payment1.externalLink);
				}
				else
                {
					Debug.Log("Failed to process a payment");
				}
			}
			catch (Error error)
			{
				Debug.Log("Error when processing payments:" + error);
			}
		}));
	}

	private void SyncWealth()
	{
		GetWealthRequest request = Session.IntegrationService.GetWealthRequest();
		StartCoroutine(SendPostRequest(request, delegate(WWWRequest request1)
		{
			// Server balances are applied only while no local transactions are unreported, so
			// pending local changes are not overwritten. Enum.Parse throws on a type name that
			// WealthType lacks.
			if (Session.IntegrationService.GetUnreportedTransactionsCount() == 0)
			{
                foreach (W response in WWWRequestEncoder.DecodeResponseArray<W>(request1))
				{
					WealthType type = (WealthType)Enum.Parse(typeof(WealthType), response.type);
					Session.IntegrationService.Set(type, response.balance);
					Session.IntegrationService.SetSecondsTilNextIncome(type, response.secondsTillNext);
				}
			}
		}));
	}

	/// <summary>
	/// base.Init comes first so that the auth coroutine finds the callbacks set.
	/// </summary>
	public override void Init(IPurchaseCallback anPurchaseCallback, IntegrationCallback aCallback, string userid)
	{
		base.Init(anPurchaseCallback, aCallback, userid);
		Auth(userid);
	}

	public override void OnFirstRun()
	{
	}

	public override string GetClientId()
	{
		return uid;
	}
}

/*
 * Turns Request objects into signed HTTP requests and decodes signed JSON replies. POST bodies are
 * JSON sent with header r, a fresh random hex value, and header sig, an MD5 over the body and r;
 * GET requests put both values in the query. The r value is stored as outsig so CheckSignature can
 * match the server's SIG header. Decoding throws Error when the signature check fails or when the
 * server returns an Error object.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


using JsonFx.Json;
using System.Linq;
internal class WWWRequestEncoder
{
	public WWWRequestEncoder ()
	{
	}

	/// <summary>
	/// Only the exact types GetWealthRequest and InitPayment go to the payments address; subclasses
	/// and all other types use the lobby address.
	/// </summary>
	public static WWWRequest EncodeRequestWWWPost(Request request)
	{	
		string server = GlobalSetup.LobbyServerAddress;
		if(request != null){
			if(request.GetType() == typeof(GetWealthRequest) || request.GetType() == typeof(InitPayment))
			{
				server = GlobalSetup.LobbyServerAddressPayments;
			}
		}
		return EncodeRequestToUrl(request, server);
	}


	public static WWWRequest EncodeRequestWWWPostArray<T>(Request request, List<T> objects)
	{	
		string server = GlobalSetup.LobbyServerAddress;
		if(request != null){
			// Only ReportTransactionsRequest is routed to the payments address here.
			if(request.GetType() == typeof(ReportTransactionsRequest))
			{
				server = GlobalSetup.LobbyServerAddressPayments;
			}
		}
		return EncodeRequestToUrlArray<T>(request,objects, server);
	}

	public static WWWRequest EncodeRequestToUrlArray<T>(Request request, List<T> objects, string lobbyServerAddress)
	{
		// A null request yields null; the body that is signed and sent is the objects list, while
		// the request supplies only the URL and extra headers.
		if(request == null)
		{
			return null;
		}
		string body = JsonFx.Json.JsonWriter.Serialize(objects);
		
		byte[] postBytes = Encoding.UTF8.GetBytes(body.ToCharArray()); 
		
		string randomData = GetRandomData();
		string sig = GetSig(body, randomData);

		Hashtable headers = new Hashtable {{ "Content-Type", "application/json" },
															{ "r", randomData },
															{ "sig", sig } };
		
		if(request.additionalHeaders != null)
		{
			foreach(KeyValuePair<string, string> pair in request.additionalHeaders)
			{
				// Hashtable.Add throws ArgumentException if an extra header repeats Content-Type,
				// r or sig.
				headers.Add(pair.Key, pair.Value);
			}
		}
		
		// The random value also becomes outsig so the reply's signature can be checked against it.
		WWWRequest www = new WWWRequest(lobbyServerAddress + request.url, postBytes, headers, randomData);
		return www;
	}

	public static WWWRequest EncodeRequestToUrl(Request request, string lobbyServerAddress)
	{
		string body = JsonFx.Json.JsonWriter.Serialize(request);
		
		byte[] postBytes = Encoding.UTF8.GetBytes(body.ToCharArray()); 
		
		string randomData = GetRandomData();
		string sig = GetSig(body, randomData);

		Hashtable headers = new Hashtable {{ "Content-Type", "application/json" },
															{ "r", randomData },
															{ "sig", sig } };
		
		if(request.additionalHeaders != null)
		{
			foreach(KeyValuePair<string, string> pair in request.additionalHeaders)
			{
				headers.Add(pair.Key, pair.Value);
			}
		}
		
		WWWRequest www = new WWWRequest(lobbyServerAddress + request.url, postBytes, headers, randomData);
		return www;
	}
	
	private static string GetSig(string body, string randomData)
	{
		// MD5 over a fixed prefix, the body, a fixed separator and the random value, rendered as
		// 32 lowercase hex characters.
		byte[] keyByte = Encryption.Md5("REQUEST_SIGNING_SALT" + body + "!!-00" + randomData);
		 
		string sig = ByteArrayToHexString(keyByte);
		return sig;
	}

	private static string GetRandomData()
	{
		// Fifteen bytes from a cryptographic generator give a 30-character hex string.
		byte[] randomBytes = new byte[15];
		using(System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
		{
			rng.GetBytes(randomBytes);
		}
		
		return ByteArrayToHexString(randomBytes);
	}

	/// <summary>
	/// Builds a GET URL whose query holds every extra header as key=value, followed by r and sig.
	/// The signature covers the pairs joined with no separator, e.g. a=1 and b=2 give the query
	/// ?a=1&amp;b=2&amp;r=... and the signed text a=1b=2.
	/// </summary>
	public static WWWRequest EncodeRequestWWWGet(Request request, string lobbyServerAddress)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(lobbyServerAddress).Append(request.url);
		
		string randomData = GetRandomData();
		
		builder.Append("?");
		StringBuilder sigData = new StringBuilder(64);
		foreach(KeyValuePair<string, string> pair in request.additionalHeaders)
		{
			// sigData is still empty on the first pair, so no '&' precedes it; with no pairs the
			// query begins ?&r=.
			if(sigData.Length > 0) builder.Append('&');
			builder.Append(pair.Key).Append('=').Append(pair.Value);
			sigData.Append(pair.Key).Append('=').Append(pair.Value);
		}
		builder.Append("&r=").Append(randomData)
			.Append("&sig=" + GetSig(sigData.ToString(), randomData));
		
		return new WWWRequest(builder.ToString(), randomData);
	}
	
	public static T DecodeResponse<T>(WWWRequest data) where T : class
	{
		object received = DecodeResponseDirect<T>(data);
		
		// Requires exactly type T, so a subclass or any other decoded type yields null.
		if(received != null && received.GetType() == typeof(T))
		{
			return (T)received;
		} 
		
		return null;
	}
	
	public static List<T> DecodeResponseArray<T>(WWWRequest data) where T : class
	{	
		object received = DecodeResponseDirect<T>(data);
		
		// A null, non-array or empty-array result yields an empty list rather than null.
		if(received != null && received.GetType().IsArray)
		{
			object[] items = (object[])received;
			if(items.Length > 0)
			{
				return (received as T[]).ToList();
			}
		} 
		
		return new List<T>();
	}
	
	private static object DecodeResponseDirect<T>(WWWRequest request) where T : class
	{		
		// The signature is checked before the text is read, so a bad signature throws even for an
		// empty reply.
		if(!CheckSignature(request))
		{
			throw new Error{ error = "Signature is wrong" };
		} 
		
		if(string.IsNullOrEmpty(request.www.ResponseText()))
		{
			return null;
		}
		
		JsonReaderSettings settings = new JsonReaderSettings();
		// Unquoted keys are accepted, and a "_t" field names the concrete class to create; this is
		// how a server Error object is recognized and thrown below.
		settings.AllowUnquotedObjectKeys = true;
		settings.TypeHintName = "_t";
		
		JsonReader reader = new JsonReader(request.www.ResponseText(), settings);
		
		object received = reader.Deserialize();
		
		if(received is Error)
		{
			throw received as Error;
		}
		
		return received;
	}

	public static string ByteArrayToHexString(byte[] Bytes)
	{
		// Each byte becomes two lowercase hex digits, high nibble first, e.g. 0x3C gives "3c".
		StringBuilder Result = new StringBuilder(Bytes.Length*2);
		string HexAlphabet = "0123456789abcdef";
		
		foreach (byte B in Bytes) {
			Result.Append(HexAlphabet[(int)(B >> 4)]);
			Result.Append(HexAlphabet[(int)(B & 0xF)]);
		}
		
		return Result.ToString();
	}
	
	/// <summary>
	/// Verifies a reply by recomputing its MD5 from the response text and outsig; failures are
	/// reported to StatisticCollector before returning false.
	/// </summary>
	private static bool CheckSignature(WWWRequest request)
	{
		//no response - no signature. return true because no data to verify
		if(request.www.response == null)
		{
			return true;
		}
		
		if(string.IsNullOrEmpty(request.www.GetResponseHeader("SIG")))
		{
			StringBuilder builder = new StringBuilder(128);
			builder.Append("Headers:");
			foreach(string key in request.www.GetResponseHeaders())
			{
				builder.Append(key).Append(",");
		}
			StatisticCollector.SignatureWrong(request.outsig, request.www.uri.AbsolutePath, 
			                                  request.www.response.Text, "no_sig", builder.ToString());
			return false;
		}
		
		StringBuilder sigData = new StringBuilder(64);
		// The signed text is a fixed prefix, the response text, a fixed salt, a fixed marker and
		// outsig, so a reply matches only the request that carried that random value.
		sigData.Append("s-((").Append(request.www.ResponseText()).Append("RESPONSE_SIGNING_SALT")
				.Append("rD").Append(request.outsig);
		byte[] enc = Encryption.Md5(sigData.ToString());
		

		string sig = ByteArrayToHexString(enc);
		
		// The comparison is exact and case-sensitive; because the computed hex is lowercase, an
		// uppercase SIG header fails.
		bool res = sig == request.www.GetResponseHeader("SIG");
		if(!res)
		{
			StatisticCollector.SignatureWrong(request.outsig, request.www.uri.AbsoluteUri, request.www.ResponseText(), sig,request.www.GetResponseHeader("SIG"));
		}
		return res;
	}
}

/*
 * Wraps an HTTP.Request, using GET for a bare URL and POST otherwise, together with outsig, the
 * random value the encoder later mixes into the response signature check.
 */
using UnityEngine;
using System.Collections;


public class WWWRequest {

	internal string outsig;
	internal HTTP.Request www;

	public WWWRequest(string url, string outsig) {
		this.outsig = outsig;
		www = new HTTP.Request("get", url);
	}
	
	public WWWRequest(string url, WWWForm form, string outsig) {
		this.outsig = outsig;
		www = new HTTP.Request("post", url, form);
	}
	
	public WWWRequest(string url, byte[] postData, string outsig) {
		this.outsig = outsig;
		www = new HTTP.Request("post", url, postData);
	}
	
	public WWWRequest(string url, byte[] postData, Hashtable headers, string outsig) {
		this.outsig = outsig;
		www = new HTTP.Request("post", url, postData);
		// Keys are cast to string and values converted with ToString, so a non-string key throws
		// InvalidCastException.
		foreach(DictionaryEntry entry in headers) {
			www.AddHeader((string)entry.Key, entry.Value.ToString());
		}
	}
}

/*
 * Builds an authentication request whose URL is "account/" plus the given method, with email and
 * password read from player preferences saved under "login" and "password".
 */
using UnityEngine;

public class AuthRequest : Request 
{	
	public string uid;
	public string email;
	public string password;
	
	private readonly string authMethod;
	public AuthRequest (string anUid, string authMethod) 
	{
		email = PlayerPrefs.GetString("login");
		password = PlayerPrefs.GetString("password");
		uid = anUid;
		this.authMethod = authMethod;
	}   
	
	public override string url
	{
		get { return "account/" + authMethod; }
		
	}

	public override string ToString() {
		return string.Format("Uid: {0}, Email: {1}, AuthType: {2}", uid, email, authMethod);
	}
}

/*
 * Extends the authentication request with an extra data string, which is appended to the base
 * ToString text after "Data:".
 */
using UnityEngine;
internal class AuthRequestWithData : AuthRequest 
{
	public string data;

	public AuthRequestWithData (string anUid, string authMethod, string data) : base(anUid, authMethod)
	{
		this.data = data;
	}


	public override string ToString ()
	{
		return string.Format("{0}, Data: {1}", base.ToString(), data);
	}
}

/*
 * Exception carrying a numeric code and error text; the parameterless constructor lets object
 * initializers set the fields.
 */
using System;

public class Error : Exception
{
	public int code;
	public string error;

	public Error( int code, string error )
	{
		this.code = code;
		this.error = error;
	}

	public Error () { }

	public override string ToString() {
        return string.Format("Code: {0}, Error: {1}", code, error);
    }
	
}

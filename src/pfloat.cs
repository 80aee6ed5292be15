/*
 * Stores a float as two separately transformed copies, each offset by a value from a hash of the
 * device ID. GetValue decodes both copies, adds their truncated absolute difference to
 * JsonHelper.Hacking, and calls GameLogic.SetHacking once JsonHelper.WasHacked is set. The
 * implicit conversions let it be used in place of a float.
 */
using UnityEngine;

public class pfloat
{
    private static float static_random = Encryption.HashInt(GlobalSetup.DeviceID) % 10000 / 100f;
    private static float static_random2 = Encryption.HashInt(GlobalSetup.DeviceID) % 9876 / 100f;

    private float value;
    private float? random;
    internal void SetValue(float plain) {
        value = plain * -3.4513f + static_random;
        random = plain * 0.1234f - static_random2;
    }
    internal float GetValue()
    {
        float result = (value - static_random) / -3.4513f;

        float v = ((float)random + static_random2) / 0.1234f;
        // The cast to int truncates, so rounding differences below 1 add nothing.
        int h = (int)Mathf.Abs(result - v);
		JsonHelper.Hacking += h;

		if (JsonHelper.WasHacked) {
			GameLogic.SetHacking("pfloat hacking");
		}
        return result;
    }

    public override string ToString()
    {
        return GetValue().ToString();
    }

    public pfloat Clone()
    {
        // The value is decoded and then re-encoded through the implicit conversion, so cloning
        // also runs the check.
        return (pfloat)GetValue();
    }
    
	public static implicit operator pfloat(float x)
	{
        pfloat result = new pfloat();
        result.SetValue(x);
        return result;
	}
	public static implicit operator float(pfloat x)
	{
        // A null pfloat converts to 0 without decoding.
        return x == null ? 0 : x.GetValue();
	}
}

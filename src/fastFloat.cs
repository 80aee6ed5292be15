/*
 * Converts floats to and from a stored form by a linear transform whose offset comes from a hash
 * of the device ID, and Decode inverts Encode.
 */
using UnityEngine;

public static class fastFloat
{
    private static float static_random;
    public static float Decode(float value) {
        return -(value - static_random) / 2.21f;
    }
    public static float Encode(float value) {
        return -value * 2.21f + static_random;
    }
    static fastFloat()
    {
        static_random = Encryption.HashInt(GlobalSetup.DeviceID) % 57984 / 100f;
    }
}

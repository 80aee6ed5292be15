/*
 * Hands out offsets in steps of 0.1 within a range and counts how often each step is used. It
 * returns the first step in the range that is unused, or else the least-used one. Counts only grow
 * here.
 */
using System.Collections.Generic;

class ZOffsetIndex
{
    readonly Dictionary<int, int> offsetToCount = new Dictionary<int, int>();

    public float GetBestOffset(float from, float to)
    {
        var bestOffset = 0;
        var bestCount = 999;
        // Example: from 0.2 and to 0.5 scan steps 2 to 5; if step 3 has never been handed out, it
        // is marked used once and 0.3 is returned.
        for (int i = (int)(from * 10); i <= to * 10; i++)
        {
            if (!offsetToCount.ContainsKey(i) || offsetToCount[i] == 0)
            {
                offsetToCount[i] = 1;
                return i / 10f;
            }
            if (offsetToCount[i] < bestCount)
            {
                bestOffset = i;
                bestCount = offsetToCount[i];
            }
        }
        // When every step is in use, the first step with the lowest count gets one more use.
        offsetToCount[bestOffset] = bestCount + 1;
        return bestOffset / 10f;
    }
}

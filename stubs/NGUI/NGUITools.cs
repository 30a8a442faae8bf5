// Stand-in for NGUI's NGUITools (NGUI is not available here): the helpers src calls.
public static class NGUITools
{
    // A random integer from min to max, both included.
    public static int RandomRange(int min, int max)
    {
        if (min == max) return min;
        return UnityEngine.Random.Range(min, max + 1);
    }
}

/// <summary>
/// Maps an Ease value to a function that blends from start to end by a fraction value: quadratic
/// speed-up, slow-down or both, with any other value giving the linear one.
/// </summary>
public static class EasingFunctions
{
    public enum Ease
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad
    }

    public delegate float Function(float start, float end, float value);

    public static Function GetEasingFunction(Ease easingFunction)
    {
        switch (easingFunction)
        {
            case Ease.EaseInQuad:
                return EaseInQuad;
            case Ease.EaseOutQuad:
                return EaseOutQuad;
            case Ease.EaseInOutQuad:
                return EaseInOutQuad;
            default:
                return Linear;
        }
    }

    static float Linear(float start, float end, float value)
    {
        return start + (end - start) * value;
    }

    static float EaseInQuad(float start, float end, float value)
    {
        return start + (end - start) * value * value;
    }

    static float EaseOutQuad(float start, float end, float value)
    {
        // Equals start + (end - start)(2v - v²): blending 0 to 10 at v = 0.5 gives 7.5, ahead of
        // linear's 5.
        return start - (end - start) * value * (value - 2);
    }

    static float EaseInOutQuad(float start, float end, float value)
    {
        // Doubling splits the range in halves: the first eases in to the midpoint (0 to 10 at 0.25
        // gives 5 · 0.25 = 1.25), and the second, shifted back by 1, eases out from it (at 0.75 it
        // gives 8.75).
        value *= 2;
        if (value < 1)
        {
            return start + (end - start) / 2 * value * value;
        }

        value--;
        return start - (end - start) / 2 * (value * (value - 2) - 1);
    }
}

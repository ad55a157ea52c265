/// <summary>
/// Maths helpers.
/// </summary>
public static class MathX
{
    public static float RoundTo(float value, int decimals)
    {
        return (float)System.Math.Round(value, decimals);
    }
}

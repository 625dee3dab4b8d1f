/// <summary>
/// Three walk direction values: left, right and inverse.
/// </summary>
public enum WalkDirection
{
    left,
    right,
    inverse
}

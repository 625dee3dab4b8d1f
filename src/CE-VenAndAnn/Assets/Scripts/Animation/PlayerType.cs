/// <summary>
/// Which character a PlayerController stands for: pepa, dragon or other.
/// </summary>
public enum PlayerType
{
    pepa,
    dragon,
    other
}

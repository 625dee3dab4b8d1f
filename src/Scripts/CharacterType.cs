/// <summary>
/// Eight character values; their order fixes each one's integer from zero.
/// </summary>
public enum CharacterType
{
    Crab,
    Fish,
    Fox,
    Frog,
    YellowChicken,
    BlackCrow,
    BrownLizard,
    WhiteBird
}

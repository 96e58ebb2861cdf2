/// <summary>
/// Names the combo kinds, LongFall to BuzzerBeater, plus None for no combo.
/// </summary>
public enum EComboType
{
    None,
    LongFall,
    CleanShot,
    BackHit,
    BuzzerBeater
}

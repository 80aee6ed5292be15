/// <summary>
/// Combination modes named as multiply, add or select, paired with all, max or min.
/// </summary>
public enum MMode
{
    MultiplyAll,
    MultiplyMax,
    MultiplyMin,
    AddAll,
    AddMax,
    AddMin,
    SelectMax,
    SelectMin
}

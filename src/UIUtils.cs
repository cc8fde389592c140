//character spine
public enum BodyType
{
    Kid,
    NormalM,
    NormalW,
    Old,
    Fat,
    Thin,
    Special,
}

/// <summary>
/// Blend modes named for overriding, adding or multiplying.
/// </summary>
public enum Blend
{
    Override,
    Add,
    Multiply,
}

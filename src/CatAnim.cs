/// <summary>
/// Cat animation states: two idle variants, two run variants and one walk.
/// </summary>
public enum CatAnim
{
    idle,
    idle1,
    run,
    run1,
    walk,
}

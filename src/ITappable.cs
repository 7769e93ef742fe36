/// <summary>
/// Declares no members, so a type that implements it has nothing to provide.
/// </summary>
public interface ITappable
{
}

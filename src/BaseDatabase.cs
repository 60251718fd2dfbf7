/// <summary>
/// Base of the game's database services.
/// </summary>
public abstract class BaseDatabase {
}

/// <summary>
/// Base for AIParent objects that give their colliders a Crash entry point.
/// </summary>
public abstract class ICrash : AIParent {
	public abstract void Crash();
}

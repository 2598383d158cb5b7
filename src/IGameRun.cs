/// <summary>
/// A part that is reset at the start of every run; it registers itself with GameRunContainer.
/// </summary>
public interface IGameRun
{
	void InitGameRun ();
	void Add ();
	void Remove ();
}

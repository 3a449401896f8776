/// <summary>
/// Base container for game pages, whose Start does nothing until a subclass overrides it.
/// </summary>
public class GPage : FContainer
{
	public virtual void Start() 
	{

	}
}

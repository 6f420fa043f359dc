/// <summary>
/// What a product grants once it is paid for.
/// </summary>
public abstract class BaseFrameworkAction : NestedScriptableObject
{
	public abstract void CompleteAction();
}

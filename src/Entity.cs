public class ListDataBase
{
}

/// <summary>
/// Server-side object: Init reads a whole one, Update only the keys present.
/// </summary>
public abstract class Entity : ListDataBase
{
	public int id { get; protected set; }

	public Entity(Entity parent)
	{
	}

	public abstract void Init(JSONObject data);

	public abstract void Update(JSONObject data);
}

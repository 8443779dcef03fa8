/*
 * An entity with no state; Init and Update ignore the data they receive.
 */
using UnityEngine;

public class UserLevel : Entity
{
	public UserLevel() : base(null)
	{
	}

	public override void Init(JSONObject data)
	{
	}

	public override void Update(JSONObject data)
	{
	}
}

/*
 * Wraps one User.FriendInfo so a ranking entry can be stored in a list of ListDataBase.
 */
using UnityEngine;

public class RankingData : ListDataBase  {
	public User.FriendInfo friendInfo;
	
	public RankingData(User.FriendInfo friendInfo)
	{
		this.friendInfo = friendInfo;
	}
}

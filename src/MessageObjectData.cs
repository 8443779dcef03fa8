/*
 * Holds one message row's data for a list: the id and text are fixed at construction, while the
 * read and accept flags stay settable afterwards.
 */
using UnityEngine;

public class MessageObjectData : ListDataBase{
	public int messageId {get; private set;}
	public string messageString {get; private set;}
	public bool isRead {get; set;}
	public bool isAccept {get; set;}
	
	public MessageObjectData( int messageId, string messageString, bool isRead, bool isAccept)
	{
		this.messageId = messageId;
		this.messageString = messageString;
		this.isRead = isRead;
		this.isAccept = isAccept;
	}
}

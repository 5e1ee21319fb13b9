// A friendship or friend request as the server lists it.
public class JALVIBEXServerFriendRequest
{
	public static class Status
	{
		public const FriendRequestStatus Accepted = FriendRequestStatus.AcceptedRequest;
	}

	public string m_UserID;
	public FriendRequestStatus m_Status;
}

// A gift to send to another player.
public class JALVIBEXServerGift
{
	public string m_RecipientUserID;
	public string m_GiftID;
	public string m_NativeID;
	public string m_Message;
}

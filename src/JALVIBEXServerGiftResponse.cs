// The answer to a received gift.
public class JALVIBEXServerGiftResponse
{
	public string m_ServerGiftID;
	public bool m_Accept;
}

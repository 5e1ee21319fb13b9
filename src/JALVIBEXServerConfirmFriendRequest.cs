/*
 * Shows one incoming friend request: it keeps the requester's full ID, displays it without its
 * first character, and sends an approval for that ID when confirmed.
 */
using UnityEngine;

public class JALVIBEXServerConfirmFriendRequest : MonoBehaviour {

	public UILabel m_FriendName;
	public UIButton m_AddFriendButton;

	private string m_UserID;

	public void SetUserID(string a_UserID) {
		m_UserID = a_UserID;
		m_FriendName.text = m_UserID.Substring(1); //Remove account type marker
	}

	private void DoConfirmFriendRequest() {
		//Fire Back to server not track it, and call OnFriendApproved in account creation to update.
		JALVIBEXServerCommunication.FriendApproveAsync(m_UserID, FriendApproveAction.Approve, true, "You are my friend!");
	}
}

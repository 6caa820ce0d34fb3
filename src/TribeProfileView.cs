/*
 * Shows a tribe profile built from the protected tribeData field: the member list, member count,
 * description, name, score and donation count, plus the tribe id in moderator mode. SetData
 * ignores its argument and calls UpdateView, so tribeData must already be set. Subclasses can
 * change parts of the view through the virtual methods. Every member record gets the relation type
 * returned by SetTribeMembersRelationType.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Thrift;

public class TribeProfileView : TribeBaseView {

	public Text memberCount;
	public RecyclerVerticalScroll membersRecycler;
	public PersianText tribeDescription;
	public TextLocalization tribeName;
	public TextLocalization totalScore;
	public TextLocalization tribeDonationNumber;
	public Text tribeId;
	public RectTransform memberListRectTransform;
	private ArrayList listArray;
	protected TribeData tribeData;
	private int _tribeMemberLimit;

	#region Awake,Update

	public virtual void Awake()
	{
		//empty
	}

	#endregion

	#region Public methods

	public override void SetData(object data = null)
	{
		UpdateView ();
	}

	#endregion

	#region Protected Methods
	protected virtual void UpdateView()
	{
		// SetMembersList skips a null tribeData or member list, but the lines after it read
		// tribeData directly and need it set.
		SetMembersList ();
		SetTribeMemberCount ();
		SetTribeDescription ();
		tribeName.SetText (false, tribeData.Name);
		totalScore.SetText(false, tribeData.Score.ToString());
		tribeDonationNumber.SetText (false, tribeData.DonatesNumber.ToString ());
		// tribeId is optional. When it is unassigned, only the id display is skipped; all other
		// fields are already filled.
		if (tribeId == null)
			return;
		if (_appController.moderatorMode) 
		{
			tribeId.gameObject.SetActive (true);
			tribeId.text = string.Format ("Tribe ID: {0}", tribeData.Id);
		} 
		else 
		{
			tribeId.gameObject.SetActive (false);
		}
	}

	protected virtual void SetTribeMemberCount()
	{
		// This uses the same current/max format as the list row, for example "12/50".
		memberCount.text = tribeData.MemberCount.ToString () + "/" + Tribe.MaxMemberCount(tribeData.Level);
	}

	private void SetTribeDescription()
	{
		tribeDescription.SetText (tribeData.Description);
	}

	public virtual void MembersList_CustomEventHandler(ListUI sender, ListEvent.ListCustomEventArgs args)
	{
	}

	protected void SetMembersList()
	{
		listArray = new ArrayList ();
		if (tribeData != null && tribeData.Members != null) {
			for (int i = 0; i < tribeData.Members.Count; i++) {
				PlayerRecord member = (PlayerRecord)tribeData.Members [i];
				// Every member receives the same value from the overridable method.
				member.RelationType = SetTribeMembersRelationType();
				listArray.Add (member);
			}
			// The new list takes the place of the recycler's earlier source before the cells are
			// refilled.
			membersRecycler.AddDataToSource (listArray);
			membersRecycler.RefillCells ();
		}
	}

	protected virtual int SetTribeMembersRelationType()
	{
		// The base profile assigns relation type 0.
		return 0;
	}
	#endregion
}

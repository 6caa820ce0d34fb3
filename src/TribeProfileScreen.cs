/*
 * Loads one tribe's profile from the server and shows its name, score, donation count,
 * description, member count and members. Open shows a wait indicator and reads the tribe id from
 * the args payload. When the push transition ends, a POST to tribe/profileById is sent. The
 * callback then either closes the screen on a non-200 response, or decodes Thrift compact-encoded
 * bytes and fills the view. Subclasses can override each member's relation type, the member count
 * text and the handling of the list's custom events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using YAXLib;
using UnityEngine.UI;

using Thrift.Protocol;
using Thrift.Transport;

public class TribeProfileScreen : BaseScreen
{
    [SerializeField]
    private GameObject waitObject;
    public Text memberCount;

    public ListUI membersList;

    public PersianText tribeDescription;

    public TextLocalization tribeName;

    public TextLocalization totalScore;

    public TextLocalization tribeDonationNumber;

    [SerializeField]
    public GameObject tribeProfileContents;

    String tribeId;

    public RectTransform memberListRectTransform;

    #region ListView
    ArrayList listArray;
    #endregion

    #region Tribe
    protected Thrift.TribeData tribeData;

    //! number of member which a tribe can have memeber upto them.
    private int _tribeMemberLimit;
    #endregion

    #region MonoFunctions
    // Use this for initialization
    public virtual void Awake()
    {
        // Subscribed once in Awake. The handler here is empty, so custom list events do nothing
        // unless a subclass overrides it.
        membersList.CustomEvent += MembersList_CustomEventHandler;
    }
    #endregion
    public override void Open(ScreenArgs args = null)
    {
        base.Open(args);

        this.waitObject.SetActive(true);
        this.tribeProfileContents.SetActive(false);
        // Reset on every open so an earlier tribe id is not carried over.
        this.tribeId = String.Empty;

        // The args default to null; with no args or no payload the tribe id stays empty.
        if (args != null && args.payload != null && args.payload.ContainsKey("tribeId"))
        {
            this.tribeId = args.payload["tribeId"].ToString();
        }
    }
    protected override void OnPushTransitionCompleted()
    {
        base.OnPushTransitionCompleted();

        // The request waits for the push transition to finish, and it is sent even when the tribe
        // id is empty.
        this.SendTribeProfileViewByMemberIdRequest();
    }

    protected virtual void UpdateView(object data)
    {
        this.tribeData = new Thrift.TribeData();
        // The response data must be a byte array in Thrift compact protocol. Anything else makes
        // the cast or Read throw.
        tribeData.Read(new Thrift.Protocol.TCompactProtocol(new Thrift.Transport.TMemoryBuffer((byte[])data)));

        this.SetMembersList();
        this.SetTribeMemberCount();
        this.SetTribeDescription();

        this.tribeName.SetText(false, this.tribeData.Name);
        this.totalScore.SetText(false, this.tribeData.Score.ToString());
        this.tribeDonationNumber.SetText(false, this.tribeData.DonatesNumber.ToString());
    }

    protected virtual void SetTribeMemberCount()
    {
        // Example: 12 members at a level whose limit is 50 shows "12/50".
        this.memberCount.text = this.tribeData.MemberCount + "/" + Tribe.MaxMemberCount(this.tribeData.Level);
    }

    void SetTribeDescription()
    {
        this.tribeDescription.SetText(this.tribeData.Description);
    }

    public virtual void MembersList_CustomEventHandler(ListUI sender, ListEvent.ListCustomEventArgs args)
    {

    }
    protected void SetMembersList()
    {
        // A fresh list is built each time. With no tribe data or members, the list UI is not given
        // it and keeps what it already showed.
        this.listArray = new ArrayList();
        if (tribeData == null || this.tribeData.Members == null)
            return;
        for (int i = 0; i < this.tribeData.Members.Count; ++i)
        {
            Thrift.PlayerRecord record = tribeData.Members[i];
            // Every record's relation type is overwritten with the value from
            // SetTribeMembersRelationType, which is VISITOR unless overridden.
            record.RelationType = SetTribeMembersRelationType();
            this.listArray.Add(record);
        }
        // The handler is attached before the data is set and removes itself when it runs.
        membersList.InitializeCompeleted += MemberList_ListInitializeCompeleted;
        this.membersList.data = this.listArray;
    }
    protected virtual int SetTribeMembersRelationType() { return (int)TribeMember.RELATION_TYPE.VISITOR; }

    void MemberList_ListInitializeCompeleted(ListUI sender)
    {
        membersList.InitializeCompeleted -= MemberList_ListInitializeCompeleted;
        // The pivot is centered only for the scrollTo(0) call and is then set back to top-center.
        this.memberListRectTransform.pivot = new Vector2(0.5f, 0.5f);
        this.membersList.scrollTo(0);
        this.memberListRectTransform.pivot = new Vector2(0.5f, 1f);
    }

    #region SendRequest
    void SendTribeProfileViewByMemberIdRequest()
    {
        Dictionary<String, String> param = new Dictionary<String, String>();
        // The tribe id is empty if Open had no such payload entry. It is escaped into the
        // key-value parameter string.
        param.Add("tribeId", tribeId);
        SendRequestWrapper.Send(AppController.instance.baseURL + "tribe/profileById",
            Toolbox.ConvertDicToKeyValueStringWithEscape(param), TribeProfileViewCallBack,
            Request.RequestType.POST, Request.ContentType.PARAMETERS);
    }

    private void TribeProfileViewCallBack(NetworkResult result)
    {
        // Any status other than 200 logs a warning and closes the screen without hiding the wait
        // object.
        if ((int)result.response != 200)
        {
            Debug.LogWarning("Tribe profile view api faild " + result.response);
            this.Close();
            return;
        }

        // The wait object is hidden before decoding, and the contents appear only after UpdateView
        // returns, so a decoding exception leaves the contents hidden.
        this.waitObject.SetActive(false);

        this.UpdateView(result.data);

        this.tribeProfileContents.SetActive(true);
    }
    #endregion SendRequest
}

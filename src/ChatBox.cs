using System.Collections;
using System.Collections.Generic;
using Thrift;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The view of a chat room (its owner ChatController): the messages in a scrolling list, a field
/// and button to send a line, and a button that scrolls down to the newest message, with a badge
/// while unseen messages are below.
/// </summary>
public class ChatBox : NorletraObject
{
    public MessageRecycler recyclerViewVertical;
    public Button goDownButton;
    public InputField messageInput;
    public Button sendButton;

    /// <summary>
    /// Space under the last message when scrolled to the end.
    /// </summary>
    public float chatBottomPadding = 20f;

    /// <summary>
    /// Seconds a scroll to a message takes.
    /// </summary>
    public float scrollSpeed = 0.3f;

    /// <summary>
    /// True once the room's messages were put in the list.
    /// </summary>
    protected bool dataloadFlag;

    private ChatController _owner;

    public virtual ChatController owner
    {
        get { return _owner; }
        set { _owner = value; }
    }

    /// <summary>
    /// The room's messages, oldest first; null without an owner.
    /// </summary>
    protected List<ChatMessageData> ChatList
    {
        get { return owner != null ? owner.chatList : null; }
    }

    protected virtual void Start()
    {
        sendButton.onClick.AddListener(SendButton_OnClick);
    }

    public virtual void Open(object data = null)
    {
        gameObject.SetActive(true);
        owner.NotificationChanged += Owner_NotificationChangedHandler;
        RefreshChatMessageList();
        UpdateLastMessageSeen();
        goDownButton.onClick.AddListener(GoDownButton_OnClick);
    }

    public virtual void Close()
    {
        owner.NotificationChanged -= Owner_NotificationChangedHandler;
        recyclerViewVertical.ClearData();
        dataloadFlag = false;
        goDownButton.onClick.RemoveListener(GoDownButton_OnClick);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts the room's messages not shown yet into the list and shows its end.
    /// </summary>
    protected virtual void RefreshChatMessageList()
    {
        if (ChatList == null)
        {
            return;
        }
        recyclerViewVertical.AddDataToSource(ChatList);
        recyclerViewVertical.RefillCellsFromEnd();
        recyclerViewVertical.ScrollPaddingBottom(chatBottomPadding);
        recyclerViewVertical.ShowNewMessageBadge(false);
        dataloadFlag = true;
    }

    public virtual void ScrollDown()
    {
        if (recyclerViewVertical.dataSource.dataset.Length > 0)
        {
            recyclerViewVertical.ScrollToCell(recyclerViewVertical.dataSource.dataset.Length - 1, getScrollSpeed());
        }
    }

    /// <summary>
    /// Everything in an open chat counts as read.
    /// </summary>
    public virtual void UpdateLastMessageSeen()
    {
        owner.MarkAllSeen();
    }

    /// <summary>
    /// A message arrived or changed in the room: an open box shows it (a room left empties the
    /// list first).
    /// </summary>
    protected void Owner_NotificationChangedHandler()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (ChatList != null && ChatList.Count == 0)
        {
            recyclerViewVertical.ClearData();
        }
        RefreshChatMessageList();
        UpdateLastMessageSeen();
    }

    protected float getScrollSpeed()
    {
        return scrollSpeed;
    }

    private void GoDownButton_OnClick()
    {
        ScrollDown();
        recyclerViewVertical.ShowNewMessageBadge(false);
    }

    private void SendButton_OnClick()
    {
        string text = messageInput.text.Trim();
        if (text.Length == 0 || owner == null)
        {
            return;
        }
        messageInput.text = string.Empty;
        _ = owner.Send(text);
    }

    /// <summary>
    /// The box's message actions; a tribe chat's cards offer donating and collecting.
    /// </summary>
    internal virtual void OnDonateClicked(ChatMessageData message)
    {
    }

    internal virtual void OnCollectClicked(ChatMessageData message, Vector3 position)
    {
    }

    /// <summary>
    /// The list of a chat: its data is every message put in, its cells show a window of them that
    /// ends at the message scrolled to.
    /// </summary>
    public class MessageRecycler : MonoBehaviour
    {
        public class Source
        {
            public object[] dataset = new object[0];
        }

        public Source dataSource = new Source();
        public Transform content;
        public GameObject newMessageBadge;

        /// <summary>
        /// The cell prefab, under Resources.
        /// </summary>
        public string cellPrefab = "Prefabs/cells/ChatMessage";

        /// <summary>
        /// How many cells are shown at once.
        /// </summary>
        public int visibleCells = 8;

        private readonly List<MessageCell> _cells = new List<MessageCell>();
        private int _lastShownIndex = -1;
        private float _bottomPadding;

        /// <summary>
        /// Appends the items the source does not hold yet, in their order.
        /// </summary>
        public void AddDataToSource(IList data)
        {
            List<object> items = new List<object>(dataSource.dataset);
            foreach (object item in data)
            {
                if (!items.Contains(item))
                {
                    items.Add(item);
                }
            }
            dataSource.dataset = items.ToArray();
        }

        public void ClearData()
        {
            dataSource.dataset = new object[0];
            _lastShownIndex = -1;
            Refill();
        }

        public void RefillCellsFromEnd()
        {
            _lastShownIndex = dataSource.dataset.Length - 1;
            Refill();
        }

        /// <summary>
        /// Shows the window that ends at the cell; nothing moves on screen, so the time is not used.
        /// </summary>
        public void ScrollToCell(int index, float duration)
        {
            _lastShownIndex = Mathf.Clamp(index, -1, dataSource.dataset.Length - 1);
            Refill();
        }

        /// <summary>
        /// Scrolls past the last message by the padding: the end of the list is shown.
        /// </summary>
        public void ScrollPaddingBottom(float padding)
        {
            _bottomPadding = padding;
            RefillCellsFromEnd();
        }

        public void ShowNewMessageBadge(bool show)
        {
            newMessageBadge.SetActive(show);
        }

        /// <summary>
        /// Whether the index falls in the shown window.
        /// </summary>
        public bool IsShown(int index)
        {
            return index <= _lastShownIndex && index > _lastShownIndex - visibleCells;
        }

        /// <summary>
        /// Gives the cells the messages of the window, making cells as needed and hiding the rest.
        /// </summary>
        private void Refill()
        {
            ChatBox box = GetComponentInParent<ChatBox>();
            int first = Mathf.Max(0, _lastShownIndex - visibleCells + 1);
            int count = _lastShownIndex - first + 1;
            while (_cells.Count < count)
            {
                GameObject cell = Instantiate(Resources.Load<GameObject>(cellPrefab));
                cell.transform.SetParent(content, false);
                _cells.Add(cell.GetComponent<MessageCell>());
            }
            for (int i = 0; i < _cells.Count; i++)
            {
                bool used = i < count;
                _cells[i].gameObject.SetActive(used);
                if (used)
                {
                    _cells[i].SetData((ChatMessageData)dataSource.dataset[first + i], box);
                }
            }
        }
    }

    /// <summary>
    /// One message: who wrote it and what. A donation card shows the product asked for and how
    /// many came, with a donate button for the other members and a collect button for its owner.
    /// </summary>
    public class MessageCell : NorletraObject
    {
        public Text senderName;
        public Text messageText;
        public GameObject donationCard;
        public Text donationProduct;
        public Text donationProgress;
        public Button donateButton;
        public Button collectButton;

        private ChatMessageData _message;
        private ChatBox _box;

        void Awake()
        {
            donateButton.onClick.AddListener(DonateButton_OnClick);
            collectButton.onClick.AddListener(CollectButton_OnClick);
        }

        public void SetData(ChatMessageData message, ChatBox box)
        {
            _message = message;
            _box = box;
            senderName.text = message.Player != null ? message.Player.Name : string.Empty;
            messageText.text = message.Message;

            DonationRequest request = message.DonationRequest;
            bool card = request != null;
            bool mine = card && request.Owner != null && request.Owner.Id == _player.id;
            donationCard.SetActive(card);
            donateButton.gameObject.SetActive(card && !mine && !request.IsCollected && request.CurrentValue < request.MaxValue);
            collectButton.gameObject.SetActive(card && mine && !request.IsCollected && request.CurrentValue > 0);
            if (card)
            {
                donationProduct.text = _localization.GetString(new Product(request.Product).name);
                donationProgress.text = request.CurrentValue + "/" + request.MaxValue;
            }
        }

        private void DonateButton_OnClick()
        {
            _box.OnDonateClicked(_message);
        }

        private void CollectButton_OnClick()
        {
            _box.OnCollectClicked(_message, _transform.position);
        }
    }
}

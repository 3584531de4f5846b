/*
 * Keeps a scrollable directory of online players that can be shown as four lists: the current
 * sector, the corporation, the alliance, or all online players grouped by first letter. The
 * MonoBehaviour fills the shared data from the game state's players when enabled, and then follows
 * online and offline events. All index objects share one static dictionary of cell infos keyed by
 * player ID, along with static moderator and friend lists. Adding, removing or clearing through
 * any index therefore marks every registered index as changed. Each index rebuilds its ordered
 * cell list lazily, at most once per frame, when its values or flags are read: first moderators,
 * then friends, then the list's own filtered cells.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

/// <summary>
/// Switches which index the scroll view shows and forwards online-status events into the shared
/// directory data.
/// </summary>
public class PlayerDirectory : MonoBehaviour {
	public PlayerDirectoryScrollView view;
	public Transform prefPlayerEntry;
	public Transform prefGroupHeading;
	public Transform prefAlphaHeading;

	/// <summary>
	/// The index being shown. Because the add and remove methods work on shared static data and
	/// notify every index, any of the four indexes could act as the target here.
	/// </summary>
	private PlayerDirectoryIndex _directoryIndex;
	private LocalPlayersDirectoryIndex _sectorIndex;
	private CorpDirectoryIndex _corpIndex;
	private OnlinePlayersDirectoryIndex _onlineIndex;
	private AllianceDirectoryIndex _allianceIndex;
	private bool _isInitialized;

	#region event handling
	/// <summary>
	/// Appears in the Unity inspector context menu. Reading Count forces the current index to
	/// rebuild if it is flagged as modified.
	/// </summary>
	[ContextMenu("Current Index Count")]
	public void CurrentIndexCount() {
		this.LogD(string.Format("index count: {0}", _directoryIndex.Count));
	}

	#endregion

	public void ShowSectorIndex() {
		_directoryIndex = _sectorIndex;
		// The sector's ships change without an online event, so the list is rebuilt each time.
		_directoryIndex.dataWasModified = true;
		view.data = _directoryIndex;
		view.reposition = true;
	}

	/// <summary>
	/// Switching indexes only changes what the view shows, since all indexes are kept current by
	/// shared notifications. Only the sector index also forces a rebuild.
	/// </summary>
	public void ShowCorpIndex() {
		_directoryIndex = _corpIndex;
		view.data = _directoryIndex;
		view.reposition = true;
	}
	public void ShowAllianceIndex() {
		_directoryIndex = _allianceIndex;
		view.data = _allianceIndex;
		view.reposition = true;
	}

	public void ShowOnlinePlayersIndex() {
		_directoryIndex = _onlineIndex;
		view.data = _directoryIndex;
		view.reposition = true;
	}

	#region Unity Event handling
	/// <summary>
	/// The indexes must exist before OnEnable uses _directoryIndex. Unity calls Awake before the
	/// first OnEnable.
	/// </summary>
	private void Awake() {
		// Removing the handler before adding it keeps it from being registered twice on the
		// proxy's event.
		TibProxy.Instance.onPlayerOnlineStatusChangedEvent -= TibProxy_onPlayerOnlineStatusChangedEvent;
		TibProxy.Instance.onPlayerOnlineStatusChangedEvent += TibProxy_onPlayerOnlineStatusChangedEvent;
		
		// Each constructor registers its index in the static DirectoryIndexList, so all four start
		// receiving add, remove and clear notifications.
		_sectorIndex = new LocalPlayersDirectoryIndex(prefGroupHeading);
		_corpIndex = new CorpDirectoryIndex(prefGroupHeading);
		_onlineIndex = new OnlinePlayersDirectoryIndex(prefGroupHeading, prefAlphaHeading);
		_allianceIndex = new AllianceDirectoryIndex(prefGroupHeading);

		// The online list is shown by default until one of the Show methods is called.
		_directoryIndex = _onlineIndex;
	}

	/// <summary>
	/// Rebuilds the shared player data from scratch each time the component is enabled. It does
	/// nothing if there is no proxy, no game state, or Awake has not yet run.
	/// </summary>
	private void OnEnable() {
		if (TibProxy.Instance == null || TibProxy.gameState == null) {
			return;
		}
		if (_directoryIndex == null) {
			return;
		}

		// Clear works on the shared static data, so this empties the lists for every index, not
		// only the shown one.
		_directoryIndex.Clear();
		foreach (var player in TibProxy.gameState.Players.Values) {
			if (!player.Online) {
				continue;
			}
			// The dictionary is keyed by player ID, so a player seen twice is added only once.
			if (_directoryIndex.ContainsInfoFor(player)) {
				continue;
			}
			var info = new PlayerDirectoryCellInfo(prefPlayerEntry, player);
			_directoryIndex.Add(info);
		}

		_isInitialized = true;
	}

	/// <summary>
	/// Fills the directory like OnEnable, but spreads the work over frames. It yields a
	/// WaitForEndOfFrame before checking a player whenever the number added so far is a multiple of
	/// 60, starting at zero.
	/// </summary>
	private IEnumerable PopulateDirectory_Coroutine() {
		var cntr = 0;
		foreach (var player in TibProxy.gameState.Players.Values) {
			if (cntr % 60 == 0) {
				yield return new WaitForEndOfFrame();
			}
			if (!player.Online) {
				continue;
			}
			if (_directoryIndex.ContainsInfoFor(player)) {
				continue;
			}
			var info = new PlayerDirectoryCellInfo(prefPlayerEntry, player);
			_directoryIndex.Add(info);

			cntr++;
		}
	}

	private void OnDisable() {		
	}

	/// <summary>
	/// Unsubscribes first, so that an event raised during teardown cannot reach indexes that are
	/// about to be disposed.
	/// </summary>
	private void OnDestroy() {
		TibProxy.Instance.onPlayerOnlineStatusChangedEvent -= TibProxy_onPlayerOnlineStatusChangedEvent;

		_sectorIndex.Clear();
		_corpIndex.Clear();
		_onlineIndex.Clear();
		_allianceIndex.Clear();
		// Dispose takes each index out of the static notification list. Without it, later adds
		// through other instances would keep updating these indexes.
		_sectorIndex.Dispose();
		_corpIndex.Dispose();
		_onlineIndex.Dispose();
		_allianceIndex.Dispose();
	}
	#endregion

	/// <summary>
	/// An online player already in the shared dictionary is ignored. For an offline player, Remove
	/// returns null and changes nothing when the player was never added.
	/// </summary>
	private void TibProxy_onPlayerOnlineStatusChangedEvent(object sender, PlayerOnlineStatusChangedEventArgs e) {
		if (e.IsOnline && !_directoryIndex.ContainsInfoFor(e.Source)) {
			var info = new PlayerDirectoryCellInfo(prefPlayerEntry, e.Source);
			_directoryIndex.Add(info);
		}
		else if (!e.IsOnline) {
			_directoryIndex.Remove(e.Source);
		}
	}
}

/// <summary>
/// One row of the directory: either a player entry built from a ClientPlayer, or a heading with no
/// player. It holds the text to show, a chat address, and a sort order that it pushes to its bound
/// cell.
/// </summary>
public class PlayerDirectoryCellInfo : ScrollViewCellInfoBase<ClientPlayer, PlayerDirectoryEntryCell> {
	#region Private vars
	private int _cellOrder;
	private string _formattedText;
	#endregion

	public System.Action<PlayerDirectoryCellInfo> onCellClickedAction;

	#region Constructor
	/// <summary>
	/// A heading that is also clickable for chat, because a non-empty address lets the base click
	/// handler open message input.
	/// </summary>
	public PlayerDirectoryCellInfo(Transform prefab, string headingText, string chatAddress)
		: this(prefab, headingText) {
		address = chatAddress;
	}

	/// <summary>
	/// Heading rows have null cell data, so player is null. Add and Remove need a player, so
	/// headings are only placed into lists directly and never through Add.
	/// </summary>
	public PlayerDirectoryCellInfo(Transform prefab, string headingText)
		: base(prefab, null) {
		text = headingText;
		_formattedText = headingText;
		isHeading = true;
	}

	/// <summary>
	/// Uses the plain name as both the sorting and prefix text and the chat address. The displayed
	/// label gets the formatted name with markup.
	/// </summary>
	public PlayerDirectoryCellInfo(Transform prefab, ClientPlayer data)
		: base(prefab, data) {
		text = data.Name;
		address = data.Name;

		_formattedText = GetFormattedName(data);
	}
	#endregion

	#region Public properties
	public ClientPlayer player {
		get {
			return mCellData;
		}
	}

	public string address { get; private set; }
	public bool isHeading { get; private set; }
	public string text { get; private set; }

	/// <summary>
	/// When a cell is already bound, the new order is applied at once as sprite depth. Order 0
	/// marks the cell as head. The setter does this for any row, while SetVisuals does it only for
	/// headings.
	/// </summary>
	public int cellOrder {
		get { return _cellOrder; }
		set {
			_cellOrder = value;
			if (mCellInstance != null) {
				mCellInstance.SetSpriteDepth(_cellOrder);
				mCellInstance.isHead = cellOrder == 0;
			}
		}
	}
	#endregion

	#region Public methods

	/// <summary>
	/// Only changes the stored values. In the shown code, the label text is written only in
	/// SetVisuals, when a cell is bound.
	/// </summary>
	public void SetDisplayText(string txt, string chatAddress) {
		_formattedText = txt;
		address = chatAddress;
	}

	public void SetDisplayText(string txt) {
		_formattedText = txt;
	}
	#endregion

	/// <summary>
	/// Applies this info to a cell taken from the pool. Click handling is always attached, while
	/// long-press is attached only to player rows.
	/// </summary>
	protected override void SetVisuals(PlayerDirectoryEntryCell cell) {
		cell.isHead = isHeading && cellOrder == 0;

		cell.label.text = _formattedText;
		cell.SetSpriteDepth(cellOrder);

		EventDelegate.Add(cell.onClick, OnCellClicked);

		if (player != null) {
			EventDelegate.Add(cell.onLongPress, OnCellLongPress);
		}
	}

	#region Private/Protected Methods
	protected void OnCellClicked() {
		if (onCellClickedAction != null) {
			onCellClickedAction(this);
		}
	}

	/// <summary>
	/// A long press sends a ':who' chat command for this player on the global channel, for example
	/// ':who Alice'. It does nothing when not logged in or on a heading.
	/// </summary>
	protected void OnCellLongPress() {
		if (TibProxy.Instance == null || TibProxy.gameState == null || !TibProxy.gameState.IsLoggedIn) {
			return;
		}
		if (player == null) {
			return;
		}
		var msg = string.Format(":who {0}", player.Name);
		Log.D(this, "OnCellLongPress()", string.Format("Sending chat command: {0}", msg));
		TibProxy.gameState.DoChat(msg, ChatType.Global);
	}

	/// <summary>
	/// Builds the name with its markup, then converts that markup for NGUI labels.
	/// </summary>
	private static string GetFormattedName(ClientPlayer p) {
		var sb = new System.Text.StringBuilder(256);
		p.AppendName(sb, true);
		Markup.GetNGUI(sb);

		// Closes three colour levels and the bold, italic, underline and strike NGUI tags, so
		// markup left open in the name stops at the end of the label.
		sb.Append("[-][-][-][/b][/i][/u][/s]");
		return sb.ToString();
	}

	#endregion

}

/// <summary>
/// Base for every directory list. Subclasses supply only FilteredValues, while this class owns the
/// shared player data, change tracking and the per-frame rebuild of the ordered list.
/// </summary>
public abstract class PlayerDirectoryIndex : System.IDisposable, IPooledScrollViewCellInifoCollection<PlayerDirectoryCellInfo> {
	private readonly PlayerDirectoryCellInfo _modHeading;
	private readonly PlayerDirectoryCellInfo _friendsHeading;
	private int _dataModifiedFrame;
	private bool _dataWasModified;
	private int _dataResetFrame;
	private bool _dataWasReset;

	/// <summary>
	/// The subclass-specific rows, produced after the moderator and friend sections are added. They
	/// are numbered from 0.
	/// </summary>
	protected abstract System.Collections.Generic.IEnumerable<PlayerDirectoryCellInfo> FilteredValues();

	private readonly System.Collections.Generic.List<PlayerDirectoryCellInfo> _values = new List<PlayerDirectoryCellInfo>();
	private int _lastValuesEvaluationFrame = int.MinValue;

	protected PlayerDirectoryIndex(Transform headingPrefab) {
		DirectoryIndexList.Add(this);
		mHeadingPrefab = headingPrefab;
		_modHeading = new PlayerDirectoryCellInfo(mHeadingPrefab, "- MODERATORS -");
		_friendsHeading = new PlayerDirectoryCellInfo(mHeadingPrefab, "- FRIENDS -");
	}

	/// <summary>
	/// Shared by all indexes and keyed by player ID. It holds one cell info per online player that
	/// has been added.
	/// </summary>
	protected static readonly System.Collections.Generic.Dictionary<int, PlayerDirectoryCellInfo> OnlinePlayerInfos =
		   new System.Collections.Generic.Dictionary<int, PlayerDirectoryCellInfo>(1000);

	protected static readonly System.Collections.Generic.List<PlayerDirectoryCellInfo> ModList =
		new System.Collections.Generic.List<PlayerDirectoryCellInfo>();
	protected static readonly System.Collections.Generic.List<PlayerDirectoryCellInfo> FriendsList =
		new System.Collections.Generic.List<PlayerDirectoryCellInfo>();

	/// <summary>
	/// Every constructed index that has not been disposed. Add, Remove and Clear walk this list to
	/// notify and flag each one.
	/// </summary>
	private static readonly System.Collections.Generic.List<PlayerDirectoryIndex> DirectoryIndexList =
		new System.Collections.Generic.List<PlayerDirectoryIndex>();

	/// <summary>
	/// The number of live indexes across the whole program, not the number of rows in this one.
	/// </summary>
	public int indexCount {
		get { return DirectoryIndexList.Count; }
	}

	public int onlinePlayerInfoCount {
		get { return OnlinePlayerInfos.Count; }
	}

	public virtual int Count {
		get { return values.Count(); }
	}

	/// <summary>
	/// The setter only sets a pending flag. The getter first runs the rebuild, then reports true
	/// when a rebuild happened in the current frame. So every reader in that frame sees true, and
	/// readers in later frames see false.
	/// </summary>
	public bool dataWasModified {
		get {
			EvaluateValuesExpression();
			return _dataModifiedFrame == _lastValuesEvaluationFrame;
		}
		set { _dataWasModified = value; }
	}

	/// <summary>
	/// Setting true also sets the modified flag, so a reset always causes a rebuild. The getter is
	/// true only in the frame in which the rebuild ran.
	/// </summary>
	public bool dataWasReset {
		get {
			EvaluateValuesExpression();
			return _dataResetFrame == _lastValuesEvaluationFrame;
		}
		set {
			_dataWasReset = value;
			if (_dataWasReset) {
				_dataWasModified = true;
			}
		}
	}

	/// <summary>
	/// Reading this may rebuild the list. The same List instance is returned each time and is
	/// changed in place.
	/// </summary>
	public System.Collections.Generic.IEnumerable<PlayerDirectoryCellInfo> values {
		get {
			EvaluateValuesExpression();
			return _values;
		}
	}

	/// <summary>
	/// Sets each row's order and click handler as it is added, because the same info objects are
	/// shared between indexes and need them set again on each rebuild.
	/// </summary>
	private void AddFilteredValues(ref int cellOrder) {
		foreach (var info in FilteredValues()) {
			info.cellOrder = cellOrder++;
			info.onCellClickedAction = OnCellClicked;
			_values.Add(info);
		}
	}

	public PlayerDirectoryCellInfo first {
		get { return values.FirstOrDefault(); }
	}

	public PlayerDirectoryCellInfo last {
		get { return values.LastOrDefault(); }
	}

	protected Transform mHeadingPrefab { get; set; }
	protected virtual void OnAdd(PlayerDirectoryCellInfo cellInfo) { }
	protected virtual void OnRemove(PlayerDirectoryCellInfo cellInfo) { }
	protected virtual void OnClear() { }
	#region Public methods

	/// <summary>
	/// Takes a player cell only: cellInfo.player must not be null. If the ID is already present,
	/// the dictionary keeps the first info stored, but the friend and moderator checks still use
	/// the info passed in.
	/// </summary>
	public void Add(PlayerDirectoryCellInfo cellInfo) {
		if (!OnlinePlayerInfos.ContainsKey(cellInfo.player.ID)) {
			OnlinePlayerInfos.Add(cellInfo.player.ID, cellInfo);
		}

		//track friends
		if (TibProxy.gameState.MySettings != null && TibProxy.gameState.MySettings.Social.IsFriend(cellInfo.player.Name)) {
			FriendsList.Add(cellInfo);
		}

		//track moderators
		foreach (var modStr in GameSettings.ModeratorList) {
			// The Contains check stops a player who matches more than one moderator entry from
			// being listed twice.
			if (string.Compare(cellInfo.player.Name, modStr, System.StringComparison.CurrentCultureIgnoreCase) == 0 && !ModList.Contains(cellInfo)) {
				ModList.Add(cellInfo);
			}
		}
		
		//update indexes that may be listening
		foreach (var idx in DirectoryIndexList) {
			// Flags every index, not just this one, so each list rebuilds the next time it is
			// read.
			idx.OnAdd(cellInfo);
			idx.dataWasModified = true;
		}
	}

	public void Remove(PlayerDirectoryCellInfo cellInfo) {
		Remove(cellInfo.player);
	}

	/// <summary>
	/// Looks up the stored info by ID, so it works even when the caller holds a different
	/// ClientPlayer object. It returns the removed info, or null when the ID is unknown.
	/// </summary>
	public PlayerDirectoryCellInfo Remove(ClientPlayer player) {
		if (!OnlinePlayerInfos.ContainsKey(player.ID)) {
			return null;
		}
		var info = OnlinePlayerInfos[player.ID];

		//remove from tracked friends
		if (FriendsList.Contains(info)) {
			FriendsList.Remove(info);
		}
		//remove from tracked moderators
		if (ModList.Contains(info)) {
			ModList.Remove(info);
		}

		OnlinePlayerInfos.Remove(player.ID);
		//remove from listening indexes
		foreach (var idx in DirectoryIndexList) {
			idx.OnRemove(info);
			idx.dataWasModified = true;
		}
		return info;
	}

	/// <summary>
	/// Resets the shared data for all indexes. Since rebuilding is lazy, clearing the dictionary
	/// after flagging is safe: nothing is read until values is next accessed.
	/// </summary>
	public void Clear() {
		ModList.Clear();
		FriendsList.Clear();

		foreach (var idx in DirectoryIndexList) {
			idx.OnClear();
			idx.dataWasReset = true;
		}
		// Kept last so that the OnClear overrides can still see the old entries.
		OnlinePlayerInfos.Clear();
	}

	/// <summary>
	/// Opens chat input for the row's address in the nearest parent ChatDialog. Rows with no
	/// address, such as plain headings, are ignored.
	/// </summary>
	protected virtual void OnCellClicked(PlayerDirectoryCellInfo cellInfo) {

		if (string.IsNullOrEmpty(cellInfo.address)) {
			return;
		}

		// The cell's transform is needed to find the dialog, so the info must currently be bound
		// to a pooled cell.
		if (!cellInfo.isBound) {
			throw new System.Exception("Trying to set chat address of unbound cell");
		}

		var dialog = NGUITools.FindInParents<ChatDialog>(cellInfo.cellTransform);
		dialog.BeginMessageInput(cellInfo.address);
	}

	public bool ContainsInfoFor(ClientPlayer player) {
		return OnlinePlayerInfos.ContainsKey(player.ID);
	}
	public bool ContainsInfoFor(int playerId) {
		return OnlinePlayerInfos.ContainsKey(playerId);
	}

	/// <summary>
	/// Takes this index out of the static notification list. The shared data itself is not touched.
	/// </summary>
	public void Dispose() {
		DirectoryIndexList.Remove(this);
	}
	#endregion

	#region Private/Protected methods

	/// <summary>
	/// The friends heading is always added, even when there are no friends. Friends who are also
	/// moderators are skipped, because they were already placed in the moderator section.
	/// </summary>
	protected void AddFriendsList(ref int cellDepth) {
		_friendsHeading.cellOrder = cellDepth++;
		_values.Add(_friendsHeading);
		foreach (var info in FriendsList) {
			if (ModList.Contains(info)) {
				continue;
			}
			info.cellOrder = cellDepth++;
			info.onCellClickedAction = OnCellClicked;
			_values.Add(info);
		}
	}

	private void AddModList(ref int cellOrder) {
		_modHeading.cellOrder = cellOrder++;
		_values.Add(_modHeading);
		foreach (var info in ModList) {
			info.cellOrder = cellOrder++;
			info.onCellClickedAction = OnCellClicked;
			_values.Add(info);
		}
	}

	/// <summary>
	/// Rebuilds at most once per frame, and only when flagged. For example, with two moderators and
	/// one friend, the moderator heading is 1000, the moderators are 1001 and 1002, the friends
	/// heading is 1003, and the friend is 1004. The filtered rows then start again at 0.
	/// </summary>
	private void EvaluateValuesExpression() {
		if (_lastValuesEvaluationFrame != Time.frameCount && _dataWasModified) {
			// Starting at 1000 keeps the moderator and friend rows from ever getting order 0,
			// which marks the head cell. It also keeps them apart from the filtered rows.
			var cellOrder = 1000;
			_lastValuesEvaluationFrame = Time.frameCount;

			if (_dataWasModified) {
				_dataModifiedFrame = _lastValuesEvaluationFrame;
			}

			if (_dataWasReset) {
				_dataResetFrame = _lastValuesEvaluationFrame;
			}

			_values.Clear();
			//add mods
			AddModList(ref cellOrder);
			AddFriendsList(ref cellOrder);
			cellOrder = 0;
			//add whatever else
			AddFilteredValues(ref cellOrder);

			_dataWasModified = false;
			_dataWasReset = false;
		}
		// Stamping the frame even when nothing was rebuilt makes the flag getters compare against
		// the current frame. A change made later in the same frame waits until the next frame.
		_lastValuesEvaluationFrame = Time.frameCount;
	}
	#endregion
}

/// <summary>
/// Lists the online players whose ships are in the player's current sector, under a sector heading.
/// </summary>
public class LocalPlayersDirectoryIndex : PlayerDirectoryIndex {
	#region Private Vars
	private readonly PlayerDirectoryCellInfo _sectorHeadingInfo;
	#endregion

	public LocalPlayersDirectoryIndex(Transform headingPrefab) : base(headingPrefab) {
		_sectorHeadingInfo = new PlayerDirectoryCellInfo(mHeadingPrefab, "- SECTOR -");
	}

	/// <summary>
	/// The ship list is sorted by name and captured when enumeration starts. Each ship's player is
	/// shown only if they are in the shared dictionary, are not a moderator, and are flagged
	/// online.
	/// </summary>
	protected override IEnumerable<PlayerDirectoryCellInfo> FilteredValues() {
		var ships = TibProxy.gameState.Local.Values.Where(e => e.Type == EntityType.Ship)
			  .Cast<Ship>()
			  .Select(s => s.Player)
			  .OrderBy(p => p.Name)
			  .ToList();

		yield return _sectorHeadingInfo;
		foreach (var s in ships) {
			if (!OnlinePlayerInfos.ContainsKey(s.ID)) {
				continue;
			}
			if (ModList.Contains(OnlinePlayerInfos[s.ID])) {
				continue;
			}
			if (!s.Online) {
				continue;
			}
			yield return OnlinePlayerInfos[s.ID];
		}
	}

	protected override void OnClear() {
		
	}
}

/// <summary>
/// Shows either a group view of letter and digit headings, or, after a heading is clicked, the
/// online players whose names start with that character.
/// </summary>
public class OnlinePlayersDirectoryIndex : PlayerDirectoryIndex {
	#region Private vars
	private PlayerDirectoryCellInfo _mainHeading;
	private string _filter;
	private readonly System.Collections.Generic.Dictionary<string, PlayerDirectoryCellInfo> _headingInfos = new System.Collections.Generic.Dictionary<string, PlayerDirectoryCellInfo>();
	private ViewLevel _currentView;
	#endregion

	#region Constructor
	/// <summary>
	/// Each key equals its heading text, so a clicked heading's text can be used directly as the
	/// filter and as the key.
	/// </summary>
	public OnlinePlayersDirectoryIndex(Transform headingPrefab, Transform alphaHeadingPrefab) : base(headingPrefab) {		
		_mainHeading = new PlayerDirectoryCellInfo(headingPrefab, "- ONLINE -");
		_headingInfos.Add("A", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "A"));
		_headingInfos.Add("B", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "B"));
		_headingInfos.Add("C", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "C"));
		_headingInfos.Add("D", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "D"));
		_headingInfos.Add("E", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "E"));
		_headingInfos.Add("F", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "F"));
		_headingInfos.Add("G", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "G"));
		_headingInfos.Add("H", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "H"));
		_headingInfos.Add("I", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "I"));
		_headingInfos.Add("J", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "J"));
		_headingInfos.Add("K", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "K"));
		_headingInfos.Add("L", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "L"));
		_headingInfos.Add("M", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "M"));
		_headingInfos.Add("N", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "N"));
		_headingInfos.Add("O", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "O"));
		_headingInfos.Add("P", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "P"));
		_headingInfos.Add("Q", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "Q"));
		_headingInfos.Add("R", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "R"));
		_headingInfos.Add("S", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "S"));
		_headingInfos.Add("T", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "T"));
		_headingInfos.Add("U", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "U"));
		_headingInfos.Add("V", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "V"));
		_headingInfos.Add("W", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "W"));
		_headingInfos.Add("X", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "X"));
		_headingInfos.Add("Y", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "Y"));
		_headingInfos.Add("Z", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "Z"));
		_headingInfos.Add("0", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "0"));
		_headingInfos.Add("1", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "1"));
		_headingInfos.Add("2", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "2"));
		_headingInfos.Add("3", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "3"));
		_headingInfos.Add("4", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "4"));
		_headingInfos.Add("5", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "5"));
		_headingInfos.Add("6", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "6"));
		_headingInfos.Add("7", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "7"));
		_headingInfos.Add("8", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "8"));
		_headingInfos.Add("9", new PlayerDirectoryCellInfo(alphaHeadingPrefab, "9"));
		_filter = string.Empty;
		_currentView = ViewLevel.Groups;
	}
	#endregion

	private enum ViewLevel {
		Groups,
		Details
	}
	#region Public methods
	/// <summary>
	/// In the detail view, the matching players are sorted by name and copied to a list before
	/// yielding. Moderators are left out because they already appear in their own section.
	/// </summary>
	protected override IEnumerable<PlayerDirectoryCellInfo> FilteredValues() {
		if (_currentView == ViewLevel.Groups) {
			yield return _mainHeading;
			foreach (var heading in _headingInfos.Values) {
				yield return heading;
			}
		}
		else {
			// _filter always holds a key taken from a heading's text at the moment the view is
			// switched to details.
			yield return _headingInfos[_filter];

			// The prefix match ignores case, so filter 'B' matches both 'Bob' and 'bill'.
			foreach (var info in OnlinePlayerInfos.Values.Where(i => i.player.Name.StartsWith(_filter, System.StringComparison.CurrentCultureIgnoreCase)).OrderBy(p => p.player.Name).ToList()) {
				if (ModList.Contains(info)) {
					continue;
				}
				yield return info;
			}
		}
	}

	#endregion

	#region Private/Protected methods

	/// <summary>
	/// Moderator and friend cells stay clickable in both views. In the group view, clicking a letter heading
	/// drills into that letter. In the detail view, clicking the heading goes back to the groups,
	/// and clicking a player opens chat.
	/// </summary>
	protected override void OnCellClicked(PlayerDirectoryCellInfo cellInfo) {
		if (cellInfo == _mainHeading) {
			return;
		}
		// In the detail view, and for moderator or friend rows, a heading click returns to the
		// groups, and a player click falls through to the base chat handling.
		if (_currentView == ViewLevel.Details || ModList.Contains(cellInfo) || FriendsList.Contains(cellInfo)) {
			if (cellInfo.isHeading) {
				_filter = string.Empty;
				_currentView = ViewLevel.Groups;
				dataWasReset = true;
			}
			else {
				base.OnCellClicked(cellInfo);
			}
		}
		else if (cellInfo.isHeading) {
			// For example, clicking 'K' sets the filter to 'K' and switches to details. Setting
			// the reset flag forces a rebuild on the next read.
			_filter = cellInfo.text;
			_currentView = ViewLevel.Details;
			dataWasReset = true;
		}
	}

	#endregion

}

/// <summary>
/// Lists the online members of the player's corporation, with the grouping worked out by
/// CorpStructure from the shared dictionary.
/// </summary>
public class CorpDirectoryIndex : PlayerDirectoryIndex {
	private CorpStructure _corpStructure;

	public CorpDirectoryIndex(Transform headingCellPrefab) : base(headingCellPrefab) {
		_corpStructure = new CorpStructure(headingCellPrefab);
	}

	/// <summary>
	/// Returns an empty list until a logged-in player exists. The corporation is set again on every
	/// rebuild, so membership changes are picked up.
	/// </summary>
	protected override IEnumerable<PlayerDirectoryCellInfo> FilteredValues() {
		if (TibProxy.gameState == null || TibProxy.gameState.MyPlayer == null) {
			return new List<PlayerDirectoryCellInfo>(0);
		}
		_corpStructure.corporation = TibProxy.gameState.MyPlayer.MyCorporation;
		return _corpStructure.GetPlayerInfos(OnlinePlayerInfos).ToList();
	}
}
/// <summary>
/// Same as the corporation index, but for the player's alliance, using AllianceStructure.
/// </summary>
public class AllianceDirectoryIndex : PlayerDirectoryIndex {
	private readonly AllianceStructure _allianceStructure;
	public AllianceDirectoryIndex(Transform headingPrefab) : base(headingPrefab) {
		_allianceStructure = new AllianceStructure(headingPrefab);
	}

	protected override IEnumerable<PlayerDirectoryCellInfo> FilteredValues() {
		if (TibProxy.gameState == null || TibProxy.gameState.MyPlayer == null) {
			return new List<PlayerDirectoryCellInfo>(0);
		}
		_allianceStructure.alliance = TibProxy.gameState.MyPlayer.MyAlliance;
		return _allianceStructure.GetPlayerInfos(OnlinePlayerInfos).ToList();
	}
}

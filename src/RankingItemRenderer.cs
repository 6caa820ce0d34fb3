/*
 * Renders one leaderboard row from a PlayerRankingItemData, or a blank gap row when the record has
 * an empty name and a zero id. SetData finds the parent RankingView, subscribes to its Update
 * event and draws the row. Set fills rank, name, score and level, picks the background colour and
 * applies the board-specific icon, badge and RelationType. When the view publishes new data, the
 * handler swaps in the record at this row's placeholder index and redraws, so GetPlayerRecord
 * returns the latest record. OnDestroy removes the Update subscription.
 */
using UnityEngine;
using UnityEngine.UI;


    public class RankingItemRenderer : BaseItemRenderer
    {
        public TextLocalization rankText;
        public TextLocalization nameText;
        public TextLocalization pointText;
        public TextLocalization levelText;
        public Image rankImage;
        public Image detailBadge;
        public Image holderBackground;
        public Color ownerColor;
        /// <summary>
        /// Alternating row colours indexed by this.index % 2, so at least two entries are needed.
        /// </summary>
        public Color[] colors;
        public GameObject holder;
        public Image gap;

        private PlayerRankingItemData playerRankingData;
        
        private RankingView rankingView;

        public override void SetData(object data)
        {
            playerRankingData = data as PlayerRankingItemData;

            // The lookup through _owner's parents runs only while rankingView is null, so the view
            // is cached after the first success.
            if (rankingView == null)
            {
                rankingView = _owner.GetComponentInParent<RankingView>();
            }
            if (rankingView != null)
            {
                rankingView.Update += RankingView_UpdateHandler;
            }

            Set();
        }

        private void RankingView_UpdateHandler(RankingView sender, Events.RankingsEventArgs args)
		{
            // Ignores updates that have no placeholder or too few entries to reach its index; for
            // example, index 5 needs at least 6 entries.
            if (_placeHolder != null && args.data.Count > _placeHolder.index)
			{
				PlayerRankingItemData currData = args.data[_placeHolder.index] as PlayerRankingItemData;

				// Only a changed record is written back and redrawn; an unchanged record leaves
				// the row untouched.
				if (currData.baseData != playerRankingData.baseData)
                {
					playerRankingData.baseData = currData.baseData;

                    Set();
				}
			}
		}

        private void Set()
        {
            // A gap row hides the holder and shows gap, and a real row does the reverse in
            // SetEachPlayersData, so a reused renderer switches correctly either way.
            if (IsAGapWithNoData())
            {
                MakeProperGap();
            }
            else
            {
                SetEachPlayersData();
                ChangeColorBackGround(playerRankingData.baseData.Name);
                MakeProperLeaderBoardsViews();
            }

        }

        private void MakeProperGap()
        {
            holder.SetActive(false);
            MakeBlankSpaceWithThreeDotsForGap();
            gap.gameObject.SetActive(true);
        }

        private void MakeProperLeaderBoardsViews()
        {
            // Each board type sets RelationType and its own badge. Default and tribe boards leave
            // levelText visibility as it was.
            switch (playerRankingData.type)
            {
                case RankingTab.Types.xp:
                    MakeProperXpLeaderBoardView();
                    break;
                case RankingTab.Types.narliga_free:
                case RankingTab.Types.narliga_paid:
                    MakeProperNarligasLeaderBoardView();
                    break;
                case RankingTab.Types.league:
                    MakeProperLeagueLeaderBoardView();
                    break;
                case RankingTab.Types.ship:
                    MakeProperShipLeaderBoardView();
                    break;
                case RankingTab.Types.like:
                    MakeProperLikeLeaderBoardView();
                    break;
                case RankingTab.Types.tribe:
                    MakeProperTribeLeaderBoardView();
                    break;
                default:
                    MakeProperDefaultLeaderBoardView();
                    break;
            }
        }

        private void MakeProperDefaultLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 0;
            rankImage.sprite = ResourceManager.GetSprite("xp", ResourceManager.AtlasName.gui);
            detailBadge.gameObject.SetActive(false);
        }

        private void MakeProperTribeLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 10;
            rankImage.sprite = ResourceManager.GetSprite("tribe-button-icon", ResourceManager.AtlasName.gui);
            detailBadge.gameObject.SetActive(false);
        }

        private void MakeProperLikeLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 7;
            rankImage.sprite = ResourceManager.GetSprite("unliked-heart-icon", ResourceManager.AtlasName.gui);
            detailBadge.gameObject.SetActive(true);
            detailBadge.sprite = ResourceManager.GetSprite("rank-level", ResourceManager.AtlasName.gui);
            levelText.gameObject.SetActive(true);
        }

        private void MakeProperShipLeaderBoardView()
        {
            // Ship boards set RelationType by whether the row is the player's own and always hide
            // levelText.
            SetProperShipRelation();
            levelText.gameObject.SetActive(false);
            SetProperShipDetailBadge();
        }

        private void SetProperShipDetailBadge()
        {
            // A zero score shows the skull only when the harbor ship's remainingTimeToArrival is
            // negative.
            if (playerRankingData.baseData.Score == 0)
            {
                detailBadge.gameObject.SetActive(harbor.harborShip.remainingTimeToArrival < 0);
                detailBadge.sprite = ResourceManager.GetSprite("skull", ResourceManager.AtlasName.gui);
            }
            else
            {
                // A record flagged both winner and loser ends up with the skull, because the loser
                // branch assigns last.
                detailBadge.gameObject.SetActive(playerRankingData.isWinner || playerRankingData.isLoser);
                if (playerRankingData.isWinner)
                {
                    detailBadge.sprite = ResourceManager.GetSprite("gift", ResourceManager.AtlasName.gui);
                }
                if (playerRankingData.isLoser)
                {
                    detailBadge.sprite = ResourceManager.GetSprite("skull", ResourceManager.AtlasName.gui);
                }
            }
        }

        private void SetProperShipRelation()
        {
            // The player's own row is matched by name against the player's name.
            if (playerRankingData.baseData.Name == _player.playerName)
            {
                playerRankingData.baseData.RelationType = 0;
            }
            else
            {
                playerRankingData.baseData.RelationType = 2;
            }
        }

        private void MakeProperLeagueLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 7;
            rankImage.sprite = ResourceManager.GetSprite("leaguePoint", ResourceManager.AtlasName.gui);
            detailBadge.gameObject.SetActive(true);
            detailBadge.sprite = ResourceManager.GetSprite("rank-level", ResourceManager.AtlasName.gui);
            levelText.gameObject.SetActive(true);
        }

        private void MakeProperNarligasLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 7;
            rankImage.sprite = ResourceManager.GetSprite("xp", ResourceManager.AtlasName.gui);
            detailBadge.gameObject.SetActive(true);
            detailBadge.sprite = ResourceManager.GetSprite("rank-level", ResourceManager.AtlasName.gui);
            levelText.gameObject.SetActive(true);
        }

        private void MakeProperXpLeaderBoardView()
        {
            playerRankingData.baseData.RelationType = 7;
            rankImage.sprite = ResourceManager.GetSprite("xp", ResourceManager.AtlasName.gui);
            // League 3 shows the "league-3" sprite; a league of 0 or less hides the badge.
            detailBadge.gameObject.SetActive(playerRankingData.baseData.League > 0);
            if (playerRankingData.baseData.League > 0)
                detailBadge.sprite = ResourceManager.GetSprite("league-" + playerRankingData.baseData.League, ResourceManager.AtlasName.gui);

            levelText.gameObject.SetActive(false);
        }

        private void SetEachPlayersData()
        {
            holder.SetActive(true);
            gap.gameObject.SetActive(false);
            // All four texts are filled, even for boards that then hide levelText.
            rankText.SetText(false, _localization.GetNumbers(playerRankingData.baseData.Rank));
            nameText.SetText(false, playerRankingData.baseData.Name);
            pointText.SetText(false, _localization.GetIntegralNumber(playerRankingData.baseData.Score));
            levelText.SetText(false, _localization.GetNumbers(playerRankingData.baseData.Level));
        }

        private void MakeBlankSpaceWithThreeDotsForGap()
        {
            // Clears the background so the gap row has no stripe; ChangeColorBackGround sets it
            // again when the renderer later shows a real row.
            holderBackground.color = Color.clear;
            playerRankingData.baseData.RelationType = 0;
        }

        private bool IsAGapWithNoData()
        {
            // Both an empty name and a zero id are required, so a named record with id 0 still
            // renders as a player.
            return playerRankingData.baseData.Name == string.Empty && playerRankingData.baseData.Id == 0;
        }

        private void ChangeColorBackGround(string name)
        {
             // The player's own row and the row named like the player's tribe get ownerColor.
             // Other rows alternate, so index 4 uses colors[0] and index 7 uses colors[1].
             if (playerRankingData.baseData.Name.Equals(_player.playerName) || IsMyTribeNameInRanking())
             {
                 holderBackground.color = ownerColor;
             }
             else
             {
                 holderBackground.color = colors[this.index % 2];
             }
        }

        private bool IsMyTribeNameInRanking()
        {
            // Without a tribe no row matches, so no tribe name is highlighted.
            if (!_player.hasTribe())
            {
                return false;
            }
            
            return playerRankingData.baseData.Name.Equals(_player.tribe.tribeData.Name);
        }

        private Harbor harbor
        {
            get
            {
                // Looked up from the scene's map elements on every access rather than cached.
                return _sceneManager.mapElements.Get<Harbor>(MapElement.Type.harbor);
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes only when a RankingView was found in SetData.
            if (rankingView != null)
            {
                rankingView.Update -= RankingView_UpdateHandler;
            }
        }

        public Thrift.PlayerRecord GetPlayerRecord()
        {
            // Returns the record last set by SetData or replaced by an update.
            return playerRankingData.baseData;
        }
}

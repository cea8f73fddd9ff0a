/*
 * Shows a guild ranking screen that switches between two ranking kinds, brave (hero points) and
 * arena points, and two periods, current and previous. CreateUI must run before Open: it builds
 * the panel and wires tab callbacks that change rankType or dateType and redraw. Open starts a
 * coroutine that requests the arena ranking, then the hero ranking in the arena request's success
 * callback, and waits for both. Each result is stored in rankingData by eRANKTYPE index, and
 * UpdateUI picks the entry for the selected kind and period; an error on either request hides the
 * panel instead.
 */
using LANRIVEX.Task;
using System;
using System.Collections;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UnityEngine;

public class GuildRankingController
{
    private UIManager uiManager;
    private GuildRankingComponent component;

    /// <summary>
    /// Both default to 0, that is BRAVE and CURRENT, which is the tab state passed to Setup in
    /// CreateUI.
    /// </summary>
    private GuildRankingController.eRANKTYPE rankType;
    private GuildRankingController.eDATETYPE dateType;

    /// <summary>
    /// Invoked with a guild id when a guild in the list is selected; it may stay null.
    /// </summary>
    public Action<int> OnOpenOtherGuildUI = null;
    private uint RankingCountMax
    {
        get
        {
            // Read from config on every access; it is used both as the request limit and for the
            // component setup.
            return G.configParamHolder.Param<uint>(24577u, 1);
        }
    }
    /// <summary>
    /// Slot 0 holds hero-point data and slot 1 holds arena-point data, matching eRANKTYPE, so
    /// UpdateUI can index by rankType.
    /// </summary>
    private GuildRankingController.GuildRankingData[] rankingData = new GuildRankingController.GuildRankingData[2];
    private GuildPointRanker myself;
    private int campaignEffect;

    public class GuildRankersData
    {
        public DateTime? startAt { get; private set; }
        public DateTime? endtAt { get; private set; }
        public List<GuildPointRanker> rankers { get; private set; }

        /// <summary>
        /// Converts the optional unix start and end times to DateTime, leaving null when the
        /// response has none.
        /// </summary>
        public GuildRankersData(GuildPointRanking data)
        {
            if (data.StartAtNullable.HasValue)
            {
                this.startAt = data.StartAt.UnixTimeToDateTime();
            }
            else
            {
                this.startAt = null;
            }
            if (data.EndAtNullable.HasValue)
            {
                this.endtAt = data.EndAt.UnixTimeToDateTime();
            }
            else
            {
                this.endtAt = null;
            }
            this.rankers = data.Rankers;
        }
    }

    public class GuildRankingData
    {
        public GuildRankingController.GuildRankersData current { get; private set; }
        public GuildRankingController.GuildRankersData previous { get; private set; }
        public GuildPointRanker own { get; private set; }
        public int bonusRate { get; private set; }

        /// <summary>
        /// Both constructors copy the same four fields from the two response types.
        /// </summary>
        public GuildRankingData(RankingGuildHeroPointTopRankersResponseData data)
        {
            this.own = data.Own;
            this.current = new GuildRankingController.GuildRankersData(data.Current);
            this.previous = new GuildRankingController.GuildRankersData(data.Previous);
            this.bonusRate = data.GuildBonusRate;
        }

        public GuildRankingData(RankingGuildArenaPointTopRankersResponseData data)
        {
            this.own = data.Own;
            this.current = new GuildRankingController.GuildRankersData(data.Current);
            this.previous = new GuildRankingController.GuildRankersData(data.Previous);
            this.bonusRate = data.GuildBonusRate;
        }
    }

    private enum eRANKTYPE : byte
    {
        BRAVE = 0,
        ARENA = 1,
        /// <summary>
        /// Max is the count of real values and matches the length of rankingData.
        /// </summary>
        Max = 2,
    }

    private enum eDATETYPE : byte
    {
        CURRENT = 0,
        PREVIOUS = 1,
        Max = 2,
    }

    public GuildRankingController()
    {
    }

    public void CreateUI()
    {
        this.uiManager = new UIManager();
        ushort pid = this.uiManager.addPanel(GuildRankingComponent.PrefabPath);
        this.component = this.uiManager.getGameObject(pid).AddComponent<GuildRankingComponent>();
        // The booleans tell the component which tabs start selected.
        this.component.Setup(this.RankingCountMax, this.rankType == GuildRankingController.eRANKTYPE.BRAVE, this.dateType == GuildRankingController.eDATETYPE.CURRENT);
        // Each tab callback changes one selector and redraws from the already loaded data, with no
        // new request.
        this.component.OnSelectArena = delegate ()
        {
            this.rankType = GuildRankingController.eRANKTYPE.ARENA;
            this.UpdateUI();
        };
        this.component.OnSelectBrave = delegate ()
        {
            this.rankType = GuildRankingController.eRANKTYPE.BRAVE;
            this.UpdateUI();
        };
        this.component.OnSelectCurrent = delegate ()
        {
            this.dateType = GuildRankingController.eDATETYPE.CURRENT;
            this.UpdateUI();
        };
        this.component.OnSelectPrevious = delegate ()
        {
            this.dateType = GuildRankingController.eDATETYPE.PREVIOUS;
            this.UpdateUI();
        };
        this.component.OnOpenGuildDetailUI = delegate (int guildId)
        {
            // Selecting a guild does nothing when no handler is set.
            if (this.OnOpenOtherGuildUI != null)
            {
                this.OnOpenOtherGuildUI(guildId);
            }
        };
    }

    public void OnRelease()
    {
        this.uiManager.cleanUp();
    }

    public void Open()
    {
        this.component.gameObject.SetActive(true);
        // The coroutine runs on the component, so its GameObject has to be active first, as an
        // inactive object cannot start coroutines.
        this.component.StartCoroutine(this.OpenProgress());
    }

    private IEnumerator OpenProgress()
    {
        byte loadingFlag = LoadingUITask.Show();
        bool isWaitingResponse = true;
        // isError starts true and is cleared only when both requests succeed; an error callback
        // from either one only ends the wait.
        bool isError = true;
        this.RequestArenaPointTopRankers(delegate
        {
            this.RequestHeroPointTopRankers(delegate
            {
                isWaitingResponse = false;
                isError = false;
            }, delegate
            {
                isWaitingResponse = false;
            });
        }, delegate
        {
            isWaitingResponse = false;
        });
        // Polls once per frame until a callback ends the wait.
        while (isWaitingResponse)
        {
            yield return null;
        }
        if (isError)
        {
            // On error, the loading indicator is hidden and the panel deactivated before it was
            // ever filled.
            LoadingUITask.Hide(loadingFlag);
            this.component.gameObject.SetActive(false);
            yield break;
        }
        this.UpdateUI();
        // The loading indicator is hidden when the component's open callback runs.
        this.component.Open(delegate
        {
            LoadingUITask.Hide(loadingFlag);
        });
        yield break;
    }

    private void RequestArenaPointTopRankers(Action onComplete, Action onError)
    {
        RankingGuildArenaPointTopRankersRequest request = new RankingGuildArenaPointTopRankersRequest();
        // Requests only as many rankers as the configured maximum shows.
        request.Limit = (int)this.RankingCountMax;
        ApiRankingGuildArenaPointTopRankers ranking = new ApiRankingGuildArenaPointTopRankers(request);
        // The error reaction value is ignored, and only onError runs.
        ranking.Initialize(ApiErrorConfig.eSCREENID.GUILD_RANKING, delegate (ApiBase data)
        {
            this.ApiRankingGuildArenaPointTopRankersComplete(data, onComplete);
        }, delegate (ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            onError();
        });
        WebRequestManager.WebRequest(ranking);
    }

    private void ApiRankingGuildArenaPointTopRankersComplete(ApiBase data, Action onComplete)
    {
        ApiRankingGuildArenaPointTopRankers api = data as ApiRankingGuildArenaPointTopRankers;
        // Arena results go to slot 1, the ARENA index.
        this.rankingData[1] = new GuildRankingController.GuildRankingData(api.ApiResponse.Value);
        onComplete();
    }

    private void RequestHeroPointTopRankers(Action onComplete, Action onError)
    {
        RankingGuildHeroPointTopRankersRequest request = new RankingGuildHeroPointTopRankersRequest();
        request.Limit = (int)this.RankingCountMax;
        ApiRankingGuildHeroPointTopRankers ranking = new ApiRankingGuildHeroPointTopRankers(request);
        ranking.Initialize(ApiErrorConfig.eSCREENID.GUILD_RANKING, delegate (ApiBase data)
        {
            this.ApiRankingGuildHeroPointTopRankersComplete(data, onComplete);
        }, delegate (ApiBase data, ApiErrorConfig.eACTION reaction)
        {
            onError();
        });
        WebRequestManager.WebRequest(ranking);
    }

    private void ApiRankingGuildHeroPointTopRankersComplete(ApiBase data, Action onComplete)
    {
        ApiRankingGuildHeroPointTopRankers api = data as ApiRankingGuildHeroPointTopRankers;
        // Hero-point results go to slot 0, the BRAVE index.
        this.rankingData[0] = new GuildRankingController.GuildRankingData(api.ApiResponse.Value);
        onComplete();
    }

    private void UpdateUI()
    {
        GuildRankingController.GuildRankingData guildRankingData = this.rankingData[(int)this.rankType];
        // Any date type other than CURRENT reads the previous period.
        GuildRankingController.GuildRankersData guildRankersData = (this.dateType != GuildRankingController.eDATETYPE.CURRENT) ? guildRankingData.previous : guildRankingData.current;
        this.component.UpdateRanking(guildRankingData.own, guildRankersData, guildRankingData.bonusRate);
    }
}

/*
 * Fetches event banners from the server on each Initialize call. It then hands the constructor's
 * callback the first banner whose time window contains the current game time. The callback gets
 * null when the request fails or when no banner is active.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX;

public class EventBannerController
{
	/// <summary>
	/// Filled only by a successful response, and replaced on each one.
	/// </summary>
	List<LANRIVEX.Api.EventBanner> banners;

	public System.Action<LANRIVEX.Api.EventBanner> UpdateEventBanner;

	public EventBannerController(System.Action<LANRIVEX.Api.EventBanner> onUpdateEventBanner)
	{
		UpdateEventBanner = onUpdateEventBanner;
	}

	public void Initialize()
	{
		LANRIVEX.Api.ApiEventBanner request = new LANRIVEX.Api.ApiEventBanner();
		request.Initialize(ApiErrorConfig.eSCREENID.LOBBY,
			ApiEventBannerComplete,
			ApiEventBannerError
		);
		WebRequestManager.WebRequest(request);
	}

	void ApiEventBannerComplete(LANRIVEX.Api.ApiBase data)
	{
		LANRIVEX.Api.ApiEventBanner event_banner = data as LANRIVEX.Api.ApiEventBanner;
		banners = event_banner.ApiResponse.Value.EventBanners;

		UpdateEventBanner.Invoke(GetActiveBanner());
	}

	void ApiEventBannerError(LANRIVEX.Api.ApiBase data, ApiErrorConfig.eACTION selecedAction)
	{
		UpdateEventBanner.Invoke(null);
	}

	/// <summary>
	/// Returns the first match in list order. The window is half-open, so a banner with StartAt 100
	/// and EndAt 200 is active at 100 and 199 but not at 200.
	/// </summary>
	LANRIVEX.Api.EventBanner GetActiveBanner()
	{
		uint now = G.gameDateTime.Now.DateTimeToUnixTime();
		foreach (var banner in banners)
		{
			if (banner.StartAt <= now && now < banner.EndAt)
			{
				return banner;
			}
		}
		return null;
	}
}

/*
 * Holds the latest arena rate ranking results: a caller passes a finished API request with a tag
 * naming which of three kinds it is, and the matching response value is stored in the property for
 * that kind, which only this class can set.
 */
namespace LANRIVEX.Controller
{
	public class ArenaRankingData
	{
		public ArenaRankingData()
		{}

		public LANRIVEX.Api.RankingArenaRateNearRankersResponseData near																{ get; private set; }
		public LANRIVEX.Api.RankingArenaRateTopRankersCurrentResponseData topCurrent													{ get; private set; }
		public LANRIVEX.Api.RankingArenaRateTopRankersPreviousResponseData topPrevious												{ get; private set; }

		/// <summary>
		/// The tag must match the concrete class of api, since each case casts with as and reads
		/// ApiResponse straight away; a tag outside the three cases leaves every property
		/// unchanged.
		/// </summary>
		public void OnCompleteApiResponse( eRankingData type, LANRIVEX.Api.ApiBase api )
		{
			switch( type )
			{
				case eRankingData.NearRankers:
					var near = api as LANRIVEX.Api.ApiRankingArenaRateNearRankers;
					this.near = near.ApiResponse.Value;
					break;

				case eRankingData.TopRankersCurrent:
					var topCurrent = api as LANRIVEX.Api.ApiRankingArenaRateTopRankersCurrent;
					this.topCurrent = topCurrent.ApiResponse.Value;
					break;
			
				case eRankingData.TopRankersPrevious:
					var topPrevious = api as LANRIVEX.Api.ApiRankingArenaRateTopRankersPrevious;
					this.topPrevious = topPrevious.ApiResponse.Value;
					break;
			}
		}
	}
}

/*
 * Wraps one gacha's view data together with a single-or-multiple flag, so a draw button can read
 * its own variant of each value without branching itself. Each property picks the single or the
 * multiple field of the wrapped data, reading it at call time rather than caching it. The text
 * properties turn limit types, counts and prices into localized strings from the string table.
 * They return an empty string wherever nothing should be shown.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;
using UnityEngine;

namespace LANRIVEX.Controller
{
	/// <summary>
	/// ガチャテキストデータ
	/// </summary>
	public class GachaButtonDisplayData
	{
		/// <summary>
		/// データ
		/// </summary>
		IGachaViewData data;
		/// <summary>
		/// ガチャがシングルかマルチか
		/// </summary>
		bool IsSingle;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="isSingle"></param>
		/// <param name="groupData"></param>
		public GachaButtonDisplayData(bool isSingle, IGachaViewData groupData)
		{
			// The flag is fixed for the object's lifetime, and every variant-dependent property
			// branches on it.
			IsSingle = isSingle;
			data = groupData;
		}

		/// <summary>
		/// ボタンがロックしているか
		/// </summary>
		public bool IsButtonLocked
		{
			get
			{
				if (IsSingle)
				{
					return data.IsLockSingleButton;
				}
				else
				{
					return data.IsLockMultipleButton;
				}
			}
		}

		/// <summary>
		/// ガチャを引く回数
		/// </summary>
		public uint DrawingCount
		{
			get
			{
				if (IsSingle)
				{
					return data.SingleDrawingCount;
				}
				else
				{
					return data.MultipleDrawingCount;
				}
			}
		}

		/// <summary>
		/// 引ける回数
		/// </summary>
		public uint PossibilityCount
		{
			get
			{
				if (IsSingle)
				{
					return data.SingleDrawingPossibilityCount;
				}
				else
				{
					return data.MultipleDrawingPossibilityCount;
				}
			}
		}

		/// <summary>
		/// おすすめテキスト
		/// </summary>
		public string RecommendText
		{
			// The recommend text is shared by both variants, so it ignores the flag.
			get
			{
				return data.RecommendText;
			}
		}

		/// <summary>
		/// 割引テキスト
		/// </summary>
		public string DiscountText
		{
			get
			{
				if (IsSingle)
				{
					return GetDiscountLogicText(data.IsSingleDiscountActive, data.SingleDiscountLogic, data.SingleDrawingDownPrice);
				}
				else
				{
					return GetDiscountLogicText(data.IsMultipleDiscountActive, data.MultipleDiscountLogic, data.MultipleDrawingDownPrice);
				}
			}
		}

		/// <summary>
		/// The checks run in order. Null logic or an unlimited type gives empty text. An active
		/// discount gives the formatted limit and price. Otherwise daily, weekly and monthly each
		/// get their own entry. A total or unknown type falls through to empty, so a total-limited
		/// discount shows nothing while it is inactive.
		/// </summary>
		string GetDiscountLogicText(bool isDiscountActive, GachaDiscountLogic logic, uint downPrice)
		{
			if (logic == null)
			{
				return string.Empty;
			}

			if (logic.LimitType == Constants.STORE_LIMIT_TYPE_UNLIMITED)
			{
				return string.Empty;
			}

			if (isDiscountActive)
			{
				// The "#,0" format adds group separators and drops decimals under the current
				// culture. For example, a limit count of 1000 and a reduced price of 12500 are
				// passed as "1,000" and "12,500".
				return LANRIVEX.Tables.String.Format(95585, logic.LimitCount.ToString("#,0"), downPrice.ToString("#,0"));
			}

			if (logic.LimitType == Constants.STORE_LIMIT_TYPE_DAILY)
			{
				return LANRIVEX.Tables.String.ConvertString(95586);
			}
			else if (logic.LimitType == Constants.STORE_LIMIT_TYPE_WEEKLY)
			{
				return LANRIVEX.Tables.String.ConvertString(95587);
			}
			else if (logic.LimitType == Constants.STORE_LIMIT_TYPE_MONTHLY)
			{
				return LANRIVEX.Tables.String.ConvertString(95588);
			}

			return string.Empty;
		}

		/// <summary>
		/// 回数制限テキスト
		/// </summary>
		public string LimitedCountText
		{
			get
			{
				if (IsSingle)
				{
					return GetLimitedCountText(data.SingleLimitType, data.SingleLimitCount);
				}
				else
				{
					return GetLimitedCountText(data.MultipleLimitType, data.MultipleLimitCount);
				}
			}
		}

		/// <summary>
		/// The limit text uses one string-table entry per limited type: total, daily, weekly and
		/// monthly. Unlimited and unrecognized types give empty text.
		/// </summary>
		string GetLimitedCountText(int type, int? limitCount)
		{
			if (type == Constants.STORE_LIMIT_TYPE_UNLIMITED)
			{
				return string.Empty;
			}

			// A missing count is shown as 0 rather than skipped. For example, a daily type with a
			// null count formats the daily entry with 0.
			var limit = limitCount == null ? 0 : (int)limitCount;

			if (type == Constants.STORE_LIMIT_TYPE_TOTAL)
			{
				return LANRIVEX.Tables.String.Format(95589, limit);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_DAILY)
			{
				return LANRIVEX.Tables.String.Format(95582, limit);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_WEEKLY)
			{
				return LANRIVEX.Tables.String.Format(95583, limit);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_MONTHLY)
			{
				return LANRIVEX.Tables.String.Format(95584, limit);
			}

			return string.Empty;
		}

		/// <summary>
		/// 回数制限リセットテキスト
		/// </summary>
		public string LimitedResetText
		{
			get
			{
				if (IsSingle)
				{
					return GetLimitedResetText(data.SingleLimitType, data.SingleRemainingCount);
				}
				else
				{
					return GetLimitedResetText(data.MultipleLimitType, data.MultipleRemainingCount);
				}
			}
		}

		/// <summary>
		/// The reset notice appears only when the count is used up or unknown. For example, daily
		/// with 3 remaining gives empty text, while daily with 0 or null remaining gives the daily
		/// reset entry. The total type has no reset entry and falls through to empty.
		/// </summary>
		string GetLimitedResetText(int type, int? remainingCount)
		{
			if (type == Constants.STORE_LIMIT_TYPE_UNLIMITED)
			{
				return string.Empty;
			}
			else if (remainingCount != null && remainingCount != 0)
			{
				return string.Empty;
			}

			if (type == Constants.STORE_LIMIT_TYPE_DAILY)
			{
				return LANRIVEX.Tables.String.ConvertString(95577);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_WEEKLY)
			{
				return LANRIVEX.Tables.String.ConvertString(95578);
			}
			else if (type == Constants.STORE_LIMIT_TYPE_MONTHLY)
			{
				return LANRIVEX.Tables.String.ConvertString(95579);
			}

			return string.Empty;
		}

		/// <summary>
		/// ガチャを引く時に消費するアイテム数
		/// </summary>
		public uint CounsumeItemCount
		{
			get
			{
				if (IsSingle)
				{
					return data.SingleDrawingPrice;
				}
				else
				{
					return data.MultipleDrawingPrice;
				}
			}
		}

		/// <summary>
		/// アイテムのアイコンの画像セット
		/// </summary>
		public Action<UISprite, UITexture, UISprite> SetupIcon
		{
			get
			{
				if (IsSingle)
				{
					return data.SetupSingleConsumeItemIcon;
				}
				else
				{
					return data.SetupMultipleConsumeItemIcon;
				}
			}
		}

		/// <summary>
		/// Pickupレア確定テキストの設定
		/// </summary>
		/// <param name="rareBalloon"></param>
		public void SetupRareFixedBalloon(UITexture rareBalloon)
		{
			// The balloon is shown only on the multiple-draw button, but its texture is assigned
			// in both cases.
			rareBalloon.gameObject.SetActive(!IsSingle);
			rareBalloon.mainTexture = data.DetailTexture;
		}

		/// <summary>
		/// ガチャを引けるか
		/// </summary>
		/// <returns></returns>
		public bool CanDraw
		{
			get
			{
				if (IsSingle)
				{
					// This reads the same field as PossibilityCount, so any nonzero count counts
					// as drawable.
					return (data.SingleDrawingPossibilityCount != 0);
				}
				else
				{
					return (data.MultipleDrawingPossibilityCount != 0);
				}
			}
		}
	}
}

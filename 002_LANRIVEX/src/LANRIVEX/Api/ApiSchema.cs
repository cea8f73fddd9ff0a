/*
 * Defines the request and response types for a group of client API endpoints, each one encoded and
 * decoded with MsgPackSerializer. Each ApiXxx class derives from ApiBase, and its constructor sets
 * Url to a relative endpoint path. Serialize turns the stored request object into bytes, or
 * returns null when the endpoint takes no parameters. Deserialize decodes reply bytes into that
 * endpoint's typed response and stores it in the inherited Response property, which ApiResponse
 * then casts. Every response class derives from ApiResponseBase and holds its payload under the
 * single required "response" key. Call order is construct, then Serialize, then Deserialize;
 * ApiResponse only has a value after Deserialize.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    // MessagePackSerializer用 処理クラスを作っていたので, プロパティが必須の場合は [SerializeInfo("root_property", true)]
    // 第二引数をtrueにし,プロパティが任意の場合は、 [SerializeInfo("root_property", false)]

    #region 1.事前情報(プロ版のDestination情報)

    #region 1-1.プロ版のDestination情報取得
    [Serializable]
    public class DestinationInfoResponseData
    {
        /// <summary>
        /// Every property of this payload is tagged optional. If a key is absent and the serializer
        /// leaves the property alone, it keeps its C# default: false for ReviewServer, null for the
        /// URL strings and 0 for the timeout.
        /// </summary>
        [SerializeInfo("review_server", false)]
        public System.Boolean ReviewServer { get; set; }
        [SerializeInfo("api_url", false)]
        public System.String ApiUrl { get; set; }
        [SerializeInfo("asset_bundle_url", false)]
        public System.String AssetBundleUrl { get; set; }
        [SerializeInfo("agreement_url", false)]
        public System.String AgreementUrl { get; set; }
        [SerializeInfo("news_url", false)]
        public System.String NewsUrl { get; set; }
        [SerializeInfo("help_url", false)]
        public System.String HelpUrl { get; set; }
        [SerializeInfo("contactform_url", false)]
        public System.String ContactformUrl { get; set; }
        [SerializeInfo("legalissue_url", false)]
        public System.String LegalissueUrl { get; set; }
        [SerializeInfo("event_url", false)]
        public System.String EventUrl { get; set; }
        [SerializeInfo("asset_bundle_download_timeout", false)]
        public System.Int32 AssetBundleDownloadTimeout { get; set; }
    }

    /// <summary>
    /// Holds the destination payload. Unlike the endpoint-specific types below, no ApiXxx class in
    /// this file decodes into it.
    /// </summary>
    [Serializable]
    public class DestinationInfoResponse : ApiResponseBase
    {
        /// <summary>
        /// This is the one property tagged required, while every field inside the payload is
        /// optional. That pattern repeats for every response wrapper here: the outer "response" key
        /// must be present, but its contents may be partial.
        /// </summary>
        [SerializeInfo("response", true)]
        public DestinationInfoResponseData Value { get; set; }
    }
    #endregion DestinationInfoResponseData
    #endregion

    #region 13.Equipment(編成ーガチャキャラ)

    #region 装備装着
    /// <summary>
    /// Endpoint wrapper for "equipment_set/equip". It is the first of several classes that share
    /// the same shape: a request held from the constructor, Serialize and Deserialize built on
    /// MsgPackSerializer, and a typed ApiResponse view.
    /// </summary>
    public class ApiEquipmentSetEquip : ApiBase
    {
        /// <summary>
        /// Stores a reference to the caller's request, not a copy. Any change the caller makes to
        /// it before Serialize runs is what gets encoded.
        /// </summary>
        public ApiEquipmentSetEquip(EquipmentSetEquipRequest request)
        {
            Request = request;
            // Url is a path relative to a base address that this file does not set; ApiBase or its
            // callers decide the host.
            this.Url = "equipment_set/equip";
        }

        /// <summary>
        /// The private setter leaves the constructor as the only place that assigns the request.
        /// The object itself can still be mutated through the reference.
        /// </summary>
        public EquipmentSetEquipRequest Request { get; private set; }

        /// <summary>
        /// Creates a new MsgPackSerializer on each call, so no serializer state is shared between
        /// calls or between endpoint instances. The local is named deserializer but is used here to
        /// serialize.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes the reply as EquipmentSetEquipResponse and assigns it to the inherited Response
        /// property. That assignment is what ApiResponse later reads.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<EquipmentSetEquipResponse>(bytes);
        }

        /// <summary>
        /// A direct cast of Response. It yields null while Response is null and throws
        /// InvalidCastException if Response holds another type.
        /// </summary>
        public EquipmentSetEquipResponse ApiResponse { get { return (EquipmentSetEquipResponse)Response; } }

        /// <summary>
        /// Left empty, so the parameter dictionary passed in is ignored. This endpoint takes all
        /// its input from Request instead.
        /// </summary>
        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 装備装着用Request
    /// <summary>
    /// Both keys are optional ints. An unset property holds 0 on the C# side, so "not set" and an
    /// explicit 0 cannot be told apart before encoding.
    /// </summary>
    [Serializable]
    public class EquipmentSetEquipRequest
    {
        // 編成に配置したキャラのcharacter_id
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        // group_number
        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }
    }
    #endregion

    #region 装備装着用Response

    /// <summary>
    /// The payload carries a single Character, keyed "character". It can be null if the server
    /// omits it.
    /// </summary>
    [Serializable]
    public class EquipmentSetEquipResponseData
    {
        [SerializeInfo("character", false)]
        public Character Character { get; set; }
    }


    /// <summary>
    /// The typed result that ApiEquipmentSetEquip.Deserialize produces.
    /// </summary>
    [Serializable]
    public class EquipmentSetEquipResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetEquipResponseData Value { get; set; }
    }
    #endregion

    #endregion 装備装着

    #region 編成リスト取得
    /// <summary>
    /// Endpoint wrapper for "equipment_set/list". It has no request type; the constructor only sets
    /// Url.
    /// </summary>
    public class ApiEquipmentSetList : ApiBase
    {
        public ApiEquipmentSetList()
        {
            this.Url = "equipment_set/list";
        }

        /// <summary>
        /// Returns null instead of bytes because this endpoint sends no parameters. Whatever
        /// transmits the call has to accept a null body.
        /// </summary>
        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into EquipmentSetListResponse, the type that ApiResponse casts back to.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<EquipmentSetListResponse>(bytes);
        }

        /// <summary>
        /// Typed view of Response; it only has a value after Deserialize has run.
        /// </summary>
        public EquipmentSetListResponse ApiResponse { get { return (EquipmentSetListResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 編成リスト取得用Response

    /// <summary>
    /// EquipmentSets is an optional list. It can be null when the key is missing, which is separate
    /// from an empty list.
    /// </summary>
    [Serializable]
    public class EquipmentSetListResponseData
    {
        [SerializeInfo("equipment_sets", false)]
        public List<EquipmentSet> EquipmentSets { get; set; }
    }

    /// <summary>
    /// Outer wrapper whose required "response" key holds the list payload.
    /// </summary>
    [Serializable]
    public class EquipmentSetListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetListResponseData Value { get; set; }
    }
    #endregion

    #endregion 編成リスト取得

    #region 編成名更新

    /// <summary>
    /// Endpoint wrapper for "equipment_set/name". It follows the same request, Serialize and
    /// Deserialize flow as the equip endpoint.
    /// </summary>
    public class ApiEquipmentSetName : ApiBase
    {
        /// <summary>
        /// Keeps the given request for Serialize; passing null leaves nothing to encode.
        /// </summary>
        public ApiEquipmentSetName(EquipmentSetNameRequest request)
        {
            Request = request;
            this.Url = "equipment_set/name";
        }

        public EquipmentSetNameRequest Request { get; private set; }

        /// <summary>
        /// Encodes the name request, which adds a string "name" to the same character_id and
        /// group_number keys the equip request uses.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into EquipmentSetNameResponse; its payload type declares no properties.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<EquipmentSetNameResponse>(bytes);
        }

        /// <summary>
        /// Cast view of Response; Value inside it has nothing to read beyond the object itself.
        /// </summary>
        public EquipmentSetNameResponse ApiResponse { get { return (EquipmentSetNameResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 編成名変更用Request
    /// <summary>
    /// Name is an optional string, so it stays null unless the caller sets it, while both ints
    /// default to 0.
    /// </summary>
    [Serializable]
    public class EquipmentSetNameRequest
    {
        // 編成に配置したキャラのcharacter_id
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        // group_number
        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }

        // name
        [SerializeInfo("name", false)]
        public string Name { get; set; }
    }
    #endregion

    #region 編成名変更用Response

    /// <summary>
    /// Declares no properties, so a successful reply decodes to an empty object under "response".
    /// Success is only visible from the wrapper and ApiResponseBase.
    /// </summary>
    [Serializable]
    public class EquipmentSetNameResponseData
    {
    }


    /// <summary>
    /// Wrapper whose required "response" key still has to be present even though its payload is
    /// empty.
    /// </summary>
    [Serializable]
    public class EquipmentSetNameResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetNameResponseData Value { get; set; }
    }
    #endregion
    #endregion 編成名更新

    #region 編成登録

    /// <summary>
    /// Endpoint wrapper for "equipment_set/register". Its request carries the same two keys as the
    /// equip request.
    /// </summary>
    public class ApiEquipmentSetRegister : ApiBase
    {
        public ApiEquipmentSetRegister(EquipmentSetRegisterRequest request)
        {
            Request = request;
            this.Url = "equipment_set/register";
        }

        public EquipmentSetRegisterRequest Request { get; private set; }

        /// <summary>
        /// Encodes the stored register request with a fresh serializer.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into EquipmentSetRegisterResponse, whose payload declares no properties.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<EquipmentSetRegisterResponse>(bytes);
        }

        public EquipmentSetRegisterResponse ApiResponse { get { return (EquipmentSetRegisterResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 編成登録用Request
    /// <summary>
    /// A separate class with the same two optional int keys as EquipmentSetEquipRequest. Changing
    /// one does not change the other.
    /// </summary>
    [Serializable]
    public class EquipmentSetRegisterRequest
    {
        // 編成に配置したキャラのcharacter_id
        [SerializeInfo("character_id", false)]
        public int CharacterId { get; set; }

        // group_number
        [SerializeInfo("group_number", false)]
        public int GroupNumber { get; set; }
    }
    #endregion

    #region 編成登録用Response

    /// <summary>
    /// Declares no properties, so nothing from the reply payload is kept.
    /// </summary>
    [Serializable]
    public class EquipmentSetRegisterResponseData
    {
    }


    [Serializable]
    public class EquipmentSetRegisterResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EquipmentSetRegisterResponseData Value { get; set; }
    }
    #endregion

    #endregion 編成登録
    #endregion

    #region 21.EventBanner(イベントキャンペーン)

    #region EventBanner情報
    /// <summary>
    /// Endpoint wrapper for "event_banner/info". It takes no request, so Serialize returns null.
    /// </summary>
    public class ApiEventBanner : ApiBase
    {
        public ApiEventBanner()
        {
            this.Url = "event_banner/info";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into EventBannerResponse and stores it in Response.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<EventBannerResponse>(bytes);
        }

        public EventBannerResponse ApiResponse { get { return (EventBannerResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region EventBanner情報用Response

    /// <summary>
    /// EventBanners is an optional list of EventBanner objects and may be null when the key is
    /// absent.
    /// </summary>
    [Serializable]
    public class EventBannerResponseData
    {
        [SerializeInfo("event_banners", false)]
        public List<EventBanner> EventBanners { get; set; }
    }

    [Serializable]
    public class EventBannerResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public EventBannerResponseData Value { get; set; }
    }
    #endregion

    #endregion EventBanner情報
    #endregion

    #region 22.ExchangeStore(交換所)

    #region 交換所ラインナップ一覧
    /// <summary>
    /// Endpoint wrapper for "exchange_store/lineups". The request selects a store category.
    /// </summary>
    public class ApiExchangeStoreLineups : ApiBase
    {
        public ApiExchangeStoreLineups(ExchangeStoreLineupsRequest request)
        {
            Request = request;
            this.Url = "exchange_store/lineups";
        }

        public ExchangeStoreLineupsRequest Request { get; private set; }

        /// <summary>
        /// Encodes the request, so only the tagged StoreCategoryNullable property maps to the
        /// "store_category" key.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<ExchangeStoreLineupsResponse>(bytes);
        }

        public ExchangeStoreLineupsResponse ApiResponse { get { return (ExchangeStoreLineupsResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region  交換所ラインナップ一覧用Request
    /// <summary>
    /// The nullable property lets "no category" (null) be told apart from category 0 when encoding,
    /// which plain int fields elsewhere in this file cannot do.
    /// </summary>
    [Serializable]
    public class ExchangeStoreLineupsRequest
    {
        // 交換所カテゴリー
        [SerializeInfo("store_category", false)]
        public int? StoreCategoryNullable { get; set; }
        /// <summary>
        /// Convenience read for callers and carries no SerializeInfo tag. Null maps to 0, so
        /// StoreCategoryNullable = 3 reads as 3, and StoreCategoryNullable = null reads as 0.
        /// </summary>
        public int StoreCategory { get { return StoreCategoryNullable ?? 0; } }
    }
    #endregion

    #region 交換所ラインナップ一覧用Response

    /// <summary>
    /// The list of ExchangeStoreLineup entries for the requested category. It can be null when the
    /// key is missing.
    /// </summary>
    [Serializable]
    public class ExchangeStoreLineupsResponseData
    {
        [SerializeInfo("exchange_store_lineups", false)]
        public List<ExchangeStoreLineup> ExchangeStoreLineups { get; set; }
    }


    [Serializable]
    public class ExchangeStoreLineupsResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ExchangeStoreLineupsResponseData Value { get; set; }
    }
    #endregion

    #endregion 交換所ラインナップ一覧

    #region 交換
    /// <summary>
    /// Endpoint wrapper for "exchange_store/exchange". It sends one lineup_id.
    /// </summary>
    public class ApiExchange : ApiBase
    {
        public ApiExchange(ExchangeRequest request)
        {
            Request = request;
            this.Url = "exchange_store/exchange";
        }

        public ExchangeRequest Request { get; private set; }

        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into ExchangeResponse, whose payload brings back the lineup, a currency item and
        /// stones together.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<ExchangeResponse>(bytes);
        }

        public ExchangeResponse ApiResponse { get { return (ExchangeResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 交換用Request
    /// <summary>
    /// LineupId is an int tagged optional and defaults to 0 when the caller does not set it.
    /// </summary>
    [Serializable]
    public class ExchangeRequest
    {
        // 交換対象のラインナップID
        [SerializeInfo("lineup_id", false)]
        public int LineupId { get; set; }
    }
    #endregion

    #region 交換用Response

    /// <summary>
    /// Three independent optional parts; any of them can be null in a decoded reply, so each needs
    /// checking on its own.
    /// </summary>
    [Serializable]
    public class ExchangeResponseData
    {
        [SerializeInfo("exchange_store_lineup", false)]
        public ExchangeStoreLineup ExchangeStoreLineup { get; set; }

        [SerializeInfo("currency_item", false)]
        public AbstractItem CurrencyItem { get; set; }

        [SerializeInfo("stones", false)]
        public Stones Stones { get; set; }

    }


    [Serializable]
    public class ExchangeResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ExchangeResponseData Value { get; set; }
    }
    #endregion

    #endregion 交換

    #endregion

    #region 32.Feature(仕様変更/周知)
    /// <summary>
    /// Endpoint wrapper for "feature/view". It sends a list of feature IDs and gets back an empty
    /// payload.
    /// </summary>
    public class ApiFeatureView : ApiBase
    {
        public ApiFeatureView(FeatureViewRequest request)
        {
            Request = request;
            this.Url = "feature/view";
        }

        public FeatureViewRequest Request { get; private set; }

        /// <summary>
        /// Encodes the request; FeatureIds is sent as a list, so several IDs go in one call.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<FeatureViewResponse>(bytes);
        }

        public FeatureViewResponse ApiResponse { get { return (FeatureViewResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 仕様変更/周知用Request
    /// <summary>
    /// FeatureIds is an optional List&lt;int&gt;. Left unset it stays null, which is different from
    /// an empty list.
    /// </summary>
    [Serializable]
    public class FeatureViewRequest
    {
        // ユーザが確認した仕様変更/周知のID
        [SerializeInfo("feature_ids", false)]
        public List<int> FeatureIds { get; set; }
    }
    #endregion

    #region 仕様変更/周知用Response
    /// <summary>
    /// Declares no properties; only the presence of the "response" key is carried.
    /// </summary>
    [Serializable]
    public class FeatureViewResponseData
    {
    }

    [Serializable]
    public class FeatureViewResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FeatureViewResponseData Value { get; set; }
    }
    #endregion

    #endregion 仕様変更/周知

    #region 37.ForceRetire(強制リタイア)

    /// <summary>
    /// バトル実行強制リタイア
    /// </summary>
    public class ApiForceRetire : ApiBase
    {
        /// <summary>
        /// Sets the "battle/force_retire" path. This call carries no request object, so Serialize
        /// below returns null.
        /// </summary>
        public ApiForceRetire()
        {
            this.Url = "battle/force_retire";
        }

        /// <summary>
        /// Returns null because force retire sends no parameters.
        /// </summary>
        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into ForceRetireResponse, whose data class declares no properties.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<ForceRetireResponse>(bytes);
        }

        public ForceRetireResponse ApiResponse { get { return (ForceRetireResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 強制リタイア用Response
    /// <summary>
    /// 強制リタイア用Response
    /// </summary>
    [Serializable]
    public class ForceRetireResponseData
    {
    }

    /// <summary>
    /// Wrapper for the force retire reply; the required "response" key holds an empty object.
    /// </summary>
    [Serializable]
    public class ForceRetireResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public ForceRetireResponseData Value { get; set; }
    }
    #endregion

    #endregion 

    #region 48.friendship(フレンド)

    #region フレンド一覧
    /// <summary>
    /// Endpoint wrapper for "friendship/list". It takes no request and decodes a list of Friend.
    /// </summary>
    public class ApiFriendshipList : ApiBase
    {
        public ApiFriendshipList()
        {
            this.Url = "friendship/list";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into FriendshipListResponse and assigns it to Response.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<FriendshipListResponse>(bytes);
        }

        public FriendshipListResponse ApiResponse { get { return (FriendshipListResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region フレンド一覧用Response

    /// <summary>
    /// Friends uses the same Friend type that the received and requested lists below use under the
    /// key "users".
    /// </summary>
    [Serializable]
    public class FriendshipListResponseData
    {
        [SerializeInfo("friends", false)]
        public List<Friend> Friends { get; set; }
    }


    [Serializable]
    public class FriendshipListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipListResponseData Value { get; set; }
    }
    #endregion

    #endregion フレンド一覧

    #region 受信したフレンド申請一覧
    /// <summary>
    /// Endpoint wrapper for "friendship/received_list". It is shaped like the friend list but reads
    /// the key "users".
    /// </summary>
    public class ApiFriendshipReceivedList : ApiBase
    {
        public ApiFriendshipReceivedList()
        {
            this.Url = "friendship/received_list";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into FriendshipReceivedListResponse; the payload field is Users, not Friends.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<FriendshipReceivedListResponse>(bytes);
        }

        public FriendshipReceivedListResponse ApiResponse { get { return (FriendshipReceivedListResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 受信したフレンド申請一覧用Response

    /// <summary>
    /// Users is an optional list of Friend and may be null when no key is sent.
    /// </summary>
    [Serializable]
    public class FriendshipReceivedListResponseData
    {
        [SerializeInfo("users", false)]
        public List<Friend> Users { get; set; }
    }


    [Serializable]
    public class FriendshipReceivedListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipReceivedListResponseData Value { get; set; }
    }
    #endregion

    #endregion 受信したフレンド申請一覧

    #region 申請したフレンド申請一覧
    /// <summary>
    /// Endpoint wrapper for "friendship/requested_list". It mirrors the received list with a
    /// different path and response type.
    /// </summary>
    public class ApiFriendshipRequestedList : ApiBase
    {
        public ApiFriendshipRequestedList()
        {
            this.Url = "friendship/requested_list";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into FriendshipRequestedListResponse and stores it in Response.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<FriendshipRequestedListResponse>(bytes);
        }

        public FriendshipRequestedListResponse ApiResponse { get { return (FriendshipRequestedListResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 申請したフレンド申請一覧用Response

    /// <summary>
    /// Same "users" key and Friend element type as the received list, but a distinct class.
    /// </summary>
    [Serializable]
    public class FriendshipRequestedListResponseData
    {
        [SerializeInfo("users", false)]
        public List<Friend> Users { get; set; }
    }


    [Serializable]
    public class FriendshipRequestedListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public FriendshipRequestedListResponseData Value { get; set; }
    }
    #endregion

    #endregion 申請したフレンド申請一覧
    #endregion

    #region 45.Gacha(ガチャ)

    #region ガチャラインナップ一覧
    /// <summary>
    /// Endpoint wrapper for "gacha/list". It takes no request and decodes a list of GachaGroup.
    /// </summary>
    public class ApiGachaList : ApiBase
    {
        public ApiGachaList()
        {
            this.Url = "gacha/list";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into GachaListResponse; ApiResponse reads it back.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GachaListResponse>(bytes);
        }

        public GachaListResponse ApiResponse { get { return (GachaListResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ガチャラインナップ一覧用Response

    /// <summary>
    /// Gachas holds GachaGroup elements under the key "gachas" and may be null.
    /// </summary>
    [Serializable]
    public class GachaListResponseData
    {
        [SerializeInfo("gachas", false)]
        public List<GachaGroup> Gachas { get; set; }
    }

    [Serializable]
    public class GachaListResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GachaListResponseData Value { get; set; }
    }
    #endregion

    #endregion ガチャラインナップ一覧

    #region ガチャ抽選
    /// <summary>
    /// Endpoint wrapper for "gacha/lot". The request names the gacha and how many times to run it.
    /// </summary>
    public class ApiGachaLot : ApiBase
    {
        public ApiGachaLot(GachaLotRequest request)
        {
            Request = request;
            this.Url = "gacha/lot";
        }

        public GachaLotRequest Request { get; private set; }

        /// <summary>
        /// Encodes gacha_id and times; both are plain ints, so unset values are sent as the C#
        /// default 0.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into GachaLotResponse, which brings back the lineup, currency, stones and the
        /// item list together.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GachaLotResponse>(bytes);
        }

        public GachaLotResponse ApiResponse { get { return (GachaLotResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ガチャ抽選用Request
    /// <summary>
    /// Times holds the run count as set by the caller. Nothing here checks its range, so a 0 or
    /// negative value reaches the encoder as is.
    /// </summary>
    [Serializable]
    public class GachaLotRequest
    {
        // ガチャID
        [SerializeInfo("gacha_id", false)]
        public int GachaId { get; set; }

        // ガチャ実行回数
        [SerializeInfo("times", false)]
        public int Times { get; set; }
    }
    #endregion

    #region ガチャ抽選用Response

    /// <summary>
    /// Result is the list of items handed out. CurrencyItem and Stones sit beside it, and each of
    /// them can be null independently.
    /// </summary>
    [Serializable]
    public class GachaLotResponseData
    {
        [SerializeInfo("gacha_lineup", false)]
        public GachaInfo GachaLineup { get; set; }

        [SerializeInfo("currency_item", false)]
        public AbstractItem CurrencyItem { get; set; }

        [SerializeInfo("stones", false)]
        public Stones Stones { get; set; }

        /// <summary>
        /// 配布アイテムlist
        /// </summary>
        [SerializeInfo("result", false)]
        public List<AbstractItem> Result { get; set; }
    }


    [Serializable]
    public class GachaLotResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GachaLotResponseData Value { get; set; }
    }
    #endregion

    #endregion ガチャ抽選

    #region ガチャ注目アイテム取得
    /// <summary>
    /// Endpoint wrapper for "gacha/pickup". The request is a nullable gacha type.
    /// </summary>
    public class ApiGachaPickup : ApiBase
    {
        public ApiGachaPickup(GachaPickupRequest request)
        {
            Request = request;
            this.Url = "gacha/pickup";
        }

        public GachaPickupRequest Request { get; private set; }

        /// <summary>
        /// Encodes the request; only GachaTypeNullable is tagged, under "gacha_type".
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GachaPickupResponse>(bytes);
        }

        public GachaPickupResponse ApiResponse { get { return (GachaPickupResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ガチャ注目アイテム取得用Request
    /// <summary>
    /// Uses the same nullable-plus-default pattern as ExchangeStoreLineupsRequest, so null and 0
    /// stay distinct on the wire side.
    /// </summary>
    [Serializable]
    public class GachaPickupRequest
    {
        // ガチャの種類
        [SerializeInfo("gacha_type", false)]
        public int? GachaTypeNullable { get; set; }
        /// <summary>
        /// Falls back to 0 when the nullable is unset: GachaTypeNullable = null reads as 0, and
        /// GachaTypeNullable = 2 reads as 2.
        /// </summary>
        public int GachaType { get { return GachaTypeNullable ?? 0; } }
    }
    #endregion

    #region ガチャ注目アイテム取得用Response

    /// <summary>
    /// PickupItems is an optional list of PickupItem and may be null.
    /// </summary>
    [Serializable]
    public class GachaPickupResponseData
    {
        /// <summary>
        /// アイテムlist
        /// </summary>
        [SerializeInfo("pickup_items", false)]
        public List<PickupItem> PickupItems { get; set; }
    }


    [Serializable]
    public class GachaPickupResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GachaPickupResponseData Value { get; set; }
    }
    #endregion

    #endregion ガチャ注目アイテム取得
    #endregion

    #region 58.guild(ギルド)

    #region 招待済みのギルド一覧
    /// <summary>
    /// Endpoint wrapper for "guild/invited_users". It takes no request and decodes a list of
    /// Friend.
    /// </summary>
    public class ApiGuildInvitedUsers : ApiBase
    {
        public ApiGuildInvitedUsers()
        {
            this.Url = "guild/invited_users";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into GuildInvitedUsersResponse and stores it in Response.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GuildInvitedUsersResponse>(bytes);
        }

        public GuildInvitedUsersResponse ApiResponse { get { return (GuildInvitedUsersResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region 招待済みのギルド一覧用Response

    /// <summary>
    /// Reuses the Friend type and the "users" key, like the friendship lists.
    /// </summary>
    [Serializable]
    public class GuildInvitedUsersResponseData
    {
        [SerializeInfo("users", false)]
        public List<Friend> Users { get; set; }
    }


    [Serializable]
    public class GuildInvitedUsersResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GuildInvitedUsersResponseData Value { get; set; }
    }
    #endregion

    #endregion 招待済みのギルド一覧

    #region メンバーのフレンドコード＆ギルドカード表示情報
    /// <summary>
    /// Endpoint wrapper for "guild/member_friend_codes". It takes no request and decodes a list of
    /// MemberSimpleInformation.
    /// </summary>
    public class ApiGuildMemberFriendCodes : ApiBase
    {
        public ApiGuildMemberFriendCodes()
        {
            this.Url = "guild/member_friend_codes";
        }

        public override byte[] Serialize()
        {
            return null; ;
        }

        /// <summary>
        /// Decodes into GuildMemberFriendCodesResponse.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GuildMemberFriendCodesResponse>(bytes);
        }

        public GuildMemberFriendCodesResponse ApiResponse { get { return (GuildMemberFriendCodesResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region メンバーのフレンドコード＆ギルドカード表示情報用Response

    /// <summary>
    /// The list key is "member_simple_informations"; it may be null when absent.
    /// </summary>
    [Serializable]
    public class GuildMemberFriendCodesResponseData
    {
        [SerializeInfo("member_simple_informations", false)]
        public List<MemberSimpleInformation> MemberSimpleInformations { get; set; }
    }


    [Serializable]
    public class GuildMemberFriendCodesResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GuildMemberFriendCodesResponseData Value { get; set; }
    }
    #endregion

    #endregion メンバーのフレンドコード＆ギルドカード表示情報
    #endregion

    #region 59.guild_membership_invitation(ギルド申請)

    #region ギルド招待を受信する
    /// <summary>
    /// Endpoint wrapper for "guild_membership_invitation/accept". It sends a guild_id and decodes
    /// the resulting Guild.
    /// </summary>
    public class ApiGuildMembershipInvitationAccept : ApiBase
    {
        public ApiGuildMembershipInvitationAccept(GuildMembershipInvitationAcceptRequest request)
        {
            Request = request;
            this.Url = "guild_membership_invitation/accept";
        }

        public GuildMembershipInvitationAcceptRequest Request { get; private set; }

        /// <summary>
        /// Encodes GuildId; the int defaults to 0 if the caller never sets it.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into GuildMembershipInvitationAcceptResponse, whose payload holds a single
        /// Guild.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GuildMembershipInvitationAcceptResponse>(bytes);
        }

        public GuildMembershipInvitationAcceptResponse ApiResponse { get { return (GuildMembershipInvitationAcceptResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ギルド招待を受信する用Request
    [Serializable]
    public class GuildMembershipInvitationAcceptRequest
    {
        // ギルドID
        [SerializeInfo("guild_id", false)]
        public int GuildId { get; set; }
    }
    #endregion

    #region ギルド招待を受信する用Response

    /// <summary>
    /// Guild is optional, so a decoded reply can leave it null.
    /// </summary>
    [Serializable]
    public class GuildMembershipInvitationAcceptResponseData
    {
        [SerializeInfo("guild", false)]
        public Guild Guild { get; set; }
    }


    [Serializable]
    public class GuildMembershipInvitationAcceptResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GuildMembershipInvitationAcceptResponseData Value { get; set; }
    }
    #endregion

    #endregion ギルド招待を受信する

    #region ギルド申請を破棄する
    /// <summary>
    /// Endpoint wrapper for "guild_membership_invitation/drop". Unlike accept, this one is keyed by
    /// a friend code string, not a guild ID.
    /// </summary>
    public class ApiGuildMembershipInvitationDrop : ApiBase
    {
        public ApiGuildMembershipInvitationDrop(GuildMembershipInvitationDropRequest request)
        {
            Request = request;
            this.Url = "guild_membership_invitation/drop";
        }

        public GuildMembershipInvitationDropRequest Request { get; private set; }

        /// <summary>
        /// Encodes FriendCode; a null string is passed to the serializer as is.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into a response whose payload declares no properties.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GuildMembershipInvitationDropResponse>(bytes);
        }

        public GuildMembershipInvitationDropResponse ApiResponse { get { return (GuildMembershipInvitationDropResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ギルド申請を破棄する用Request
    /// <summary>
    /// FriendCode is an optional string and stays null unless set.
    /// </summary>
    [Serializable]
    public class GuildMembershipInvitationDropRequest
    {
        // フレンドコード
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
    }
    #endregion

    #region ギルド申請を破棄する用Response
    [Serializable]
    public class GuildMembershipInvitationDropResponseData
    {
    }

    [Serializable]
    public class GuildMembershipInvitationDropResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GuildMembershipInvitationDropResponseData Value { get; set; }
    }
    #endregion

    #endregion ギルド申請を破棄する

    #region ギルド招待を送信する
    /// <summary>
    /// Endpoint wrapper for "guild_membership_invitation/invite". It takes the same friend code
    /// request shape as drop.
    /// </summary>
    public class ApiGuildMembershipInvitationInvite : ApiBase
    {
        public ApiGuildMembershipInvitationInvite(GuildMembershipInvitationInviteRequest request)
        {
            Request = request;
            this.Url = "guild_membership_invitation/invite";
        }

        public GuildMembershipInvitationInviteRequest Request { get; private set; }

        /// <summary>
        /// Encodes the invite request's single friend_code key.
        /// </summary>
        public override byte[] Serialize()
        {
            var deserializer = new MsgPackSerializer();
            return deserializer.Serialize(this.Request); ;
        }

        /// <summary>
        /// Decodes into GuildMembershipInvitationInviteResponse; its payload declares no
        /// properties.
        /// </summary>
        public override void Deserialize(byte[] bytes)
        {
            var deserializer = new MsgPackSerializer();
            Response = deserializer.Deserialize<GuildMembershipInvitationInviteResponse>(bytes);
        }

        public GuildMembershipInvitationInviteResponse ApiResponse { get { return (GuildMembershipInvitationInviteResponse)Response; } }

        protected override void onSetParameter(System.Collections.IDictionary response)
        {
        }
    }

    #region ギルド招待を送信する用Request
    /// <summary>
    /// Same single "friend_code" key as the drop request, but a separate class, so the two can
    /// change independently.
    /// </summary>
    [Serializable]
    public class GuildMembershipInvitationInviteRequest
    {
        // フレンドコード
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }
    }
    #endregion

    #region ギルド招待を送信する用Response
    /// <summary>
    /// Declares no properties; a reply only confirms that the "response" key was present.
    /// </summary>
    [Serializable]
    public class GuildMembershipInvitationInviteResponseData
    {
    }

    [Serializable]
    public class GuildMembershipInvitationInviteResponse : ApiResponseBase
    {
        [SerializeInfo("response", true)]
        public GuildMembershipInvitationInviteResponseData Value { get; set; }
    }
    #endregion

    #endregion ギルド招待を送信する

    #endregion
}

/*
 * Fetches the player's character list from the server, converts each character into
 * equipment-screen info, stores that list globally, refreshes the cached character models and then
 * passes the same list to the caller's callback. The optional error callback receives no details.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    public class ApiGetCharacterInfoForEquipmentList
    {
        /// <summary>
        /// Kept in a field because the API success handler runs later, so a second Request on the
        /// same instance before the first finishes replaces the callback.
        /// </summary>
        private System.Action<List<CharacterInfoForEquipment>> OnComplete;

        public void Request(System.Action<List<CharacterInfoForEquipment>> onComplete)
        {
            Request(onComplete, null);
        }

        public void Request(System.Action<List<CharacterInfoForEquipment>> onComplete, System.Action onError)
        {
            this.OnComplete = onComplete;

            var api = new LANRIVEX.Api.ApiCharacterList();
            api.Initialize(ApiErrorConfig.eSCREENID.UNSUPPORTED, ApiCharacterListComplete, (data, reaction) =>
            {
                if (onError != null)
                {
                    onError();
                }
            });
            WebRequestManager.WebRequest(api);
        }

        /// <summary>
        /// Replaces the whole global list rather than merging, so the callback and later readers of
        /// G.charactersEquipmentInfo share one list instance.
        /// </summary>
        void ApiCharacterListComplete(LANRIVEX.Api.ApiBase data)
        {
            var api = (LANRIVEX.Api.ApiCharacterList)data;

            // 改修のしやすさを優先してGで管理してしまいました
            G.charactersEquipmentInfo = api.ApiResponse.Value.Characters.Select(character => new CharacterInfoForEquipment(character)).ToList();

            // 3Dキャラクターマニュアルに情報を更新する
            G.cachedObjectManager.RefreshMyCharacterModels();

            if (this.OnComplete != null)
            {
                this.OnComplete(G.charactersEquipmentInfo);
            }
        }
    }
}

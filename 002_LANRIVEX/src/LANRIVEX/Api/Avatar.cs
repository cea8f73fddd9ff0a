/*
 * Describes how a character looks, using code numbers for class, hair, face and voice and the
 * master item ids of the visible head, body and weapon gear, together with the owner's friend code
 * and name. EqualsValue compares two instances field by field, so a caller can tell whether
 * anything that is shown has changed.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// キャラクターの見た目: 髪・顔・声と、見えている装備のマスターID。
    /// </summary>
    [Serializable()]
    public class Avatar
    {
        [SerializeInfo("friend_code", false)]
        public string FriendCode { get; set; }

        [SerializeInfo("name", false)]
        public string Name { get; set; }

        [SerializeInfo("class_code", false)]
        public int ClassCode { get; set; }

        [SerializeInfo("hair_code", false)]
        public int HairCode { get; set; }

        [SerializeInfo("face_code", false)]
        public int FaceCode { get; set; }

        [SerializeInfo("voice_code", false)]
        public int VoiceCode { get; set; }

        [SerializeInfo("head_master_item_id", false)]
        public int HeadMasterItemId { get; set; }

        [SerializeInfo("body_master_item_id", false)]
        public int BodyMasterItemId { get; set; }

        [SerializeInfo("weapon_master_item_id", false)]
        public int WeaponMasterItemId { get; set; }

        /// <summary>
        /// The argument must not be null. Every field must match.
        /// </summary>
        public bool EqualsValue( Avatar avatar )
        {
            // String fields compare by value through ==, so equal text from two separate responses
            // matches, and a null string matches only another null; all nine fields must agree.
            return FriendCode == avatar.FriendCode && Name == avatar.Name && ClassCode == avatar.ClassCode
                && HairCode == avatar.HairCode && FaceCode == avatar.FaceCode && VoiceCode == avatar.VoiceCode
                && HeadMasterItemId == avatar.HeadMasterItemId && BodyMasterItemId == avatar.BodyMasterItemId
                && WeaponMasterItemId == avatar.WeaponMasterItemId;
        }
    }
}

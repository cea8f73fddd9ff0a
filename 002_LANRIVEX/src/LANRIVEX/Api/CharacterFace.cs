/*
 * Holds three integer codes (job, hair and face) that together describe a face. EqualsValue
 * compares all three, and the nested comparer combines them into one hash.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class CharacterFace
    {
        [Belterio.Serialization.SerializeInfo("job_code")]
        public int JobCode { get; set; }

        [Belterio.Serialization.SerializeInfo("hair_code")]
        public int HairCode { get; set; }

        [Belterio.Serialization.SerializeInfo("face_code")]
        public int FaceCode { get; set; }

        /// <summary>
        /// The argument must be non-null, and all three codes must match.
        /// </summary>
        public bool EqualsValue( CharacterFace characterFace )
        {
            if ( JobCode != characterFace.JobCode )
            {
                return false;
            }
            if ( HairCode != characterFace.HairCode )
            {
                return false;
            }
            if ( FaceCode != characterFace.FaceCode )
            {
                return false;
            }
            return true;
        }
        public class CharacterFaceEqualityComparer : System.Collections.Generic.EqualityComparer<CharacterFace>
        {
            public override bool Equals( CharacterFace v1, CharacterFace v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the three codes.
            /// </summary>
            public override int GetHashCode( CharacterFace characterFace )
            {
                // Multiply-and-add gives each code its own weight. Job 1, hair 2, face 3 gives
                // (1*31+2)*31+3 = 1026, while job 2, hair 1, face 3 gives (2*31+1)*31+3 = 1956, so
                // swapped codes usually hash apart.
                return ( characterFace.JobCode * 31 + characterFace.HairCode ) * 31 + characterFace.FaceCode;
            }
        }
    }
}

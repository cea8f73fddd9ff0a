/*
 * Feed parameters typed STORY_CLEAR; the dictionary constructor ignores its input and SetMessages
 * adds nothing.
 */
using System.Collections;

namespace LANRIVEX.Task
{
    public class StoryClearFeedParameters : FeedParameters
    {
        public StoryClearFeedParameters() : base(eFEED_TYPE.STORY_CLEAR)
        {
        }

        public StoryClearFeedParameters(IDictionary parameters) : base(eFEED_TYPE.STORY_CLEAR)
        {
        }

        public override void SetMessages(Hashtable messages)
        {
        }
    }
}

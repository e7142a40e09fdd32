/*
 * Bundles a play type, a map id and a callback into one value.
 */
using System;
using UnityEngine;
using Gameplay;

namespace Comment
{
    public class CommentLikeMapItem
    {
        public PlayType PlayType;
        public int MapId;
        public Action Callback;
    }

}

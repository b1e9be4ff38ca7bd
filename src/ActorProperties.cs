/*
 * Byte keys for actor properties: player name, inactive flag and user id, at the top of the byte
 * range.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using ExitGames.Client.Photon;

using Hashtable = ExitGames.Client.Photon.Hashtable;
using UnityEngine.UI;




public class ActorProperties
{
    public const byte PlayerName = 255;

    public const byte IsInactive = 254;

    public const byte UserId = 253;
}

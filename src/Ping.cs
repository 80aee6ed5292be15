/*
 * Runs a network heartbeat: every 15 seconds it broadcasts a numbered ping, peers echo the number
 * back, and each network-controlled player whose latest echo is missing or older than the current
 * number is passed to the timeout callback. It also relays loading progress to other peers. Its
 * static entry points do nothing when no singleton is registered.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Ping : SingletonScript
{
    private Dictionary<NetworkPlayer, Int32> replies = new Dictionary<NetworkPlayer, Int32>();
    private Int32 currentSerial;
    public static Ping PingSingleton;

    void Awake()
    {
        if (RegisterSingleton())
            PingSingleton = this;
    }

    /// <summary>
    /// Stopping all coroutines first keeps a single ping loop running.
    /// </summary>
    public void StartSendRequiests(Action<PlayerClass> onTimeout)
    {
        StopAllCoroutines();
        StartCoroutine(SendRequests(onTimeout));
    }

    public static void StopSendRequiests()
    {
        if (PingSingleton != null)
            PingSingleton.StopAllCoroutines();
    }

    public static void SetLoadingProgress(float progress)
    {
        if (PingSingleton != null)
            PingSingleton.SetLoadingProgressInternal(progress);
    }

    void SetLoadingProgressInternal(float progress)
    {
        if (NetworkLogic.IsNetworkGame())
        {
            networkView.RPC("ReveiveLoadingProgressRPC", RPCMode.Others, Network.player, progress);
        }
    }

    [RPC]
    private void ReveiveLoadingProgressRPC(NetworkPlayer sender, Single progress)
    {
        The.Players.GetPlayer(sender).LoadingProgress = progress;
    }

    /// <summary>
    /// The check runs 15 seconds after each send; e.g. after serial 5, a player whose last reply is
    /// 4 is reported, and reported again each cycle until it replies.
    /// </summary>
    IEnumerator SendRequests(Action<PlayerClass> onTimeout)
    {
        while (true)
        {
            currentSerial++;
            networkView.RPC("ReveivePingRPC", RPCMode.Others, Network.player, currentSerial);
            yield return new WaitForSeconds(15);
            foreach (var player in The.Players.players)
            {
                if (player.Value.Control == PlayerControl.Network)
                {
                    Int32 lastReply;
                    if (!replies.TryGetValue(player.Value.NetworkPlayer, out lastReply) || lastReply < currentSerial)
                    {
                        onTimeout(player.Value);
                    }
                }
            }
        }
    }

    [RPC]
    private void ReveivePingRPC(NetworkPlayer sender, Int32 serial)
    {
        networkView.RPC("ReplyRPC", sender, Network.player, serial);
    }

    [RPC]
    private void ReplyRPC(NetworkPlayer sender, Int32 serial)
    {
        // Keeps only the latest serial per peer, which the loop compares against currentSerial.
        replies[sender] = serial;
    }
}

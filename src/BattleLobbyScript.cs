/*
 * Runs the lobby ready check. Pressing P on any client flips that client's local ready flag and
 * sends an RPC to the state authority, which changes the networked ready count and pushes it to
 * the UI. The state authority starts a 10 second game countdown once the count equals the active
 * player count and is above one.
 */
using Fusion;
using UnityEngine;
using UnityEngine.TextCore;

public class BattleLobbyScript : NetworkBehaviour
{

    [Networked]
    public int ReadyPlayerCount { get; set; }

    private bool isPlayerReady;
    /// <summary>
    /// Latches so the countdown starts at most once per spawn.
    /// </summary>
    private bool isGameStart;

    public BattleUIScript battleUIScript;
    
    public override void Spawned()
    {
        ReadyPlayerCount = 0;
    }

    public override void Render()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("P key is pressed");
            if (!isPlayerReady)
            {
                RPC_PlayerReadyToggle(true);
                isPlayerReady = true;
            }
            else
            {
                RPC_PlayerReadyToggle(false);
                isPlayerReady = false;
            }
        }
        
        if (HasStateAuthority && ReadyPlayerCount == NetworkManager.Instance.ActivePlayersCount() && !isGameStart && ReadyPlayerCount > 1)
        {
            isGameStart = true;
            GameManager.Instance.GameStartCountDown(10);
        }
    }

    [Rpc(RpcSources.All, RpcTargets.StateAuthority, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_PlayerReadyToggle(bool isReady)
    {
        if (isReady)
        {
            ReadyPlayerCount++;
        }
        else
        {
            ReadyPlayerCount--;
        }        
        
        battleUIScript.RPC_HeadCountUpdate(ReadyPlayerCount, NetworkManager.Instance.ActivePlayersCount());
    }
    
}

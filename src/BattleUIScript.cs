/*
 * Shows the match scoreboard, player head count, countdown and winner text; each RPC_ method is
 * sent by the state authority to every client, and each client then writes its own text field
 * through the matching plain method.
 */
using Fusion;
using TMPro;
using UnityEngine;

public class BattleUIScript : NetworkBehaviour
{
    public GoalZoneScript team1Goal;
    public GoalZoneScript team2Goal;
    public TMP_Text teamScoreText;
    public TMP_Text headCountText;
    public TMP_Text countDownText;
    public TMP_Text winningText;

    public override void Spawned()
    {
        // The score is read locally from both goal zones, so it needs no RPC; the head count
        // starts at 0 out of the active player count.
        ScoreUpdate();
        if (headCountText != null)
        {
            RPC_HeadCountUpdate(0, NetworkManager.Instance.ActivePlayersCount());
        }
    }

    //Update the score in the UI
    public void ScoreUpdate()
    {
        if (teamScoreText != null && team1Goal != null && team2Goal != null)
        {
            // For example, goal scores 3 and 1 show as "3 : 1".
            teamScoreText.text = team1Goal.score + " : " + team2Goal.score;
        }
    }

    public void HeadCountUpdate(int headCount, int maxHeadCount)
    {
        // For example, 2 players out of 4 shows "2 / 4".
        headCountText.text = headCount.ToString() + " / " + maxHeadCount.ToString();
    }

    [Rpc(sources:RpcSources.StateAuthority, targets: RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_HeadCountUpdate(int headCount, int maxHeadCount)
    {
        HeadCountUpdate(headCount, maxHeadCount);
    }

    public void CountDownUpdate(int count)
    {
        countDownText.text = count.ToString();
    }

    [Rpc(sources:RpcSources.StateAuthority, targets: RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_CountDownUpdate(int count)
    {
        CountDownUpdate(count);
    }

    public void WinningTextUpdate(string teamName)
    {
        // The winner label stays hidden until the first call activates it.
        winningText.gameObject.SetActive(true);
        winningText.text = teamName;
    }

    [Rpc(sources:RpcSources.StateAuthority, targets: RpcTargets.All, HostMode = RpcHostMode.SourceIsHostPlayer)]
    public void RPC_WinningTextUpdate(string teamName)
    {
        WinningTextUpdate(teamName);
    }
}

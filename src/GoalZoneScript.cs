/*
 * Keeps a goal's score as the number of Ball-layer objects inside its trigger: entering adds one,
 * leaving subtracts one, and each change refreshes the battle UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalZoneScript : MonoBehaviour
{
    public int teamNumber;
    public int score = 0;

    public BattleUIScript _battleUIScript;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            score += 1;
            _battleUIScript.ScoreUpdate();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ball"))
        {
            score -= 1;
            _battleUIScript.ScoreUpdate();
        }
    }
}

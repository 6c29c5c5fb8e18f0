using UnityEngine;
using UnityEngine.AI;

public class EnemyCollision : MonoBehaviour
{
    public NavMeshAgent agent;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any collision snaps the NavMesh agent's simulated position back to this transform.
    /// </summary>
    private void OnCollisionEnter(Collision other)
    {
        // NavMesh 에이전트의 위치를 강제로 리셋
        agent.nextPosition = transform.position;
    }
}

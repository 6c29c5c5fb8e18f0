using UnityEngine;
#if ENABLE_INPUT_SYSTEM
using UnityEngine.InputSystem;
#endif

namespace FluffyExample
{
	
	public class SimpleCharacterAssetsInputs : MonoBehaviour
	{
		[HideInInspector] public Vector2 move;
		[HideInInspector] public bool    jump;
		[HideInInspector] public bool    sprint;
		
		void Update()//This script instead use teh old unity input system
		{
			float horizontal = Input.GetKey(KeyCode.A) ? -1f : (Input.GetKey(KeyCode.D) ? 1f : 0f);
			float vertical = Input.GetKey(KeyCode.W) ? 1f : (Input.GetKey(KeyCode.S) ? -1f : 0f);
			move = new Vector2(horizontal, vertical);

			if (Input.GetKeyDown(KeyCode.Space))
			{
				jump = true;
			}

			if (Input.GetKeyUp(KeyCode.Space))
			{
				jump = false;
			}

			sprint = Input.GetKey(KeyCode.LeftShift);
		}
	}
}

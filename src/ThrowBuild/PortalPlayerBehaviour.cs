/*
 * Fades this object's material to transparent over fadeDuration seconds once other code sets
 * timerCountStarter. When the time is up, it resets the timer, clears the flag and deactivates the
 * object.
 */
using UnityEngine;
using Fusion;

namespace ThrowBuild
{
    public class PortalPlayerBehaviour : NetworkBehaviour
    {
        public float fadeDuration = 2f;

        public Transform portalExitPosition;
    
        private Material material;
        private Color originalColor;
        private float timer;
        public bool timerCountStarter = false;

        // Start is called before the first frame update
        void Start()
        {
            // Renderer.material returns a per-renderer instance, so the fade changes only this
            // object and not other users of the shared material.
            material = GetComponent<Renderer>().material;
            originalColor = material.color;
        }

        // Update is called once per frame
        void Update()
        {
            if (timerCountStarter)
            {
                FadeOut();
            }
        
            if(!gameObject.activeSelf) 
            {
                gameObject.transform.SetParent( portalExitPosition, false );
            }
        }

        public void FadeOut()
        {
            timer += Time.deltaTime;

            if (timer < fadeDuration)
            {
                // Alpha falls linearly from 1 to 0: with fadeDuration 2, a timer of 0.5 gives an
                // alpha of 0.75.
                float alpha = Mathf.Lerp(1f, 0f, timer / fadeDuration);
                material.color = new Color(originalColor.r, originalColor.g, originalColor.b, alpha);
            }

            else
            {
                timerCountStarter = false;
                timer = 0f;
                gameObject.SetActive(false);
            }
        }
    
    }
}

/*
 * Spawns a particle burst tinted with the object's ColorID color when the object is destroyed, and
 * removes the burst after one second. LevelManager sets isNoEffect before clearing players, so
 * level reloads make no bursts.
 */
using UnityEngine;

namespace BadBump
{
    public class GameOverPlayer : MonoBehaviour
    {
        ColorID colorId;
        public GameObject particles;
        public bool isNoEffect = false;
        void Start()
        {
            colorId = GetComponent<ColorID>();
        }
        void OnDestroy()
        {
            if (isNoEffect == false)
            {
                GameObject createParticles = Instantiate(particles, transform.position, particles.transform.rotation);
                var main = createParticles.GetComponent<ParticleSystem>().main;
                main.startColor = colorId.color;
                Destroy(createParticles, 1);
            }
        }
    }
}

using UnityEngine;

public partial class Explosion
{
    // Every piece gets a rigidbody if it has none and is pushed away from the barrel; the fire is shown.
    public void Explode()
    {
        foreach (GameObject particle in explosionParticles)
        {
            if (!particle.GetComponent(typeof(Rigidbody)))
                particle.AddComponent(typeof(Rigidbody));

            particle.rigidbody.isKinematic = false;
            particle.rigidbody.AddExplosionForce(force, transform.position, 0, 0, ForceMode.Impulse);
        }
        fire.SetActive(true);
    }
}

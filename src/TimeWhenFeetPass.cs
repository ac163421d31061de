using UnityEngine;

//Ce script fait apparaître une fumée de poussière à chaque foulée du personnage en cours de run
public class TimeWhenFeetPass : MonoBehaviour {

    public bool ascending = false;

    // Update is called once per frame
    void Update () {


        // Fires once per stride: x going positive arms it, then crossing back below 0 plays the
        // dust.
        if (ascending == false )
        {
            if (transform.localPosition.x  > 0)
            {
                ascending = true;
            }
        }

        if (ascending)
        {
            if (transform.localPosition.x  <0)
            {
                ascending = false;
                // Plays both the dash particles and their first child particle system.
                gameObject.GetComponentInParent<GenericCharacterStateController>()._dashSnowParticles.Play();
                gameObject.GetComponentInParent<GenericCharacterStateController>()._dashSnowParticles.GetComponentInChildren<ParticleSystem>().Play();
            }
        }

    }
}

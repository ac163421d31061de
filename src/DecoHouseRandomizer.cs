using UnityEngine;

//Script utilisé pour le fond (alea sur le type de maison placé)
public class DecoHouseRandomizer : MonoBehaviour {
    Transform house;
    Vector3 scale = Vector3.one;

    void Awake() {
        house = transform.GetChild(0);
    }

    void OnEnable() {
        // The upper bound is exclusive, so this yields -1, 0 or 1; -1 mirrors the house, 1 turns it
        // back, 0 keeps the previous scale.
        int tmpScale = Random.Range(-1, 2);
        if (tmpScale != 0) {
            scale = new Vector3(tmpScale, 1, 1);
            house.localScale = scale;
        }

        // Picks child 0 to 3; any children beyond index 3 are never shown.
        int tmpChild = Random.Range(0, 4);
        for (int i = 0; i < house.childCount; ++i) {
            house.GetChild(i).gameObject.SetActive(tmpChild == i);
        }
    }
}

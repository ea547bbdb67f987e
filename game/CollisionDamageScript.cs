/*
 * Only exposes a respawn point and a damage amount for the inspector; Start and Update are empty.
 */
using UnityEngine;

public class CollisionDamageScript : MonoBehaviour {

public GameObject playerRespawnPoint;
public float damageToCause = 1000f;

void Start () {

}

void Update () {

}

}

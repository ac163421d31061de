using UnityEngine;

//Gestion de la colliison entre le joueur et l'ennemi
// Le dégat est renvoyés du joueur à l'ennemi (auto-kill)
public class CharacterReturnDamageToEnemy : MonoBehaviour {

	/// <summary>
	/// The enemy takes the damage back; enemies with no EnemyBodyTakeDamage child are skipped.
	/// </summary>
	public void OnEnemyDamageCharacter(GameObject enemy) {
		EnemyBodyTakeDamage enemyTakeDamage = enemy.GetComponentInChildren<EnemyBodyTakeDamage>();
		// évite un nullpointer si le joueur tue un submarine (symbole étrange?) (pas d'enemy body asoc)
		if(enemyTakeDamage != null)
			enemyTakeDamage.OnEnemyDamagedByCharacter(null);
	}
}

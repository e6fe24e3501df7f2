/*
 * Spawns enemies from the prefab at the Spawn-tagged point farthest from the player, and gives
 * each one the shared healthbar and this spawner. Kills that Enemy reports through KeepScore are
 * counted into the score text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class Spawner : MonoBehaviour
{
	public GameObject enemyPrefab;
	public GameObject enemyHealthbar;
	
	private GameObject[] respawns;
	private GameObject player;

    private int killCount;
    public GameObject scoreText;
	
	public Spawner ()
	{
	}
	public virtual void KeepScore ()
	{
        killCount++;
        scoreText.GetComponent<Text>().text = "Kill Count: " + killCount;
	}
	public virtual void Start ()
	{
		respawns = GameObject.FindGameObjectsWithTag("Spawn");
		player = GameObject.FindWithTag("Player");
	}
	
	public virtual void FixedUpdate ()
	{
		// The allowed enemy count grows by 5 per minute; at 30 s it is 2.5, so spawning continues
		// until 3 enemies exist.
		float numNPCs = 5*Time.timeSinceLevelLoad/60;
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		if (enemies.Length >= numNPCs) return;

		// Chance based on time
		if (UnityEngine.Random.value > Time.timeSinceLevelLoad/9000) return;

        // Find farthest respawn
        GameObject farthestObj = null;
        float farthest = 0;
        foreach(GameObject obj in respawns)
        {
            float dist = Vector3.Distance(player.transform.position, obj.transform.position);
            if (dist > farthest)
            {
                farthestObj = obj;
                farthest = dist;
            }
        }

        // spawn enemy at respawn
		GameObject newenemy = (GameObject)Instantiate(enemyPrefab, farthestObj.transform.position, Quaternion.identity);
		Enemy newenemyscript = newenemy.GetComponent("Enemy") as Enemy;
		newenemyscript.healthbar = enemyHealthbar;
        newenemyscript.spawner = gameObject;
	}
	public virtual void Main ()
	{
	}
}
